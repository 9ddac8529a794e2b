/*
 * Base class for player UI pages that adds shared helpers. They leave the player for one of two
 * scenes, attach EventTrigger callbacks to objects and keep a single cancellable timer. They also
 * save and restore a per-set playback position through the device, and tell live stream URLs apart
 * so those are never seeked.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using Galrinex.VrPlayer;
using Galrinex.VrPlayer.Device;
using Galrinex.VrPlayer.Internal;
public class BasePlayerUIPage : UIPage
{
    public BasePlayerUIPage(UIType type, UIMode mod)
        : base(type, mod)
    {

    }
    public virtual void OnBackClick()
    {
        // A target scene ID of 1 returns to MainUI with a fade; any other value loads Start
        // directly.
        if (AppConst.selectedVideoData.targetSceneID == 1)
        {
            LogUtil.Log("退出到- MainUI");
            Singleton<SceneController>.Instance.LoadSceneFadeInOut("MainUI");
        }
        else
        {
            LogUtil.Log("退出到- Start");
            SceneController.LoadScene("Start");
        }

    }

    /// <summary>
    /// 添加GameObject的触发时间
    /// </summary>
    public void AddTriggersEvent(GameObject obj, EventTriggerType eventID, UnityEngine.Events.UnityAction<BaseEventData> action)
    {

        EventTrigger eventTrigger;
        // An existing EventTrigger is reused, so each call appends one more entry; calling twice
        // with the same event adds the callback twice.
        if (obj.GetComponent<EventTrigger>() != null)
        {
            eventTrigger = obj.GetComponent<EventTrigger>();
        }
        else
        {
            eventTrigger = obj.AddComponent<EventTrigger>();
        }

        if (eventTrigger.triggers.Count == 0)
        {
            eventTrigger.triggers = new List<EventTrigger.Entry>();
        }

        EventTrigger.Entry entry = new EventTrigger.Entry { eventID = eventID };
        entry.callback.AddListener(action);
        eventTrigger.triggers.Add(entry);
    }

    Timer myTimer;
    public void StartTimer(float duration, Action onComplete)
    {
        // Cancelling the previous timer first keeps at most one pending callback per page.
        if (myTimer != null)
        {
            myTimer.Cancel();
        }
        myTimer = Timer.Register(duration, onComplete);
    }

    public void StopTimer()
    {
        if (myTimer != null)
        {
            myTimer.Cancel();
        }
    }

    public void SeekToRecordTime(string setID)
    {
        if (CheckIsLiveURL(AppConst.selectedVideoData.selectedUrl))
            return;

        float time = BaseDevice.GetDevice().GetTempPlayTime(setID);
        // A stored time of zero or below leaves the playback position where it is.
        if (time > 0)
        {
            // The stored value is in thousandths: RecordPlayTime with 12.5 stores 12500, and here
            // 12500 * 0.001 seeks back to 12.5.
            MediaPlayerManager.MediaPlayer.Control.Seek(time * 0.001f);
        }
    }

    public void RecordPlayTime(string setID, float time)
    {
        BaseDevice.GetDevice().SetTempPlayTime(setID, time * 1000);
    }
    /// <summary>
    /// To display the recommended content
    /// </summary>
    public virtual void ShowRecommendContent(){}

    public bool CheckIsLiveURL(string url)
    {
        if (url.StartsWith("rtsp") || url.StartsWith("rtmp") || url.EndsWith("m3u8") || url.EndsWith("flv"))
            return true;
        else
            return false;
    }

}
