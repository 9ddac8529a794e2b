using System;
using System.Collections.Generic;
using Galrinex.VrPlayer.Internal;
using Galrinex.VrPlayer.Model;

/// <summary>
/// The room session of the live cinema: follows members joining and leaving, the socket's connect
/// state and the data members sync. Member avatars are not part of this program, so head
/// (animator) data is only logged.
/// </summary>
public class RoomManager : Singleton<RoomManager>
{
    public event Action OnDisconnect;

    /// <summary>
    /// Raised when a member joins, leaves, or turns voice on or off.
    /// </summary>
    public event Action OnMembersChanged;

    /// <summary>
    /// Each member's voice state as last synced, by user id.
    /// </summary>
    private Dictionary<string, bool> voiceStates = new Dictionary<string, bool>();

    public void JoinRoom()
    {
        // Unsubscribing first keeps one subscription each when the room page is shown again.
        ExitRoom();
        CinemaRoomProxy.Instance.OnVipUsersChanged += MembersChanged;
        CinemaRoomProxy.Instance.OnNormalUsersChanged += MembersChanged;
        CinemaRoomProxy.Instance.OnReconnect += OnReconnect;
        // Its constructor registers the SyncData handler, which calls SyncAnimator and SyncoVoice.
        SyncDataProxy sync = SyncDataProxy.Instance;
    }

    public void ExitRoom()
    {
        CinemaRoomProxy.Instance.OnVipUsersChanged -= MembersChanged;
        CinemaRoomProxy.Instance.OnNormalUsersChanged -= MembersChanged;
        CinemaRoomProxy.Instance.OnReconnect -= OnReconnect;
        // No state change closes the reconnect notice once the room is left.
        UIManager.ClosePage<StatusPage>();
    }

    /// <summary>
    /// Leaving the scene without ExitRoom (the back path of a lost connection) must not leave
    /// handlers on the proxy.
    /// </summary>
    void OnDestroy()
    {
        ExitRoom();
    }

    /// <summary>
    /// d is [userId, h, v]: the member's head angles.
    /// </summary>
    public void SyncAnimator(string[] d)
    {
        LogUtil.Log("RoomManager: head of", string.Join(" ", d));
    }

    /// <summary>
    /// d is [userId, "True" or "False"]; the profile page shows it when it shows that member.
    /// </summary>
    public void SyncoVoice(string[] d)
    {
        bool isOn = d[1] == bool.TrueString;
        voiceStates[d[0]] = isOn;
        LogUtil.Log("RoomManager: voice of", d[0], "on:", isOn);
        UserPage.VoiceSwhich(isOn, d[0]);
        if (OnMembersChanged != null)
        {
            OnMembersChanged();
        }
    }

    public bool IsVoiceOn(string userId)
    {
        bool isOn;
        return voiceStates.TryGetValue(userId, out isOn) && isOn;
    }

    private void MembersChanged()
    {
        SingleRoomModel room = CinemaRoomProxy.Instance.Model.room;
        LogUtil.Log("RoomManager: members vip", room.vusers.Length, "normal", room.nusers.Length);
        if (OnMembersChanged != null)
        {
            OnMembersChanged();
        }
    }

    /// <summary>
    /// While the socket reconnects the reconnect notice is shown; success closes it; a failed or
    /// lost connection closes it and raises OnDisconnect.
    /// </summary>
    private void OnReconnect(EConnectState state)
    {
        if (state == EConnectState.Connecting)
        {
            UIManager.ShowPage<StatusPage>();
            return;
        }
        UIManager.ClosePage<StatusPage>();
        if (state != EConnectState.ConnectSuccess && OnDisconnect != null)
        {
            OnDisconnect();
        }
    }
}
