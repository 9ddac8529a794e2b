/*
 * Lazily created singleton for the room list. Request sends the given string under GetRoomList.
 * The dispatcher handler registered in the constructor parses each reply into a
 * CinemaRoomListModel, overwrites Model and passes it to OnRespond.
 */
using System;
using Galrinex.VrPlayer.Model;
using UnityEngine;

public class CinemaRoomListProxy
{
    #region Singleton
    private static CinemaRoomListProxy instance;

    public static CinemaRoomListProxy Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new CinemaRoomListProxy();
            }
            return instance;
        }
    }

    private CinemaRoomListProxy()
    {
        MessageDispatcher.Instance.RegisterHandler(Protocal.GetRoomList, delegate(string data)
        {
            LogUtil.Log("==============房间列表信息==========="+data);
            Model = JsonUtility.FromJson<CinemaRoomListModel>(data);
            if (OnRespond != null)
            {
                OnRespond(Model);
            }
        });
    }


    ~CinemaRoomListProxy()
    {
        MessageDispatcher.Instance.UnregisterHandler(Protocal.GetRoomList);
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
        // Always sends; there is no check against an existing Model.
        NetworkManager.Instance.Send(Protocal.GetRoomList,data);
    }
}
