using System.Collections;
using UnityEngine.SceneManagement;
using Galrinex.VrPlayer.Internal;

/// <summary>
/// Plays the on-demand video in the player scenes: "VRPlayer" (every layout) and "Cinema" (the 2D
/// cinema). Both start in the phone view, whose dual-eye button switches to the headset view,
/// unless the video was started from the headset view.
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

    /// <summary>
    /// Set by the headset view's up-next list, so that the video it starts opens in the headset
    /// view too; the next player scene reads it once. Plain 2D videos have no headset view.
    /// </summary>
    public static bool playInVR;

    protected override IEnumerator ShowUI()
    {
        yield return Yielders.GetWaitForSeconds(0.1f);
        bool inVR = playInVR && AppConst.selectedVideoData.GetVideoType() != VideoType.Common2D;
        playInVR = false;
        BaseVRModule.SetupVRModule().EnableVR(inVR);
        bool isCinema = SceneManager.GetActiveScene().name.Equals("Cinema");
        if (inVR && isCinema)
        {
            UIManager.ShowPage<FollowPage>();
            UIManager.ShowPage<PlayerCinemaPage>();
        }
        else if (inVR)
        {
            UIManager.ShowPage<Player3DPage>();
        }
        else if (isCinema)
        {
            UIManager.ShowPage<PlayerCinema2dPage>();
        }
        else
        {
            UIManager.ShowPage<Player2DPage>();
        }
    }
}
