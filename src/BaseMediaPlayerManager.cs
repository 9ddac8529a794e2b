/*
 * Runs a player scene's video. Awake finds or adds the AVPro MediaPlayer on this object and routes
 * its events into the static events; Start builds the VR rig, shows the start layout and then runs
 * ShowUI. Each frame, Update checks for buffering every 0.2 s and LateUpdate pushes the decoded
 * frame to the shown layouts. Other code drives playback through the static LoadVideo,
 * LoadAdsVideo, CloseVideo and ShowMediaPlayer, which rely on the MediaPlayer and layout
 * dictionary that Awake sets up. On disable or destroy the video is closed and that static state
 * is cleared.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using RenderHeads.Media.AVProVideo;
using Galrinex.VrPlayer.Internal;

/// <summary>
/// The part a player scene's manager shares: the AVPro MediaPlayer on this object, its events
/// forwarded as static events, the buffering check, the video layouts and the frame pushed to the
/// shown one. Static members belong to each closed type, so every manager has its own player.
/// </summary>
public abstract class BaseMediaPlayerManager<T> : MonoBehaviour where T : BaseMediaPlayerManager<T>
{

	/// <summary>
	/// One layout per VideoType, created by ShowMediaPlayer the first time its type is asked for.
	/// </summary>
	static Dictionary<VideoType, BaseMediaPlayer> playerDic;
	/// <summary>
	/// Play position in milliseconds at the last buffering check that saw it move.
	/// </summary>
	float oldProgress;
	static string playingUrl = string.Empty;
	/// <summary>
	/// The last ad url opened; LoadAdsVideo compares against it to skip opening the same ad again.
	/// </summary>
	static string playingAdsUrl = string.Empty;
    /// <summary>
    /// Delays an error report by one second. While a report is pending, further errors are not
    /// scheduled, so only the first error code of that second reaches OnPlayError.
    /// </summary>
    Timer timer;
    public static MediaPlayer MediaPlayer { get; private set; }
    public static event System.Action<bool> OnBuffering;
    public static event System.Action OnMetaDataReady;
    public static event System.Action OnReadyToPlay;
    public static event System.Action OnStarted;
    public static event System.Action OnFirstFrameReady;
    public static event System.Action OnFinishedPlaying;
    public static event System.Action OnCloseVideo;
    public static event System.Action<ErrorCode> OnPlayError;
    /// <summary>
    /// Seconds left until the next buffering check.
    /// </summary>
    private float tickTime = 0.2f;
    void Awake()
    {
        playerDic = new Dictionary<VideoType, BaseMediaPlayer>();
        SetupMediaPlayer();
    }

    // Use this for initialization
    void Start () {
        StartCoroutine(StartInit());
	}

    IEnumerator StartInit()
    {
        // The rig must exist before a layout is shown and before ShowUI builds the pages.
        yield return StartCoroutine(InitVRModule());
        ShowMediaPlayer(StartVideoType());
        StartCoroutine(ShowUI());
    }


    // Update is called once per frame
    void Update()
    {
        CheckBuffering();
    }

    void LateUpdate()
    {
        // Runs after every Update of the frame, including the buffering check.
        UpdateTexture();
    }

    void OnDisable()
    {
        // OnDisable and OnDestroy both finish; on the second call MediaPlayer is already null, so
        // only the fields are reset.
        FinishWatching();
    }

    void OnDestroy()
    {
        FinishWatching();
    }

    void SetupMediaPlayer()
    {
        MediaPlayer = gameObject.GetComponent<MediaPlayer>();
        if (null == MediaPlayer)
        {
            MediaPlayer = gameObject.AddComponent<MediaPlayer>();

            // A player added here opens nothing by itself and waits for LoadVideo or LoadAdsVideo.
            MediaPlayer.m_AutoOpen = false;
        }
        MediaPlayer.Events.AddListener(OnMediaPlayerEvent);
    }

    void OnMediaPlayerEvent(MediaPlayer mp, MediaPlayerEvent.EventType et, ErrorCode errorCode)
    {
        switch (et)
        {
            case MediaPlayerEvent.EventType.MetaDataReady:
                if (OnMetaDataReady != null)
                {
                    OnMetaDataReady();
                }
                break;
            case MediaPlayerEvent.EventType.ReadyToPlay:
                if (OnReadyToPlay != null)
                {
                    OnReadyToPlay();
                }
                break;
            case MediaPlayerEvent.EventType.Started:
                if (OnStarted != null)
                {
                    OnStarted();
                }
                break;
            case MediaPlayerEvent.EventType.FirstFrameReady:
                if (OnFirstFrameReady != null)
                {
                    OnFirstFrameReady();
                }
                break;
            case MediaPlayerEvent.EventType.FinishedPlaying:
                if (OnFinishedPlaying != null)
                {
                    OnFinishedPlaying();
                }
                break;
        }
        // This check runs after the switch, so an error code is reported whatever event type
        // carries it.
        if (errorCode != ErrorCode.None && OnPlayError != null)
        {
            Debug.Log("--播放错误--" + errorCode);
            if (timer == null)
            {
                timer = Timer.Register(1f, () =>
                {
                    if (OnPlayError != null)
                    {
                        OnPlayError(errorCode);
                    }
                });
            }
            else if (timer.isDone)
            {
                timer.Cancel();
                timer = Timer.Register(1f, () =>
                {
                    if (OnPlayError != null)
                    {
                        OnPlayError(errorCode);
                    }
                });
            }
        }
    }

    void UpdateTexture()
    {
        if (!ReadyUpdate())
        {
            return;
        }

        // Until the producer has a frame, nothing is drawn and the layouts keep their last
        // texture.
        Texture newFrame = MediaPlayer.TextureProducer.GetTexture(0);

        if (null == newFrame)
        {
            return;
        }

        bool isVerticalFlip = MediaPlayer.TextureProducer.RequiresVerticalFlip();

        // Only shown layouts receive the frame; ShowMediaPlayer keeps a single one shown.
        foreach (var item in playerDic.Values)
        {
            if (!item.IsShow) continue;

            item.UpdateTexture(newFrame, isVerticalFlip);
        }
    }

    bool ReadyUpdate()
    {
        return (null != MediaPlayer)
            && MediaPlayer.TextureProducer != null
            && playerDic != null
            && playerDic.Count > 0;
    }

    void CheckBuffering()
    {
        bool IsBufferring = false;
        // At 60 fps, deltaTime is about 0.0167 s, so the check runs about once every 12 frames.
        tickTime -= Time.deltaTime;
        if (tickTime > 0) return;
        tickTime = 0.2f;
        if (null == MediaPlayer || MediaPlayer.Control == null )
        {
            // With no player or control yet, the video counts as buffering.
            IsBufferring = true;
        }
        else
        {
            var progress=MediaPlayer.Control.GetCurrentTimeMs();
            // The same position at two checks 0.2 s apart while neither paused nor finished counts
            // as buffering. oldProgress is left unchanged in that case, so the state stays true
            // until the position moves.
            if (progress == oldProgress && !MediaPlayer.Control.IsPaused() && !MediaPlayer.Control.IsFinished())
            {
                IsBufferring = true;
            }
            else
            {
                oldProgress = progress;
                IsBufferring = false;
            }
        }
        // Reported at every check, not only when the state changes.
        if (OnBuffering != null)
        {
            OnBuffering(IsBufferring);
        }
    }

    static BaseMediaPlayer CreateMediaPlayer(VideoType type)
    {
        BaseMediaPlayer player = null;
        // Each VideoType with a case gets its own layout class, whose object is named after it.
        switch (type)
        {
            case VideoType.Panorama:
                player = new PanoramaPlayer();
                break;
            case VideoType.LeftRight360:
                player = new LeftRight360Player();
                break;
            case VideoType.TopBottom360:
                player = new TopBottom360Player();
                break;
            case VideoType.LeftRight180:
                player = new LeftRight180Player();
                break;
            case VideoType.TopBottom180:
                player = new TopBottom180Player();
                break;
            case VideoType.LeftRight3D:
                player = new LeftRight3DPlayer();
                break;
            case VideoType.TopBottom3D:
                player = new TopBottom3DPlayer();
                break;
            case VideoType.Common2D:
                player = new Common2DPlayer();
                break;
            case VideoType.Cinema2D:
                player = new Cinema2DPlayer();
                break;
        }
        return player;
    }

    /// <summary>
    /// The layout shown when the scene starts.
    /// </summary>
    protected abstract VideoType StartVideoType();

    /// <summary>
    /// Shows the scene's first pages once the VR module and the layout are set up.
    /// </summary>
    protected abstract IEnumerator ShowUI();

    IEnumerator InitVRModule()
    {
        BaseVRModule vrModule = BaseVRModule.SetupVRModule();
        // One frame passes between building the rig and activating it.
        yield return null;
        vrModule.SetActive(true);
        // False keeps the cameras drawing the skybox.
        vrModule.ClearSkybox(false);
        vrModule.SetPosition(Vector3.zero);
    }

    void FinishWatching()
    {
        if (null != MediaPlayer)
        {
            MediaPlayer.CloseVideo();
        }
        MediaPlayer = null;
        playerDic = null;
        // Cleared to null here, whereas CloseVideo uses empty strings; for a non-empty url, either
        // value lets the next load through.
        playingUrl = null;
        playingAdsUrl = null;
    }

    public static void LoadVideo(string url)
    {
        if (null == MediaPlayer
            || string.IsNullOrEmpty(url)
            )
        {
            // Unlike LoadAdsVideo, this does not skip a url that is already playing; the log only
            // reports whether it matches.
            LogUtil.LogWarning("MediaPlayer null:", (null == MediaPlayer), "url null:", string.IsNullOrEmpty(url), "playingUrl equals url:", string.Equals(playingUrl, url));
            return;
        }
        playingUrl = url;
        // The last argument starts playback as soon as the file or stream is open.
        MediaPlayer.OpenVideoFromFile(MediaPlayer.FileLocation.AbsolutePathOrURL, url, true);
    }

    public static void LoadAdsVideo(string adsurl)
    {
        // The same ad twice in a row is ignored until CloseVideo or FinishWatching resets
        // playingAdsUrl.
        if (null == MediaPlayer || string.IsNullOrEmpty(adsurl) || string.Equals(playingAdsUrl, adsurl))
        {
            LogUtil.LogWarning("MediaPlayer null:", (null == MediaPlayer), "url null:", string.IsNullOrEmpty(adsurl), "playingAdsUrl equals url:", string.Equals(playingAdsUrl, adsurl));
            return;
        }
        playingAdsUrl = adsurl;
        MediaPlayer.OpenVideoFromFile(MediaPlayer.FileLocation.AbsolutePathOrURL, adsurl, true);
    }

    public static void CloseVideo()
    {
        if (null == MediaPlayer)
        {
            return;
        }
        if (OnCloseVideo != null)
        {
            // Listeners hear of the close before playback stops.
            OnCloseVideo();
        }
        // Clearing both urls lets the same video or ad be loaded again afterwards.
        playingUrl = string.Empty;
        playingAdsUrl = string.Empty;
        MediaPlayer.Control.Stop();
    }

    public static void ShowMediaPlayer(VideoType type)
    {
        BaseMediaPlayer player = null;
        // A layout is created once per type and reused on later calls.
        if (!playerDic.TryGetValue(type, out player))
        {
            player = CreateMediaPlayer(type);
            playerDic[type] = player;
        }
        // Every other layout is hidden, so switching type leaves only the requested one shown.
        foreach (var item in playerDic)
        {
            if (item.Key == type)
            {
                item.Value.Show();
            }
            else
            {
                item.Value.Hide();
            }
        }
    }
}
