/*
 * Manages a live-stream player that starts in 2D cinema mode, enables VR, opens its follow and
 * cinema pages, and passes real-time talk toggles to listeners through a static flag and event.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using RenderHeads.Media.AVProVideo;
using Galrinex.VrPlayer.Internal;

public class LiveMediaPlayerManager : BaseMediaPlayerManager<LiveMediaPlayerManager> {

    static GameObject cinemaObj;
    public static event System.Action<bool> OnRealTimeUISwitch;
    public static bool isRealtimeTalk { get; private set; }

    protected override VideoType StartVideoType()
    {
        return VideoType.Cinema2D;
    }

    protected override IEnumerator ShowUI()
    {
        yield return Yielders.GetWaitForSeconds(0.1f);
        BaseVRModule.SetupVRModule().EnableVR(true);
        UIManager.ShowPage<FollowPage>();
        // This one-frame yield makes the cinema page open a frame after the follow page.
        yield return null;
        UIManager.ShowPage<PlayerLiveCinemaPage>();
        UIRoot.MaxYaw = 50;
    }

    public static void RealtimeTalkSwitch(bool isOn)
    {
        // The flag follows every request, so a page subscribing later reads the state it asks for.
        isRealtimeTalk = isOn;
        // With no subscribers, the event is null and invoking it would throw.
        if (OnRealTimeUISwitch != null)
        {
            OnRealTimeUISwitch(isOn);
        }
    }
}
