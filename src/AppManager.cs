/// <summary>
/// Opens the player scene for a video: Cinema for cinema videos, InteractiveVideo for interactive
/// ones, VRPlayer for every other type.
/// </summary>
public static class AppManager
{
    public static void LoadLevel(VideoType type)
    {
        string scene;
        if (AppConst.selectedVideoData != null && AppConst.selectedVideoData.is_interaction)
        {
            scene = "InteractiveVideo";
        }
        else if (type == VideoType.Cinema2D)
        {
            scene = "Cinema";
        }
        else
        {
            scene = "VRPlayer";
        }
        Singleton<SceneController>.Instance.LoadSceneFadeInOut(scene);
    }
}
