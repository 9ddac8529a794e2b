using UnityEngine;

/// <summary>
/// The program's shared state: what is playing, the statistics being gathered, and which tab,
/// channel and page each screen was on, so a screen opened again shows the same place.
/// </summary>
public static class AppConst
{
    /// <summary>
    /// Nothing is selected at the start; a player left before anything was played (the live
    /// cinema) returns to the menu, scene 1.
    /// </summary>
    public static VideoData selectedVideoData = new VideoData { targetSceneID = 1 };
    public static StatisticsModel statisticsData;

    /// <summary>
    /// The VR channels as ChannelListPage last received them.
    /// </summary>
    public static DataModel channelListData;

    /// <summary>
    /// Reference size of the 2D canvas; the world canvas is 2.5 times it.
    /// </summary>
    public static Vector2 defaultResolution = new Vector2(1280, 720);

    /// <summary>
    /// 0 Hot, 1 Channel, 2 ThreeD, 3 Special, 4 Subject, 5 My, 6 Hall.
    /// </summary>
    public static int homeToggleIndex;
    public static int myToggleIndex;

    public static string panoID;
    public static string panoChildID;
    public static string threeID;

    // Page numbers and page groups are 1-based.
    public static int panoPageNumber = 1;
    public static int panoPageListNumber = 1;
    public static int threePageNumber = 1;
    public static int threePageListNumber = 1;
    public static int SubPageNumber = 1;
    public static int SubPageListNumber = 1;
    public static int SpePageNumber = 1;
    public static int SpePageListNumber = 1;
    public static int BrandNumber = 1;
    public static int BrandListNumber = 1;

    /// <summary>
    /// Set once the pre-roll ad of the current video has played.
    /// </summary>
    public static bool isAdsFinish;

    /// <summary>
    /// Set when the live cinema sent the user back to the portrait app to sign in.
    /// </summary>
    public static bool fromLiveCinema;
}
