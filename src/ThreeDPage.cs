/*
 * Shows 3D video content in two views: a recommended list, and a channel browser with an
 * eight-slot grid and numbered page buttons grouped ten at a time. Refresh picks the view from
 * AppConst.threeID. A null value requests the recommended list. Any other value requests the
 * channel titles, which then reselect the remembered channel. Channel toggles, page toggles and
 * the previous/next buttons all lead to RequestChannelList, whose reply fills the grid and
 * rebuilds the page buttons. The chosen channel, page and page group are kept in AppConst so a
 * later visit can restore them, and back or escape steps from the channel browser to the
 * recommended list, or from there out to the Start scene.
 */
using DG.Tweening;
using Galrinex.VrPlayer.Internal;
using Galrinex.VrPlayer.Model;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class ThreeDPage : UIPage
{
    /// <summary>
    /// Items requested per page; it equals the number of grid slots, and GetChannelData divides the
    /// total by the same 8.
    /// </summary>
    private int pageSize = 8;
    /// <summary>
    /// Current 1-based page of the selected channel; RequestChannelList overwrites it from
    /// AppConst.threePageNumber.
    /// </summary>
    private int pageNumber = 0;

    /// <summary>
    /// True while the channel browser is shown; OnClickBack uses it to choose between going back to
    /// the recommended list and leaving the scene.
    /// </summary>
    private bool hasBackBtn = false;

    private RawImage image;
    private Text txt;
    private Text txtPage;
    private Text txtTitle;
    private string caId;

    private Button btnPrePage;
    private Button btnNextPage;
    private ToggleGroup toggleGroup;

    private List<HotItem> hotItemList = new List<HotItem>();
    private List<ChannelListItem> channelItemList = new List<ChannelListItem>();

    private List<Button> btnEntry = new List<Button>();
    private List<RawImage> imgChannel = new List<RawImage>();
    private List<Text> txtName = new List<Text>();

    private List<Toggle> toggleChannel = new List<Toggle>();
    private List<Toggle> togglePageBtnList = new List<Toggle>();
    private List<Text> pageTxtList = new List<Text>();

    private PanoramaData channelListData;
    /// <summary>
    /// True from Refresh until a reply arrives; while it is set, OnClickToggle keeps the page
    /// stored in AppConst.
    /// </summary>
    private bool isFirst = true;
    /// <summary>
    /// Set once the recommended list has been filled; GetChannelHotData and OnClickBtnBack both
    /// check it.
    /// </summary>
    private bool firstHot = false;

    private int maxPageCount = int.MaxValue;

    /// <summary>
    /// Current 1-based group of ten page buttons; group g covers pages 10(g-1)+1 to 10g.
    /// </summary>
    private int pageListNumber = 0;
    /// <summary>
    /// Number of page groups, computed from the last channel reply.
    /// </summary>
    private int pageListSize = 0;
    private GameObject pageGroup;

    /// <summary>
    /// Total page count of the selected channel, taken from the last reply.
    /// </summary>
    private int page;

    private GameObject channelObj;
    private GameObject channelHotObj;

    private Button btnBack;

    /// <summary>
    /// Registers the page as a Root3D page that hides the other pages, and loads its UI from the
    /// PanoramaPage prefab.
    /// </summary>
    public ThreeDPage() : base(UIType.Root3D, UIMode.HideOther)
    {
        uiPath = "UIPrefabs/PanoramaPage";
    }

    private int PageNumber
    {
        get
        {
            return pageNumber;
        }

        set
        {
            // Values below 1 are ignored.
            if (value > 0)
            {
                pageNumber = value;
                if (pageNumber != value)
                {
                    SetPageNumber(value);
                }
            }
        }
    }

    public override void Awake(GameObject go)
    {
        go.name = "ThreeDPage";
        PageNumber = 1;

        // The grid slots are stored in slot order, and later loops index channelItemList from 0 to
        // 7 by that order.
        for (int i = 0; i < 8; i++)
        {
            GameObject channel = transform.Find("PanoramaPage/GridGroup/ChannelItem" + i).gameObject;
            if (null == channel)
            {
                continue;
            }
            ChannelListItem item = new ChannelListItem(channel);
            channelItemList.Add(item);
        }

        // All eleven channel toggles share OnClickToggle, which works out which channel was picked
        // by scanning the group.
        for (int i = 0; i < 11; i++)
        {
            Toggle toggle = transform.Find("PanoramaPage/Toggle3DGroup/Toggle" + i).gameObject.GetComponent<Toggle>();
            toggle.onValueChanged.AddListener(OnClickToggle);
            toggleChannel.Add(toggle);
        }

        // Missing hot items are skipped, so hotItemList can hold fewer than seven entries.
        for (int i = 0; i < 7; i++)
        {
            Transform hotitem = transform.Find("PanoramaPage/PanHotGroup/PanHotItem" + i);

            if (hotitem == null)
            {
                continue;
            }

            HotItem item = new HotItem(hotitem.gameObject);
            hotItemList.Add(item);
        }

        for (int i = 0; i < 8; i++)
        {
            txtName.Add(channelItemList[i].ItemObj.transform.FindChild("TxtName").gameObject.GetComponent<Text>());
            imgChannel.Add(channelItemList[i].ItemObj.transform.FindChild("ImgChannel").gameObject.GetComponent<RawImage>());
            btnEntry.Add(channelItemList[i].ItemObj.transform.FindChild("BtnEntry").gameObject.GetComponent<Button>());
        }
        transform.Find("PanoramaPage/PanHotGroup/AllBtn").GetComponent<Button>().onClick.AddListener(OnClickAll);
        transform.Find("PanoramaPage/PanHotGroup/CollectBtn").GetComponent<Button>().onClick.AddListener(OnClickCollect);

        channelObj = transform.Find("PanoramaPage/GridGroup").gameObject;
        channelHotObj = transform.Find("PanoramaPage/PanHotGroup").gameObject;
        toggleGroup = transform.Find("PanoramaPage/Toggle3DGroup").GetComponent<ToggleGroup>();
        // Ten page buttons; PageManage sets their labels and hides those past the last page.
        for (int i = 0; i < 10; i++)
        {
            Toggle togglePageBtn = transform.Find("PanoramaPage/PageGroup1/TogglePageBtn" + i).gameObject.GetComponent<Toggle>();
            togglePageBtn.onValueChanged.AddListener(OnClickPageToggle);
            togglePageBtnList.Add(togglePageBtn);
            pageTxtList.Add(togglePageBtn.transform.FindChild("Text").GetComponent<Text>());
        }
        pageGroup = transform.Find("PanoramaPage/PageGroup1").gameObject;
        btnPrePage = transform.Find("PanoramaPage/PageGroup1/BtnLeft/Btn").GetComponent<Button>();
        btnPrePage.onClick.AddListener(OnClickPrePage);
        btnNextPage = transform.Find("PanoramaPage/PageGroup1/BtnRight/Btn").GetComponent<Button>();
        btnNextPage.onClick.AddListener(OnClickNextPage);

        pageListNumber = 1;

        // The page opens on the recommended view, with the grid, paging and back button hidden.
        channelHotObj.SetActive(true);
        channelObj.SetActive(false);
        pageGroup.SetActive(false);

        btnBack = transform.Find("PanoramaPage/BtnBack").GetComponent<Button>();
        btnBack.onClick.AddListener(OnClickBack);
        btnBack.gameObject.SetActive(false);

        // Applies the CurvedUI effect to the children of UIRoot/WorldRoot.
        CurvedUI.CurvedUISettings settings = GameObject.Find("UIRoot/WorldRoot").GetComponent<CurvedUI.CurvedUISettings>();
        if (settings != null)
            settings.AddEffectToChildren();
    }

    public override void Refresh()
    {
        // Reset so that a remembered page survives the channel toggle being reselected during
        // restore.
        isFirst = true;
        HomeMenuPage.MenuBig();
        // Hide removes this handler again, so a Refresh that is not matched by a Hide would make
        // one escape press call OnClickBack more than once.
        InputManager.OnEscapeClick += OnClickBack;

        // No remembered channel shows the recommended list; otherwise the channel browser is
        // reopened.
        if (AppConst.threeID == null)
        {
            RequestChannelHotList();
        }
        else
        {
            OnClickAll();
        }
    }

    public override void Hide()
    {

        InputManager.OnEscapeClick -= OnClickBack;

        base.Hide();
    }

    private void RequestChannelHotList()
    {
        // On the recommended view, back leaves the scene.
        hasBackBtn = false;
        NetworkManager.Instance.Request("https://api.vrservice.example/v1/recommend/unity-3d", null, GetChannelHotData, true);
    }

    private void Request3DTitlelList()
    {
        // In the channel browser, back returns to the recommended list.
        hasBackBtn = true;
        NetworkManager.Instance.Request("https://api.vrservice.example/v1/channel/3dchannel", null, Get3DTitleData, true);
    }

    private void RequestChannelList(string channelId)
    {
        // Page and group are read from AppConst, so callers must store the wanted page there
        // before calling.
        pageNumber = AppConst.threePageNumber;
        pageListNumber = AppConst.threePageListNumber;
        // Every slot is cleared first, so slots that a short reply does not fill stay empty.
        for (int i = 0; i < 8; i++)
        {
            channelItemList[i].Clear();
        }

        // The path ends in channelId/page/pageSize, for example channel 42, page 3 gives 42/3/8.
        string url = string.Format("{0}{1}{2}/{3}/{4}", "https://api.vrservice.example/v1", "/channel/videosets/", channelId, pageNumber, pageSize);
        NetworkManager.Instance.Request(url, null, GetChannelData, true);
    }

    private void GetChannelHotData(string data)
    {
        // The recommended list is filled only once for the life of this page. OnClickBtnBack
        // relies on this and does not request it again; a later reply only shows the list again.
        if (firstHot == true)
        {
            HotSwitch(true);
            return;
        }

        firstHot = true;
        isFirst = false;
        RecommandData recommandData = JsonUtility.FromJson<RecommandData>(data);

        HotModel videoSet = recommandData.data;
        Resource[] resources = videoSet.resources;

        HotSwitch(true);

        int count;

        // The count is the smaller of the two lengths; for example, 10 resources and 7 hot items
        // fill 7 items.
        if (hotItemList.Count >= resources.Length)
        {
            count = resources.Length;
        }
        else
        {
            count = hotItemList.Count;
        }
        for (int i = 0; i < count; i++)
        {
            hotItemList[i].InitItem(resources[i]);
        }
    }

    private void GetChannelData(string data)
    {
        isFirst = false;
        HotSwitch(false);
        PanoramaData panoramaData = JsonUtility.FromJson<PanoramaData>(data);
        DetailModel[] list = panoramaData.data;
        // For example, a total of 83 gives ceil(83/8) = 11 pages, and ceil(11/10) = 2 page groups.
        page = (int)Math.Ceiling(panoramaData.total / 8d);
        pageListSize = (int)Math.Ceiling((page / 10d));
        // The page buttons are rebuilt from the new counts before the grid is filled.
        PageManage();
        // Each entry goes into the grid slot with the same index.
        for (int i = 0; i < list.Length; i++)
        {
            channelItemList[i].InitItem(list[i]);
        }
    }

    private void Get3DTitleData(string data)
    {
        PanoramaData panoramaData = JsonUtility.FromJson<PanoramaData>(data);

        channelListData = panoramaData;

        // The menu shrinks while the channel browser is shown.
        HomeMenuPage.MenuSmall();
        toggleGroup.gameObject.SetActive(true);

        LogUtil.Log("++++++++++++" + channelListData.data.Length);

        for (int i = 0; i < toggleChannel.Count; i++)
        {
            // Every toggle is cleared first; toggles past the number of channels are hidden below.
            toggleChannel[i].isOn = false;

            if (i < channelListData.data.Length)
            {
                string id = channelListData.data[i].id.ToString();
                string name = channelListData.data[i].name.ToString();
                toggleChannel[i].gameObject.transform.FindChild("Text").GetComponent<Text>().text = name;

                // Position of the stored page within its group; for example, page 13 in group 2
                // gives 13 - 10 - 1 = 2, the third button.
                int index = AppConst.threePageNumber - 10 * (AppConst.threePageListNumber - 1) - 1;
                pageNumber = AppConst.threePageNumber;
                pageListNumber = AppConst.threePageListNumber;
                togglePageBtnList[index].isOn = true;
                if (index != 0)
                {
                    togglePageBtnList[0].isOn = false;
                }

                // For the remembered channel, if its toggle is already on, setting isOn again
                // raises no change, so the request is sent directly; otherwise turning it on lets
                // OnClickToggle send it.
                if (AppConst.threeID != null)
                {
                    if (channelListData.data[i].id.ToString().Equals(AppConst.threeID))
                    {
                        if (toggleChannel[i].isOn)
                        {
                            RequestChannelList(AppConst.threeID);
                        }
                        else
                        {
                            toggleChannel[i].isOn = true;
                        }
                    }
                }

                if (i == 0)
                {
                    // With no remembered channel the first channel is selected; if it is already
                    // on, switching it off and on again forces the change event that triggers
                    // OnClickToggle.
                    if (AppConst.threeID == null)
                    {
                        if (toggleChannel[i].isOn)
                        {
                            toggleChannel[i].isOn = false;
                            toggleChannel[i].isOn = true;
                        }
                        else
                        {
                            toggleChannel[i].isOn = true;
                        }
                    }
                    else
                    {
                        RequestChannelList(AppConst.threeID);
                    }
                }
            }
            else
            {
                // Toggles with no matching channel are hidden.
                toggleChannel[i].gameObject.SetActive(false);
            }
        }
    }

    private void SetPageNumber(int num)
    {
        txtPage.text = num.ToString();
    }

    private void OnClickToggle(bool toggle)
    {
        // Toggles switching off also raise this event, so only the one turning on is handled.
        if (toggle == false)
        {
            return;
        }
        // The position of the toggle that is on, among the group's children, picks the channel
        // entry at the same index.
        for (int i = 0; i < toggleGroup.transform.childCount; i++)
        {
            if (toggleGroup.transform.GetChild(i).GetComponent<Toggle>().isOn)
            {
                pageNumber = 1;
                pageListNumber = 1;
                // While isFirst is true (from Refresh until a channel list arrives) the stored page
                // is kept, and RequestChannelList reads it back, so a restored channel opens on its
                // remembered page instead of page 1.
                if (!isFirst)
                {
                    AppConst.threePageNumber = 1;
                    AppConst.threePageListNumber = 1;
                }
                // The page buttons go back to the first button, matching the reset to page 1.
                for (int j = 0; j < togglePageBtnList.Count; j++)
                {
                    if (j > 0)
                    {
                        togglePageBtnList[j].isOn = false;
                    }
                    else
                    {
                        togglePageBtnList[j].isOn = true;
                    }
                }
                // caId is kept for later page requests, and threeID is kept so that Refresh can
                // reopen this channel.
                caId = channelListData.data[i].id.ToString();
                RequestChannelList(caId);
                AppConst.threeID = caId;
                togglePageBtnList[0].isOn = true;
            }
        }
    }

    /// <summary>
    /// Empties every grid slot; used before the scene is left.
    /// </summary>
    private void ClearItems()
    {
        for (int i = 0; i < channelItemList.Count; i++)
        {
            channelItemList[i].Clear();
        }
    }

    private void OnClickPageToggle(bool toggle)
    {
        if (toggle == false)
        {
            return;
        }
        for (int i = 1; i < pageGroup.transform.childCount - 1; i++)    //如果左右按钮被toggle添加进去，现在先写的比数量少一以过滤掉左右按钮
        {
            if ((pageGroup.transform.GetChild(i).GetComponent<Toggle>().isOn))
            {
                // Child i maps to page i of the current group; for example, group 2 with i = 3
                // gives page 13.
                // Reselecting the page already shown does not send the request again.
                if (i + (pageListNumber - 1) * 10 == pageNumber)
                {
                    return;
                }
                // Stored in AppConst because RequestChannelList reads the page back from there,
                // and so that a later visit restores it.
                pageNumber = i + (pageListNumber - 1) * 10;
                AppConst.threePageNumber = pageNumber;
                AppConst.threePageListNumber = pageListNumber;

                RequestChannelList(caId);
            }
        }
    }

    private void OnClickPrePage()
    {
        // The group never goes below 1.
        if (pageListNumber > 1)
        {
            pageListNumber--;
        }
        LogUtil.Log("+++++page" + page);
        LogUtil.Log("+++++pageListNumber" + pageListNumber);
        PageManage();
        // Flipping button 0 changes which group is shown. If it turns on, OnClickPageToggle loads
        // the first page of the new group. If it was on, the page group keeps it on and raises the
        // change all the same, so that page loads too.
        togglePageBtnList[0].isOn = !togglePageBtnList[0].isOn;
    }

    private void PageManage()
    {
        // The previous button stops working on the first group.
        btnPrePage.enabled = pageListNumber > 1;
        LogUtil.Log("+++++++pageListNumber" + pageListNumber);
        LogUtil.Log("+++++++pageListNumber" + page);
        //dynamic change pageBtn  
        for (int i = 0; i < 10; i++)
        {
            // Button i shows page i + 10(g-1) + 1 while that page exists; for example, with 13
            // pages and group 2, buttons 0 to 2 show 11 to 13 and the rest are hidden.
            if (i + 10 * (pageListNumber - 1) <= page - 1)
            {
                togglePageBtnList[i].gameObject.SetActive(true);
                pageTxtList[i].text = (i + 10 * (pageListNumber - 1) + 1).ToString();
            }
            else
            {
                togglePageBtnList[i].gameObject.SetActive(false);
            }
        }

        //dynamic change pageBtn
        if (pageListNumber > 1)
        {
            // An active button is white and takes raycasts; an inactive one is gray and ignores
            // them.
            btnPrePage.gameObject.GetComponent<Image>().color = Color.white;
            btnPrePage.gameObject.GetComponent<Image>().raycastTarget = true;
        }
        else
        {
            btnPrePage.gameObject.GetComponent<Image>().color = Color.gray;
            btnPrePage.gameObject.GetComponent<Image>().raycastTarget = false;
        }
        // Next works only while later groups remain.
        if (pageListNumber < pageListSize)
        {
            btnNextPage.enabled = true;
            btnNextPage.gameObject.GetComponent<Image>().color = Color.white;
            btnNextPage.gameObject.GetComponent<Image>().raycastTarget = true;
        }
        else
        {
            btnNextPage.enabled = false;
            btnNextPage.gameObject.GetComponent<Image>().color = Color.gray;
            btnNextPage.gameObject.GetComponent<Image>().raycastTarget = false;
        }
    }

    private void OnClickNextPage()
    {
        // There is no upper check here; the button is disabled at the last group by PageManage.
        pageListNumber++;
        LogUtil.Log("+++++page" + page);
        LogUtil.Log("+++++pageListNumber" + pageListNumber);
        PageManage();
        // Same flip as in OnClickPrePage, which loads the first page of the new group.
        togglePageBtnList[0].isOn = !togglePageBtnList[0].isOn;
    }

    private void OnClickBack()
    {
        // In the channel browser, back goes to the recommended list; otherwise it leaves for the
        // Start scene.
        if (hasBackBtn == true)
        {
            OnClickBtnBack();
            hasBackBtn = false;
        }
        else
        {
            ClearItems();
            // Forces a garbage collection after the slots are cleared and before the Start scene
            // loads.
            GC.Collect();
            SceneController.LoadScene("Start");
        }
    }

    private void OnClickBtnBack()
    {
        HomeMenuPage.MenuBig();
        // Forgetting the channel makes the next Refresh open the recommended list.
        AppConst.threeID = null;
        HotSwitch(true);
        // The list is fetched only if it has not been filled before.
        if (!firstHot)
        {
            RequestChannelHotList();
        }
    }

    /// <summary>
    /// true shows only the recommended list; false shows the grid, channel toggles, paging and back
    /// button instead.
    /// </summary>
    private void HotSwitch(bool isHot)
    {
        channelHotObj.SetActive(isHot);
        channelObj.SetActive(!isHot);
        toggleGroup.gameObject.SetActive(!isHot);
        pageGroup.SetActive(!isHot);
        btnBack.gameObject.SetActive(!isHot);
    }

    private void OnClickAll()
    {
        // Shrinks the menu and requests the channel titles, whose reply opens the channel browser.
        HomeMenuPage.MenuSmall();
        Request3DTitlelList();
    }

    private void OnClickCollect()
    {
        // Forgetting the channel makes the next Refresh open the recommended list.
        AppConst.threeID = null;
        UIManager.ShowPage<Collectpage>();
    }
}
