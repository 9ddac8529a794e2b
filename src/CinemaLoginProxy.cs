/*
 * Singleton that handles login replies from the dispatcher. It parses each reply into ServerData
 * and stores it in Model. It clears the stored user data when the message field is anything but
 * "Success", then raises OnRespond in either case.
 */
using System;
using Galrinex.VrPlayer.Model;
using UnityEngine;

public class CinemaLoginProxy
{
    #region Singleton

    private static CinemaLoginProxy instance;

    public static CinemaLoginProxy Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new CinemaLoginProxy();
            }
            return instance;
        }
    }

    private CinemaLoginProxy()
    {
        MessageDispatcher.Instance.RegisterHandler(Protocal.Login, delegate(string data)
        {
            Model = JsonUtility.FromJson<ServerData>(data);
            LogUtil.Log("==============登录信息==========="+data);
            // The comparison is exact and case-sensitive, and a null message counts as a failure.
            if (string.Equals(Model.message, "Success"))
            {
                LogUtil.Log("=====登录成功======");
            }
            else
            {
                LogUtil.Log("=====登录失败======");
                UserDataProxy.Instance.ResetUserData();
            }
            if (OnRespond != null)
            {
                OnRespond();
            }
        });
    }

    ~CinemaLoginProxy()
    {
        MessageDispatcher.Instance.UnregisterHandler(Protocal.Login);
    }

    #endregion 

    public Action OnRespond;

    private ServerData model;

    public ServerData Model
    {
        get;
        private set;
    }

    public void Request()
    {
        // Sends nothing to the server; it only raises OnRespond, so listeners read Model as it
        // currently stands.
        if (OnRespond != null)
        {
            OnRespond();
        }
    }
}
