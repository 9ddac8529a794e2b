/*
 * Lazily created singleton that requests a channel's room list and receives the reply through the
 * message dispatcher. Each reply is parsed into a CinemaRoomListModel, stored in Model in place of
 * the previous one, and passed to OnRespond.
 */
using System;
using Galrinex.VrPlayer.Model;
using UnityEngine;

public class CinemaChannelRoomListProxy
{
    #region Singleton
    private static CinemaChannelRoomListProxy instance;

    public static CinemaChannelRoomListProxy Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new CinemaChannelRoomListProxy();
            }
            return instance;
        }
    }

    private CinemaChannelRoomListProxy()
    {
        // The handler is registered in the constructor, so replies that arrive before Instance is
        // first read have no handler here.
        MessageDispatcher.Instance.RegisterHandler(Protocal.GetChannelRoomList, delegate(string data)
        {
            LogUtil.Log("==============房间列表信息==========="+data);
            Model = JsonUtility.FromJson<CinemaRoomListModel>(data);
            if (OnRespond != null)
            {
                OnRespond(Model);
            }
        });
    }


    ~CinemaChannelRoomListProxy()
    {
        MessageDispatcher.Instance.UnregisterHandler(Protocal.GetChannelRoomList);
    }
    #endregion

    public System.Action<CinemaRoomListModel> OnRespond;

    private CinemaRoomListModel model;
    public CinemaRoomListModel Model
    {
        get;
        private set;
    }

    public void Request(string data)
    {
        // Sends on every call without checking Model, so each reply overwrites Model.
        NetworkManager.Instance.Send(Protocal.GetChannelRoomList,data);
    }
}
