/*
 * Singleton for room chat. SendPublicMsg builds a ChatMsg from the local user and the current room
 * and sends it as JSON. The RoomChat reply handler only logs. Incoming messages under RecvMsg are
 * parsed and forwarded to OnRespond as sender id and text.
 */
using System;
using Galrinex.VrPlayer.Model;
using UnityEngine;

public class RoomChatProxy
{
    #region Singleton

    private static RoomChatProxy instance;

    public static RoomChatProxy Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new RoomChatProxy();
            }
            return instance;
        }
    }

    private RoomChatProxy()
    {
        MessageDispatcher.Instance.RegisterHandler(Protocal.RoomChat, delegate(string data)
        {
			LogUtil.Log("Protocal.RoomChat--->"+data);
        });
		MessageDispatcher.Instance.RegisterHandler(Protocal.RecvMsg, delegate(string data)
		{
			LogUtil.Log("Protocal.RecvMsg--->"+data);
			ChatMsg chatMsg= JsonUtility.FromJson<ChatMsg>(data);
			if (OnRespond != null) {
				// The arguments are the sender id first, then the message text.
				OnRespond(chatMsg.fromid,chatMsg.msg);
			}
        });
    }

    ~RoomChatProxy()
    {
        MessageDispatcher.Instance.UnregisterHandler(Protocal.RoomChat);
		MessageDispatcher.Instance.UnregisterHandler(Protocal.RecvMsg);
    }

    #endregion

    public Action<string,string> OnRespond;

    public void SendPublicMsg(string message)
    {
        if (string.IsNullOrEmpty(message))
        {
            LogUtil.LogWarning("message is null or empty!");
            return;
        }
		// Requires UserDataProxy to hold a user and CinemaRoomProxy to have received room details,
		// since both models are read without checks.
		ChatMsg chatMsg = new ChatMsg ();
		chatMsg.fromid = UserDataProxy.Instance.Model.id;
		chatMsg.toroomid = CinemaRoomProxy.Instance.Model.room.id;
		chatMsg.tohallid = CinemaRoomProxy.Instance.Model.room.hallId;
		chatMsg.msg = message;
		NetworkManager.Instance.Send(Protocal.RoomChat,JsonUtility.ToJson(chatMsg));
    }
}
