/// <summary>
/// Video definitions; a VideoData holds one URL for each.
/// </summary>
public enum Definition
{
    SD,
    HD,
    UHD
}

/// <summary>
/// How a video is laid out, one player layout each. The value is also the index of the type's
/// toggle in the play-mode picker (SelectTypePage).
/// </summary>
public enum VideoType
{
    Panorama,
    LeftRight360,
    TopBottom360,
    LeftRight180,
    TopBottom180,
    LeftRight3D,
    TopBottom3D,
    Common2D,
    Cinema2D
}

/// <summary>
/// State of the room socket, reported by the native layer with message 9998.
/// </summary>
public enum EConnectState
{
    ConnectSuccess,
    Connecting,
    ConnectFail,
    Disconnect
}

public enum SyncCode
{
    Animator,
    Voice
}

/// <summary>
/// Ids of the room server's messages.
/// </summary>
public enum Protocal
{
    Login = 1001,
    GetHallList = 1002,
    GetPlaybill = 1003,
    GetChannelList = 1004,
    GetRoomList = 1005,
    GetChannelRoomList = 1006,
    GetRoomDetails = 1007,
    SomeoneJoinRoom = 1008,
    SomeoneExitRoom = 1009,
    ExitRoom = 1010,
    SelfExitRoom = 1011,
    RoomChat = 1012,
    RecvMsg = 1013,
    RoomNotice = 1014,
    SyncData = 1015
}

public enum PlayState
{
    PlayOver,
    Playing,
    WillPlay
}

public enum ScrollDirection
{
    RightToLeft,
    LeftToRight
}
