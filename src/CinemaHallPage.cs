/*
 * Runs the cinema hall screen. Refresh sends a login request, and CountDownTime reads the account
 * status once it answers: status 1 requests the hall list, and any other status shows a tip that
 * counts down to the Start scene. ShowHallInfo binds halls to the toggles, plays the selected hall
 * in the video panel and only then lets the select button take clicks. The select button swaps the
 * video panel for the select panel and, when flagged, requests the channel and room lists for the
 * selected hall. Responses arrive through proxy singletons, and CancelCallback detaches every
 * handler when hiding, leaving or entering a room.
 */
using UnityEngine;
using UnityEngine.UI;
using Galrinex.VrPlayer.Internal;
using Galrinex.VrPlayer.Model;
using System.Collections.Generic;
using UnityEngine.Events;

public class CinemaHallPage : UIPage
{
    private Button selectBtn;
    private Button cancelBtn;
    private Button backtBtn;
    private Text timeText;
    private Transform toggles;
    private GameObject videoPanel;    
    private GameObject selectPanel;
    private GameObject tipPanel;
    private List<GameObject> toggerList = new List<GameObject>();
    
    /// <summary>
    /// Holds the channel name chosen in the select panel; SetCurrentChannel updates it and
    /// SetAllChannel resets it to this default.
    /// </summary>
    private string curChannel = "全部房间";
    private HallPlayPanel hallItem;
    private HallSelectPannel hallSelectItem;
    
    private HallModel[] hallModels;

    /// <summary>
    /// Set by Refresh and by every toggle change, and cleared by OnClickSelect, so the channel and
    /// room lists are requested once per hall selection.
    /// </summary>
    private bool isNeedRefresh = false;
    private Timer countDownTimer;

    public CinemaHallPage() : base(UIType.Root3D, UIMode.HideOther)
    {
        uiPath = "UIPrefabs/CinemaHallPage";
    }

    public override void Awake(GameObject go)
    {        
        videoPanel = go.transform.FindChild("Bg/VideoPanel").gameObject;
        selectPanel = go.transform.FindChild("Bg/SelectPanel").gameObject;
        tipPanel = go.transform.FindChild("Bg/TipPanel").gameObject;
        toggles = go.transform.FindChild("Bg/ToggleGroup").transform;        
        timeText = go.transform.FindChild("Bg/TipPanel/Time").GetComponent<Text>();
        selectBtn = go.transform.FindChild("Bg/SelectBtn").GetComponent<Button>();
        cancelBtn = go.transform.FindChild("Bg/TipPanel/CancelBtn").GetComponent<Button>();
        backtBtn = go.transform.FindChild("Bg/BacktBtn").GetComponent<Button>();

        hallItem = new HallPlayPanel(videoPanel);
        // The select panel is given this page, whose public list and room methods serve its
        // requests.
        hallSelectItem = new HallSelectPannel(selectPanel, this);
        tipPanel.SetActive(false);

        // Expects children named Toggle0 up to one less than the group's child count; the list
        // index equals the hall index used by ShowHallInfo and ClickToggle.
        for (int i = 0; i < toggles.childCount; i++)
        {
            GameObject toggle = toggles.FindChild("Toggle" + i).gameObject;
            toggerList.Add(toggle);           
            toggerList[i].GetComponent<Toggle>().onValueChanged.AddListener(ClickToggle);
        }        
        selectBtn.onClick.AddListener(OnClickSelect);
        cancelBtn.onClick.AddListener(CloseTimePanal);
        backtBtn.onClick.AddListener(OnClickPanelBack);

        CurvedUI.CurvedUISettings curvedUISetting = GameObject.Find("UIRoot/WorldRoot").GetComponent<CurvedUI.CurvedUISettings>();
        if (curvedUISetting != null)
        {
            curvedUISetting.AddEffectToChildren();
        }
    }

    public override void Refresh()
    {
        UIRoot.MaxYaw = 5;
        InputManager.OnEscapeClick += OnClickBack;
        // Blocks clicks on the select button until ShowHallInfo has received the halls and turns
        // them back on.
        this.selectBtn.GetComponent<Image>().raycastTarget = false;
        SocketLogin();
        isNeedRefresh = true;
        selectPanel.SetActive(false);
    }
            
    public override void Hide()
    {        
        // Every proxy callback, the escape handler and the countdown are removed on Hide, so
        // responses that arrive later do not touch a hidden page.
        CancelCallback();
        base.Hide();
    }
    
    /// <summary>
    /// Returns the last toggle that is on, or 0 when none is; the request payloads send this index
    /// plus one.
    /// </summary>
    private int GetCurToggleIndex()
    {
        int index = 0;
        for (int i = 0; i < toggerList.Count; i++)
        {
            if (toggerList[i].GetComponent<Toggle>().isOn)
            {
                index = i;
            }
        }        
        return index;
    }
    
    private void CloseTimePanal()
    {        
        Timer.Cancel(countDownTimer);
        tipPanel.SetActive(false);
        HomeMenuPage.toggleHotSmall.isOn = true;        
    }

    private void ClickToggle(bool toggle)
    {
        // Runs for toggles turning off as well as on, so both set the refresh flag and bring back
        // the video panel. Only the toggle turning on loads its hall's video, after the old image
        // is cleared.
        isNeedRefresh = true;
        if (!videoPanel.activeSelf)
        {
            videoPanel.SetActive(true);
            selectPanel.SetActive(false);
        }

        if (!toggle)
        {
            return;
        }
        int curIndex = GetCurToggleIndex();
        hallItem.ClearImage();
        hallItem.InitItem(hallModels[curIndex].id);
    }

    private void OnClickPanelBack()
    {
        videoPanel.SetActive(true);
        selectPanel.SetActive(false);

    }

    private void OnClickBack()
    {
        CancelCallback();
        SceneController.LoadScene("Start");
    }

    private void OnClickSelect()
    {
        if (!selectPanel.activeSelf)
        {
            videoPanel.SetActive(false);            
            selectPanel.SetActive(true);
            if (isNeedRefresh)
            {
                isNeedRefresh = false;
                GetChannelList();
                GetDefaultRoomList();
            }
        }        
    }

    //获取影院列表   
    private void GetCinemaInfo()
    {
        // Removing before adding keeps a single ShowHallInfo subscription across repeated calls.
        CinemaHallProxy.Instance.OnHallRespond -= ShowHallInfo;
        CinemaHallProxy.Instance.OnHallRespond += ShowHallInfo;
        CinemaHallProxy.Instance.RequestHallList();
    }

    private void ShowHallInfo(CinemaHallData hallInfo)
    {
        hallModels = hallInfo.halls;
        videoPanel.SetActive(true);
        selectBtn.gameObject.SetActive(true);
        backtBtn.gameObject.SetActive(true);
        toggles.gameObject.SetActive(true);
        int count = hallInfo.halls.Length;
        // Toggles beyond the hall count are hidden, e.g. three halls with five toggles hide
        // toggles 3 and 4. Only a toggle that is already on starts its hall's video.
        for (int i = 0; i < toggerList.Count; i++)
        {
            if (i < count)
            {
                toggerList[i].gameObject.SetActive(true);
                toggerList[i].transform.FindChild("Name").GetComponent<Text>().text = hallModels[i].title;
                if (toggerList[i].GetComponent<Toggle>().isOn)
                {
                    hallItem.InitItem(hallModels[i].id);
                }
            }
            else
            {
                toggerList[i].gameObject.SetActive(false);
            }
        }
        this.selectBtn.GetComponent<Image>().raycastTarget = true;
    }

    //发送影院用户登录消息
    private void SocketLogin()
    {
        // Clearing the delegate first drops any other handler, so only CountDownTime receives the
        // login response.
        CinemaLoginProxy.Instance.OnRespond = null;
        CinemaLoginProxy.Instance.OnRespond += CountDownTime;
        CinemaLoginProxy.Instance.Request();
    }

    //获取频道列表    
    private void GetChannelList()
    {
        LogUtil.Log("==========请求频道列表==========");
        // The payload is the user id and the one-based hall number joined by a colon, e.g. id:2
        // for the second toggle.
        string data = string.Format("{0}:{1}", UserDataProxy.Instance.Model.id, GetCurToggleIndex() + 1);
        // Plain assignment replaces any earlier handler on the proxy instead of adding one.
        CinemaChannelListProxy.Instance.OnRespond = SetChannelList;
        CinemaChannelListProxy.Instance.Request(data);
    }
    //获取默认房间列表       
    public void GetDefaultRoomList()
    {
        LogUtil.Log("==========获取默认房间列表==========");
        string data = string.Format("{0}:{1}", UserDataProxy.Instance.Model.id, GetCurToggleIndex() + 1);
        CinemaRoomListProxy.Instance.OnRespond = SetRoomList;
        CinemaRoomListProxy.Instance.Request(data);
    }

    //获取房间列表    
    public void GetChannelRoomList(string channelName)
    {
        LogUtil.Log("==========获取频道房间列表==========");
        // Uses the same payload with the channel name added as a third colon-separated field.
        string data = string.Format("{0}:{1}:{2}", UserDataProxy.Instance.Model.id, GetCurToggleIndex() + 1, channelName);
        CinemaChannelRoomListProxy.Instance.OnRespond = SetRoomList;
        CinemaChannelRoomListProxy.Instance.Request(data);
    }

    public void SetCurrentChannel(string channelName)
    {
        curChannel = channelName;
    }

    //进入影院
    public void EnterCinemaRoom(string cinemaId, string roomId)
    {        
        // Empty ids stop here with a logged error and a dialog, and no room request is made.
        if (string.IsNullOrEmpty(cinemaId) || string.IsNullOrEmpty(roomId))
        {
            LogUtil.LogError("cinemaId or roomId is null! cinemaId: " + cinemaId + ", roomId: " + roomId);
            CommonTipManager.ShowDialogTip("约会吧数据出错，重启APP试试！cinemaId: " + cinemaId + ", roomId: " + roomId, false, false);
            return;
        }
        // The room request is made inside the callback passed to Utils.CheckNetState.
        Utils.CheckNetState(() =>
        {
            string userId = UserDataProxy.Instance.Model.id;
            // Removing the handler before adding it keeps a single EnterCinema subscription however
            // often the room is clicked before a response; CancelCallback removes it on entering or
            // leaving.
            CinemaRoomProxy.Instance.OnRespond -= EnterCinema;
            CinemaRoomProxy.Instance.OnRespond += EnterCinema;
            CinemaRoomProxy.Instance.RequestDetails(userId, cinemaId, roomId);
        });
    }

    /// <summary>
    /// Shared cleanup for Hide, escape and room entry; removing a handler that is not attached does
    /// nothing for C# events and delegates.
    /// </summary>
    private void CancelCallback()
    {
        CinemaLoginProxy.Instance.OnRespond -= CountDownTime;
        CinemaHallProxy.Instance.OnHallRespond -= ShowHallInfo;
        CinemaChannelListProxy.Instance.OnRespond -= SetChannelList;
        CinemaChannelRoomListProxy.Instance.OnRespond -= SetRoomList;
        CinemaRoomListProxy.Instance.OnRespond -= SetRoomList;
        CinemaRoomProxy.Instance.OnRespond -= EnterCinema;
        InputManager.OnEscapeClick -= OnClickBack;
        Timer.Cancel(countDownTimer);
        hallItem.RemoveCallback();
    }

    private void EnterCinema()
    {
        // Handlers are removed before the scene load so no later response reaches this page.
        CancelCallback();
        Singleton<SceneController>.Instance.LoadSceneFadeInOut("LiveCinema");        
    }

    private void CountDownTime()
    {
        int accountStatus = UserDataProxy.Instance.GetAccountStatus();

        // Set true for every status except 1.
        AppConst.fromLiveCinema = 1 == accountStatus ? false : true;

        string tipStr = string.Empty;
        // Status 1 goes on to the hall list with no tip. Status 0 and any other value choose
        // different tip texts, each with a {0} slot for the seconds left.
        if (accountStatus == 1)
        {
            GetCinemaInfo();
            return;
        }
        else if (accountStatus == 0)
        {
            tipStr = "{0}秒内自动返回竖版\n请补全资料!";
        }
        else
        {
            tipStr = "{0}秒内自动返回竖版\n请登录!";
        }
        MonoExtention.ActiveObj(tipPanel, 1 == accountStatus ? false : true);
        // The tip counts down from 10 seconds: after 3.4 seconds FloorToInt gives 3, so the text
        // shows 7, and when the timer ends the page returns to the Start scene, unless the tip was
        // cancelled or the page left first.
        int totalTime = 10;
        countDownTimer = Timer.Register(totalTime, () =>
        {
            MonoExtention.ActiveObj(tipPanel, false);
            SceneController.LoadScene("Start");
        }, (time) =>
        {
            timeText.text = string.Format(tipStr, totalTime - Mathf.FloorToInt(time));
        });
    }

    /// <summary>
    /// Ignores null data; otherwise it resets the current channel to the default name and shows the
    /// channel list.
    /// </summary>
    private void SetAllChannel(ChannelData data)
    {
        if (data == null)
        {
            return;
        }
        SetCurrentChannel("全部房间");
        SetChannelList(data);

    }

    /// <summary>
    /// Serves both the default and the per-channel room list requests, so whichever answers last
    /// fills the select panel.
    /// </summary>
    private void SetRoomList(CinemaRoomListModel data)
    {
        hallSelectItem.InitItem(data);

    }

    private void SetChannelList(ChannelData data)
    {
        hallSelectItem.InitChannelInfo(data);
    }

}
