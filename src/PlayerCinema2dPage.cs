/*
 * Runs the flat-screen video player page: Awake finds the widgets by hierarchy path and wires
 * their listeners, Refresh starts a session, and Hide ends it. Refresh subscribes to
 * MediaPlayerManager and InputManager events, loads the selected URL after a 0.2 s delay and
 * starts a per-frame loop that fills the time labels and progress slider. Hide removes the same
 * handlers and stops the loop, so each Refresh needs a matching Hide or the handlers pile up.
 * AppConst.selectedVideoData is read and written throughout: URL, definition, name and videoSetID
 * for saved positions. The loop, the slider handlers and the drag flags share videoPlayingCourse
 * and videoDuration so that a value set by playback is not taken for a user seek.
 */
using System.Collections;
using System.Collections.Generic;
using Galrinex.VrPlayer.Internal;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.EventSystems;

public class PlayerCinema2dPage : BasePlayerUIPage
{

    private Image definitionImage;
    private Image typeImage;
    private Text definitionText;
    private Text typeText;

    private Text txtVideoTitle;

    private Text txtCurrentTime;
    private Text txtTotalTime;

    private Button btnBack;
    private Button btnPlay;
    private Button btnPause;

    private Button btnDualEye;
    private Button btnSlide;
    private Button btnGyro;

    private Button btnUISwitch;



    private Button btnNextStep;
    private Button btnLastStep;
    private Button btnFinishGuide;

    private Dropdown dropdownDefinition;

    private Slider sliderProgressBar;

    /// <summary>
    /// Playback fraction 0..1 written by Refresh2DProgress; OnVideoSliderValueChanged compares
    /// against it to tell slider values set by playback from ones set by the user.
    /// </summary>
    private float videoPlayingCourse = 0.0f;
    /// <summary>
    /// Duration in ms cached by the progress loop and used to turn a slider fraction into a seek
    /// time; it stays 0 until the loop has read it once.
    /// </summary>
    private float videoDuration = 0.0f;



    private GameObject topBarGo;
    private GameObject bottomBarGo;
    private GameObject bgGo;
    private GameObject loadingPanel;
    private GameObject guidePage;

    private CanvasGroup topBarCanGroup;
    private CanvasGroup bottomBarCanGroup;

    /// <summary>
    /// Mirrors the last setUIstate call; OnUISwitchClick reads it to decide whether to show or hide
    /// the bars.
    /// </summary>
    private bool is2dBarShow = false;
    /// <summary>
    /// True between begin-drag and end-drag on the switch button, so the click that ends a drag
    /// does not toggle the bars.
    /// </summary>
    private bool isScreenDraging = false;
    private bool isSliderDraging = false;
    /// <summary>
    /// Loop condition for Refresh2DProgress; clearing it ends the loop at its next check instead of
    /// stopping the coroutine directly.
    /// </summary>
    private bool coroutineFlag = false;

    /// <summary>
    /// Pending auto-hide of the bars, cancelled whenever the bars are toggled again.
    /// </summary>
    private Timer myTimer;
    private float distance;

    /// <summary>
    /// Parallel to the dropdown options: index i here is the definition of option i.
    /// </summary>
    private List<Definition> definitionList = new List<Definition>();
    private Dictionary<string, Text> textDic = new Dictionary<string, Text>();

    public PlayerCinema2dPage()
        : base(UIType.Root2D, UIMode.HideOther)
    {
        uiPath = "UIPrefabs/PlayerCinema2dPage";
    }

    public override void Awake(GameObject go)
    {
        #region UI subpackaging

        #region Find and Add

        #region Find

        // Paths must match the prefab hierarchy; a missing child gives null and the GetComponent
        // call throws.
        definitionImage = go.transform.FindChild("TopBar/Bg/Definition").GetComponent<Image>();
        typeImage = go.transform.FindChild("TopBar/Bg/Type").GetComponent<Image>();

        definitionText = go.transform.FindChild("TopBar/Bg/Definition/DropdownDefinition/Label").GetComponent<Text>();
        typeText = go.transform.FindChild("TopBar/Bg/Type/DropdownVideoType/Label").GetComponent<Text>();

        dropdownDefinition = go.transform.FindChild("TopBar/Bg/Definition/DropdownDefinition").GetComponent<Dropdown>();
        // The dropdown options come only from this call, not from Refresh.
        InitDefinitionDropdown();

        txtVideoTitle = go.transform.FindChild("TopBar/Bg/TxtVideoTitle").GetComponent<Text>();

        txtCurrentTime = go.transform.FindChild("BottomBar/TxtCurrentTime").GetComponent<Text>();
        txtTotalTime = go.transform.FindChild("BottomBar/TxtTotalTime").GetComponent<Text>();

        btnBack = go.transform.FindChild("TopBar/BtnBack").GetComponent<Button>();
        btnBack.onClick.AddListener(OnBackClick);
        btnPlay = go.transform.FindChild("BottomBar/BtnPlay").GetComponent<Button>();
        btnPlay.onClick.AddListener(OnPlayClick);
        // Pause starts visible and Play hidden; RefreshUI corrects this once the player reports
        // its state.
        btnPlay.gameObject.SetActive(false);
        btnPause = go.transform.FindChild("BottomBar/BtnPause").GetComponent<Button>();
        btnPause.onClick.AddListener(OnPauseClick);

        btnDualEye = go.transform.FindChild("BottomBar/BtnDualEye").GetComponent<Button>();
        btnGyro = go.transform.FindChild("BottomBar/BtnGyro").GetComponent<Button>();
        btnGyro.onClick.AddListener(OnGyroClick);
        // The visible button is the mode to switch to: gyro on shows Slide, gyro off shows Gyro.
        btnGyro.gameObject.SetActive(false);
        btnSlide = go.transform.FindChild("BottomBar/BtnSlide").GetComponent<Button>();
        btnSlide.onClick.AddListener(OnSlideClick);
        btnSlide.gameObject.SetActive(true);
        btnDualEye.onClick.AddListener(OnDualEyeClick);


        btnUISwitch = go.transform.FindChild("BtnUISwitch").GetComponent<Button>();
        // The full-screen switch button uses EventTrigger entries so drags and clicks can be told
        // apart.
        AddTriggersEvent(btnUISwitch.gameObject, EventTriggerType.BeginDrag, OnUISwitchBeginDrag);
        AddTriggersEvent(btnUISwitch.gameObject, EventTriggerType.EndDrag, OnUISwitchEndDrag);
        AddTriggersEvent(btnUISwitch.gameObject, EventTriggerType.PointerClick, OnUISwitchClick);


        topBarGo = go.transform.Find("TopBar").gameObject;
        bottomBarGo = go.transform.Find("BottomBar").gameObject;
        bgGo = go.transform.Find("TopBar/Bg").gameObject;
        // CanvasGroups are added here so setUIstate can fade both bars and block their input as a
        // whole.
        topBarCanGroup = topBarGo.AddComponent<CanvasGroup>();
        bottomBarCanGroup = bottomBarGo.AddComponent<CanvasGroup>();


        sliderProgressBar = go.transform.FindChild("BottomBar/SliderProgress").GetComponent<Slider>();
        sliderProgressBar.onValueChanged.AddListener(OnVideoSliderValueChanged);
        AddTriggersEvent(sliderProgressBar.gameObject, EventTriggerType.BeginDrag, OnVideoSliderDown);
        AddTriggersEvent(sliderProgressBar.gameObject, EventTriggerType.EndDrag, OnVideoSliderUp);


        // Only the page's own loading view is enabled inside the panel, and the panel stays hidden
        // until OnBuffering2D reports buffering.
        go.transform.Find("LoadingPanel/SDKLoadingPanel").gameObject.SetActive(false);
        go.transform.Find("LoadingPanel/OneselfLoadingPanel").gameObject.SetActive(true);
        loadingPanel = go.transform.Find("LoadingPanel").gameObject;
        loadingPanel.SetActive(false);
        #endregion

        #endregion

        #region Guide
        // The guide page opens only while this PlayerPrefs key is absent.
        if (!PlayerPrefs.HasKey("GuideCinema2dPageUseFlag"))
        {
            UIManager.ShowPage<GuideCinema2dPage>();
        }

        #endregion

        #endregion
    }

    public override void Refresh()
    {
        if (GazeInputModule.gazePointer != null)
            GazeInputModule.gazePointer.OnGazeDisabled();
        
        btnUISwitch.gameObject.SetActive(true);
        MediaPlayerManager.OnFirstFrameReady += OnFirstFrameReady;
        MediaPlayerManager.OnFinishedPlaying += OnFinishedPlaying;

        string videoUrl = AppConst.selectedVideoData.selectedUrl;
        // The load runs on the UIRoot singleton's coroutine runner after a 0.2 s wait.
        Singleton<UIRoot>.Instance.StartCoroutine(PlayVideo(videoUrl, 0.2f));
        MediaPlayerManager.SwitchEventSystem(true);
        RefreshUI();
        // Calls this class's private StartCoroutine, which sets coroutineFlag before starting the
        // progress loop.
        StartCoroutine();

        MediaPlayerManager.OnBuffering += OnBuffering2D;

        InputManager.OnEscapeClick += OnBackClick;

        // Both labels show zero until the progress loop fills in real values.
        txtCurrentTime.text = Utils.ConvertTimeIntToStr(0);
        txtTotalTime.text = Utils.ConvertTimeIntToStr(0);

        // Each showing starts in gyro mode, with the Slide button visible.
        OnGyroClick();

    }

    public override void Hide()
    {
        OnGyroClick();
        MediaPlayerManager.OnFirstFrameReady -= OnFirstFrameReady;
        MediaPlayerManager.OnFinishedPlaying -= OnFinishedPlaying;
        InputManager.OnEscapeClick -= OnBackClick;
        MediaPlayerManager.OnBuffering -= OnBuffering2D;
        StopCoroutine();
        // Called by hand after unsubscribing, so a page hidden mid-buffer does not leave the
        // loading panel or the LogFps timer running.
        OnBuffering2D(false);
        MediaPlayerManager.SwitchEventSystem(false);
        BaseVRModule.SetupVRModule().EnableGyro(true);


        base.Hide();
    }

    IEnumerator PlayVideo(string url, float time)
    {
        yield return Yielders.GetWaitForSeconds(time);
        MediaPlayerManager.LoadVideo(url);
    }

    private void OnFirstFrameReady()
    {
        btnUISwitch.gameObject.SetActive(true);
        // Resumes from the position stored for this video set once the first frame is ready, which
        // includes reloads after a definition change.
        SeekToRecordTime(AppConst.selectedVideoData.videoSetID);
    }

    private void OnFinishedPlaying()
    {
        // Playback reaching the end stores -1f as the position for this set.
        RecordPlayTime(AppConst.selectedVideoData.videoSetID, -1f);
    }

    #region Definition

    private void InitDefinitionDropdown()
    {
        definitionList.Clear();
        dropdownDefinition.ClearOptions();

        // Local videos get no options and no listener; RefreshDefinitionShow also hides the
        // definition widget for them.
        if (AppConst.selectedVideoData.isLocal)
        {
            return;
        }

        // Options are added in SD, HD, UHD order, only for non-empty URLs; with only hd_url and
        // uhd_url set, index 0 is HD and index 1 is UHD.
        if (!string.IsNullOrEmpty(AppConst.selectedVideoData.sd_url))
        {
            InsertItemToDefiDropDown(Definition.SD, "标清");
        }
        if (!string.IsNullOrEmpty(AppConst.selectedVideoData.hd_url))
        {
            InsertItemToDefiDropDown(Definition.HD, "高清");
        }
        if (!string.IsNullOrEmpty(AppConst.selectedVideoData.uhd_url))
        {
            InsertItemToDefiDropDown(Definition.UHD, "超清");
        }

        dropdownDefinition.onValueChanged.AddListener(OnDefinitionChanged);
    }

    private void InsertItemToDefiDropDown(Definition definition, string definitionName)
    {
        Dropdown.OptionData option = new Dropdown.OptionData();
        option.text = definitionName;
        dropdownDefinition.options.Add(option);

        definitionList.Add(definition);
    }

    private void OnDefinitionChanged(int defiIndex)
    {
        // Ignores indexes outside definitionList, such as -1.
        if (defiIndex < 0 || defiIndex >= definitionList.Count)
        {
            return;
        }
        Definition definition = definitionList[defiIndex];
        // Picking the definition already in use does nothing; this also covers
        // RefreshDefinitionShow setting the dropdown to the current value.
        if (definition == AppConst.selectedVideoData.definition)
        {
            return;
        }

        // The position is saved before the video closes so that OnFirstFrameReady can seek back to
        // it after the reload.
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
        // The URL is read only after the new definition has been stored.
        MediaPlayerManager.LoadVideo(AppConst.selectedVideoData.selectedUrl);
    }

    #endregion

    #region Progress Bar

    IEnumerator Refresh2DProgress()
    {
        while (coroutineFlag)
        {
            if (MediaPlayerManager.MediaPlayer == null || MediaPlayerManager.MediaPlayer.Control == null)
            {
                yield return Yielders.EndOfFrame;
                continue;
            }

            float currentTimeMs = MediaPlayerManager.MediaPlayer.Control.GetCurrentTimeMs();
            txtCurrentTime.text = Utils.ConvertTimeIntToStr(currentTimeMs);

            videoDuration = MediaPlayerManager.MediaPlayer.Info.GetDurationMs();
            txtTotalTime.text = Utils.ConvertTimeIntToStr(videoDuration);

            // For example, 30000 ms played of 120000 ms gives 0.25; a zero duration gives 0
            // instead of dividing by zero.
            if (videoDuration != 0)
            {
                videoPlayingCourse = currentTimeMs / videoDuration;
            }
            else
            {
                videoPlayingCourse = 0.0f;
            }

            // While the user drags, the thumb is left where the finger is.
            if (!isSliderDraging)
            {
                // Setting the value raises onValueChanged, but it equals videoPlayingCourse, so no
                // seek follows.
                sliderProgressBar.value = videoPlayingCourse;
            }


            yield return Yielders.EndOfFrame;
        }

    }

    private void RefreshUI()
    {
        if (MediaPlayerManager.MediaPlayer == null || MediaPlayerManager.MediaPlayer.Control == null)
        {
            return;
        }
        // If the player is neither playing nor paused, the buttons are left as they are.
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
        txtVideoTitle.text = AppConst.selectedVideoData.name;
        // Toggles from the current is2dBarShow; when the bars are hidden this shows them and
        // starts the 8-second auto-hide.
        OnUISwitchClick(null);
    }

    private void RefreshDefinitionShow()
    {
        if (AppConst.selectedVideoData.isLocal)
        {
            definitionImage.gameObject.SetActive(false);
            return;
        }
        definitionImage.gameObject.SetActive(true);
        Definition definition = AppConst.selectedVideoData.definition;
        // IndexOf gives -1 when the current definition has no option in the list.
        dropdownDefinition.value = definitionList.IndexOf(definition);
        string definitionName = string.Empty;
        switch (definition)
        {
            case Definition.SD:
                definitionName = "标清";
                break;
            case Definition.HD:
                definitionName = "高清";
                break;
            case Definition.UHD:
                definitionName = "超清";
                break;
            default:
                definitionName = "高清";
                break;
        }
        // The caption is set directly, with HD's label used for any definition outside the three
        // cases.
        dropdownDefinition.captionText.text = definitionName;
    }

    #endregion

    #region Play Control Button

    public override void OnBackClick()
    {
        // The position is saved only when a player and its control exist.
        if (MediaPlayerManager.MediaPlayer != null && MediaPlayerManager.MediaPlayer.Control != null)
        {
            RecordPlayTime(AppConst.selectedVideoData.videoSetID, MediaPlayerManager.MediaPlayer.Control.GetCurrentTimeMs());
        }
        CloseVideo();
        UIManager.ClosePage<PlayerCinema2dPage>();
        base.OnBackClick();
    }

    private void CloseVideo()
    {
        if (MediaPlayerManager.MediaPlayer == null)
        {
            return;
        }
        MediaPlayerManager.CloseVideo();
    }

    private void OnPlayClick()
    {
        btnPause.gameObject.SetActive(true);
        btnPlay.gameObject.SetActive(false);
        // The buttons are swapped before Play so the UI changes even before the player does.
        MediaPlayerManager.MediaPlayer.Play();
    }

    private void OnPauseClick()
    {
        btnPlay.gameObject.SetActive(true);
        btnPause.gameObject.SetActive(false);
        MediaPlayerManager.MediaPlayer.Pause();
    }



    private void OnDualEyeClick()
    {
        // Common2D videos stay on this page; other types turn on VR and swap to the follow and
        // cinema pages.
        if (AppConst.selectedVideoData.GetVideoType() == VideoType.Common2D)
        {
            return;
        }
        // Gyro is re-enabled and the buttons are reset before leaving for VR.
        OnGyroClick();
        BaseVRModule.SetupVRModule().EnableVR(true);
        UIManager.ClosePage<PlayerCinema2dPage>();
        UIManager.ShowPage<FollowPage>();
        UIManager.ShowPage<PlayerCinemaPage>();
    }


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

    private void OnUISwitchClick(BaseEventData arg0)
    {
        // A click that ends a screen drag is ignored.
        if(isScreenDraging)
        {
            return;
        }
        // Cancels a pending auto-hide so it cannot hide bars shown or hidden by this click.
        if (myTimer != null)
        {
            myTimer.Cancel();
        }

        if (is2dBarShow)
        {
            setUIstate(false);
        }
        else
        {
            setUIstate(true);
            // Bars shown by a click hide themselves after 8.0 seconds unless another click cancels
            // the timer first.
            myTimer = Timer.Register(8.0f, () =>
            {
                setUIstate(false);
            });
        }
    }

    private void setUIstate(bool isOn)
    {
        // Raycast blocking changes at once while the fade takes 0.5 s, so fading bars stop taking
        // input immediately.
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

    #endregion

    #region Loading

    private void OnBuffering2D(bool isBuffering)
    {
        if (loadingPanel == null)
        {
            return;
        }

        // Taken before the panel is set, so the comparison sees the panel's previous state.
        bool isChanged = loadingPanel.activeSelf != isBuffering;
        // In VR mode the panel is not changed, so isChanged keeps comparing against its old state.
        if (!BaseVRModule.SetupVRModule().IsVRMode())
        {
            loadingPanel.SetActive(isBuffering);
        }

        // Counts each change of loading state, only while LogFps allows it.
        if (isChanged && Singleton<LogFps>.Instance.isCanKeep)
        {
            AppConst.statisticsData.loading_number++;
        }

        // The LogFps timer follows the panel's actual state, not the isBuffering argument.
        Singleton<LogFps>.Instance.KeepTimer(loadingPanel.activeSelf);
    }

    #endregion

    #region Progress Bar control

    void OnVideoSliderValueChanged(float value)
    {
        // Live streams are not seekable, so slider changes are ignored for them.
        if (CheckIsLiveURL(AppConst.selectedVideoData.selectedUrl))
        {
            return;
        }

        // Seeks only for values the user set without dragging, such as a tap on the bar: 0.5 with
        // a 120000 ms duration seeks to 60000 ms.
        if (!isSliderDraging && value != videoPlayingCourse)
        {
            MediaPlayerManager.MediaPlayer.Control.Seek(value * videoDuration);
        }
    }

    void OnVideoSliderDown(BaseEventData data)
    {
        // Drag state is tracked only while a MediaPlayer exists.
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
            if(CheckIsLiveURL(AppConst.selectedVideoData.selectedUrl))
            {
                return;
            }
            // Seeks once on release, rounded up to a whole millisecond: 0.33333 × 100000 =
            // 33333.0.
            MediaPlayerManager.MediaPlayer.Control.Seek((float)System.Math.Ceiling(sliderProgressBar.value * videoDuration));
        }
    }

    private void StartCoroutine()
    {
        coroutineFlag = true;
        Singleton<UIRoot>.Instance.StartCoroutine(Refresh2DProgress());
    }

    private void StopCoroutine()
    {
        // The loop ends on its next check after the current EndOfFrame yield.
        coroutineFlag = false;
    }
    #endregion
}
