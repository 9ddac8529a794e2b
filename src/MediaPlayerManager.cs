using System.Collections;
using UnityEngine.SceneManagement;
using Galrinex.VrPlayer.Internal;

/// <summary>
/// Plays the on-demand video in the player scenes: "VRPlayer" (every layout) and "Cinema" (the 2D
/// cinema). Both start in the phone view, whose dual-eye button switches to the headset view.
/// </summary>
public class MediaPlayerManager : BaseMediaPlayerManager<MediaPlayerManager>
{
    /// <summary>
    /// The phone view takes touch input through the event system; the headset view turns it off
    /// and selects by gaze.
    /// </summary>
    public static void SwitchEventSystem(bool active)
    {
        UIRoot.ActiveEventSystem(active);
    }

    protected override VideoType StartVideoType()
    {
        return AppConst.selectedVideoData.GetVideoType();
    }

    protected override IEnumerator ShowUI()
    {
        yield return Yielders.GetWaitForSeconds(0.1f);
        BaseVRModule.SetupVRModule().EnableVR(false);
        if (SceneManager.GetActiveScene().name.Equals("Cinema"))
        {
            UIManager.ShowPage<PlayerCinema2dPage>();
        }
        else
        {
            UIManager.ShowPage<Player2DPage>();
        }
    }
}
