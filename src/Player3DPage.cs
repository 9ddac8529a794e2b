using UnityEngine;
using UnityEngine.UI;
using Galrinex.VrPlayer.Internal;

/// <summary>
/// The headset (VR mode) view of the player: title, play and pause, progress, back, and the
/// single-eye button back to the phone view (Player2DPage). An online video that ends leads to
/// Recommend3DPage, as the phone view leads to Recommend2DPage.
/// </summary>
public class Player3DPage : BasePlayerUIPage
{
    private Text txtVideoTitle;
    private Text txtCurrentTime;
    private Text txtTotalTime;
    private Slider sliderProgress;
    private Button btnPlay;
    private Button btnPause;
    private Timer progressTimer;
    /// <summary>
    /// The progress last written to the slider, so that only a move by the user seeks.
    /// </summary>
    private float shownProgress;

    public Player3DPage()
        : base(UIType.Root3D, UIMode.HideOther)
    {
        uiPath = "UIPrefabs/Player3DPage";
    }

    public override void Awake(GameObject go)
    {
        txtVideoTitle = go.transform.Find("TopBar/TxtVideoTitle").GetComponent<Text>();
        go.transform.Find("TopBar/BtnBack").GetComponent<Button>().onClick.AddListener(OnBackClick);
        txtCurrentTime = go.transform.Find("BottomBar/TxtCurrentTime").GetComponent<Text>();
        txtTotalTime = go.transform.Find("BottomBar/TxtTotalTime").GetComponent<Text>();
        sliderProgress = go.transform.Find("BottomBar/SliderProgress").GetComponent<Slider>();
        sliderProgress.onValueChanged.AddListener(OnProgressChanged);
        btnPlay = go.transform.Find("BottomBar/BtnPlay").GetComponent<Button>();
        btnPlay.onClick.AddListener(() => SetPlaying(true));
        btnPause = go.transform.Find("BottomBar/BtnPause").GetComponent<Button>();
        btnPause.onClick.AddListener(() => SetPlaying(false));
        go.transform.Find("BottomBar/BtnSingleEye").GetComponent<Button>().onClick.AddListener(OnSingleEyeClick);
    }

    public override void Refresh()
    {
        MediaPlayerManager.OnFirstFrameReady += OnFirstFrameReady;
        MediaPlayerManager.OnFinishedPlaying += OnFinishedPlaying;
        InputManager.OnEscapeClick += OnBackClick;
        txtVideoTitle.text = AppConst.selectedVideoData.name;
        // From the phone view the video plays on; after it ended (replay, or a recommended video)
        // the selected one is opened.
        bool isOpen = MediaPlayerManager.MediaPlayer.Control.IsPlaying() || MediaPlayerManager.MediaPlayer.Control.IsPaused();
        if (!isOpen)
        {
            MediaPlayerManager.LoadVideo(AppConst.selectedVideoData.selectedUrl);
        }
        ShowPlayButton(isOpen && MediaPlayerManager.MediaPlayer.Control.IsPaused());
        // A looped timer of no duration fires every frame until Hide cancels it.
        progressTimer = Timer.Register(0f, RefreshProgress, null, true, false, UIRoot.Instance);
    }

    public override void Hide()
    {
        MediaPlayerManager.OnFirstFrameReady -= OnFirstFrameReady;
        MediaPlayerManager.OnFinishedPlaying -= OnFinishedPlaying;
        InputManager.OnEscapeClick -= OnBackClick;
        progressTimer.Cancel();
        base.Hide();
    }

    public override void OnBackClick()
    {
        RecordPlayTime(AppConst.selectedVideoData.videoSetID, MediaPlayerManager.MediaPlayer.Control.GetCurrentTimeMs());
        LeaveVideo();
        AppConst.isAdsFinish = false;
        base.OnBackClick();
    }

    /// <summary>
    /// Only online panoramas have recommendations, as in the phone view; other videos go back.
    /// </summary>
    public override void ShowRecommendContent()
    {
        VideoData video = AppConst.selectedVideoData;
        if (video.isLocal || string.IsNullOrEmpty(video.videoSetID) || video.GetVideoType() != VideoType.Panorama)
        {
            OnBackClick();
            return;
        }
        LeaveVideo();
        UIManager.ShowPage<Recommend3DPage>();
    }

    /// <summary>
    /// Closes this page.
    /// </summary>
    protected virtual void ClosePage()
    {
        UIManager.ClosePage<Player3DPage>();
    }

    /// <summary>
    /// Shows the phone view that this page was opened from.
    /// </summary>
    protected virtual void ShowPhonePage()
    {
        UIManager.ShowPage<Player2DPage>();
    }

    /// <summary>
    /// Sends the play statistics, stops the video and closes the page.
    /// </summary>
    void LeaveVideo()
    {
        if (AppConst.statisticsData != null)
        {
            AppConst.statisticsData.SendData();
        }
        MediaPlayerManager.CloseVideo();
        ClosePage();
    }

    /// <summary>
    /// The phone view opens the video again; the position recorded here is where it resumes.
    /// </summary>
    void OnSingleEyeClick()
    {
        RecordPlayTime(AppConst.selectedVideoData.videoSetID, MediaPlayerManager.MediaPlayer.Control.GetCurrentTimeMs());
        MediaPlayerManager.MediaPlayer.CloseVideo();
        ClosePage();
        BaseVRModule.SetupVRModule().EnableVR(false);
        ShowPhonePage();
    }

    void OnFirstFrameReady()
    {
        SeekToRecordTime(AppConst.selectedVideoData.videoSetID);
    }

    void OnFinishedPlaying()
    {
        if (AppConst.statisticsData != null)
        {
            AppConst.statisticsData.play_full = true;
        }
        ShowRecommendContent();
        // -1 records the video as watched to the end; after the way back, which records the position.
        RecordPlayTime(AppConst.selectedVideoData.videoSetID, -1f);
    }

    void SetPlaying(bool isPlaying)
    {
        ShowPlayButton(!isPlaying);
        if (isPlaying)
        {
            MediaPlayerManager.MediaPlayer.Play();
        }
        else
        {
            MediaPlayerManager.MediaPlayer.Pause();
        }
    }

    void ShowPlayButton(bool isPaused)
    {
        btnPlay.gameObject.SetActive(isPaused);
        btnPause.gameObject.SetActive(!isPaused);
    }

    void RefreshProgress()
    {
        float current = MediaPlayerManager.MediaPlayer.Control.GetCurrentTimeMs();
        float duration = MediaPlayerManager.MediaPlayer.Info.GetDurationMs();
        txtCurrentTime.text = Utils.ConvertTimeIntToStr(current);
        txtTotalTime.text = Utils.ConvertTimeIntToStr(duration);
        shownProgress = duration > 0 ? current / duration : 0f;
        sliderProgress.value = shownProgress;
    }

    void OnProgressChanged(float value)
    {
        // Live streams cannot seek.
        if (value != shownProgress && !CheckIsLiveURL(AppConst.selectedVideoData.selectedUrl))
        {
            MediaPlayerManager.MediaPlayer.Control.Seek(value * MediaPlayerManager.MediaPlayer.Info.GetDurationMs());
        }
    }
}
