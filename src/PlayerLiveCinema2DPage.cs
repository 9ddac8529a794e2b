/*
 * A 2D Unity UI page for a live cinema hall: Awake binds the top and bottom bar controls once, and
 * each Refresh resets voice talk, subscribes to the live player's talk-UI event and requests the
 * hall playbill to fill the title. Leaving by back or dual-eye turns the VR module's gyro and VR
 * mode back on and switches the media player event system off, while Hide drops the talk
 * subscription. Slide and gyro buttons are swapped as a pair, as are talk on and off, and VIP
 * status decides whether the talk buttons appear.
 */
using UnityEngine;
using UnityEngine.UI;
using Galrinex.VrPlayer.Internal;
using Galrinex.VrPlayer.SDK;
using Galrinex.VrPlayer.Device;
using Galrinex.VrPlayer.Model;

public class PlayerLiveCinema2DPage : BasePlayerUIPage
{
    private GameObject topBarGo;
    private GameObject bottomBarGo;

    private Text txtVideoTitle;

    private Button btnBack;

    private Button btnDualEye;
    private Button btnSlide;
    private Button btnGyro;

    private Button btnTalkOn;
    private Button btnTalkOff;

    private Button btnSendDanmuku;
    private InputField inputDanmuku;

    private bool isRealtimeTalk = false;

    public PlayerLiveCinema2DPage() : base(UIType.Root2D, UIMode.DoNothing)
    {
        uiPath = "UIPrefabs/PlayerLiveCinema2dPage";
    }

    public override void Awake(GameObject go)
    {
        // Child names must match the prefab exactly; a missing child leaves a null transform and
        // these lookups throw.
        topBarGo = go.transform.FindChild("TopBar").gameObject;
        bottomBarGo = go.transform.FindChild("BottomBar").gameObject;

        txtVideoTitle = topBarGo.transform.FindChild("txtTitle").GetComponent<Text>();

        btnBack = topBarGo.transform.FindChild("btnBack").GetComponent<Button>();
        btnBack.onClick.AddListener(OnBackClick);

        btnDualEye = bottomBarGo.transform.FindChild("btnDualEye").GetComponent<Button>();
        btnDualEye.onClick.AddListener(OnDualEyeClick);
        btnSlide = bottomBarGo.transform.FindChild("btnSlide").GetComponent<Button>();
        btnSlide.onClick.AddListener(OnSlideClick);
        btnGyro = bottomBarGo.transform.FindChild("btnGyro").GetComponent<Button>();
        btnGyro.onClick.AddListener(OnGyroClick);
        // Gyro starts hidden so the slide button is the one offered while the gyro is on.
        btnGyro.gameObject.SetActive(false);

        btnTalkOn = bottomBarGo.transform.FindChild("btnTalkOn").GetComponent<Button>();
        // Both talk buttons route through RealtimeTalkSwitch, which changes the microphone and
        // live talk along with the buttons.
        btnTalkOn.onClick.AddListener(()=>{
            RealtimeTalkSwitch(true);
        });
        btnTalkOff = bottomBarGo.transform.FindChild("btnTalkOff").GetComponent<Button>();
        btnTalkOff.onClick.AddListener(()=>{
            RealtimeTalkSwitch(false);
        });
        btnTalkOff.gameObject.SetActive(false);

        btnSendDanmuku = bottomBarGo.transform.FindChild("btnSendDanmuku").GetComponent<Button>();
        btnSendDanmuku.onClick.AddListener(OnSendDanmuku);

        inputDanmuku = bottomBarGo.transform.FindChild("inputDanmuku").GetComponent<InputField>();
        inputDanmuku.onEndEdit.AddListener(OnEndEdit);

        // The guide page opens on every Awake until something else stores this preference key.
        if(!PlayerPrefs.HasKey("GuideLiveCinema2dUseFlag")){
            UIManager.ShowPage<GuideLiveCinema2dPage>();
        }
    }

    public override void Refresh()
    {
        // Talk is forced off on each Refresh before the VIP check, so the microphone never stays
        // on across a refresh.
        RealtimeTalkSwitch(false);
        if(!UserDataProxy.Instance.Model.IsVip()){
            btnTalkOn.gameObject.SetActive(false);
            btnTalkOff.gameObject.SetActive(false);
            UIManager.ClosePage<VoicePage>();
        }
        
        MediaPlayerManager.SwitchEventSystem(true);
        // Paired with the removal in Hide; Refresh and Hide must alternate or the handler is
        // attached more than once.
        LiveMediaPlayerManager.OnRealTimeUISwitch += RealtimeTalkUISwitch;
        // Syncs the buttons at once with the player's current talk state instead of waiting for
        // the next event.
        RealtimeTalkUISwitch(LiveMediaPlayerManager.isRealtimeTalk);

        // One-shot subscription: OnViewDataUpdated detaches itself on the first response.
        CinemaHallProxy.Instance.OnPlaybillRespond += OnViewDataUpdated;
        CinemaHallProxy.Instance.RequestPlaybill(CinemaRoomProxy.Instance.HallId);

        // Resets to gyro control with the slide button shown.
        OnGyroClick();

        base.Refresh();
    }

    public override void Hide()
    {
        LiveMediaPlayerManager.OnRealTimeUISwitch -= RealtimeTalkUISwitch;
        MediaPlayerManager.SwitchEventSystem(false);
        base.Hide();
    }

    public override void OnBackClick()
    {
        BaseVRModule.SetupVRModule().EnableGyro(true);
        BaseVRModule.SetupVRModule().EnableVR(true);
        MediaPlayerManager.SwitchEventSystem(false);
        UIManager.ClosePage<PlayerLiveCinema2DPage>();
    }

    private void OnDualEyeClick()
    {
        // VIP users get VoicePage opened before this page closes.
        if(UserDataProxy.Instance.Model.IsVip()){
            UIManager.ShowPage<VoicePage>();
        }
        UIManager.ClosePage<PlayerLiveCinema2DPage>();
        BaseVRModule.SetupVRModule().EnableGyro(true);
        BaseVRModule.SetupVRModule().EnableVR(true);

        MediaPlayerManager.SwitchEventSystem(false);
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

    private void RealtimeTalkSwitch(bool Open){
        if(Open){
            btnTalkOn.gameObject.SetActive(false);
            btnTalkOff.gameObject.SetActive(true);
            Singleton<VoiceManager>.Instance.ToggleMicrophone(true);
            LiveMediaPlayerManager.RealtimeTalkSwitch(true);
        }
        else{
            btnTalkOn.gameObject.SetActive(true);
            btnTalkOff.gameObject.SetActive(false);
            Singleton<VoiceManager>.Instance.ToggleMicrophone(false);
            LiveMediaPlayerManager.RealtimeTalkSwitch(false);
        }
    }

    /// <summary>
    /// Changes only the buttons, not the microphone; non-VIP users see neither talk button whatever
    /// the state.
    /// </summary>
    private void RealtimeTalkUISwitch(bool isOn){
        if(!UserDataProxy.Instance.Model.IsVip()){
            btnTalkOn.gameObject.SetActive(false);
            btnTalkOff.gameObject.SetActive(false);
            return;
        }
        if(isOn){
            btnTalkOn.gameObject.SetActive(false);
            btnTalkOff.gameObject.SetActive(true);
        }
        else{
            btnTalkOn.gameObject.SetActive(true);
            btnTalkOff.gameObject.SetActive(false);
        }
    }

    private void OnSendDanmuku()
    {
        // Empty input is ignored and the field is cleared only after a send.
        if (!string.IsNullOrEmpty(inputDanmuku.text))
        {
            RoomChatProxy.Instance.SendPublicMsg(inputDanmuku.text);
            inputDanmuku.text = string.Empty;
        }
    }

    //获取视频标题
    private void OnViewDataUpdated(PlaybillData data)
    {
        CinemaHallProxy.Instance.OnPlaybillRespond -= OnViewDataUpdated;
        string videoName = string.Empty;
        // The first program with start_time 0 supplies the title; for start times 120, 0, 0 the
        // second item wins, and with no zero the title becomes empty.
        foreach (var item in data.data.program)
        {
            if (item.start_time == 0)
            {
                videoName = item.title;
                break;
            }
        }
        SetVideoName(videoName);
    }

    /// <summary>
    /// 设置当前视频名称
    /// </summary>
    void SetVideoName(string name)
    {
        if (null == txtVideoTitle)
        {
            LogUtil.LogError("txtVideoTitle is null!");
            return;
        }

        txtVideoTitle.text = name;
    }

    void CloseVideo()
    {
        // Without a live media player there is nothing to close.
        if (LiveMediaPlayerManager.MediaPlayer == null)
        { 
            return;
        }
        LiveMediaPlayerManager.CloseVideo();
    }

    private void OnEndEdit(string str)
    {
        // Finishing an edit resets the device screen.
        BaseDevice.GetDevice().ResetScreen();
    }
}
