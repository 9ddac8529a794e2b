using Galrinex.VrPlayer.Device;
using UnityEngine;

/// <summary>
/// The signed-in user, read from the portrait app through the device, with the room fields the
/// room server assigns.
/// </summary>
public class UserDataProxy
{
    private static UserDataProxy instance;

    public static UserDataProxy Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new UserDataProxy();
            }
            return instance;
        }
    }

    private UserDataProxy()
    {
        // No user JSON means nobody is signed in on the phone.
        string json = BaseDevice.GetDevice().GetUserData();
        Model = string.IsNullOrEmpty(json) ? new UserData() : JsonUtility.FromJson<UserData>(json);
    }

    public UserData Model
    {
        get;
        private set;
    }

    /// <summary>
    /// 1: signed in with a complete profile; 0: signed in, but the name or sex is missing;
    /// -1: not signed in.
    /// </summary>
    public int GetAccountStatus()
    {
        if (string.IsNullOrEmpty(Model.id) || string.IsNullOrEmpty(Model.login_token))
        {
            return -1;
        }
        if (string.IsNullOrEmpty(Model.username) || Model.sex == 0)
        {
            return 0;
        }
        return 1;
    }

    /// <summary>
    /// Forgets the user after a refused login.
    /// </summary>
    public void ResetUserData()
    {
        Model = new UserData();
    }

    /// <summary>
    /// Takes the room fields of the server's record of this user; null (not in the room) changes
    /// nothing.
    /// </summary>
    public void SyncProp(UserData user)
    {
        if (user == null)
        {
            return;
        }
        Model.inRoomId = user.inRoomId;
        Model.roomname = user.roomname;
        Model.hallId = user.hallId;
        Model.hallname = user.hallname;
        Model.seat = user.seat;
        Model.userLocationid = user.userLocationid;
        Model.isMaster = user.isMaster;
    }
}
