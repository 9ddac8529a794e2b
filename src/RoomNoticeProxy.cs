/*
 * Singleton that sends room notice requests. For each notice reply from the dispatcher, it parses
 * NoticeData, stores it in Model and passes only its textData string to OnRespond. Handler
 * registration happens when Instance is first read.
 */
using System;
using Galrinex.VrPlayer.Model;
using UnityEngine;

public class RoomNoticeProxy
{
    #region Singleton
    private static RoomNoticeProxy instance;

    public static RoomNoticeProxy Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new RoomNoticeProxy();
            }
            return instance;
        }
    }

    private RoomNoticeProxy()
    {
        MessageDispatcher.Instance.RegisterHandler(Protocal.RoomNotice, delegate(string data)
        {
            Model = JsonUtility.FromJson<NoticeData>(data);
            if (OnRespond != null)
            {
                OnRespond(Model.textData);
            }
        });
    }
	
    ~RoomNoticeProxy()
    {
        MessageDispatcher.Instance.UnregisterHandler(Protocal.RoomNotice);
    }
    #endregion

    public System.Action<string> OnRespond;

    private NoticeData model;

    public NoticeData Model
    {
        get;
        private set;
    }

    public void Request(string data)
    {
        // The data string is sent as given on every call, with no caching.
        NetworkManager.Instance.Send(Protocal.RoomNotice,data);
    }
}
