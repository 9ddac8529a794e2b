/*
 * Singleton that keeps the client's copy of the current room. RequestDetails records the hall and
 * room ids and asks for room details. The reply sets Model, whose setter finds the local user
 * among the VIP and normal member lists and syncs that user's properties. Join and exit
 * notifications then replace those member arrays on Model.room and raise OnVipUsersChanged or
 * OnNormalUsersChanged. A separate handler turns connection-state messages into ConnectState and
 * OnReconnect.
 */
using System;
using System.Collections.Generic;
using Galrinex.VrPlayer.Model;
using UnityEngine;

public class CinemaRoomProxy
{
    #region Singleton
    private static CinemaRoomProxy instance;

    public static CinemaRoomProxy Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new CinemaRoomProxy();
            }
            return instance;
        }
    }

    private CinemaRoomProxy()
    {
        MessageDispatcher.Instance.RegisterHandler(Protocal.GetRoomDetails, delegate(string data)
        {
            LogUtil.Log("@devlog ---> RoomDetails: " + data);
            Model = JsonUtility.FromJson<CinemaRoomModel>(data);
            if (OnRespond != null)
            {
                OnRespond();
            }
        });
        MessageDispatcher.Instance.RegisterHandler(Protocal.SomeoneJoinRoom, delegate(string data)
        {
            RoomMemberChangeData member = JsonUtility.FromJson<RoomMemberChangeData>(data);
            // The join and exit handlers read Model.room, so they rely on room details having
            // arrived first.
            JoinMember(member.user);
            LogUtil.Log("@devlog ---> SomeoneJoinRoom: " + data);
        });
        MessageDispatcher.Instance.RegisterHandler(Protocal.SomeoneExitRoom, delegate(string data)
        {
            RoomMemberChangeData member = JsonUtility.FromJson<RoomMemberChangeData>(data);
            ExitMember(member.user);
            LogUtil.Log("@devlog ---> SomeoneExitRoom: " + data);
        });
		MessageDispatcher.Instance.RegisterHandler(Protocal.SelfExitRoom, delegate(string data)
		{
			LogUtil.Log("@devlog ---> SelfExitRoom: " + data);
			if (OnSelfExitRoom != null)
			{
				OnSelfExitRoom();
			}
		});

		// Starts as ConnectSuccess so ConnectState has a value before any connection message
		// arrives.
		ConnectState = EConnectState.ConnectSuccess;
		MessageDispatcher.Instance.RegisterHandler(9998 ,delegate(string data) {

			LogUtil.Log("Protocal.Reconnect--->"+data);
			// The payload must be a decimal integer, since int.Parse throws on anything else. The
			// number is cast to EConnectState without validation, so values outside the enum pass
			// through.
			ConnectState =(EConnectState) (int.Parse(data));
			if (OnReconnect != null) {
				OnReconnect(ConnectState);
			}
		});


    }

    ~CinemaRoomProxy()
    {
        MessageDispatcher.Instance.UnregisterHandler(Protocal.GetRoomDetails);
        MessageDispatcher.Instance.UnregisterHandler(Protocal.SomeoneJoinRoom);
        MessageDispatcher.Instance.UnregisterHandler(Protocal.SomeoneExitRoom);
		MessageDispatcher.Instance.UnregisterHandler(Protocal.SelfExitRoom);
    }
    #endregion

    #region EventHandler

    public event Action OnRespond;
    public event Action OnVipUsersChanged;
    public event Action OnNormalUsersChanged;

	//监听客户端断线与重新连接
	public event Action<EConnectState> OnReconnect;
	public Action OnSelfExitRoom;
    #endregion

    public string HallId
    {
        get;
        private set;
    }
    public string RoomId
    {
        get;
        private set;
    }

	public EConnectState  ConnectState{
		get;
		private set;
	}

	private CinemaRoomModel model;
    public CinemaRoomModel Model
    {
        get
        {
            return model;
        }
        private set
        {
            // Requires the user model to be loaded, and value and value.room must not be null.
            string userId = UserDataProxy.Instance.Model.id;
            SingleRoomModel roomModel = value.room;
            UserData userData = null;
            // The VIP list is searched first, and the normal list only if no VIP entry matched. If
            // neither list has the local user, SyncProp receives null.
            if (roomModel.vusers != null)
            {
                for (int i = 0; i < roomModel.vusers.Length; i++)
                {
                    if (string.Equals(userId, roomModel.vusers[i].id))
                    {
                        userData = roomModel.vusers[i];
                        break;
                    }
                }
            }
            if (userData == null && roomModel.nusers != null)
            {
                for (int i = 0; i < roomModel.nusers.Length; i++)
                {
                    if (string.Equals(userId, roomModel.nusers[i].id))
                    {
                        userData = roomModel.nusers[i];
                        break;
                    }
                }
            }
            UserDataProxy.Instance.SyncProp(userData);
            // The field is assigned after SyncProp, so during that sync Model still returns the
            // previous room.
            model = value;
        }
    }

    public void RequestDetails(string userId, string hallId, string roomId)
    {
        HallId = hallId;
        RoomId = roomId;
        // The ids are joined with colons: user "u1", hall "h2" and room "r3" give "u1:h2:r3".
        string data = string.Format("{0}:{1}:{2}", userId, hallId, roomId);
        NetworkManager.Instance.Send(Protocal.GetRoomDetails, data);
    }

	//客户端主动退出房间
	public void RequestExitRoom(string data){

		NetworkManager.Instance.Send (Protocal.ExitRoom, data);
	}

    public UserData GetVipUser(string userId)
    {
        UserData user = null;
        // Both member arrays are assumed non-null here, unlike in the Model setter. Returns null
        // when no id matches.
        UserData[] vipUsers = Model.room.vusers;
        for (int i = 0; i < vipUsers.Length; i++)
        {
            if (string.Equals(userId, vipUsers[i].id))
            {
                user = vipUsers[i];
                break;
            }
        }
        return user;
    }

    public UserData GetNormalUser(string userId)
    {
        UserData user = null;
        UserData[] normalUsers = Model.room.nusers;
        for (int i = 0; i < normalUsers.Length; i++)
        {
            if (string.Equals(userId, normalUsers[i].id))
            {
                user = normalUsers[i];
                break;
            }
        }
        return user;
    }

    public UserData GetUser(string userId)
    {
        // Normal members are searched before VIPs, the reverse of the Model setter, so an id
        // present in both lists returns the normal entry.
        UserData[] normals = Model.room.nusers;
        for (int i = 0; i < normals.Length; i++)
        {
            if (string.Equals(userId, normals[i].id))
            {
                return normals[i];
            }
        }
        UserData[] vips = Model.room.vusers;
        for (int i = 0; i < vips.Length; i++)
        {
            if (string.Equals(userId, vips[i].id))
            {
                return vips[i];
            }
        }
        return null;
    }

    private void JoinMember(UserData user)
    {
        // The list is picked by the user's own IsVip flag. The user is appended without checking
        // for an existing entry with the same id.
        if (user.IsVip())
        {
            UserData[] vips = Model.room.vusers;
            List<UserData> vipUser = new List<UserData>(vips);
            vipUser.Add(user);
            ChangeVipUsers(vipUser);
        }
        else
        {
            UserData[] normals = Model.room.nusers;
            List<UserData> normalUsers = new List<UserData>(normals);
            normalUsers.Add(user);
            ChangeNormalUsers(normalUsers);
        }
    }

    private void ExitMember(UserData user)
    {
        List<UserData> list = new List<UserData>();
        // Unlike JoinMember, the list is chosen by whether the id is currently in the VIP array,
        // not by IsVip. Every entry with a matching id is dropped. If the id is absent, the normal
        // array is rebuilt unchanged and its event still fires.
        if (IsVipUser(user))
        {
            UserData[] vips = Model.room.vusers;
            for (int i = 0; i < vips.Length; i++)
            {
                if (!string.Equals(user.id, vips[i].id))
                {
                    list.Add(vips[i]);
                }
            }
            ChangeVipUsers(list);
        }
        else
        {
            UserData[] normals = Model.room.nusers;
            for (int i = 0; i < normals.Length; i++)
            {
                if (!string.Equals(user.id, normals[i].id))
                {
                    list.Add(normals[i]);
                }
            }
            ChangeNormalUsers(list);
        }
    }

    private bool IsVipUser(UserData user)
    {
        bool result = false;
        UserData[] vips = Model.room.vusers;
        for (int i = 0; i < vips.Length; i++)
        {
            if (string.Equals(user.id, vips[i].id))
            {
                result = true;
                break;
            }
        }
        return result;
    }

    private void ChangeVipUsers(List<UserData> data)
    {
        // A new array replaces the old one, so code holding the previous array keeps the old
        // member set.
        Model.room.vusers = data.ToArray();
        if (OnVipUsersChanged != null)
        {
            OnVipUsersChanged();
        }
    }

    private void ChangeNormalUsers(List<UserData> data)
    {
        Model.room.nusers = data.ToArray();
        if (OnNormalUsersChanged != null)
        {
            OnNormalUsersChanged();
        }
    }
}
