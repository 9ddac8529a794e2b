/*
 * Runs the 2D (non-VR) video player screen. Awake finds the UI elements by hierarchy path and
 * attaches listeners. Refresh either plays an ad first or loads the selected video, subscribes to
 * MediaPlayerManager events and starts the progress loop. Hide undoes those subscriptions, and
 * AppConst.isAdsFinish decides which handler set is removed. AppConst.selectedVideoData is shared
 * state throughout: it must be set before Awake, because both dropdowns are built from it there.
 * User actions can move to the 3D player page or the recommendation page.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;
using Galrinex.VrPlayer.Internal;

public class Player2DPage:BasePlayerUIPage
{
    //GuidePage
    private RectTransform rectPage1;
    private RectTransform rectPage2;

    //TopBar
    private Image definitionImage;
    private Image typeImage;
    private Text definitionText;
    private Text typeText;
    private Text txtVideoTitle;
    //BottomBar
    private Text txtCurrentTime;
    private Text txtTotalTime;

    private Button btnBack;
    private Button btnPlay;
    private Button btnPause;
    private Button btnDualEye;
    private Button btnSlide;
    private Button btnGyro;
    private Button btnUISwitch;
    //Next Step And Last Step
    private Button btnNextStep;
    private Button btnLastStep;
    private Button btnFinishGuide;

    private Dropdown dropdownDefinition;
    private Dropdown dropdownVideoType;
    /// <summary>
    /// Parallel to the definition dropdown's options: option i maps to definitionList[i], so both
    /// are only ever appended together in InsertItemToDefiDropDown.
    /// </summary>
    private List<Definition> definitionList = new List<Definition>();
    /// <summary>
    /// Parallel to the video-type dropdown's options, kept in step by InsertItemToVideoDropDown.
    /// </summary>
    private List<VideoType> videoTypeList = new List<VideoType>();
    private Dictionary<string, Text> textDic = new Dictionary<string, Text>();

    //播放器参数
    private Slider sliderProgressBar;//进度条
    /// <summary>
    /// Current position as a fraction 0..1 written by Refresh2DProgress; OnVideoSliderValueChanged
    /// compares the slider value to it to skip seeking when the loop itself moved the slider.
    /// </summary>
    private float videoPlayingCourse;//视频播放进度
    /// <summary>
    /// Duration in milliseconds, refreshed every frame by the progress loop and used to turn slider
    /// fractions back into seek times.
    /// </summary>
    private float videoDuration;//视频总时长

    //shows and hides
    private GameObject topBarGo;
    private GameObject bottomBarGo;
    private GameObject bgGo;
    private GameObject loadingPanel;
    private GameObject guidePage;
    private CanvasGroup topBarCanGroup;
    private CanvasGroup bottomBarCanGroup;

    /// <summary>
    /// Whether the top and bottom bars are currently faded in; only setUIstate writes it, and
    /// OnUISwitchClick reads it to toggle.
    /// </summary>
    private bool is2dBarShow;
    private bool isScreenDraging = false;//用户正在拖拽视频屏幕时值为true
    private bool isSliderDraging = false;//用户正在拖动滑块时值为true

    /// <summary>
    /// Refresh2DProgress keeps looping only while this is true; clearing it ends the loop at its
    /// next resume.
    /// </summary>
    private bool coroutineFlag = false;//用于控制协程

    /// <summary>
    /// Auto-hide timer for the bars; cancelled on every toggle so an older timer cannot hide bars
    /// shown later.
    /// </summary>
    private Timer myTimer;

    /// <summary>
    /// Starting local x of guide page 2, reused as the slide offset between the two guide pages.
    /// </summary>
    private float distance;

    /// <summary>
    /// Last type applied by ChangeVideoType; it starts at the enum's default value until the first
    /// change.
    /// </summary>
    private VideoType currType;

    public Player2DPage() :
        base(UIType.Root2D, UIMode.HideOther) {
        uiPath = "UIPrefabs/Player2DPage";
    }
    public override void Awake(GameObject go)
    {
        //TopBar
        definitionImage = go.transform.FindChild("TopBar/Bg/Definition").GetComponent<Image>();
        typeImage = go.transform.FindChild("TopBar/Bg/Type").GetComponent<Image>();
        definitionText = go.transform.FindChild("TopBar/Bg/Definition/DropdownDefinition/Label").GetComponent<Text>();
        typeText = go.transform.FindChild("TopBar/Bg/Type/DropdownVideoType/Label").GetComponent<Text>();
        dropdownDefinition = go.transform.FindChild("TopBar/Bg/Definition/DropdownDefinition").GetComponent<Dropdown>();
        // Must run after dropdownDefinition is found, since it fills that dropdown.
        InitDefinitionDropdown();
        dropdownVideoType = go.transform.FindChild("TopBar/Bg/Type/DropdownVideoType").GetComponent<Dropdown>();
        // Also colours typeImage and typeText, which are assigned above, so this order is
        // required.
        InitVideoTypeDropdown();
        //BottomBar
        txtVideoTitle = go.transform.FindChild("TopBar/Bg/TxtVideoTitle").GetComponent<Text>();
        txtCurrentTime = go.transform.FindChild("BottomBar/TxtCurrentTime").GetComponent<Text>();
        txtTotalTime = go.transform.FindChild("BottomBar/TxtTotalTime").GetComponent<Text>();
        //TopBar
        btnBack = go.transform.FindChild("TopBar/BtnBack").GetComponent<Button>();
        btnBack.onClick.AddListener(OnBackClick);
        //BottomBar
        btnPlay = go.transform.FindChild("BottomBar/BtnPlay").GetComponent<Button>();
        btnPlay.onClick.AddListener(OnPlayClick);
        btnPlay.gameObject.SetActive(false);
        btnPause = go.transform.FindChild("BottomBar/BtnPause").GetComponent<Button>();
        btnPause.onClick.AddListener(OnPauseClick);
        btnGyro = go.transform.FindChild("BottomBar/BtnGyro").GetComponent<Button>();
        btnGyro.onClick.AddListener(OnGyroClick);
        btnGyro.gameObject.SetActive(false);
        btnSlide = go.transform.FindChild("BottomBar/BtnSlide").GetComponent<Button>();
        btnSlide.onClick.AddListener(OnSlideClick);
        btnSlide.gameObject.SetActive(true);
        btnDualEye = go.transform.FindChild("BottomBar/BtnDualEye").GetComponent<Button>();
        btnDualEye.onClick.AddListener(OnDualEyeClick);
        btnUISwitch = go.transform.FindChild("BtnUISwitch").GetComponent<Button>();
        // The full-screen switch layer uses EventTrigger entries; the drag flags they set let
        // OnUISwitchClick ignore taps that were really drags.
        AddTriggersEvent(btnUISwitch.gameObject, EventTriggerType.BeginDrag, OnUISwitchBeginDrag);
        AddTriggersEvent(btnUISwitch.gameObject, EventTriggerType.EndDrag, OnUISwitchEndDrag);
        AddTriggersEvent(btnUISwitch.gameObject, EventTriggerType.PointerClick, OnUISwitchClick);

        topBarGo = go.transform.Find("TopBar").gameObject;
        bottomBarGo = go.transform.Find("BottomBar").gameObject;
        bgGo = go.transform.Find("TopBar/Bg").gameObject;
        // CanvasGroups are added at runtime so each bar can be faded and have its raycasts blocked
        // as one unit.
        topBarCanGroup = topBarGo.AddComponent<CanvasGroup>();
        bottomBarCanGroup = bottomBarGo.AddComponent<CanvasGroup>();

        //播放器参数
        sliderProgressBar = go.transform.FindChild("BottomBar/SliderProgress").GetComponent<Slider>();
        sliderProgressBar.onValueChanged.AddListener(OnVideoSliderValueChanged);
        // Begin and end drag toggle isSliderDraging, which stops the progress loop from
        // overwriting the slider while the user holds it.
        AddTriggersEvent(sliderProgressBar.gameObject, EventTriggerType.BeginDrag, OnVideoSliderDown); // 按下滑块
        AddTriggersEvent(sliderProgressBar.gameObject, EventTriggerType.EndDrag, OnVideoSliderUp); // 松开滑块
        // 加载Loading初始化，true为显示自行设计loading,false表示显示系统loading
        go.transform.Find("LoadingPanel/SDKLoadingPanel").gameObject.SetActive(false);
        go.transform.Find("LoadingPanel/OneselfLoadingPanel").gameObject.SetActive(true);
        loadingPanel = go.transform.Find("LoadingPanel").gameObject;
        loadingPanel.SetActive(false);
        //GuidePanel
        guidePage = go.transform.FindChild("GuidePage").gameObject;
        guidePage.SetActive(false);
        // Guide buttons are only looked up while the first-use key is absent; OnFinishGuideClick
        // writes that key, so later Awake calls skip this block.
        if (!PlayerPrefs.HasKey("2DPlayerFirstUseFlag"))
        {
            btnNextStep = go.transform.FindChild("GuidePage/page1/btnNextStep").GetComponent<Button>();
            btnNextStep.onClick.AddListener(OnNextStepClick);
            btnLastStep = go.transform.FindChild("GuidePage/page2/btnLastStep").GetComponent<Button>();
            btnLastStep.onClick.AddListener(OnLastStepClick);
            btnFinishGuide = go.transform.FindChild("GuidePage/page2/btnFinishGuide").GetComponent<Button>();
            btnFinishGuide.onClick.AddListener(OnFinishGuideClick);
            rectPage1 = go.transform.FindChild("GuidePage/page1").GetComponent<RectTransform>();
            rectPage2 = go.transform.FindChild("GuidePage/page2").GetComponent<RectTransform>();
            distance = rectPage2.localPosition.x;

        }
    }
    public override void Refresh()
    {
        if(GazeInputModule.gazePointer!=null)
        {
            GazeInputModule.gazePointer.OnGazeDisabled();
        }
        // The ad plays first only when an ad exists, its type matches the video's type, it has not
        // finished yet, and the video is not local. The controls are hidden and only
        // On2dAdsFinished is subscribed, which loads the main video afterwards.
        if(AppConst.selectedVideoData.ad!=null&&AppConst.selectedVideoData.ad.type==AppConst.selectedVideoData.type&&!AppConst.isAdsFinish&&!AppConst.selectedVideoData.isLocal)
        {
            bgGo.SetActive(false);
            bottomBarGo.SetActive(false);
            btnUISwitch.gameObject.SetActive(false);
            MediaPlayerManager.OnFinishedPlaying += On2dAdsFinished;
            string adsurl= AppConst.selectedVideoData.ad.resource;
            UIRoot.Instance.StartCoroutine(PlayAdsVideo(adsurl,0.2f));
        }
        else
        {
            bgGo.SetActive(true);
            bottomBarGo.SetActive(true);
            btnUISwitch.gameObject.SetActive(true);
            // Marking ads finished here makes Hide remove the main-video handlers subscribed on
            // the next lines.
            AppConst.isAdsFinish = true;
            MediaPlayerManager.OnFirstFrameReady += OnFirstFrameReady;
            MediaPlayerManager.OnFinishedPlaying += OnFinishedPlaying;
            string url = AppConst.selectedVideoData.selectedUrl;
            UIRoot.Instance.StartCoroutine(PlayVideo(url, 0.2f));
        }
        MediaPlayerManager.SwitchEventSystem(true);
        // RefreshUI ends with OnUISwitchClick(null), so the bars are toggled, and if shown they
        // start the 8-second auto-hide.
        RefreshUI();
        StartCoroutine();
        MediaPlayerManager.OnBuffering += OnBuffering2D;
        InputManager.OnEscapeClick += OnBackClick;

        txtCurrentTime.text = Utils.ConvertTimeIntToStr(0);
        txtTotalTime.text = Utils.ConvertTimeIntToStr(0);
        // On first use the guide is shown and playback paused; OnFinishGuideClick resumes it.
        if (!PlayerPrefs.HasKey("2DPlayerFirstUseFlag"))
        {
            guidePage.SetActive(true);
            UIRoot.Instance.StartCoroutine(DelayTime(0.3f));
            OnPauseClick();
        }
    }
    public override void Hide()
    {
        // Resets to gyro control and the slide button state before leaving the page.
        OnGyroClick();
        // Mirrors Refresh: the flag tells whether the ad handler or the main-video handlers are
        // still subscribed.
        if(AppConst.isAdsFinish)
        {
            MediaPlayerManager.OnFirstFrameReady-= OnFirstFrameReady;
            MediaPlayerManager.OnFinishedPlaying -= OnFinishedPlaying;
        }
        else
        {
            MediaPlayerManager.OnFinishedPlaying -= On2dAdsFinished;
        }
        // Forced true after unsubscribing; OnBackClick may set it back to false afterwards.
        AppConst.isAdsFinish = true;
        InputManager.OnEscapeClick -= OnBackClick;
        MediaPlayerManager.OnBuffering -= OnBuffering2D;
        StopCoroutine();
        // Hides the loading panel and passes the final state to the LogFps timer.
        OnBuffering2D(false);
        MediaPlayerManager.SwitchEventSystem(false);
        BaseVRModule.SetupVRModule().EnableGyro(true);
        base.Hide();
    }

    //协程等待时间后播放视频，避免渲染失败
    IEnumerator PlayVideo(string url, float time)
    {
        yield return Yielders.GetWaitForSeconds(time);
        MediaPlayerManager.LoadVideo(url);
    }
    IEnumerator PlayAdsVideo(string adsurl, float time)
    {
        yield return Yielders.GetWaitForSeconds(time);
        MediaPlayerManager.LoadAdsVideo(adsurl);
    }
    /// <summary>
    /// Re-enables the controls hidden during the ad, stamps the statistics start time, then seeks
    /// to the recorded time for this videoSetID.
    /// </summary>
    void OnFirstFrameReady()
    {
        bgGo.SetActive(true);
        bottomBarGo.SetActive(true);
        btnUISwitch.gameObject.SetActive(true);
        SaveStartTime();
        SeekToRecordTime(AppConst.selectedVideoData.videoSetID);
    }
    /// <summary>
    /// Marks a full play in the statistics, shows recommendations or leaves the page, and records
    /// -1.0f rather than a position for the video set.
    /// </summary>
    void OnFinishedPlaying()
    {
        if(AppConst.statisticsData!=null)
        {
            AppConst.statisticsData.play_full = true;
        }
        ShowRecommendContent();
        RecordPlayTime(AppConst.selectedVideoData.videoSetID, -1.0f);
    }
    /// <summary>
    /// Does nothing when no statistics object exists; otherwise starts the LogFps timer and stores
    /// the local time as a string.
    /// </summary>
    void SaveStartTime()
    {
        if(AppConst.statisticsData!=null)
        {
            Singleton<LogFps>.Instance.StartKeepTimer();
            AppConst.statisticsData.start_time = DateTime.Now.ToString();
        }
    }
    /// <summary>
    /// Local videos get an empty dropdown with no listener. Otherwise entries are added in SD, HD,
    /// UHD order for each non-empty URL; for example, only hd_url and uhd_url give index 0 = HD and
    /// index 1 = UHD.
    /// </summary>
    private void InitDefinitionDropdown()
    {
        definitionList.Clear();
        dropdownDefinition.ClearOptions();
        if (AppConst.selectedVideoData.isLocal)
        {
            return;
        }
        if (!String.IsNullOrEmpty(AppConst.selectedVideoData.sd_url))
        {
            InsertItemToDefiDropDown(Definition.SD, "标清");
        }
        if (!String.IsNullOrEmpty(AppConst.selectedVideoData.hd_url))
        {
            InsertItemToDefiDropDown(Definition.HD, "高清");
        }
        if (!String.IsNullOrEmpty(AppConst.selectedVideoData.uhd_url))
        {
            InsertItemToDefiDropDown(Definition.UHD, "超清");
        }
        dropdownDefinition.onValueChanged.AddListener(OnDefinitionChanged);
    }
    void InsertItemToDefiDropDown(Definition definition, string definitionName)
    {
        Dropdown.OptionData option = new Dropdown.OptionData();
        option.text = definitionName;
        dropdownDefinition.options.Add(option);
        definitionList.Add(definition);
    }
    /// <summary>
    /// Setting dropdownDefinition.value in RefreshDefinitionShow can raise this listener, so the
    /// same-definition check stops a needless reload.
    /// </summary>
    void OnDefinitionChanged(int defiIndex)
    {
        if (defiIndex < 0 || defiIndex >= definitionList.Count)
        {
            return;
        }
        Definition definition = definitionList[defiIndex];
        if (definition == AppConst.selectedVideoData.definition)
        {
            return;
        }
        // The position is recorded under videoSetID before the stream is closed below.
        RecordPlayTime(AppConst.selectedVideoData.videoSetID, MediaPlayerManager.MediaPlayer.Control.GetCurrentTimeMs());

        switch (definition)
        {
            case Definition.SD:
                MediaPlayerManager.MediaPlayer.CloseVideo();
                AppConst.selectedVideoData.definition = Definition.SD;
                break;
            case Definition.HD:
                MediaPlayerManager.MediaPlayer.CloseVideo();
                AppConst.selectedVideoData.definition = Definition.HD;
                break;
            case Definition.UHD:
                MediaPlayerManager.MediaPlayer.CloseVideo();
                AppConst.selectedVideoData.definition = Definition.UHD;
                break;
            default:
                MediaPlayerManager.MediaPlayer.CloseVideo();
                AppConst.selectedVideoData.definition = Definition.HD;
                break;
        }
        MediaPlayerManager.LoadVideo(AppConst.selectedVideoData.selectedUrl);
    }

    /// <summary>
    /// Local files get all six choices at full opacity and can switch type. Remote videos get a
    /// single entry for their own type, dimmed to alpha 153 of 255, and the dropdown is locked. An
    /// unknown remote type shows the Panorama label but stores the actual type.
    /// </summary>
    private void InitVideoTypeDropdown()
    {
        videoTypeList.Clear();
        dropdownVideoType.ClearOptions();

        VideoType videoType = AppConst.selectedVideoData.GetVideoType();
        if (AppConst.selectedVideoData.isLocal)
        {
            typeImage.color = new Color32(255, 255, 255, 255);
            typeText.color = new Color32(255, 255, 255, 255);
            InsertItemToVideoDropDown(VideoType.Panorama, "全景");
            InsertItemToVideoDropDown(VideoType.LeftRight360, "左右360");
            InsertItemToVideoDropDown(VideoType.TopBottom360, "上下360");
            InsertItemToVideoDropDown(VideoType.LeftRight180, "左右180");
            InsertItemToVideoDropDown(VideoType.TopBottom180, "上下180");
            InsertItemToVideoDropDown(VideoType.Common2D, "原片");
            dropdownVideoType.interactable = true;
        }
        else
        {
            typeImage.color = new Color32(255, 255, 255, 153);
            typeText.color = new Color32(255, 255, 255, 153);
            switch (videoType)
            {
                case VideoType.Panorama:
                    InsertItemToVideoDropDown(videoType, "全景");
                    break;
                case VideoType.LeftRight360:
                    InsertItemToVideoDropDown(videoType, "左右360");
                    break;
                case VideoType.TopBottom360:
                    InsertItemToVideoDropDown(videoType, "上下360");
                    break;
               
                case VideoType.LeftRight180:
                    InsertItemToVideoDropDown(videoType, "左右180");
                    break;
                case VideoType.TopBottom180:
                    InsertItemToVideoDropDown(videoType, "上下180");
                    break;
                case VideoType.LeftRight3D:
                    InsertItemToVideoDropDown(videoType, "左右3D");
                    break;
                case VideoType.TopBottom3D:
                    InsertItemToVideoDropDown(videoType, "上下3D");
                    break;
                case VideoType.Common2D:
                    InsertItemToVideoDropDown(videoType, "原片");
                    break;
                case VideoType.Cinema2D:
                    InsertItemToVideoDropDown(videoType, "影院2D");
                    break;
                default:
                    InsertItemToVideoDropDown(videoType, "全景");
                    break;
            }
            dropdownVideoType.interactable = false;
        }
        SetVideoNameByType(videoType);
        // The value is set before the listener is added, so this initial selection does not
        // trigger OnVideoTypeChanged.
        dropdownVideoType.value = videoTypeList.IndexOf(videoType);
        dropdownVideoType.onValueChanged.AddListener(OnVideoTypeChanged);
    }

    void InsertItemToVideoDropDown(VideoType type, string typeName)
    {
        Dropdown.OptionData option = new Dropdown.OptionData();
        option.text = typeName;
        dropdownVideoType.options.Add(option);
        videoTypeList.Add(type);
    }
    /// <summary>
    /// Writes the caption directly; a type with no case leaves the caption empty.
    /// </summary>
    void SetVideoNameByType(VideoType type)
    {
        string typeName=string.Empty;
        switch (type)
        {
            case VideoType.Panorama:
                typeName = "全景";
                break;
            case VideoType.LeftRight360:
                typeName = "左右360";
                break;
            case VideoType.TopBottom360:
                typeName = "上下360";
                break;
            case VideoType.LeftRight180:
                typeName = "左右180";
                break;
            case VideoType.TopBottom180:
                typeName = "上下180";
                break;
            case VideoType.LeftRight3D:
                typeName = "左右3D";
                break;
            case VideoType.TopBottom3D:
                typeName = "上下3D";
                break;
            case VideoType.Common2D:
                typeName = "原片";
                break;
            case VideoType.Cinema2D:
                typeName = "影院2D";
                break;
            default:
                break;
        }
        dropdownVideoType.captionText.text = typeName;
    }
    void OnVideoTypeChanged(int typeIndex)
    {
        // Runs on UIRoot's coroutine host.
        UIRoot.Instance.StartCoroutine(SwitchPlayMode(typeIndex));
    }
   
    //常见2D不用进入VR状态
    IEnumerator SwitchPlayMode(int typeIndex)
    {
        // Waits about 0.15 s before applying the chosen type.
        yield return Yielders.GetWaitForSeconds(0.151f);
        ChangeVideoType(typeIndex);
    }
    /// <summary>
    /// Out-of-range indices and a repeat of currType are ignored. Any type other than Panorama or
    /// Common2D first calls OnDualEyeClick, which moves to the 3D page unless the selected video
    /// itself is Common2D. ShowMediaPlayer is then called with the new type.
    /// </summary>
    void ChangeVideoType(int typeIndex)
    {
        if (typeIndex < 0 || typeIndex >= videoTypeList.Count)
        {
            return;
        }
        VideoType type = videoTypeList[typeIndex];
        if (type == currType)
        {
            return;
        }
        currType = type;
        if (type!=VideoType.Panorama&&type!=VideoType.Common2D)
        {
            OnDualEyeClick();
        }
        MediaPlayerManager.ShowMediaPlayer(type);
    }

    /// <summary>
    /// Runs once per frame while coroutineFlag is set, waiting a frame while no player or control
    /// exists. For example, 30000 ms of 120000 ms gives 0.25. A zero duration gives 0 instead of
    /// dividing by zero.
    /// </summary>
    private IEnumerator Refresh2DProgress()
    {
        while (coroutineFlag)
        {
            if (MediaPlayerManager.MediaPlayer == null || MediaPlayerManager.MediaPlayer.Control == null)
            {
                yield return null;
            }
            else
            {
                float currentTimeMs = MediaPlayerManager.MediaPlayer.Control.GetCurrentTimeMs();

                txtCurrentTime.text = Utils.ConvertTimeIntToStr(currentTimeMs);
                videoDuration = MediaPlayerManager.MediaPlayer.Info.GetDurationMs();
                txtTotalTime.text = Utils.ConvertTimeIntToStr(videoDuration);
                if (videoDuration != 0)
                {
                    videoPlayingCourse = currentTimeMs / videoDuration;
                }
                else
                {
                    videoPlayingCourse = 0;
                }
                if (isSliderDraging == false)
                {
                    // Assigning the slider raises OnVideoSliderValueChanged with a value equal to
                    // videoPlayingCourse, which does not seek.
                    sliderProgressBar.value = videoPlayingCourse;
                }
                yield return Yielders.EndOfFrame;
            }
        }

    }

    /// <summary>
    /// Returns before touching any UI when there is no player yet. If the player is neither playing
    /// nor paused, the play and pause buttons keep their current state.
    /// </summary>
    private void RefreshUI()
    {
        if (MediaPlayerManager.MediaPlayer == null || MediaPlayerManager.MediaPlayer.Control == null)
        {
            return;
        }
        if (MediaPlayerManager.MediaPlayer.Control.IsPlaying())
        {
            btnPause.gameObject.SetActive(true);
            btnPlay.gameObject.SetActive(false);
        }
        else if (MediaPlayerManager.MediaPlayer.Control.IsPaused())
        {
            btnPause.gameObject.SetActive(false);
            btnPlay.gameObject.SetActive(true);
        }
        RefreshDefinitionShow();
        RefreshVideoTypeShow();
        txtVideoTitle.text = AppConst.selectedVideoData.name;
        OnUISwitchClick(null);
    }
    private void RefreshDefinitionShow()
    {
        if(AppConst.selectedVideoData.isLocal)
        {
            definitionImage.gameObject.SetActive(false);
            return;
        }

        definitionImage.gameObject.SetActive(true);
        Definition definition = AppConst.selectedVideoData.definition;
       
        // IndexOf returns -1 if the current definition was not added to the list; the caption is
        // then set explicitly below.
        dropdownDefinition.value = definitionList.IndexOf(definition);
        string name = string.Empty;
        switch (definition)
        {
            case Definition.SD:
                name = "标清";
                break;
            case Definition.HD:
                name = "高清";
                break;
            case Definition.UHD:
                name = "超清";
                break;
            // Any other definition is labelled as HD, matching the HD fallback in
            // OnDefinitionChanged.
            default:
                name = "高清";
                break;
        }
        dropdownDefinition.captionText.text = name;
    }
    private void RefreshVideoTypeShow()
    {
        VideoType type = AppConst.selectedVideoData.GetVideoType();
        dropdownVideoType.value = videoTypeList.IndexOf(type);
    }

    /// <summary>
    /// Saves the position only when a player and control exist. It then closes the video (sending
    /// statistics) and closes the page. Afterwards the ad flag is set to false so the next Refresh
    /// can play the ad again.
    /// </summary>
    public override void OnBackClick()
    {
        if (MediaPlayerManager.MediaPlayer != null && MediaPlayerManager.MediaPlayer.Control != null)
        {
            RecordPlayTime(AppConst.selectedVideoData.videoSetID, MediaPlayerManager.MediaPlayer.Control.GetCurrentTimeMs());
        }
        CloseVideo();
        UIManager.ClosePage<Player2DPage>();
        AppConst.isAdsFinish = false;
        base.OnBackClick();
    }
    /// <summary>
    /// Statistics are sent before the video is closed; with no player, neither happens.
    /// </summary>
    void CloseVideo()
    {
        if(MediaPlayerManager.MediaPlayer==null)
        {
            return;
        }
        if(AppConst.statisticsData!=null)
        {
            AppConst.statisticsData.SendData();
        }
        MediaPlayerManager.CloseVideo();
    }
    /// <summary>
    /// Button visibility is swapped before the player call, so the button shown is always the
    /// opposite action.
    /// </summary>
    private void OnPlayClick()
    {
        btnPause.gameObject.SetActive(true);
        btnPlay.gameObject.SetActive(false);
        MediaPlayerManager.MediaPlayer.Play();
    }

    private void OnPauseClick()
    {
        btnPlay.gameObject.SetActive(true);
        btnPause.gameObject.SetActive(false);
        MediaPlayerManager.MediaPlayer.Pause();
    }
    /// <summary>
    /// Has no effect for Common2D videos. Otherwise it restores gyro, enables VR, closes both 2D
    /// pages and opens the 3D player page.
    /// </summary>
    private void OnDualEyeClick()
    {
        if(AppConst.selectedVideoData.GetVideoType()==VideoType.Common2D)
        {
            return;
        }
        OnGyroClick();
        BaseVRModule.SetupVRModule().EnableVR(true);
        UIManager.ClosePage<Recommend2DPage>();
        UIManager.ClosePage<Player2DPage>();
        UIManager.ShowPage<Player3DPage>();
    }
    /// <summary>
    /// The visible button is the mode the user can switch to: while the gyro button shows, gyro is
    /// off and the view is moved by sliding.
    /// </summary>
    private void OnSlideClick()
    {
        btnGyro.gameObject.SetActive(true);
        btnSlide.gameObject.SetActive(false);
        BaseVRModule.SetupVRModule().EnableGyro(false);
    }

    private void OnGyroClick()
    {
        btnSlide.gameObject.SetActive(true);
        btnGyro.gameObject.SetActive(false);
        BaseVRModule.SetupVRModule().EnableGyro(true);
    }

    /// <summary>
    /// Taps are ignored while a screen drag is in progress. Each accepted tap cancels the pending
    /// timer, then hides visible bars, or shows hidden bars and schedules hiding them after 8
    /// seconds.
    /// </summary>
    private void OnUISwitchClick(BaseEventData arg0)
    {
        if(isScreenDraging==true)
        {
            return;
        }
        if(myTimer!=null)
        {
            myTimer.Cancel();
        }
        if (is2dBarShow == true)
        {
            setUIstate(false);
        }
        else
        {
            setUIstate(true);
            myTimer = Timer.Register(8.0f, delegate {
                setUIstate(false);
            });
        }
    }
    /// <summary>
    /// Raycast blocking and is2dBarShow change at once, while the alpha fades over 0.5 s, so hidden
    /// bars stop taking input before they finish fading.
    /// </summary>
    void setUIstate(bool isOn)
    {
        topBarCanGroup.blocksRaycasts = isOn;
        topBarCanGroup.DOFade(isOn ? 1 : 0, 0.5f);
        bottomBarCanGroup.blocksRaycasts = isOn;
        bottomBarCanGroup.DOFade(isOn ? 1 : 0, 0.5f);
        is2dBarShow = isOn;
    }
    private void OnUISwitchBeginDrag(BaseEventData arg0)
    {
        isScreenDraging = true;
    }

    private void OnUISwitchEndDrag(BaseEventData arg0)
    {
        isScreenDraging = false;
    }

    /// <summary>
    /// isChanged is computed before the panel is updated, so every transition in either direction
    /// counts once. For example, hidden then buffering adds 1, and buffering ending adds 1 again.
    /// In VR mode the panel is left as it was.
    /// </summary>
    private void OnBuffering2D(bool isBuffering)
    {
        if (loadingPanel == null)
        {
            return;
        }
        //面板设置前记下加载状态是否改变
        bool isChanged = loadingPanel.activeSelf != isBuffering;
        //进入VR后设备已经使用眼镜自带loading
        if (!BaseVRModule.SetupVRModule().IsVRMode())
        {
            loadingPanel.SetActive(isBuffering);
        }

        if (isChanged && Singleton<LogFps>.Instance.isCanKeep && AppConst.statisticsData != null)
        {
            AppConst.statisticsData.loading_number += 1;
        }
        // The timer receives the panel's actual state, which in VR mode may differ from
        // isBuffering.
        Singleton<LogFps>.Instance.KeepTimer(loadingPanel.activeSelf);
    }

    /// <summary>
    /// Live URLs never seek. A seek happens only when the change came from neither a drag nor the
    /// progress loop; for example, 0.5 with a 120000 ms duration seeks to 60000 ms.
    /// </summary>
    void OnVideoSliderValueChanged(float value)
    {
        if (CheckIsLiveURL(AppConst.selectedVideoData.selectedUrl))
        {
            return;
        }
        if (isSliderDraging == false && value != videoPlayingCourse)
        {
            MediaPlayerManager.MediaPlayer.Control.Seek(value * videoDuration);
        }

    }

    private void OnVideoSliderDown(BaseEventData data)
    {

        // The implicit bool conversion of a Unity object is false when the player is null or
        // destroyed, so the drag flag is only raised when a player exists.
        if (MediaPlayerManager.MediaPlayer)
        {
            isSliderDraging = true;
        }
    }
    void OnVideoSliderUp(BaseEventData data)
    {

        if (MediaPlayerManager.MediaPlayer)
        {
            isSliderDraging = false;
            if (CheckIsLiveURL(AppConst.selectedVideoData.selectedUrl))
            {
                return;
            }
            // The fraction times the duration is rounded up; for example, 0.25005 × 1000 ms =
            // 250.05 becomes 251 ms.
            MediaPlayerManager.MediaPlayer.Control.Seek((float)Math.Ceiling(sliderProgressBar.value * videoDuration));
        }
    }

    /// <summary>
    /// Pauses, then slides page 1 left by distance and page 2 to the centre over 1 s;
    /// OnLastStepClick reverses both moves.
    /// </summary>
    void OnNextStepClick()
    {
        OnPauseClick();
        rectPage1.DOLocalMoveX(-distance, 1.0f);
        rectPage2.DOLocalMoveX(0, 1.0f);
    }
    void OnLastStepClick()
    {
        rectPage2.DOLocalMoveX(distance, 1.0f);
        rectPage1.DOLocalMoveX(0, 1.0f);
    }
    /// <summary>
    /// Writes the first-use key so the guide is not shown again, then resumes playback.
    /// </summary>
    void OnFinishGuideClick()
    {
        PlayerPrefs.SetInt("2DPlayerFirstUseFlag", 1);
        guidePage.SetActive(false);
        OnPlayClick();
    }

    //显示推荐内容
    public override void ShowRecommendContent()
    {
        if (AppConst.selectedVideoData.isLocal)
        {
            OnBackClick();
            return;
        }
        if(string.IsNullOrEmpty(AppConst.selectedVideoData.videoSetID))
        {
            OnBackClick();
            return;
        }
        if(AppConst.selectedVideoData.GetVideoType()!=VideoType.Panorama)
        {
            OnBackClick();
            return;
        }
        CloseVideo();
        UIManager.ClosePage<Player2DPage>();
        MediaPlayerManager.SwitchEventSystem(true);
        UIManager.ShowPage<Recommend2DPage>();
    }
    /// <summary>
    /// Replaces the ad handler with the main-video handlers, as Refresh's non-ad branch does,
    /// closes the ad and loads the selected video after 0.2 s. The controls reappear in
    /// OnFirstFrameReady.
    /// </summary>
    void On2dAdsFinished()
    {
        AppConst.isAdsFinish = true;
        MediaPlayerManager.OnFinishedPlaying -= On2dAdsFinished;
        MediaPlayerManager.OnFirstFrameReady += OnFirstFrameReady;
        MediaPlayerManager.OnFinishedPlaying += OnFinishedPlaying;
        MediaPlayerManager.CloseVideo();
        string url = AppConst.selectedVideoData.selectedUrl;
        UIRoot.Instance.StartCoroutine(PlayVideo(url, 0.2f));
    }
    /// <summary>
    /// Each call starts a new progress loop on UIRoot, so it is paired with StopCoroutine in Hide.
    /// </summary>
    private void StartCoroutine()
    {
        coroutineFlag = true;
        UIRoot.Instance.StartCoroutine(Refresh2DProgress());
    }

    /// <summary>
    /// Stops no coroutine directly; the loop ends when it next checks the flag, within a frame.
    /// </summary>
    private void StopCoroutine()
    {
        coroutineFlag = false;
    }
    IEnumerator DelayTime(float time)
    {
        yield return Yielders.GetWaitForSeconds(time);
    }
}
