/*
 * Drives a home screen with three content panels (latest, hot and special), each backed by a fixed
 * set of scene slots found in Awake and filled from POST responses. Refresh subscribes the escape
 * handler and loads the latest list, and Hide unsubscribes it. Turning a title toggle on requests
 * that panel's data. If the panel is not already in front, the toggle swaps its position with the
 * front panel by tween, reorders the siblings and records it as the new front in firstPanelObj.
 * The special panel pages through its list four items at a time, and each response decides which
 * slice is shown and which page buttons work.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using Galrinex.VrPlayer.Internal;
using System;
using DG.Tweening;
using Galrinex.VrPlayer.Device;
using Galrinex.VrPlayer;
using BestHTTP;

public class HomePage : UIPage
{
    private Text txtPage;
    /// <summary>
    /// Filled once in Awake from Utils.EncryptToken and reused as the token parameter of every
    /// request this page sends.
    /// </summary>
    private string encryptToken = string.Empty;

    /// <summary>
    /// Position of the front panel, captured just before a swap; the incoming panel tweens to it.
    /// </summary>
    private Vector3 panVe3;
    private GameObject latestItemObj;
    private GameObject hotItemObj;
    private GameObject specialItemObj;

    public static Toggle latestTitleBtn;
    public static Toggle hotTitleBtn;
    public static Toggle speTitleBtn;

    private Button btnPrePage;
    private Button btnNextPage;

    private RawImage imgHead;
    private Text txtUserName;

    private int maxPageCount = int.MaxValue;

    private List<GameObject> latestItemList = new List<GameObject>();
    private List<GameObject> hotItemList = new List<GameObject>();
    private List<GameObject> specialItemList = new List<GameObject>();

    /// <summary>
    /// Holds exactly one element, the panel now in front, and starts with the latest panel. Each
    /// title handler compares against it and replaces it after a swap.
    /// </summary>
    private List<GameObject> firstPanelObj = new List<GameObject>();
    private List<GameObject> firstTitleObj = new List<GameObject>();

    /// <summary>
    /// Panel that was in front before the last swap; DoTweenBack deactivates it when the swap tween
    /// ends.
    /// </summary>
    private GameObject firstobj;
    public HomePage() : base(UIType.Root3D, UIMode.HideOther, UICollider.None)
    {
        uiPath = "UIPrefabs/NewHomePage";
    }

    private int pageNumber;

    /// <summary>
    /// Values of zero or below are ignored, so the page stays at least 1 when set through this
    /// property. The click handlers and GetSpeData change the backing field directly.
    /// </summary>
    private int PageNumber
    {
        get { return pageNumber; }
        set
        {
            if (value > 0 )
            {
                pageNumber = value;
                if(pageNumber != value)
                {
                    SetPageNumber(value);
                }
            }
        }
    }

    public override void Awake(GameObject go)
    {
        PageNumber = 1;

        txtPage = transform.Find("SpecialPanel/Page/TxtPage").GetComponent<Text>();

        btnPrePage = transform.Find("SpecialPanel/Page/BtnLeft").GetComponent<Button>();
        btnPrePage.onClick.AddListener(OnClickPrePage);
        btnNextPage = transform.Find("SpecialPanel/Page/BtnRight").GetComponent<Button>();
        btnNextPage.onClick.AddListener(OnClickNextPage);

        latestItemObj = transform.Find("LatestPanel").gameObject;
        hotItemObj = transform.Find("HotPanel").gameObject;
        specialItemObj = transform.Find("SpecialPanel").gameObject;
        latestTitleBtn = transform.Find("LatestPanel/LatestTitle").GetComponent<Toggle>();
        hotTitleBtn = transform.Find("HotPanel/HotTitle").GetComponent<Toggle>();
        speTitleBtn = transform.Find("SpecialPanel/SpecialTitle").GetComponent<Toggle>();

        firstPanelObj.Add(latestItemObj);

        firstTitleObj.Add(latestTitleBtn.gameObject);
        // Set before the listeners are attached below, so turning it on here sends no request;
        // Refresh loads the latest list instead.
        latestTitleBtn.isOn = true;


        latestTitleBtn.onValueChanged.AddListener(OnClickTitleLatesBtn);
        hotTitleBtn.onValueChanged.AddListener(OnClickTitleHotBtn);
        speTitleBtn.onValueChanged.AddListener(OnClickTitleSpeBtn);

        // Slot counts are fixed by the prefab: 12 latest, 6 hot and 4 special items, named with an
        // index suffix.
        for (int i = 0; i < 12; i++)
        {
            GameObject item = transform.Find("LatestPanel/Page/GridGroup/LatestItem" + i).gameObject;
            latestItemList.Add(item);
        }
        for (int i = 0; i < 6; i++)
        {
            GameObject item = transform.Find("HotPanel/Page/Image/HotItem" + i ).gameObject;
            hotItemList.Add(item);
        }
        for (int i = 0; i < 4; i++)
        {
            GameObject item = transform.Find("SpecialPanel/Page/GridGroup/SpecialItem" + i).gameObject;
            specialItemList.Add(item);
        }

        encryptToken = Utils.EncryptToken();
    }

    private void SetPageNumber(int num)
    {
        txtPage.text = num.ToString();
    }

    public override void Refresh()
    {
        // Undone in Hide; while subscribed, Escape loads the Start scene.
        InputManager.OnEscapeClick += OnClickBack;

        RequestLatestContent();
    }

    /// <summary>
    /// Lowers the page by one but not below 1, then requests the whole list again; GetSpeData picks
    /// the four-item slice for the new page.
    /// </summary>
    private void OnClickPrePage()
    {
        if(PageNumber >1)
        {
            pageNumber -= 1;
        }

        RequestSpecialList();
    }

    private void OnClickNextPage()
    {
        // No upper bound here; GetSpeData steps the page back when the list is too short and
        // disables this button on the last page.
        pageNumber += 1;

        RequestSpecialList();
    }

    public override void Hide()
    {
        InputManager.OnEscapeClick -= OnClickBack;
        base.Hide();
    }

    /// <summary>
    /// 最新推荐列表
    /// </summary>
    private void RequestLatestContent()
    {
        Dictionary<string, string> param = new Dictionary<string, string>();
        param.Add("token", encryptToken);
        param.Add("platform", BaseDevice.GetDevice().GetPlateform());
        param.Add("version", BaseDevice.GetDevice().GetAppVersion());


        string url = "http://api.vrplayer.example/v2/recommend/new/12";
        // Runs as a coroutine on UIRoot.Instance, so the response reaches GetLatestData later, not
        // before this method returns.
        UIRoot.Instance.StartCoroutine(WebRequest.POST<DataModel>(url, param, GetLatestData));

    }
    /// <summary>
    /// 用户信息
    /// </summary>
    private void RequestUserContent()
    {
        string userData = BaseDevice.GetDevice().GetUserData();
        // Nothing is shown when the device returns an empty string.
        if(userData.Length>0)
        {
            GetUserData(userData);
        }
    }

    /// <summary>
    /// 热门推荐列表
    /// </summary>
    private void RequestHotRecommend()
    {
        Dictionary<string, string> param = new Dictionary<string, string>();
        param.Add("token", encryptToken);
        param.Add("platform", BaseDevice.GetDevice().GetPlateform());
        param.Add("version", BaseDevice.GetDevice().GetAppVersion());

        string url = "http://api.vrplayer.example/v2/recommend/unity-index";
        UIRoot.Instance.StartCoroutine(WebRequest.POST<DataModel>(url, param, GetHotData));
    }

    /// <summary>
    /// 专题片单列表
    /// </summary>
    private void RequestSpecialList()
    {
        Dictionary<string, string> param = new Dictionary<string, string>();
        param.Add("token", encryptToken);
        param.Add("version", BaseDevice.GetDevice().GetAppVersion());
        param.Add("platform", BaseDevice.GetDevice().GetPlateform());

        string url = "http://api.vrplayer.example/v2/pgc/list";
        UIRoot.Instance.StartCoroutine(WebRequest.POST<DataModel>(url, param, GetSpeData));
    }

    /// <summary>
    /// 获取用户数据
    /// </summary>
    private void GetUserData(string userData)
    {
        // The username is shown at once; the avatar comes from a second GET and becomes the head
        // image texture when that response arrives.
        InfoModel data = JsonUtility.FromJson<InfoModel>(userData);
        
        txtUserName.text = data.username.ToString();

        string url = data.avatar.ToString();
        UIRoot.Instance.StartCoroutine(WebRequest.GET(url, delegate (HTTPResponse www) {
            imgHead.texture = www.DataAsTexture2D;
        }));
    }

    /// <summary>
    /// 获取最新视频列表
    /// </summary>
    private void GetLatestData(DataModel data)
    {
        // Each returned entry fills the slot with the same index through a new LatestItem wrapper;
        // slots past the response length keep their earlier content.
        for (int i = 0; i < data.data.Length; i++)
        {
            LatestItem item = new LatestItem(latestItemList[i]);
            item.InitItem(data.data[i]);
        }

    }

    /// <summary>
    /// 获取热门视频列表
    /// </summary>
    private void GetHotData(DataModel data)
    {
        // Fills no more slots than both sides have. With 6 hot slots, 8 entries fill 6 and 4
        // entries fill 4.
        int size = 0;
        if (hotItemList.Count >= data.data.Length)
        {
            size = data.data.Length;
        }
        else
        {
            size = hotItemList.Count;
        }

        for (int i = 0; i < size; i++)
        {
            HotItem item = new HotItem(hotItemList[i]);
            item.InitItem(data.data[i]);
        }
    }

    /// <summary>
    /// 获取专辑列表
    /// </summary>
    private void GetSpeData(DataModel data)
    {
        // Steps back one page when the list cannot reach the current page's start. For example, 10
        // items on page 4 give a start of 12, so the page becomes 3.
        if(data.data.Length < (pageNumber - 1) * 4)
        {
            pageNumber--;
        }

        btnPrePage.enabled = pageNumber > 1;

        txtPage.text = String.Format("第{0}页", pageNumber);

        int size = 0;
        // More than four items from this page's start means a full page plus a further one. With
        // 10 items, pages 1 and 2 have 10 and 6 left, so 4 are shown and next stays enabled. Page
        // 3 has 2 left, so size is 2 and next is disabled.
        if (data.data.Length - (pageNumber - 1) * 4  > 4)
        {
            size = 4;
            btnNextPage.enabled = true;
        }
        else
        {
            btnNextPage.enabled = false;
            size = data.data.Length - (pageNumber - 1) * 4;

            // Slots past the last item get the placeholder texture loaded from Resources, and
            // their Button is disabled.
            for (int i = 0; i < 4; i++)
            {
                if (i >= size)
                {
                    specialItemList[i].GetComponent<RawImage>().texture = Resources.Load("yinxing") as Texture2D;
                    specialItemList[i].GetComponent<Button>().enabled = false;
                }
            }
        }

        if (data.data.Length > 0)
        {
            for (int i = 0; i < size; i++)
            {
                // Removing the old listeners first means listeners from an earlier page do not
                // stay on the entry button.
                specialItemList[i].transform.FindChild("BtnEntry").GetComponent<Button>().onClick.RemoveAllListeners();
                SpecialItem item = new SpecialItem(specialItemList[i]);
                // Slot i reads list item i + 4 * (pageNumber - 1); on page 3, slot 1 reads item 9.
                item.InitItem(data.data[i + 4 * (pageNumber - 1)]);
            }
        }
    }

    #region 按钮的相关事件
    /// <summary>
    /// 点击专区按钮
    /// </summary>
    public void OnClickTitleSpeBtn(bool toggle)
    {
        // Turning a toggle off does nothing; only the toggle being turned on acts.
        if(!toggle)
        {
            return;
        }

        // Data is requested even when this panel is already in front, so selecting it again
        // reloads it.
        RequestSpecialList();

        // Panels are matched by GameObject name.
        if (firstPanelObj[0].name.Equals(specialItemObj.name))
        {
            return;
        }

        // The target panel is activated before it moves, so it is visible during the swap.
        DotweenStar(specialItemObj);

        firstobj = firstPanelObj[0];
        panVe3 = firstPanelObj[0].transform.position;
        // Both tweens last 1.5 seconds with linear easing, and SetUpdate(true) runs them on
        // unscaled time. The target's tween calls DoTweenBack when it finishes.
        Tweener tweener = firstPanelObj[0].transform.DOMove(specialItemObj.transform.position, 1.5f, false);
        tweener.SetUpdate(true);
        tweener.SetEase(Ease.Linear);
        Tweener turn = specialItemObj.transform.DOMove(panVe3, 1.5f, false).OnComplete(DoTweenBack);
        turn.SetUpdate(true);
        turn.SetEase(Ease.Linear);
        // The old front panel takes the target's sibling index and the target moves to index 2,
        // which changes their order among the siblings.
        firstPanelObj[0].transform.SetSiblingIndex(specialItemObj.transform.GetSiblingIndex());
        specialItemObj.transform.SetSiblingIndex(2);
        firstPanelObj.Clear();
        firstPanelObj.Add(specialItemObj);

        // Keeps the matching HomeMenuPage toggle in step with this panel.
        HomeMenuPage.toggleSpe.isOn = true;
    }

    /// <summary>
    /// 点击热门按钮
    /// </summary>
    public void OnClickTitleHotBtn(bool toggle)
    {
        if (!toggle)
        {
            return;
        }

        RequestHotRecommend();

        if (firstPanelObj[0].name.Equals(hotItemObj.name))
        {
            return;
        }
        // Same swap as in OnClickTitleSpeBtn, with the hot panel as the target and the
        // HomeMenuPage hot toggle set at the end.
        firstobj = firstPanelObj[0];
        panVe3 = firstPanelObj[0].transform.position;
        DotweenStar(hotItemObj);
        Tweener tweener = firstPanelObj[0].transform.DOMove(hotItemObj.transform.position, 1.5f, false);
        tweener.SetUpdate(true);
        tweener.SetEase(Ease.Linear);
        Tweener turn = hotItemObj.transform.DOMove(panVe3, 1.5f, false).OnComplete(DoTweenBack);
        turn.SetUpdate(true);
        turn.SetEase(Ease.Linear);
        firstPanelObj[0].transform.SetSiblingIndex(hotItemObj.transform.GetSiblingIndex());
        hotItemObj.transform.SetSiblingIndex(2);
        firstPanelObj.Clear();
        firstPanelObj.Add(hotItemObj);

        HomeMenuPage.toggleHot.isOn = true;
    }

    /// <summary>
    /// 点击最新按钮
    /// </summary>
    public void OnClickTitleLatesBtn(bool toggle)
    {
        if (!toggle)
        {
            return;
        }

        RequestLatestContent();
        if (firstPanelObj[0].name.Equals(latestItemObj.name))
        {
            return;
        }
        // Same swap as in OnClickTitleSpeBtn, with the latest panel as the target and
        // HomeMenuPage.toggleThreeD set at the end.
        firstobj = firstPanelObj[0];
        panVe3 = firstPanelObj[0].transform.position;
        DotweenStar(latestItemObj);
        Tweener tweener = firstPanelObj[0].transform.DOMove(latestItemObj.transform.position, 1.5f, false);
        tweener.SetUpdate(true);
        tweener.SetEase(Ease.Linear);
        Tweener turn = latestItemObj.transform.DOMove(panVe3, 1.5f, false).OnComplete(DoTweenBack);
        turn.SetUpdate(true);
        turn.SetEase(Ease.Linear);
        firstPanelObj[0].transform.SetSiblingIndex(latestItemObj.transform.GetSiblingIndex());
        latestItemObj.transform.SetSiblingIndex(2);
        firstPanelObj.Clear();
        firstPanelObj.Add(latestItemObj);

        HomeMenuPage.toggleThreeD.isOn = true;
    }

    private void OnClickBack()
    {
        SceneController.LoadScene("Start");
    }

    private void DotweenStar(GameObject obj)
    {
        obj.SetActive(true);
    }

    private void DoTweenBack()
    {
        // Runs when the incoming panel's tween completes. It hides the panel that was swapped out
        // and sets the enabled flag of all three title toggles to true.
        firstobj.SetActive(false);
        latestTitleBtn.enabled = true;
        hotTitleBtn.enabled = true;
        speTitleBtn.enabled = true;
    }
    #endregion
}
