/*
 * Singleton that shares avatar movement and voice state with other room members. Outgoing calls
 * pack their values as a string array inside a SyncData JSON message. The dispatcher handler
 * unpacks incoming SyncData by code and hands the array to RoomManager, and codes other than
 * Animator and Voice are ignored.
 */
using Galrinex.VrPlayer.Model;
using UnityEngine;

public class SyncDataProxy
{
    #region Singleton

    private static SyncDataProxy instance;

    public static SyncDataProxy Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new SyncDataProxy();
            }
            return instance;
        }
    }

    private SyncDataProxy()
    {
        MessageDispatcher.Instance.RegisterHandler(Protocal.SyncData, delegate(string data)
        {
            SyncData syncData = JsonUtility.FromJson<SyncData>(data);
            switch (syncData.code)
            {
                case SyncCode.Animator:
                    // The payload array is passed through unparsed for RoomManager to interpret.
                    Singleton<RoomManager>.Instance.SyncAnimator(syncData.data);
                    break;
                case SyncCode.Voice:
                    Singleton<RoomManager>.Instance.SyncoVoice(syncData.data);
                    break;
            }
        });
    }

    ~SyncDataProxy()
    {
        MessageDispatcher.Instance.UnregisterHandler(Protocal.SyncData);
    }

    #endregion

    public void SyncAnimator(string userId, float h, float v)
    {
        SyncData syncData = new SyncData();
        syncData.code = SyncCode.Animator;
        // The array order is user id, then the h value, then the v value, each formatted by
        // float.ToString under the current culture.
        syncData.data = new string[] { userId, h.ToString(), v.ToString() };
        NetworkManager.Instance.Send(Protocal.SyncData, JsonUtility.ToJson(syncData));
    }

    public void SyncVoiceState(string userId, bool isOn)
    {
        SyncData syncData = new SyncData();
        syncData.code = SyncCode.Voice;
        // bool.ToString yields "True" or "False".
        syncData.data = new string[] { userId, isOn.ToString() };
        NetworkManager.Instance.Send(Protocal.SyncData, JsonUtility.ToJson(syncData));
    }
}
