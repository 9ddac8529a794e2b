/*
 * Drives the panoramic channel browser: it starts on a recommended list and, through the all
 * button, moves to a two-level channel picker whose selected sub-channel is shown as pages of
 * eight videos, with page buttons grouped ten pages at a time. Awake wires fixed sets of prefab
 * items and toggles, and the handlers chain network requests: channel toggles request
 * sub-channels, sub-channel toggles request a video page, and page buttons request further pages.
 * The chosen channel, sub-channel and page are kept in AppConst, so a later Refresh can rebuild
 * the same view by switching toggles on in code, which raises the same handlers a click would.
 */
using System.Collections.Generic;
using DG.Tweening;
using Galrinex.VrPlayer;
using Galrinex.VrPlayer.Internal;
using Galrinex.VrPlayer.Model;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 频道ui
/// </summary>
public class PanoramaPage : UIPage
{
    /// <summary>
    /// True once a channel's video list has been requested; OnClickBack uses it to choose between
    /// returning to the recommended view and leaving the scene.
    /// </summary>
    private bool hasBackBtn = false;
    public PanoramaPage() : base(UIType.Root3D, UIMode.HideOther)
    {
        uiPath = "UIPrefabs/PanoramaPage";
    }

    // 每页显示八个内容,记事录一个页面的八条数据

    private int pageSize = 8;

    /// <summary>
    /// Holds the last id passed to a request, either a channel id or a sub-channel id;
    /// OnClickPageToggle requests further pages for it, so after a sub-channel is chosen it holds
    /// that sub-channel's id.
    /// </summary>
    private RawImage image;

    private Text txt, txtTitle;

    // 季数id
    private string caId;

    private int maxPageCount = int.MaxValue;
    private Button btnPrePage, btnNextPage;
    private ToggleGroup toggleGroup;

    private PanoramaData channelListData;
    private PanoramaData childListData;
    private Toggle toggleAll;
    private ToggleGroup toggleGroupChild;
    //标识 只有第一次点击的时候 站列外部的分类 其他时候站列外部分类下的分类
    public static bool isFirst = false;
    /// <summary>
    /// Set by Refresh and cleared by the first GetChannelData; while set, the toggle handlers leave
    /// the AppConst page numbers alone so a restored page survives the toggle events raised during
    /// restore.
    /// </summary>
    private bool isFirstPlay = true;
    /// <summary>
    /// Becomes true once the recommended list has been filled, and stays true for the life of this
    /// page instance.
    /// </summary>
    private bool firstHot;

    //页面目录
    private int pageNumber;
    /// <summary>
    /// One-based group of ten page buttons currently shown; group 2 covers pages 11 to 20.
    /// </summary>
    private int pageListNumber;
    /// <summary>
    /// Total number of pages, ceil(total / 8), set by GetChannelData.
    /// </summary>
    private int page;
    /// <summary>
    /// Number of ten-page groups, ceil(page / 10); the next button is enabled only while
    /// pageListNumber is below it.
    /// </summary>
    private int pageListSize;
    private GameObject pageGroup;

    private List<HotItem> hotItemList = new List<HotItem>();
    private List<ChannelListItem> channelItemList = new List<ChannelListItem>();
    private GameObject channelObj;
    private GameObject channelHotObj;
    private List<Toggle> toggleChannel = new List<Toggle>();
    private List<Toggle> toggleChildList = new List<Toggle>();
    private List<Toggle> togglePageBtnList = new List<Toggle>();
    private List<Text> pageTxtList = new List<Text>();

    /// <summary>
    /// Drops zero and negative values; only Awake goes through this setter, the rest of the class
    /// writes pageNumber directly.
    /// </summary>
    private int PageNumber
    {
        get { return pageNumber; }
        set
        {
            if (value > 0)
            {
                pageNumber = value;
            }
        }
    }

    public override void Awake(GameObject go)
    {
        go.name = "PanormaPage";
        if (AppConst.panoPageNumber != 0)
        {
            PageNumber = AppConst.panoPageNumber;
        }
        // The eight grid items are filled in order from the returned list, so item i shows list
        // entry i.
        for (int i = 0; i < 8; i++)
        {
            GameObject itemObj = transform.Find("PanoramaPage/GridGroup/ChannelItem" + i).gameObject;


            if (itemObj == null)
            {
                continue;
            }
            var item = new ChannelListItem(itemObj);

            channelItemList.Add(item);
        }
        //频道toggle
        for (int k = 0; k<11; k++)
        {
            Toggle toggle = transform.Find("PanoramaPage/ToggleGroup/Toggle"+k).gameObject.GetComponent<Toggle>();
            toggle.onValueChanged.AddListener(OnClickToggle);
            toggleChannel.Add(toggle);

        }



        // A hot item that is not found is skipped, so hotItemList can hold fewer than seven
        // entries; GetChannelHotData limits its fill to this count.
        for (int i = 0; i < 7; i++)
        {
            Transform hotObj = transform.Find("PanoramaPage/PanHotGroup/PanHotItem" + i);

            if (hotObj == null)
            {
                continue;
            }
            var item = new HotItem(hotObj.gameObject);
            hotItemList.Add(item);
        }

        // Children 0 to 5 show sub-channels in order and child 6 takes the last one, mirroring the
        // channel toggles.
        for (int l = 0; l < 7; l++)
        {
            Toggle childItemToggle = transform.Find("PanoramaPage/ChildGroup/ChildToggle"+l)
                .GetComponent<Toggle>();
            childItemToggle.onValueChanged.AddListener(OnClickToggleChild);
            toggleChildList.Add(childItemToggle);
        }


        // Ten page buttons form one group; PageManage labels them with the page numbers of the
        // current group.
        for (int j = 0; j < 10; j++)
        {
            Toggle toggle = transform.Find("PanoramaPage/PageGroup1/TogglePageBtn" + j).gameObject.GetComponent<Toggle>();
            toggle.onValueChanged.AddListener(OnClickPageToggle);
            togglePageBtnList.Add(toggle);
            pageTxtList.Add(toggle.transform.FindChild("Text").GetComponent<Text>());
        }
        pageGroup = transform.Find("PanoramaPage/PageGroup1").gameObject;
        btnPrePage = transform.Find("PanoramaPage/PageGroup1/BtnLeft/Btn").GetComponent<Button>();
        btnPrePage.onClick.AddListener(OnClickPrePage);


        btnNextPage = transform.Find("PanoramaPage/PageGroup1/BtnRight/Btn").GetComponent<Button>();
        btnNextPage.onClick.AddListener(OnClickNextPage);

        

        pageListNumber = 1;

        toggleGroupChild = transform.Find("PanoramaPage/ChildGroup").GetComponent<ToggleGroup>();
        toggleGroupChild.gameObject.SetActive(true);

        channelObj = transform.Find("PanoramaPage/GridGroup").gameObject;
        channelHotObj = transform.Find("PanoramaPage/PanHotGroup").gameObject;

        toggleGroup = transform.Find("PanoramaPage/ToggleGroup").GetComponent<ToggleGroup>();

        transform.Find("PanoramaPage/PanHotGroup/AllBtn").GetComponent<Button>().onClick.AddListener(OnClickAll);
        transform.Find("PanoramaPage/PanHotGroup/CollectBtn").GetComponent<Button>().onClick.AddListener(OnClickCollect);
        btnBack = transform.Find("PanoramaPage/BtnBack").GetComponent<Button>();
        btnBack.onClick.AddListener(OnClickBack);
        btnBack.gameObject.SetActive(false);

        // The page opens on the recommended view, with the channel grid, page buttons and
        // sub-channel row hidden until data arrives.
        channelHotObj.SetActive(true);
        channelObj.SetActive(false);
        pageGroup.SetActive(false);
        toggleGroupChild.gameObject.SetActive(false);

        // Asks the CurvedUISettings on UIRoot/WorldRoot to add its effect to its children; skipped
        // when that object has no such component.
        var curvedUISettings =
       GameObject.Find("UIRoot/WorldRoot").GetComponent<CurvedUI.CurvedUISettings>();
        if (curvedUISettings != null)
            curvedUISettings.AddEffectToChildren();
    }

    public override void Refresh()
    {
        // Runs on every show; the escape handler added here is removed in Hide, so each show adds
        // it once.
        isFirstPlay=true;
        InputManager.OnEscapeClick += OnClickBack;
        HomeMenuPage.MenuBig();
        RequestChannelHotList();
    }

    public override void Hide()
    {
        InputManager.OnEscapeClick -= OnClickBack;
        base.Hide();
    }

    //获取频道一级目录
    private void Request3DTitlelList()
    {
        // The response goes to Get3DTitleData, which fills the channel toggles.
        NetworkManager.Instance.Request("https://app.vrplayer.example/v1/channel/vrchannel", null, Get3DTitleData, true);
    }

    //获取频道二级目录
    private void RequestChildTitlelList(string id)
    {
        // The request path ends in the channel id, and the response goes to GetChildTitleData.
        NetworkManager.Instance.Request(string.Format("{0}{1}{2}", "https://app.vrplayer.example/v1", "/channel/child/", id), null, GetChildTitleData, true);
    }

    //获取频道数据接口
    private void RequestChannelList(string channelId)
    {
        hasBackBtn = true;
        // Callers must store the target page in AppConst before calling, because the page fields
        // are reloaded from AppConst here and overwrite whatever the caller set.
        if (channelId.Length < 0)
        {
            Request3DTitlelList();
        }
        else
        {
            pageNumber = AppConst.panoPageNumber;
            pageListNumber = AppConst.panoPageListNumber;
            // Grid items are cleared before the request, so items beyond a short final page stay
            // empty after GetChannelData fills the rest.
            ClearItems();

            // The path ends in channel id, page number and page size; page 13 of a channel asks
            // for the path ending /13/8.
            NetworkManager.Instance.Request(
                string.Format("{0}{1}{2}/{3}/{4}", "https://app.vrplayer.example/v1", "/channel/videosets/", channelId, pageNumber,
                    pageSize),
                null, GetChannelData, true);
        }
    }

    //获取频道推荐数据
    private void RequestChannelHotList()
    {
        hasBackBtn = false;
        // A remembered sub-channel means the user left while browsing, so the channel view is
        // rebuilt through OnClickAll instead of loading recommendations.
        if (AppConst.panoChildID!=null)
        {
            OnClickAll();
        }
        else
        {
            NetworkManager.Instance.Request("https://app.vrplayer.example/v1/recommend/unity-vr", null, GetChannelHotData, true);           
        }
       
    }

    /// <summary>
    /// Ends the first-play phase and switches to the channel view before any items are filled.
    /// </summary>
    private void GetChannelData(string data)
    {
        isFirstPlay = false;
        HotSwitch(false);
        var result = JsonUtility.FromJson<PanoramaData>(data);
        DetailModel[] list = result.data;
        // Example: a total of 85 gives ceil(85 / 8) = 11 pages and ceil(11 / 10) = 2 page groups;
        // the divisor 8 matches pageSize.
        page = (int)System.Math.Ceiling(result.total / 8.0);
        pageListSize = (int)System.Math.Ceiling(page / 10.0);
        PageManage();
        for (int i = 0; i < list.Length; i++)
        {
            channelItemList[i].InitItem(list[i]);
        }
    }

    private void Get3DTitleData(string data)
    {
        toggleGroup.gameObject.SetActive(true);
        HomeMenuPage.MenuSmall();
        var result = JsonUtility.FromJson<PanoramaData>(data);
        channelListData = result;
        // Only toggles 0 to 9 take part in the loop; the last toggle is handled through the
        // last-entry branch below.
        for (int i = 0; i < toggleChannel.Count-1; i++)
        {
            if (i < result.data.Length)
            {
                // With two or more channels, the last one moves from its own slot to toggle 10 and
                // the slot is hidden; a single channel stays in toggle 0.
                if (i == result.data.Length-1 && result.data.Length>1)
                {
                    toggleChannel[i].gameObject.SetActive(false);
                    string id = result.data[i].id.ToString();
                    string name = result.data[i].name.ToString();
                    // A line break is put after the first character of each channel name.
                    name = name.Insert(1, "\n");
                    toggleChannel[toggleChannel.Count - 1].gameObject.transform.FindChild("Text").GetComponent<Text>().text = name;
                    //获取所点击的toggle
                    if (AppConst.panoID!=null&&result.data[i].id.ToString().Equals(AppConst.panoID))
                    {
                        // Setting isOn to its current value raises no change event, so an already
                        // selected toggle gets its sub-channel request here; otherwise switching
                        // it on makes OnClickToggle send it.
                        if (toggleChannel[toggleChannel.Count-1].isOn)
                        {
                            RequestChildTitlelList(AppConst.panoID);
                        }
                        else
                        {
                            toggleChannel[toggleChannel.Count-1].isOn = !toggleChannel[toggleChannel.Count-1].isOn;
                        }
                       
                    }
                }
                else
                {
                    string id = result.data[i].id.ToString();
                    string name = result.data[i].name.ToString();
                    name = name.Insert(1, "\n");
                    toggleChannel[i].gameObject.transform.FindChild("Text").GetComponent<Text>().text = name;
                    //获取所点击的toggle
                    if (AppConst.panoID != null && result.data[i].id.ToString().Equals(AppConst.panoID))
                    {
                        if (toggleChannel[i].isOn)
                        {
                            RequestChildTitlelList(AppConst.panoID);
                        }
                        else
                        {
                            toggleChannel[i].isOn = !toggleChannel[i].isOn;
                        }
                        
                        
                    }
                }
            }
            else
            {
                toggleChannel[i].gameObject.SetActive(false);
            }
        }
        // With no remembered channel, flipping toggle 0 selects the first channel and triggers
        // OnClickToggle.
        if (AppConst.panoID == null)
        {
            toggleChannel[0].isOn = !toggleChannel[0].isOn;
        }

        if (AppConst.panoChildID!=null)
        {
            RequestChildTitlelList(AppConst.panoID);
        }
    }

    /// <summary>
    /// Sets isFirst, so from now on picking a channel also forgets the remembered sub-channel in
    /// OnClickToggle.
    /// </summary>
    private void GetChildTitleData(string data)
    {
        toggleGroupChild.gameObject.SetActive(true);
        isFirst = true;
        var result = JsonUtility.FromJson<PanoramaData>(data);
        childListData = result;
        // An empty response hides every sub-channel toggle and selects nothing.
        if (result.data.Length==0)
        {
            for (int i = 0; i < toggleChildList.Count; i++)
            {
                toggleChildList[i].gameObject.SetActive(false);
            }
        }
        else
        {
            // The last toggle shows only the last of two or more sub-channels (set in the loop).
            toggleChildList[toggleChildList.Count - 1].gameObject.SetActive(false);
            for (int i = 0; i < toggleChildList.Count - 1; i++)
        {
            if (i < childListData.data.Length)
            {
                toggleChildList[i].gameObject.SetActive(true);
                if (i == childListData.data.Length - 1 && childListData.data.Length > 1)
                {
                    toggleChildList[i].gameObject.SetActive(false);
                    toggleChildList[toggleChildList.Count - 1].gameObject.SetActive(true);
                    string id = childListData.data[i].id.ToString();
                    string name = childListData.data[i].name.ToString();
                    toggleChildList[toggleChildList.Count - 1].gameObject.transform.FindChild("Text").GetComponent<Text>().text = name;
                    // Names longer than two characters get font size 26, shorter ones 32.
                    if (name.Length>2)
                    {
                        toggleChildList[toggleChildList.Count - 1].gameObject.transform.FindChild("Text").GetComponent<Text>().fontSize = 26;

                    }
                    else
                    {
                        toggleChildList[toggleChildList.Count - 1].gameObject.transform.FindChild("Text").GetComponent<Text>().fontSize = 32;
                    }

                    if (AppConst.panoChildID!=null&&childListData.data[i].id.ToString().Equals(AppConst.panoChildID))
                    {
                        // Converts the stored page into a button index within its group; page 13
                        // in group 2 gives 13 - 10 - 1 = 2, the third button, labelled 13.
                        int index = AppConst.panoPageNumber - 10 * (AppConst.panoPageListNumber - 1)-1;
                        // pageNumber is set before the page toggle is flipped, so
                        // OnClickPageToggle sees the same page and returns without a second
                        // request.
                        pageNumber = AppConst.panoPageNumber;
                        pageListNumber = AppConst.panoPageListNumber;
                        togglePageBtnList[index].isOn = !togglePageBtnList[index].isOn;
                        togglePageBtnList[0].isOn = false;
                        // As with channels, an already selected toggle raises no event, so the
                        // video list is requested directly; otherwise switching it on lets
                        // OnClickToggleChild request it.
                        if (toggleChildList[toggleChildList.Count-1].isOn)
                        {
                            RequestChannelList(AppConst.panoChildID);
                        }
                        else
                        {
                            toggleChildList[toggleChildList.Count-1].isOn = true;
                        }
                    }
                }
                else
                {
                    string id = childListData.data[i].id.ToString();
                    string name = childListData.data[i].name.ToString();
                    toggleChildList[i].gameObject.transform.FindChild("Text").GetComponent<Text>().text = name;
                    if (name.Length>2)
                    {
                        toggleChildList[i].gameObject.transform.FindChild("Text").GetComponent<Text>().fontSize = 26;

                    }
                    else
                    {
                        toggleChildList[i].gameObject.transform.FindChild("Text").GetComponent<Text>().fontSize = 32;
                    }
                    if (AppConst.panoChildID != null && childListData.data[i].id.ToString().Equals(AppConst.panoChildID))
                    {
                        int index = AppConst.panoPageNumber - 10 * (AppConst.panoPageListNumber - 1)-1;
                        pageNumber = AppConst.panoPageNumber;
                        pageListNumber = AppConst.panoPageListNumber;
                        togglePageBtnList[index].isOn = !togglePageBtnList[index].isOn;
                        togglePageBtnList[0].isOn = false;
                        if (toggleChildList[i].isOn)
                        {
                            RequestChannelList(AppConst.panoChildID);
                        }
                        else
                        {
                            toggleChildList[i].isOn = true;
                        }
                    }
                }
            }
            else
            {
                toggleChildList[i].gameObject.SetActive(false);
            }
        }
        // With no remembered sub-channel the first one is selected; otherwise toggle 0 is switched
        // off unless the remembered sub-channel is the first.
        if (AppConst.panoChildID == null)
        {
            toggleChildList[0].isOn = !toggleChildList[0].isOn;
        }
        else
        {
           if (!AppConst.panoChildID.Equals(childListData.data[0].id.ToString()))
           {
           toggleChildList[0].isOn = false;
           }     
        }
        }

    }

    private void GetChannelHotData(string data)
    {
        // The recommended list is filled only once per page instance; later responses only show it
        // again, and OnClickBtnBack checks this flag to skip a new request.
        if (firstHot)
        {
            HotSwitch(true);
            return;
        }
        firstHot = true;
        var model = JsonUtility.FromJson<RecommandData>(data);
        HotModel result = model.data;

        Resource[] list = result.resources;
        HotSwitch(true);
        int length;
        // Fills as many items as both the list and hotItemList allow; items past that keep their
        // previous content.
        if (hotItemList.Count >= list.Length)
        {
            length = list.Length;
        }

        else
        {
            length = hotItemList.Count;
        }
        for (int i = 0; i < length; i++)
        {
            hotItemList[i].InitItem(list[i]);
        }
    }

    /// <summary>
    /// Reacts only to the toggle that turned on and finds it by scanning the group, so child index
    /// i is also used as the index into channelListData.data.
    /// </summary>
    private void OnClickToggle(bool toggle)
    {
        if (!toggle)
        {
            return;
        }
        for (int i = 0; i < toggleGroup.transform.childCount; i++)
        {
            if (toggleGroup.transform.GetChild(i).GetComponent<Toggle>().isOn)
            {
                // After a sub-channel list has loaded, choosing a channel forgets the remembered
                // sub-channel; before that it is kept so a restore can reach it.
                if (isFirst)
                {
                    AppConst.panoChildID = null;
                }
                pageNumber = 1;
                pageListNumber = 1;
                if (!isFirstPlay)
                {
                     AppConst.panoPageListNumber = 1;
                     AppConst.panoPageNumber = 1;
                }
                // The last toggle stands for the last channel in the data, matching how
                // Get3DTitleData placed it.
                if (i == toggleChannel.Count-1)
                {
                    LogUtil.Log(i);
                    caId = channelListData.data[channelListData.data.Length-1].id.ToString();
                    AppConst.panoID =caId;
                    RequestChildTitlelList(caId);
                }
                else
                {
                        caId = channelListData.data[i].id.ToString();
                    LogUtil.Log(caId);
                    AppConst.panoID = caId;
                    RequestChildTitlelList(caId);
                }



            }
        }
    }

    private void OnClickPageToggle(bool toggle)
    {
        if (!toggle)
        {
            return;
        }
        // The first and last children of PageGroup1 are skipped; child i is page i of the current
        // group, so child 3 in group 2 is page 13.
        for (int i = 1; i < pageGroup.transform.childCount-1; i++)
        {
            if (pageGroup.transform.GetChild(i).GetComponent<Toggle>().isOn)
            {
                // Selecting the page already shown sends no request.
                if (pageNumber == i +(pageListNumber- 1)*10)
                {
                return;
                }
                pageNumber = i +(pageListNumber- 1)*10;
                
                // The page is stored in AppConst first because RequestChannelList reads it from
                // there.
                AppConst.panoPageNumber = pageNumber;
                AppConst.panoPageListNumber = pageListNumber;
                RequestChannelList(caId);
            }
        }
    }

    /// <summary>
    /// Each sub-channel choice starts again at page 1 and resets the page buttons so only the first
    /// is on.
    /// </summary>
    private void OnClickToggleChild(bool toggle)
    {
        if (!toggle)
        {
            return;
        }
        for (int i = 0; i < toggleGroupChild.transform.childCount; i++)
        {
            if (toggleGroupChild.transform.GetChild(i).GetComponent<Toggle>().isOn)
            {
                pageNumber = 1;
                pageListNumber = 1;
                if (!isFirstPlay)
                {
                    AppConst.panoPageListNumber = 1;
                    AppConst.panoPageNumber = 1;
                }
                for (int m = 0; m < togglePageBtnList.Count; m++)
                {
                    if (m>0)
                    {
                        togglePageBtnList[m].isOn =false;
                    }
                    else
                    {
                        togglePageBtnList[m].isOn = true;
                    }
                }
                // The last toggle stands for the last sub-channel, matching GetChildTitleData.
                if (i == toggleChildList.Count-1)
                {
                    LogUtil.Log(i);
                    caId = childListData.data[childListData.data.Length-1].id.ToString();
                    AppConst.panoChildID = caId;
                    RequestChannelList(caId);
                    togglePageBtnList[0].isOn = true;
                }
                else
                {
                    LogUtil.Log("++++++to"+i);
                    caId = childListData.data[i].id.ToString();
                    LogUtil.Log(caId);
                    AppConst.panoChildID = caId;
                    RequestChannelList(caId);
                    togglePageBtnList[0].isOn = true;
                }



            }
        }
    }

    private void ClearItems()
    {
        for (int i = 0; i < channelItemList.Count; i++)
        {
            channelItemList[i].Clear();
        }
    }

    /// <summary>
    /// Steps back one group, never below group 1.
    /// </summary>
    private void OnClickPrePage()
    {
        if (pageListNumber > 1)
        {
            pageListNumber--;
        }
        LogUtil.Log("+++++page" + page);
        LogUtil.Log("+++++pageListNumber"+pageListNumber);
        PageManage();
        // Flipping the first page button raises its change event; when that turns it on,
        // OnClickPageToggle requests the first page of the group now shown.
        togglePageBtnList[0].isOn =!togglePageBtnList[0].isOn;

    }

    /// <summary>
    /// Each button shows page i + 10 * (pageListNumber - 1) + 1 if it exists; with 13 pages, group
    /// 2 shows buttons labelled 11, 12 and 13 and hides the rest.
    /// </summary>
    private void PageManage()
    {
        btnPrePage.enabled = pageListNumber > 1;
        LogUtil.Log("+++++++pageListNumber"+pageListNumber);
        for (int i = 0; i < 10; i++)
        {
            if (i + 10*(pageListNumber-1) <= page - 1)
            {
                togglePageBtnList[i].gameObject.SetActive(true);
                pageTxtList[i].text = (i + 10*(pageListNumber-1) + 1).ToString();
            }
            else
            {
                togglePageBtnList[i].gameObject.SetActive(false);
            }

        }
        // Graying the image and turning off its raycast target stops clicks on the previous button
        // in the first group.
        if (pageListNumber>1)
        {
            btnPrePage.gameObject.GetComponent<Image>().color = Color.white;
            btnPrePage.gameObject.GetComponent<Image>().raycastTarget = true;
        }
        else
        {
            btnPrePage.gameObject.GetComponent<Image>().color = Color.gray;
            btnPrePage.gameObject.GetComponent<Image>().raycastTarget = false;

        }

        // The next button is disabled in the last group, which is what keeps OnClickNextPage from
        // going past pageListSize.
        if (pageListNumber<pageListSize)
        {
            btnNextPage.enabled = true;
            btnNextPage.gameObject.GetComponent<Image>().color=Color.white;
            btnNextPage.gameObject.GetComponent<Image>().raycastTarget = true;
        }
        else
        {
            btnNextPage.enabled = false;
            btnNextPage.gameObject.GetComponent<Image>().color=Color.gray;
            btnNextPage.gameObject.GetComponent<Image>().raycastTarget = false;
        }
    }

    /// <summary>
    /// No bound check here; PageManage disables this button in the last group.
    /// </summary>
    private void OnClickNextPage()
    {
        pageListNumber++;

        LogUtil.Log("+++++page" + page);
        LogUtil.Log("+++++pageListNumber" + pageListNumber);
        PageManage();
        togglePageBtnList[0].isOn = !togglePageBtnList[0].isOn;
    }

    private Button btnBack;

    /// <summary>
    /// Bound both to the back button and to escape; from a channel list it returns to the
    /// recommended view, otherwise it clears the grid and loads the Start scene.
    /// </summary>
    private void OnClickBack()
    {
        if (hasBackBtn)
        {
            OnClickBtnBack();

            hasBackBtn = false;
        }
        else
        {
            ClearItems();
            System.GC.Collect();
            SceneController.LoadScene("Start");
        }
    }

    /// <summary>
    /// Forgets the remembered channel and sub-channel so a later Refresh opens the recommended
    /// list, and requests that list only if it was never filled.
    /// </summary>
    private void OnClickBtnBack()
    {
        HomeMenuPage.MenuBig();
        AppConst.panoID = null;
        AppConst.panoChildID = null;
        isFirst = false;
        HotSwitch(true);
        if (!firstHot)
        {
            RequestChannelHotList();
        }
 
    }


    /// <summary>
    /// true shows only the recommended panel; false shows the grid, channel toggles, sub-channel
    /// toggles, page buttons and back button instead.
    /// </summary>
    private void HotSwitch(bool isHot)

    {
        channelHotObj.SetActive(isHot);
        channelObj.SetActive(!isHot);
        toggleGroup.gameObject.SetActive(!isHot);
        pageGroup.SetActive(!isHot);
        btnBack.gameObject.SetActive(!isHot);
        toggleGroupChild.gameObject.SetActive(!isHot);
    }

    

    //点击推荐界面上的全部按钮

    private void OnClickAll()
    {
        HomeMenuPage.MenuSmall();
        Request3DTitlelList();
    }

    //点击发现收藏夹
    private void OnClickCollect()
    {
        // The remembered selection is cleared so coming back to this page starts from
        // recommendations.
        AppConst.panoID = null;
        AppConst.panoChildID = null;
        Galrinex.VrPlayer.Internal.UIManager.ShowPage<Collectpage>();
    }
}
