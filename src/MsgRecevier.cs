using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Receives what the phone's native layer sends to the object named "Singleton": room socket
/// messages, handed to MessageDispatcher, and earphone events, handed to the registered callbacks.
/// It lives across scenes, as the socket does.
/// </summary>
public class MsgRecevier : Singleton<MsgRecevier>
{
    /// <summary>
    /// Earphone callbacks keyed by their method name, which is what Unregister takes.
    /// </summary>
    private Dictionary<string, Action<string>> callbacks = new Dictionary<string, Action<string>>();

    protected override void Awake()
    {
        base.Awake();
        DontDestroyOnLoad(gameObject);
    }

    /// <summary>
    /// A socket message "id|payload", split at the first '|'; the id is a Protocal number, or 9998
    /// for the socket's connect state.
    /// </summary>
    public void Receive(string msg)
    {
        int split = msg.IndexOf('|');
        int id;
        if (split < 0 || !int.TryParse(msg.Substring(0, split), out id))
        {
            LogUtil.LogWarning("MsgRecevier: message without an id:", msg);
            return;
        }
        MessageDispatcher.Instance.Dispacher(id, msg.Substring(split + 1));
    }

    public void Register(Action<string> callback)
    {
        callbacks[callback.Method.Name] = callback;
    }

    public void Unregister(string handlerName)
    {
        callbacks.Remove(handlerName);
    }

    /// <summary>
    /// The phone reports an earphone change (plugged in or pulled out) here.
    /// </summary>
    public void OnEarphoneEvent(string msg)
    {
        LogUtil.Log("MsgRecevier: earphone event", msg);
        foreach (Action<string> callback in new List<Action<string>>(callbacks.Values))
        {
            callback(msg);
        }
    }
}
