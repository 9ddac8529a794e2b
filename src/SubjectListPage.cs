/*
 * Shows one subject's videosets eight per page in a 3D panel, with page toggles grouped ten to a
 * row. Refresh reads the subject id from the page data and requests the subject detail;
 * GetChannelData parses the whole videoset list, works out the page and group counts, and fills
 * the grid slots for the current page. Toggle clicks and the left and right buttons change
 * pageNumber or pageListNumber, and PageManage redraws the toggles and button states from them.
 * The current page and group are kept in AppConst.SubPageNumber and SubPageListNumber, so each new
 * request resumes there until OnClickBack resets both to 1.
 */
using System.Collections.Generic;
using DG.Tweening;
using Galrinex.VrPlayer;
using Galrinex.VrPlayer.Internal;
using Galrinex.VrPlayer.Model;
using UnityEngine;
using UnityEngine.UI;

public class SubjectListPage : UIPage
{
    /// <summary>
    /// Title text; Refresh copies it into the title label, so it must be set before the page is
    /// shown.
    /// </summary>
    public static string titleName;
    private Text txtPage;
    private string caId;
    private int PageNumber
    {
        get { return pageNumber; }
        set
        {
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


    private Button btnPrePage;
    private Button btnNextPage;
    private Text txtPagName;
    /// <summary>
    /// 1-based index of the group of ten page toggles currently shown.
    /// </summary>
    private int pageListNumber;
    /// <summary>
    /// Number of ten-page groups, derived from page in GetChannelData.
    /// </summary>
    private int pageListSize;

    private GameObject pageGroup;
    /// <summary>
    /// Total page count of the loaded videoset list.
    /// </summary>
    private int page;
    /// <summary>
    /// 1-based current page; its first item is videoset (pageNumber - 1) * pageSize.
    /// </summary>
    private int pageNumber;
    /// <summary>
    /// Items per page; Awake looks up this many grid slots, and GetChannelData fills at most this
    /// many.
    /// </summary>
    private int pageSize = 8;
    private int maxPageCount = int.MaxValue;


    private List<ChannelListItem> channelItemList = new List<ChannelListItem>();
    private List<Toggle> togglePageBtnList = new List<Toggle>();
    private List<Text> pageTxtList = new List<Text>();


    public SubjectListPage()
        : base(UIType.Root3D, UIMode.HideOther)
    {
        uiPath = "UIPrefabs/PanoramaPage";
    }


    public override void Awake(GameObject go)
    {
        for (int i = 0; i < pageSize; i++)
        {
            var item = transform.Find("PanoramaPage/GridGroup/ChannelItem" + i).gameObject;
            if (null == item)
            {
                continue;
            }
            ChannelListItem channelItem = new ChannelListItem(item);
            channelItemList.Add(channelItem);
        }

        transform.Find("PanoramaPage/ToggleGroup").gameObject.SetActive(false);
        transform.Find("PanoramaPage/Title").gameObject.SetActive(true);

        txtPagName = transform.Find("PanoramaPage/Title/Text").GetComponent<Text>();

        // The ten toggles are kept in index order, so togglePageBtnList[i] stands for page i + 1
        // of the current group.
        for (int i = 0; i < 10; i++)
        {
            var togglePageBtn = transform.Find("PanoramaPage/PageGroup1/TogglePageBtn" + i).gameObject.GetComponent<Toggle>();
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
        transform.Find("PanoramaPage/BtnBack").gameObject.SetActive(true);
        transform.Find("PanoramaPage/BtnBack").GetComponent<Button>().onClick.AddListener(OnClickBack);
        transform.Find("PanoramaPage/GridGroup").gameObject.SetActive(true);
        transform.Find("PanoramaPage/PanHotGroup").gameObject.SetActive(false);
        var curved = GameObject.Find("UIRoot/WorldRoot").GetComponent<CurvedUI.CurvedUISettings>();
        if (curved != null)
        {
            curved.AddEffectToChildren();
        }
    }



    public override void Refresh()
    {
        txtPagName.text = titleName;
        PageNumber = 1;
        pageListNumber = 1;
        // Subscribed on each Refresh and removed in Hide, so escape reaches OnClickBack only while
        // the page is shown.
        InputManager.OnEscapeClick += OnClickBack;
        var subjectModel = (SubjectModel)data;
        caId = subjectModel.id;

        // Flipping the first toggle raises onValueChanged; OnClickPageToggle acts only when a
        // toggle turns on.
        togglePageBtnList[0].isOn = !togglePageBtnList[0].isOn;

        RequestChannelList(caId);
        HomeMenuPage.MenuBig();
    }

    public override void Hide()
    {
        InputManager.OnEscapeClick -= OnClickBack;
        base.Hide();
    }

    private void RequestChannelList(string channelId)
    {
        // Page and group are restored from AppConst before the request, so the response is shown
        // at the stored page.
        pageNumber = AppConst.SubPageNumber;
        pageListNumber = AppConst.SubPageListNumber;
        ClearItems();
        // The detail call returns every videoset of the subject; paging is done here on the
        // client.
        NetworkManager.Instance.Request(string.Format("{0}{1}{2}", "https://app.vrplayer.example/v1", "/subject/detail/", channelId), null, GetChannelData, true);
    }

    private void GetChannelData(string data)
    {
        var channelList = JsonUtility.FromJson<SubjectDetailData>(data);
        // Index of the toggle for the stored page within its group; page 13 in group 2 gives 13 -
        // 10 - 1 = 2, the third toggle.
        int topage = AppConst.SubPageNumber - 10 * (AppConst.SubPageListNumber - 1)- 1;
        pageNumber = AppConst.SubPageNumber;
        pageListNumber = AppConst.SubPageListNumber;
        togglePageBtnList[topage].isOn = true;
        // For example, 20 videosets at 8 per page give 3 pages, and ceiling(3 / 10) gives 1 group.
        page = (int)System.Math.Ceiling(channelList.data.videosets.Length / (double)pageSize);
        pageListSize = (int)System.Math.Ceiling(page / 10.0);
        PageManage();
        var count = pageSize;
        // Items on the current page: a full 8, or the remainder on the last page; with 20
        // videosets on page 3 that is 20 - 16 = 4.
        if (channelList.data.videosets.Length - (pageNumber - 1) * pageSize > pageSize)
        {
            count = pageSize;
        }
        else
        {
            count = channelList.data.videosets.Length - (pageNumber - 1) * pageSize;
        }

        if (channelList.data.videosets.Length > 0)
        {
            // Slot i shows videoset i + 8 * (pageNumber - 1), so page 3 fills slots 0-3 with
            // videosets 16-19.
            for (var i = 0; i < count; i++)
            {
                channelItemList[i].InitItem(channelList.data.videosets[i + pageSize * (pageNumber - 1)]);
            }
        }
    }
    private void SetPageNumber(int num)
    {
        txtPage.text = num.ToString();
    }

    private void ClearItems()
    {
        for (var i = 0; i < channelItemList.Count; i++)
        {
            channelItemList[i].Clear();
        }
    }

    private void OnClickPageToggle(bool toggle)
    {
        if (!toggle) return;
        // Only children 1 to childCount - 2 of the page group are checked; child i stands for page
        // i + (pageListNumber - 1) * 10, so child 3 in group 2 is page 13.
        for (var i = 1; i < pageGroup.transform.childCount - 1; i++)
        {
            if (pageGroup.transform.GetChild(i).GetComponent<Toggle>().isOn)
            {
                // Reselecting the page already shown makes no request.
                if (pageNumber == i + (pageListNumber - 1) * 10)
                {
                    return;
                }
                else
                {
                    pageNumber = i + (pageListNumber - 1) * 10;
                    // Stored in AppConst because RequestChannelList and GetChannelData read the
                    // page back from there.
                    AppConst.SubPageNumber = pageNumber;
                    AppConst.SubPageListNumber = pageListNumber;
                    RequestChannelList(caId);
                }
            }
        }
    }

    private void OnClickPrePage()
    {
        // The group stays at 1 at the lower end; PageManage also disables the button there.
        if (pageListNumber > 1)
        {
            pageListNumber--;
        }
        LogUtil.Log("+++++page" + page);
        LogUtil.Log("+++++pageListNumber" + pageListNumber);
        PageManage();
        togglePageBtnList[0].isOn = !togglePageBtnList[0].isOn;
    }
    private void PageManage()
    {

        btnPrePage.enabled = pageListNumber > 1;
        LogUtil.Log("+++++++pageListNumber" + pageListNumber);
        for (int i = 0; i < 10; i++)
        {

            // Toggle i is shown only if its page exists; with 23 pages in group 3, toggles 0-2
            // show 21-23 and the rest are hidden.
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

        // Besides disabling, the image is greyed and stops taking raycasts so the pointer cannot
        // hit it.
        if (pageListNumber > 1)
        {
            btnPrePage.gameObject.GetComponent<Image>().color = Color.white;
            btnPrePage.gameObject.GetComponent<Image>().raycastTarget = true;
        }
        else
        {
            btnPrePage.gameObject.GetComponent<Image>().color = Color.gray;
            btnPrePage.gameObject.GetComponent<Image>().raycastTarget = false;
        }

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
        // No upper bound here; PageManage disables the button once pageListNumber reaches
        // pageListSize.
        pageListNumber++;
        LogUtil.Log("+++++page" + page);
        LogUtil.Log("+++++pageListNumber" + pageListNumber);
        PageManage();

        togglePageBtnList[0].isOn = !togglePageBtnList[0].isOn;
    }

    private void OnClickBack()
    {
        ClearItems();
        // Resets the stored position so the next subject opens on page 1, group 1.
        AppConst.SubPageNumber = 1;
        AppConst.SubPageListNumber = 1;
        UIManager.ClosePage<SubjectListPage>();
    }
}
