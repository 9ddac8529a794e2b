/*
 * Lazily created singleton that asks the network layer for the channel list. The dispatcher
 * handler registered in the constructor parses each reply as ChannelData and hands it to the
 * OnRespond callback. Because that registration happens on the first read of Instance, that read
 * must come before replies are expected. The finalizer removes the handler.
 */
using System;
using Galrinex.VrPlayer.Model;
using UnityEngine;

public class CinemaChannelListProxy
{
    #region Singleton
    private static CinemaChannelListProxy instance;

    public static CinemaChannelListProxy Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new CinemaChannelListProxy();
            }
            return instance;
        }
    }

    private CinemaChannelListProxy()
    {
        MessageDispatcher.Instance.RegisterHandler(Protocal.GetChannelList, delegate(string data)
        {
            LogUtil.Log("==============获取频道列表==========="+data);
            // The parsed reply is kept in the private model field, and that same object is what
            // OnRespond receives.
            model = JsonUtility.FromJson<ChannelData>(data);
            if (OnRespond != null)
            {
                OnRespond(model);
            }
        });
    }

    ~CinemaChannelListProxy()
    {
        MessageDispatcher.Instance.UnregisterHandler(Protocal.GetChannelList);
    }
    #endregion

    public System.Action<ChannelData> OnRespond;

    private ChannelData model;
    public ChannelData Model
    {
        get;
        private set;
    }

    public void Request(string data)
    {
        // Sends only while the Model property is null, and the data string is passed through
        // unchanged.
        if(Model==null){
            NetworkManager.Instance.Send(Protocal.GetChannelList,data);
        }
    }
}
