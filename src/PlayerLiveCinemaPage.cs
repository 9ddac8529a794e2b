/*
 * Runs the 3D live-cinema page. Awake finds the prefab's panels and buttons, stores two looks for
 * each switch button, and wires up the click handlers. Refresh subscribes to player, chat, voice
 * and room events, asks for the hall's stream address and joins the room; Hide removes those
 * subscriptions. When the address arrives, a coroutine picks a URL by stream_key and loads it, and
 * it is loaded again after each play error. Each switch flips its own bool field and moves its
 * button between the two stored sprites. Incoming chat goes to the bullet screen, the history list
 * or a queue, depending on two of those switches; leaving exits the voice room first and the
 * cinema room second.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// 直播影厅页面。
/// </summary>
public class PlayerLiveCinemaPage : BasePlayerUIPage
{
    /// <summary>
    /// Filled by OnLiveUrlRespond. While it is still null, PlayVideo and OnPlayError load nothing
    /// from it and SwitchPlayUrl returns an empty string.
    /// </summary>
    private Galrinex.VrPlayer.Model.LiveUrlModel liveUrlData;

    GameObject CenterAxisPanel;     //中间区域的面板
    GameObject TopFuncBar;          //顶部功能条
    GameObject LoadingPanel;        //加载倒数面板
    /// <summary>
    /// The center panel that OnToggleChanged opened last. RotateHide deactivates it and brings
    /// FunctionPanel back.
    /// </summary>
    GameObject currentShownObj;
    GameObject FunctionPanel;       //中心功能面板
    GameObject TalkPanel;           //录音面板
    GameObject VolumePanel;         //音量调节面板
    GameObject UnlockPanel;         //解锁面板
    GameObject CinemaListPanel;     //影院列表显示面板
    GameObject DanmukuDispalyer;    //弹幕显示器
    GameObject DanmukuHistoryPanel; //弹幕历史记录面板
    GameObject DanmukuHistoryList;  //弹幕列表

    Text txtTalkContent;
    Text txtTip;                    //底部的TIP面板
    ToggleGroup toggleGroup;        //FunctionPanel中的ToggleGroup

    Toggle toggleTalk;
    Toggle toggleVolume;
    Button btnVolOn;
    Button btnVolOff;
    Button btnLightingOn;
    Button btnLightingOff;

    Button btnTalkBack;
    Button btnVolumeBack;

    Button btnShowCinemaList;
    Button tempBtnHideCinemaList;
    Button btnRecordMsg;            //录音按钮
    Button btnSentMsg;              //发送消息按钮
    Button btnOpenRealtimeVoice;    //开启实时通话
    Button tempBtnCloseRealtimeVoice;//关闭实时通话
    Button btnOpenDanmuku;          //开启弹幕    
    Button tempBtnCloseDanmuku;     //关闭弹幕
    Button btnBack;                 //返回
    Button btnOpenVideoList;        //打开影厅影片列表
    Button tempBtnCloseVideoList;   //关闭影厅影片列表
    Button btnOpenHistoryDanmuku;   //开启历史弹幕列表
    Button tempBtnCloseHistoryDanmuku;  //关闭历史弹幕列表

    Slider sliderVolBar;

    SpriteState btnVolOnSprState;
    SpriteState btnVolOffSprState;
    SpriteState btnLightingOnSprState;
    SpriteState btnLightingOffSprState;
    SpriteState btnShowCinemaListSprState;
    SpriteState btnHideCinemaListSprState;
    SpriteState btnOpenRealtimeTalkSprState;
    SpriteState btnCloseRealtimeTalkSprState;
    SpriteState btnOpenDanmukuSprState;
    SpriteState btnCloseDanmukuSprState;
    SpriteState btnOpenVideoListSprState;
    SpriteState btnCloseVideoListSprState;
    SpriteState btnOpenHistoryDanmukuSprState;
    SpriteState btnCloseHistoryDanmukuSprState;

    Timer myTimer;

    bool isLock;                        //视野锁定状态
    bool isSceneHide;                   //场景隐藏状态
    bool isCinemaListShow;              //影想列表显示状态
    /// <summary>
    /// Changed only by OnRealtimeTalkSwitch. Going from false to true turns the loudspeaker off,
    /// and going from true to false turns it back on.
    /// </summary>
    bool isRealtimeTalk;                //实时语音状态
    bool isDanmukuOpen;                 //弹幕是否开启
    bool isDanmukuListOpen;             //弹幕列表是否开启
    bool isVideoListShow;               //影厅影片列表是否打开
    /// <summary>
    /// Set by OnRecordMsgClick when it silenced the other voices for a recording. OnResult or
    /// OnError then switches them back on once and clears the flag.
    /// </summary>
    bool isRealtimeTalkPreDanmuku;      //实时对话状态打开前，弹幕状态

    CinemaRoomsScroller roomsScroller;  //影想列表滚动器
    BulletScreenDisplayer danmukuPlayer;//弹幕播放器
    DanmukuHistoryListManager danmukuListManager;   //弹幕列表管理

    string currentMsg;                  //当前聊天消息
    /// <summary>
    /// Holds messages that arrive while both the bullet screen and the history list are off.
    /// OnDanmukuListSwitch drains it when the list is opened.
    /// </summary>
    Queue<Msg> msgQueue;                //聊天队列

    /// <summary>
    /// 按钮图片临时数组。临时记录（过渡：当前图片和下一个图片）
    /// </summary>
    Sprite[] btnSpriteTemp;

    /// <summary>
    /// Builds the page as a 3D root page. The base page loads the prefab from uiPath, and every
    /// child path that Awake looks up must exist under that prefab.
    /// </summary>
    public PlayerLiveCinemaPage()
        : base(Galrinex.VrPlayer.Internal.UIType.Root3D, Galrinex.VrPlayer.Internal.UIMode.DoNothing)
    {
        uiPath = "UIPrefabs/PlayerLiveCinemaPage";
    }

    public override void Awake(GameObject go)
    {
        // Slot pairs are 0/1 volume, 2/3 lighting, 4/5 cinema list, 6/7 realtime talk, 8/9 video
        // list, 10/11 bullets and 12/13 history list. Each switch copies one sprite of its pair
        // onto its visible button.
        btnSpriteTemp = new Sprite[14];
        // Ten is only the starting capacity; the queue grows past it.
        msgQueue = new Queue<Msg>(10);
        //顶部提示
        txtTip = go.transform.FindChild("Root/txtTip").GetComponent<Text>();
        // OnPlayError shows this tip while the stream is reloaded, and OnFirstFrameReady hides it
        // again.
        txtTip.gameObject.SetActive(false);

        #region 顶部功能栏
        TopFuncBar = go.transform.FindChild("Root/TopFuncBar").gameObject;
        //打开影厅影片列表
        btnOpenVideoList = TopFuncBar.transform.FindChild("TopFuncPanel/btnOpenVideoList").GetComponent<Button>();
        // Each "temp" close button only stores the second sprite and SpriteState for its switch.
        // It is hidden right after they are copied, so only the open button is ever clicked.
        tempBtnCloseVideoList = TopFuncBar.transform.FindChild("TopFuncPanel/tempBtnCloseVideoList").GetComponent<Button>();
        btnSpriteTemp[8] = btnOpenVideoList.image.sprite;
        btnSpriteTemp[9] = tempBtnCloseVideoList.image.sprite;
        btnOpenVideoListSprState = btnOpenVideoList.spriteState;
        btnCloseVideoListSprState = tempBtnCloseVideoList.spriteState;
        btnOpenVideoList.onClick.AddListener(OnVideoListSwitch);
        tempBtnCloseVideoList.gameObject.SetActive(false);

        //实时语音开关
        btnOpenRealtimeVoice = TopFuncBar.transform.FindChild("TopFuncPanel/btnOpenRealtimeTalk").GetComponent<Button>();
        tempBtnCloseRealtimeVoice = TopFuncBar.transform.FindChild("TopFuncPanel/tempBtnCloseRealtimeTalk").GetComponent<Button>();
        btnSpriteTemp[6] = btnOpenRealtimeVoice.image.sprite;
        btnSpriteTemp[7] = tempBtnCloseRealtimeVoice.image.sprite;
        btnOpenRealtimeTalkSprState = btnOpenRealtimeVoice.spriteState;
        btnCloseRealtimeTalkSprState = tempBtnCloseRealtimeVoice.spriteState;
        btnOpenRealtimeVoice.onClick.AddListener(OnRealtimeTalkSwitch);

        tempBtnCloseRealtimeVoice.gameObject.SetActive(false);

        //开启弹幕
        btnOpenDanmuku = TopFuncBar.transform.FindChild("TopFuncPanel/btnOpenDanmuku").GetComponent<Button>();
        tempBtnCloseDanmuku = TopFuncBar.transform.FindChild("TopFuncPanel/tempBtnCloseDanmuku").GetComponent<Button>();
        btnSpriteTemp[10] = btnOpenDanmuku.image.sprite;
        btnSpriteTemp[11] = tempBtnCloseDanmuku.image.sprite;
        btnOpenDanmukuSprState = btnOpenDanmuku.spriteState;
        btnCloseDanmukuSprState = tempBtnCloseDanmuku.spriteState;
        btnOpenDanmuku.onClick.AddListener(OnDanmukuSwitch);

        tempBtnCloseDanmuku.gameObject.SetActive(false);

        //返回按键
        btnBack = TopFuncBar.transform.FindChild("TopFuncPanel/btnBack").GetComponent<Button>();
        btnBack.onClick.AddListener(OnBackClick);
        #endregion

        #region 弹幕记录

        DanmukuHistoryPanel = TopFuncBar.transform.FindChild("DanmukuList").gameObject;
        DanmukuHistoryList = DanmukuHistoryPanel.transform.FindChild("DanmukuHistoryList").gameObject;
        //历史弹幕开关
        btnOpenHistoryDanmuku = DanmukuHistoryPanel.transform.FindChild("btnOpenDanmukuList").GetComponent<Button>();
        btnOpenHistoryDanmuku.onClick.AddListener(OnDanmukuListSwitch);
        tempBtnCloseHistoryDanmuku = DanmukuHistoryPanel.transform.FindChild("tempBtnCloseDanmukuList").GetComponent<Button>();
        tempBtnCloseHistoryDanmuku.gameObject.SetActive(false);

        btnSpriteTemp[12] = btnOpenHistoryDanmuku.image.sprite;
        btnSpriteTemp[13] = tempBtnCloseHistoryDanmuku.image.sprite;
        btnOpenHistoryDanmukuSprState = btnOpenHistoryDanmuku.spriteState;
        btnCloseHistoryDanmukuSprState = tempBtnCloseHistoryDanmuku.spriteState;

        // The list manager and the bullet player are added as components at runtime. Each is
        // initialised here, before Refresh routes any chat message to them.
        danmukuListManager = DanmukuHistoryList.AddComponent<DanmukuHistoryListManager>();
        danmukuListManager.Init();
        #endregion

        #region 弹幕层

        DanmukuDispalyer = TopFuncBar.transform.FindChild("DanmukuDisplayer").gameObject;
        danmukuPlayer = DanmukuDispalyer.AddComponent<BulletScreenDisplayer>();

        danmukuPlayer.Init();
      
        #endregion

        #region 功能区

        CenterAxisPanel = go.transform.FindChild("Root/CenterAxisPanel").gameObject;

        FunctionPanel = CenterAxisPanel.transform.FindChild("FunctionPanel").gameObject;
        FunctionPanel.SetActive(true);//Playing时为true

        TalkPanel = CenterAxisPanel.transform.FindChild("TalkPanel").gameObject;//Playing时为false
        TalkPanel.SetActive(false);

        VolumePanel = CenterAxisPanel.transform.FindChild("VolumePanel").gameObject;//Playing时为false
        VolumePanel.SetActive(false);

        UnlockPanel = CenterAxisPanel.transform.FindChild("UnlockPanel").gameObject;//Playing时为false
        UnlockPanel.SetActive(false);

        CinemaListPanel = CenterAxisPanel.transform.FindChild("CinemaListPanel").gameObject;//Playing时为false
        CinemaListPanel.SetActive(false);

        // The talk and volume toggles share this group. Opening either one hides FunctionPanel and
        // shows its own panel in the same center area.
        toggleGroup = FunctionPanel.transform.GetComponent<ToggleGroup>();
        toggleTalk = FunctionPanel.transform.FindChild("btnTalk").GetComponent<Toggle>();
        toggleVolume = FunctionPanel.transform.FindChild("btnVolume").GetComponent<Toggle>();

        // Turning on the talk toggle also starts a recording at once, the same way the record
        // button does.
        toggleTalk.onValueChanged.AddListener((isOn) =>
        {
            OnToggleChanged(isOn, TalkPanel);
            if (isOn)
            {
                OnRecordMsgClick();
            }
        });
        toggleVolume.onValueChanged.AddListener((isOn) =>
        {
            OnToggleChanged(isOn, VolumePanel);
        });

        //对讲面板
        btnTalkBack = TalkPanel.transform.FindChild("btnBackBg/btnTalkBack").GetComponent<Button>();
        // Leaving the talk panel unmutes the video, which OnRecording mutes while speech is being
        // captured.
        btnTalkBack.onClick.AddListener(() =>
        { RotateHide(0.3f);
            LiveMediaPlayerManager.MediaPlayer.Control.MuteAudio(false);
        });

        //对讲功能
        btnRecordMsg = TalkPanel.transform.FindChild("btnRecordBg/btnRecord").GetComponent<Button>();
        btnRecordMsg.onClick.AddListener(OnRecordMsgClick);

        btnSentMsg = TalkPanel.transform.FindChild("btnSentBg/btnSent").GetComponent<Button>();
        btnSentMsg.onClick.AddListener(OnSentMsgCLick);

        txtTalkContent = TalkPanel.transform.FindChild("txtTalkBg/txtTalkContent").GetComponent<Text>();

        //声音及亮度面板
        btnVolumeBack = VolumePanel.transform.FindChild("btnBackBg/btnVolumeBack").GetComponent<Button>();
        btnVolumeBack.onClick.AddListener(() => { RotateHide(0.3f); });

        btnVolOn = VolumePanel.transform.FindChild("imgBg/btnVolOn").GetComponent<Button>();
        btnVolOn.gameObject.SetActive(true);
        btnVolOn.onClick.AddListener(OnVolSwitch);

        btnVolOff = VolumePanel.transform.FindChild("imgBg/tempbtnVolOff").GetComponent<Button>();
        btnVolOff.gameObject.SetActive(false);

        btnSpriteTemp[0] = btnVolOn.image.sprite;
        btnSpriteTemp[1] = btnVolOff.image.sprite;
        btnVolOnSprState = btnVolOn.spriteState;
        btnVolOffSprState = btnVolOff.spriteState;

        sliderVolBar = VolumePanel.transform.FindChild("imgBg/sliderVolume").GetComponent<Slider>();
        // Every slider move goes to OnVolumeSliderValueChanged, which updates both the mute state
        // and the device volume.
        sliderVolBar.onValueChanged.AddListener(OnVolumeSliderValueChanged);

        // The lighting switch sits on FunctionPanel, not in the volume panel. Its handler changes
        // the camera background rather than the sound.
        btnLightingOn = FunctionPanel.transform.FindChild("btnLightingOn").GetComponent<Button>();
        btnLightingOn.gameObject.SetActive(true);
        btnLightingOn.onClick.AddListener(OnSceneSwitch);

        btnLightingOff = FunctionPanel.transform.FindChild("tempBtnLightingOff").GetComponent<Button>();
        btnLightingOff.gameObject.SetActive(false);

        btnSpriteTemp[2] = btnLightingOn.image.sprite;
        btnSpriteTemp[3] = btnLightingOff.image.sprite;
        btnLightingOnSprState = btnLightingOn.spriteState;
        btnLightingOffSprState = btnLightingOff.spriteState;
        #endregion

        #region 缓冲
        LoadingPanel = go.transform.FindChild("Root/LoadingPanel").gameObject;
        LoadingPanel.SetActive(false);
        #endregion
    }

    /// <summary>
    /// Runs each time the page is shown, and every handler it adds is removed by Hide. OnDisconnect
    /// is removed before it is added so that showing the page again does not attach it twice.
    /// OnRespond is cleared first so that only this page's handler receives chat.
    /// </summary>
    public override void Refresh()
    {
        if (UserDataProxy.Instance.Model.IsVip())
        {
            Galrinex.VrPlayer.Internal.UIManager.ShowPage<VoicePage>();
        }
        Galrinex.VrPlayer.Internal.UIManager.ShowPage<NoticePage>();
        Galrinex.VrPlayer.Internal.UIManager.ClosePage<LoadingPage>();
        // The handler is attached before the request goes out, so a response raised during
        // RequestLiveUrl still reaches OnLiveUrlRespond.
        CinemaHallProxy.Instance.OnLiveUrlRespond += OnLiveUrlRespond;

        CinemaHallProxy.Instance.RequestLiveUrl(CinemaRoomProxy.Instance.HallId);

        // The slider takes the device volume only when a player exists. A change in value fires
        // OnVolumeSliderValueChanged, so a device volume of 0 runs OnVolSwitch here.
        if (null != LiveMediaPlayerManager.MediaPlayer
            && LiveMediaPlayerManager.MediaPlayer.Control != null)
            sliderVolBar.value = Galrinex.VrPlayer.Device.BaseDevice.GetDevice().GetVolumeNow();

        LiveMediaPlayerManager.OnFirstFrameReady += OnFirstFrameReady;
        LiveMediaPlayerManager.OnPlayError += OnPlayError;
        LiveMediaPlayerManager.OnBuffering += OnCinemaBuffering;

        InputManager.OnEscapeClick += OnBackClick;


        Singleton<RoomManager>.Instance.OnDisconnect -= OnDisconnect;
        Singleton<RoomManager>.Instance.OnDisconnect += OnDisconnect;
        RoomChatProxy.Instance.OnRespond = null;
        RoomChatProxy.Instance.OnRespond += OnRecevieMsg;


        //绑定语音识别
        LogUtil.Log("@dev 添加注册语音识别的3个方法");
        Singleton<VoiceManager>.Instance.OnRecording += OnRecording;
        Singleton<VoiceManager>.Instance.OnResult += OnResult;
        Singleton<VoiceManager>.Instance.OnError += OnError;

        Singleton<RoomManager>.Instance.JoinRoom();
        // Audio is unmuted on every showing, which clears any mute left by the volume switch or by
        // a recording.
        LiveMediaPlayerManager.MediaPlayer.Control.MuteAudio(false);

        // On-screen bullets and the history list are switched on each time the page is shown; a
        // switch already on from an earlier showing is left on.
        if (!isDanmukuOpen)
        {
            OnDanmukuSwitch();
        }
        if (!isDanmukuListOpen)
        {
            OnDanmukuListSwitch();
        }

        // The microphone starts off. Speech is captured only through VoiceManager.StartTalk from
        // the talk controls.
        Singleton<VoiceManager>.Instance.ToggleMicrophone(false);
        Singleton<MsgRecevier>.Instance.Register(OnEarpodOut);

        base.Refresh();
    }

    public override void Hide()
    {
        LiveMediaPlayerManager.OnFirstFrameReady -= OnFirstFrameReady;
        LiveMediaPlayerManager.OnPlayError -= OnPlayError;
        LiveMediaPlayerManager.OnBuffering -= OnCinemaBuffering;

        // Hides the buffering panel so that it is not still visible the next time the page is
        // shown.
        OnCinemaBuffering(false);
        CinemaHallProxy.Instance.OnLiveUrlRespond -= OnLiveUrlRespond;
        //取消监听esc按键返回
        InputManager.OnEscapeClick -= OnBackClick;
        RoomChatProxy.Instance.OnRespond -= OnRecevieMsg;
        Singleton<RoomManager>.Instance.OnDisconnect -= OnDisconnect;

        //解绑语音识别
        LogUtil.Log("@dev 取消注册语音识别的3个方法");
        Singleton<VoiceManager>.Instance.OnRecording -= OnRecording;
        Singleton<VoiceManager>.Instance.OnResult -= OnResult;
        Singleton<VoiceManager>.Instance.OnError -= OnError;

        Singleton<MsgRecevier>.Instance.Unregister("OnEarpodOut");

        if (UserDataProxy.Instance.Model.IsVip())
        {
            Galrinex.VrPlayer.Internal.UIManager.ClosePage<VoicePage>();
        }
        Galrinex.VrPlayer.Internal.UIManager.ClosePage<NoticePage>();
        base.Hide();
    }

    #region 返回影厅列表
    /// <summary>
    /// The back button, the Escape key and the disconnect dialog all end up here. With a live
    /// connection, the pages close only after the server exits in NetRequestBack; otherwise they
    /// close right away.
    /// </summary>
    public override void OnBackClick()
    {
        // Hides the on-screen back button while the exit is pending. It also puts the skybox back,
        // in case the lighting switch had turned it off.
        OnBackReset();

        if (CinemaRoomProxy.Instance.ConnectState == EConnectState.ConnectSuccess)
            NetRequestBack();
        else
        {
            Galrinex.VrPlayer.Internal.UIManager.ClosePage<VoicePage>();
            Galrinex.VrPlayer.Internal.UIManager.ClosePage<PlayerLiveCinema2DPage>();
            Galrinex.VrPlayer.Internal.UIManager.ClosePage<PlayerLiveCinemaPage>();
            base.OnBackClick();
        }

    }

    /// <summary>
    /// 返回重置
    /// </summary>
    void OnBackReset()
    {
        if (btnBack != null)
        {
            btnBack.gameObject.SetActive(false);
        }
        SceneBackgroundSwitch(true);
    }

    /// <summary>
    /// 返回时，向服务端发送请求
    /// </summary>
    void NetRequestBack()
    {
        // The exit payload is "userId:hallId:roomId". For example, user 7 in hall 3, room 12 sends
        // "7:3:12".
        string data = string.Format("{0}:{1}:{2}", UserDataProxy.Instance.Model.id, CinemaRoomProxy.Instance.Model.room.hallId, CinemaRoomProxy.Instance.Model.room.id);

        // Order matters: the voice room is left first, and only its exit callback asks the cinema
        // room to release this user; the page closes only after both exits report back. The
        // handler removes itself, so a later back press adds its own instead of running this one
        // again with its exit request.
        System.Action onVoiceExit = null;
        onVoiceExit = () =>
        {
            Singleton<VoiceManager>.Instance.OnVoiceExit -= onVoiceExit;
            // OnSelfExitRoom is assigned rather than added to, so only this latest handler runs
            // when the room exit is confirmed.
            CinemaRoomProxy.Instance.OnSelfExitRoom = null;
            CinemaRoomProxy.Instance.OnSelfExitRoom = () =>
            {
                Singleton<RoomManager>.Instance.ExitRoom();

                // Gyro, VR mode and the event system are restored before the pages close and the
                // base back step runs.
                BaseVRModule.SetupVRModule().EnableGyro(true);
                BaseVRModule.SetupVRModule().EnableVR(true);
                MediaPlayerManager.SwitchEventSystem(false);

                Galrinex.VrPlayer.Internal.UIManager.ClosePage<VoicePage>();
                Galrinex.VrPlayer.Internal.UIManager.ClosePage<PlayerLiveCinema2DPage>();
                Galrinex.VrPlayer.Internal.UIManager.ClosePage<PlayerLiveCinemaPage>();
                base.OnBackClick();
            };
            CinemaRoomProxy.Instance.RequestExitRoom(data);
        };
        Singleton<VoiceManager>.Instance.OnVoiceExit += onVoiceExit;
        Singleton<VoiceManager>.Instance.ExitRoom();
    }
    #endregion

    #region 功能按钮操作
    /// <summary>
    /// SetAllTogglesOff also turns off the toggle that called this method, so the handler runs once
    /// more with false. That inner call hides the panel, and the outer call then sets the panel to
    /// isOn, so it still ends up shown. islock defaults to false, and neither toggle handler passes
    /// it.
    /// </summary>
    void OnToggleChanged(bool isOn, GameObject currentObj, bool islock = false)
    {
        toggleGroup.SetAllTogglesOff();
        currentObj.SetActive(isOn);
        if (isOn)
        {
            currentShownObj = currentObj;
            RotateShow(0.3f);
            FunctionPanel.SetActive(false);
            if (islock)
            {
                OnLockViewClick();
            }
        }
    }

    void RotateShow(float animDuration = 0.3f)
    {
        // Plays a punch on the center area: the Y scale is pushed by -0.25 and springs back over
        // animDuration, with zero vibrato and zero elasticity. RotateHide plays the same punch.
        CenterAxisPanel.GetComponent<RectTransform>().DOPunchScale(new Vector3(0, -0.25f, 0), animDuration, 0, 0);
    }

    /// <summary>
    /// Plays the same punch as RotateShow, hides whichever panel was opened last and shows the
    /// function buttons again.
    /// </summary>
    void RotateHide(float animDuration = 0.3f)
    {
        CenterAxisPanel.GetComponent<RectTransform>().DOPunchScale(new Vector3(0, -0.25f, 0), animDuration, 0, 0);

        if (currentShownObj != null)
        {
            currentShownObj.SetActive(false);
        }
        FunctionPanel.SetActive(true);
    }

    /// <summary>
    /// 声音滚动条(Slider)
    /// </summary>
    void OnVolumeSliderValueChanged(float value)
    {
        if (value == 0)
        {
            OnVolSwitch();
        }
        else
        {
            if (LiveMediaPlayerManager.MediaPlayer.Control.IsMuted())
            {
                btnVolOn.image.sprite = btnSpriteTemp[0];
                btnVolOn.spriteState = btnVolOnSprState;
                LiveMediaPlayerManager.MediaPlayer.Control.MuteAudio(false);
            }
        }

        // The device volume is set for every value, 0 included.
        Galrinex.VrPlayer.Device.BaseDevice.GetDevice().SetVolume(value);
    }

    /// <summary>
    /// 声音开关
    /// </summary>
    void OnVolSwitch()
    {
        // The player's own IsMuted value is the state for this switch; no bool field is kept for
        // it.
        if (LiveMediaPlayerManager.MediaPlayer.Control.IsMuted())
        {
            btnVolOn.image.sprite = btnSpriteTemp[0];
            btnVolOn.spriteState = btnVolOnSprState;
            LiveMediaPlayerManager.MediaPlayer.Control.MuteAudio(false);
        }
        else
        {
            btnVolOn.image.sprite = btnSpriteTemp[1];
            btnVolOn.spriteState = btnVolOffSprState;
            LiveMediaPlayerManager.MediaPlayer.Control.MuteAudio(true);
        }
    }

    /// <summary>
    /// 场景开关
    /// </summary>
    void OnSceneSwitch()
    {
        // isSceneHide starts false. The first press therefore calls SceneBackgroundSwitch(false)
        // to drop the skybox and shows sprite 3. The second press brings the skybox back with
        // sprite 2.
        if (isSceneHide)
        {
            btnLightingOn.image.sprite = btnSpriteTemp[2];
            btnLightingOn.spriteState = btnLightingOnSprState;
        }
        else
        {
            btnLightingOn.image.sprite = btnSpriteTemp[3];
            btnLightingOn.spriteState = btnLightingOffSprState;
        }

        SceneBackgroundSwitch(isSceneHide);

        //切换状态
        isSceneHide = !isSceneHide;
    }

    /// <summary>
    /// 场景背景切换
    /// </summary>
    /// <param name="isOn">是否开启（是:SkyBox,否:纯黑）</param>
    void SceneBackgroundSwitch(bool isOn)
    {
        CameraClearFlags flag = isOn ? CameraClearFlags.Skybox : CameraClearFlags.SolidColor;
        // The main, left-eye and right-eye cameras must all get the same clear flag, or the two
        // eyes would show different backgrounds. A missing child path makes FindChild return null,
        // and the GetComponent call after it throws.
        Transform tf = BaseVRModule.SetupVRModule().HeadObj.transform.FindChild("Main Camera");
        tf.GetComponent<Camera>().clearFlags = flag;
        tf.FindChild("Main Camera Left").GetComponent<Camera>().clearFlags = flag;
        tf.FindChild("Main Camera Right").GetComponent<Camera>().clearFlags = flag;
    }

    /// <summary>
    /// 视野锁定
    /// </summary>
    void OnLockViewClick()
    {
        // Locks the head view and opens GazePage. OnUnlockViewClick undoes both.
        BaseVRModule.SetupVRModule().LockView(true);
        Galrinex.VrPlayer.Internal.UIManager.ShowPage<GazePage>();
    }
    /// <summary>
    /// 视野解锁
    /// </summary>
    void OnUnlockViewClick()
    {
        // Closes the open panel, removes GazePage, unlocks the view and clears the talk and volume
        // toggles.
        RotateHide(0.3f);

        Galrinex.VrPlayer.Internal.UIManager.ClosePage<GazePage>();
        BaseVRModule.SetupVRModule().LockView(false);

        toggleGroup.SetAllTogglesOff();
    }
    #endregion

    void OnLiveUrlRespond(Galrinex.VrPlayer.Model.LiveUrlModel data)
    {
        liveUrlData = data;
        // PlayVideo is started on the UIRoot singleton, so loading happens 0.2 seconds after the
        // response.
        Singleton<Galrinex.VrPlayer.Internal.UIRoot>.Instance.StartCoroutine(PlayVideo());
    }
    /// <summary>
    /// Checks liveUrlData at about 0.2 seconds, checks once more at 1.2 seconds, and, if it is
    /// still null, waits until 2.2 seconds. In that last case url stays empty and LoadVideo
    /// receives string.Empty.
    /// </summary>
    System.Collections.IEnumerator PlayVideo()
    {
        yield return Yielders.GetWaitForSeconds(0.2f);
        string url = string.Empty;
        if (liveUrlData != null)            //若url已经获得，则直接加载
        {
            // stream_key decides which protocol SwitchPlayUrl returns.
            url = SwitchPlayUrl(liveUrlData.stream_key);
        }
        else                                //若url未请求完成，则等待请求完成后，再进行播放
        {
            LogUtil.LogError("@dev 直播影厅的播放地址尚未获取到--重新请求！");
            yield return Yielders.GetWaitForSeconds(1f);
            if (liveUrlData != null)
            {
                url = SwitchPlayUrl(liveUrlData.stream_key);
            }
            else
            {
                yield return Yielders.GetWaitForSeconds(1f);
                LogUtil.LogError("@dev 直播影厅的播放地址尚未获取到！");
            }
        }
        LiveMediaPlayerManager.LoadVideo(url);
    }

    /// <summary>
    /// Every error reloads the same address; errorCode is not inspected. The tip stays visible
    /// until OnFirstFrameReady hides it.
    /// </summary>
    void OnPlayError(RenderHeads.Media.AVProVideo.ErrorCode errorCode)
    {
        if (liveUrlData == null)
        {
            LogUtil.LogWarning("liveUrlData is null!");
            return;
        }
        string url = SwitchPlayUrl(liveUrlData.stream_key);
        LiveMediaPlayerManager.LoadVideo(url);
        if (!txtTip.gameObject.activeSelf)
        {
            txtTip.gameObject.SetActive(true);
        }
    }

    void OnFirstFrameReady()
    {
        LogUtil.Log("视频第一帧准备");
        if (null != txtTip && txtTip.gameObject.activeSelf)
        {
            txtTip.gameObject.SetActive(false);
        }
    }

    void OnDisconnect()
    {
        // The dialog's confirm callback leaves through OnBackClick, taking the path chosen by the
        // current connection state.
        CommonTipManager.ShowDialogTip("连接失败！请检查网络！", false, false, () => { OnBackClick(); });
    }

    #region 服务端回调事件方法
    /// <summary>
    /// The panel is set from the old flag before the flag flips. Opening uses sprite 5 and closing
    /// uses sprite 4.
    /// </summary>
    void OnCinemaListSwitch()
    {
        CinemaListPanel.SetActive(!isCinemaListShow);

        if (isCinemaListShow)
        {
            btnShowCinemaList.image.sprite = btnSpriteTemp[4];
            btnShowCinemaList.spriteState = btnShowCinemaListSprState;
        }
        else
        {
            btnShowCinemaList.image.sprite = btnSpriteTemp[5];
            btnShowCinemaList.spriteState = btnHideCinemaListSprState;
        }

        //切换状态
        isCinemaListShow = !isCinemaListShow;
    }

    /// <summary>
    /// 口播按钮
    /// </summary>
    void OnRecordMsgClick()
    {
        //在使用录音识别时，关闭实时通话（解决音频与语音识别冲突）
        // isRealtimeTalk is false while the voices are heard, so only then are they muted here.
        if (!isRealtimeTalk)
        {
            // Marking this flag makes OnResult or OnError switch the other voices back on once the
            // recognition finishes.
            isRealtimeTalkPreDanmuku = true;
            OnRealtimeTalkSwitch();
        }

        LogUtil.Log("@dev 开始录音!");
        Singleton<VoiceManager>.Instance.StartTalk();
    }

    /// <summary>
    /// 发送消息
    /// </summary>
    void OnSentMsgCLick()
    {
        // Sending a message turns the bullet screen on, which also sends incoming messages to both
        // the screen and the history list.
        if (!isDanmukuOpen)
        {
            OnDanmukuSwitch();
        }

        // currentMsg is set only by OnResult. It is cleared after sending, so a second press with
        // no new result sends nothing.
        if (!string.IsNullOrEmpty(currentMsg))
        {
            LogUtil.Log("@dev 发送弹幕消息:" + currentMsg);
            RoomChatProxy.Instance.SendPublicMsg(currentMsg);

            currentMsg = string.Empty;
            txtTalkContent.text = currentMsg;
        }
    }

    /// <summary>
    /// 弹幕消息接收回调
    /// </summary>
    /// <param name="senderId">发送者ID</param>
    void OnRecevieMsg(string senderId, object msg)
    {
        LogUtil.Log("@dev 接收到弹幕消息--->" + senderId + ":" + msg.ToString());
        //当弹幕开关开启（屏幕弹幕，历史记录弹幕同时开启）
        if (isDanmukuOpen)
        {
            UserData data = CinemaRoomProxy.Instance.GetUser(senderId);
            if (data == null)
            {
                LogUtil.LogError("data is null!");
                return;
            }
            danmukuPlayer.AddBulletToScreen(msg.ToString(), ScrollDirection.RightToLeft);
            danmukuListManager.AddBulletToListPanel(data, msg.ToString());
        }
        else if (isDanmukuListOpen) //当弹幕列表开启，弹幕关闭
        {
            UserData data = CinemaRoomProxy.Instance.GetUser(senderId);
            danmukuListManager.AddBulletToListPanel(data, msg.ToString());
        }
        else  //当弹幕列表与弹幕开关皆关闭
        {
            Debug.Log("插入队列:" + msg);
            // The sender id is kept so the user can be looked up when the queue is drained.
            msgQueue.Enqueue(new Msg(senderId, msg.ToString()));
        }
    }

    #endregion

    #region 语音识别回调经
    /// <summary>
    /// Mutes the video on each recording callback, so the film's sound does not mix with the speech
    /// being captured.
    /// </summary>
    void OnRecording(string state)
    {
        if (!LiveMediaPlayerManager.MediaPlayer.Control.IsMuted())
        {
            LiveMediaPlayerManager.MediaPlayer.Control.MuteAudio(true);
        }

        LogUtil.Log("@dev 回调监听OnRecording():" + state);
        txtTalkContent.text = "录音识别中......";

    }

    /// <summary>
    /// A new result replaces any unsent text. The video is unmuted, and the voices are switched
    /// back on if the recording had silenced them.
    /// </summary>
    void OnResult(string msg)
    {
        LogUtil.Log("@dev 回调监听OnResult():" + msg);
        currentMsg = msg;
        txtTalkContent.text = currentMsg;

        LiveMediaPlayerManager.MediaPlayer.Control.MuteAudio(false);

        if (isRealtimeTalkPreDanmuku)
        {
            OnRealtimeTalkSwitch();
            isRealtimeTalkPreDanmuku = false;
        }
    }

    /// <summary>
    /// Shows a failure text in place of the message and restores the sound just as OnResult does.
    /// currentMsg keeps its earlier value.
    /// </summary>
    void OnError(string error)
    {
        LogUtil.Log("@dev 回调监听OnError():" + error);
        txtTalkContent.text = "无法识别";

        LiveMediaPlayerManager.MediaPlayer.Control.MuteAudio(false);

        if (isRealtimeTalkPreDanmuku)
        {
            OnRealtimeTalkSwitch();
            isRealtimeTalkPreDanmuku = false;
        }
    }
    #endregion

    #region 实时通话按钮
    /// <summary>
    /// Called with the flag false, it shows sprite 7 and turns the loudspeaker off. Called with the
    /// flag true, it shows sprite 6 and turns the loudspeaker on.
    /// </summary>
    void OnRealtimeTalkSwitch()
    {
        if (isRealtimeTalk)
        {
            btnOpenRealtimeVoice.image.sprite = btnSpriteTemp[6];
            btnOpenRealtimeVoice.spriteState = btnOpenRealtimeTalkSprState;
            LogUtil.Log("@dev 取消屏蔽语音");

            Singleton<VoiceManager>.Instance.ToggleLoudspeaker(true);
        }
        else
        {
            btnOpenRealtimeVoice.image.sprite = btnSpriteTemp[7];
            btnOpenRealtimeVoice.spriteState = btnCloseRealtimeTalkSprState;
            LogUtil.Log("@dev 屏蔽语音语音");
            Singleton<VoiceManager>.Instance.ToggleLoudspeaker(false);
        }
        isRealtimeTalk = !isRealtimeTalk;
    }

    /// <summary>
    /// 实时通话UI切换
    /// </summary>
    /// <param name="isOn">开启状态</param>
    void RealtimeTalkUISwitch(bool isOn)
    {
        if (isOn)
        {
            btnOpenRealtimeVoice.image.sprite = btnSpriteTemp[7];
            btnOpenRealtimeVoice.spriteState = btnCloseRealtimeTalkSprState;
        }
        else
        {
            btnOpenRealtimeVoice.image.sprite = btnSpriteTemp[6];
            btnOpenRealtimeVoice.spriteState = btnOpenRealtimeTalkSprState;
        }
    }
    #endregion

    #region 弹幕开关按钮（屏幕弹幕无记录开关、弹幕历史记录开关）
    //屏幕弹幕开关
    void OnDanmukuSwitch()
    {
        // Turning the bullets off also closes the history list. Turning them on leaves the list as
        // it was.
        if (isDanmukuOpen)
        {
            btnOpenDanmuku.image.sprite = btnSpriteTemp[10];
            btnOpenDanmuku.spriteState = btnCloseDanmukuSprState;

            DanmukuDispalyer.SetActive(false);
            // The player is both deactivated and has its enable flag cleared.
            danmukuPlayer.enable = false;
            LogUtil.Log("@dev 关闭弹幕");

            //若弹幕列表也开启，则同时关闭
            if (isDanmukuListOpen)
            {
                OnDanmukuListSwitch();
            }
        }
        else
        {
            btnOpenDanmuku.image.sprite = btnSpriteTemp[11];
            btnOpenDanmuku.spriteState = btnOpenDanmukuSprState;
            LogUtil.Log("@dev 打开弹幕");
            DanmukuDispalyer.SetActive(true);
            danmukuPlayer.enable = true;
        }
        isDanmukuOpen = !isDanmukuOpen;
    }

    /// <summary>
    /// 弹幕历史记录开关
    /// </summary>
    void OnDanmukuListSwitch()
    {
        if (isDanmukuListOpen)
        {
            btnOpenHistoryDanmuku.image.sprite = btnSpriteTemp[12];
            btnOpenHistoryDanmuku.spriteState = btnOpenHistoryDanmukuSprState;
            DanmukuHistoryList.SetActive(false);
        }
        else
        {
            btnOpenHistoryDanmuku.image.sprite = btnSpriteTemp[13];
            btnOpenHistoryDanmuku.spriteState = btnCloseHistoryDanmukuSprState;
            DanmukuHistoryList.SetActive(true);

            #region 当有历史弹幕开关开启则将队列中的进行解析
            // Opening the list drains the queue in arrival order. Each queued message is handed to
            // both the bullet player and the list, whatever the bullet switch is set to.
            if (msgQueue.Count > 0)
            {
                Msg msg = new Msg();
                // max is read once before the loop, so the loop runs once for each message that
                // was queued when it started.
                for (int i = 0, max = msgQueue.Count; i < max; i++)
                {
                    msg = msgQueue.Dequeue();
                    UserData data = CinemaRoomProxy.Instance.GetUser(msg.senderId);
                    danmukuPlayer.AddBulletToScreen(msg.ToString(), ScrollDirection.RightToLeft);
                    danmukuListManager.AddBulletToListPanel(data, msg.ToString());
                }
            }
            #endregion

        }
        isDanmukuListOpen = !isDanmukuListOpen;
    }
    #endregion

    /// <summary>
    /// 影厅影片列表
    /// </summary>
    void OnVideoListSwitch()
    {
        if (isVideoListShow)
        {
            btnOpenVideoList.image.sprite = btnSpriteTemp[8];
            btnOpenVideoList.spriteState = btnOpenVideoListSprState;
            Galrinex.VrPlayer.Internal.UIManager.ClosePage<LiveCinemaVideoListPage>();
        }
        else
        {
            btnOpenVideoList.image.sprite = btnSpriteTemp[9];
            btnOpenVideoList.spriteState = btnCloseVideoListSprState;
            Galrinex.VrPlayer.Internal.UIManager.ShowPage<LiveCinemaVideoListPage>();
        }
        isVideoListShow = !isVideoListShow;
    }

    void OnCinemaBuffering(bool isBuffering)
    {
        // Unity's object test is false for a missing or destroyed panel, so a late buffering event
        // does nothing then.
        if (LoadingPanel)
        {
            LoadingPanel.SetActive(isBuffering);
        }
    }

    /// <summary>
    /// 切换播放地址
    /// </summary>
    /// <param name="streamId">流类型</param>
    string SwitchPlayUrl(int streamId)
    {
        if (liveUrlData == null)
        {
            LogUtil.LogWarning("liveUrlData is null!");
            return string.Empty;
        }
        string url = string.Empty;
        switch (streamId)
        {
            case 0:
                url = liveUrlData.play_url.hd.rtmp_url;
                break;
            case 1:
                url = liveUrlData.play_url.hd.hls_url;
                break;
            case 2:
                url = liveUrlData.play_url.hd.hdlp_url;
                break;
            default:
                url = liveUrlData.play_url.hd.hls_url;
                break;
        }
        return url;
    }

    /// <summary>
    /// 耳机拔出时调用
    /// </summary>
    /// <param name="msg">Play</param>
    void OnEarpodOut(string msg)
    {
        if (LiveMediaPlayerManager.MediaPlayer != null)
        {
            LiveMediaPlayerManager.MediaPlayer.Control.Play();
            LogUtil.Log("耳机拔出，视频重新启动播放");
        }
    }
}
