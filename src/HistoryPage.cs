/*
 * Lists the device's watch history in pages of eight on the shared PanoramaPage prefab. Refresh
 * resets to the first page and group, adds the Escape handler that Hide removes, and reloads:
 * RequestHistoryList clears the slots, parses the stored history JSON and fills the slots for
 * pageNumber. Ten page toggles form a group; the arrow buttons change pageListNumber, PageManage
 * relabels and shows the toggles and greys the arrows, and flipping the first toggle lets
 * OnClickPageToggle load the chosen page.
 */
using System.Collections.Generic;
using Galrinex.VrPlayer.Internal;
using UnityEngine;
using UnityEngine.UI;
using Galrinex.VrPlayer.Model;
using Galrinex.VrPlayer;
using Galrinex.VrPlayer.Device;
public class HistoryPage : UIPage
{
    public static string titleName;
    
    /// <summary>
    /// 頁數顯示。
    /// </summary>
    private UnityEngine.UI.Text txtPage;

    private string caId;

    /// <summary>
    /// 到上一頁按鈕。
    /// </summary>
    private UnityEngine.UI.Button btnPrePage;

    /// <summary>
    /// 到下一頁按鈕。
    /// </summary>
    private UnityEngine.UI.Button btnNextPage;
    /// <summary>
    /// 標題顯示。
    /// </summary>
    private UnityEngine.UI.Text txtPagName;
    /// <summary>
    /// 當前頁組數。
    /// </summary>
    private int pageListNumber;
    /// <summary>
    /// Number of ten-page groups, set by GetHistoryData.
    /// </summary>
    private int pageListSize;
    private GameObject pageGroup;

    /// <summary>
    /// Total number of eight-item pages in the parsed history.
    /// </summary>
    private int page;
    /// <summary>
    /// 當前頁數。
    /// </summary>
    private int pageNumber;
    /// <summary>
    /// 個數。
    /// </summary>
    private int pageSize = 8;

    /// <summary>
    /// 最大頁數。
    /// </summary>
    private int maxPageCount = int.MaxValue;

    /// <summary>
    /// 影片Item列表。
    /// </summary>

    private List<CollectItem> channelItemList = new List<CollectItem>();

    /// <summary>
    /// Ten toggles per group; PageManage labels toggle i with i + 1 + 10 × (pageListNumber − 1).
    /// </summary>
    private List<Toggle> togglePageBtnList = new List<Toggle>();
    private List<Text> pageTxtList = new List<Text>();
    public HistoryPage()
        : base(UIType.Root3D, UIMode.HideOther)
    {
        uiPath = "UIPrefabs/PanoramaPage";
    }
    private int PageNumber
    {
        get
        {
            return pageNumber;
        }
        // Values of zero or below are ignored, leaving the page unchanged.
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
    public override void Awake(GameObject go)
    {
        PageNumber = 1;

        for (int i = 0; i < pageSize; i++)
        {
            GameObject itemObj = transform.Find("PanoramaPage/GridGroup/ChannelItem" + i).gameObject;
            if (itemObj == null)
                continue;
            CollectItem item = new CollectItem(itemObj);

            channelItemList.Add(item);
        }

        // Hides the prefab's category toggles and, further down, its hot group, and shows the
        // title and grid, turning the shared prefab into a history list.
        transform.Find("PanoramaPage/ToggleGroup").gameObject.SetActive(false);

        transform.Find("PanoramaPage/Title").gameObject.SetActive(true);
        txtPagName = transform.Find("PanoramaPage/Title/Text").GetComponent<Text>();
        txtPagName.text = "观 看 历 史";
        //菜单切换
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

        transform.Find("PanoramaPage/BtnBack").gameObject.SetActive(true);
        transform.Find("PanoramaPage/BtnBack").GetComponent<Button>().onClick.AddListener(() =>
        {
            OnClickBack();
        });
        transform.Find("PanoramaPage/GridGroup").gameObject.SetActive(true);
        transform.Find("PanoramaPage/PanHotGroup").gameObject.SetActive(false);

        // The curve effect is applied only when the settings component exists on UIRoot/WorldRoot.
        CurvedUI.CurvedUISettings thisEffectSettings = GameObject.Find("UIRoot/WorldRoot").GetComponent<CurvedUI.CurvedUISettings>();
        if (thisEffectSettings != null)
            thisEffectSettings.AddEffectToChildren();
    }

    public override void Refresh()
    {
        PageNumber = 1;
        pageListNumber = 1;
        InputManager.OnEscapeClick += OnClickBack;

        RequestHistoryList();
        // Flipping the first toggle fires onValueChanged; OnClickPageToggle acts only when the new
        // value is on.
        togglePageBtnList[0].isOn = !togglePageBtnList[0].isOn;
    }
    private void RequestHistoryList()
    {
        ClearItems();

        // An empty history string skips parsing, so the slots stay cleared.
        string historyData = BaseDevice.GetDevice().GetWitchHistory();
        if (historyData.Length > 0)
        {
            GetHistoryData(historyData);
        }
    }
    public override void Hide()
    {
        InputManager.OnEscapeClick -= OnClickBack;
        base.Hide();
    }
    private void GetHistoryData(string historyData)
    {
        LogUtil.Log("++++++++++++++++++++++++++Collectdata" + historyData);
        LocalRecordData data = JsonUtility.FromJson<LocalRecordData>(historyData);
        LogUtil.Log("++++++++++++++++++++++++++pageNumberCollect" + pageNumber);
        // Counts come from the record count: 23 records give ceil(23/8) = 3 pages and one group,
        // 85 records give 11 pages and two groups.
        page = (int)System.Math.Ceiling(data.data.Length / 8.0);
        LogUtil.Log("++++++++++++++++++++++++++page" + page);
        pageListSize = (int)System.Math.Ceiling(page / 10.0);
        LogUtil.Log("++++++++++++++++++++++++++pageListSize" + pageListSize);
        PageManage();
        int num = 0;
        // Items on the current page, at most eight: with 23 records, page 1 gets 8 and page 3 gets
        // 23 − 16 = 7, read from index 16 onward.
        if (data.data.Length-(pageNumber - 1) * 8 > 8)
        {
            num = 8;
        }
        else
        {
            num = data.data.Length - (pageNumber - 1) * 8;
        }
        for (int i = 0; i < num; i++)
        {
            channelItemList[i].InitItem(data.data[i + 8 * (pageNumber - 1)]);
        }

    }
    private void SetPageNumber(int num)
    {
        txtPage.text = num.ToString();
    }

    private void ClearItems()
    {
        for (int i = 0; i < channelItemList.Count; i++)
        {
            channelItemList[i].Clear();
        }
    }
    private void OnClickPageToggle(bool toggle)
    {
        if (!toggle)
        {
            return;
        }

        // Child i of the page group stands for page i + 10 × (pageListNumber − 1); the first and
        // last children are skipped, and choosing the page already shown does nothing.
        for (int i = 1; i < pageGroup.transform.childCount - 1; i++)
        {
            if (pageGroup.transform.GetChild(i).GetComponent<Toggle>().isOn)
            {
                if (pageNumber == i + (pageListNumber - 1) * 10) { return; }
                // Sets the field directly, so the PageNumber setter's check is bypassed.
                pageNumber = i + (pageListNumber - 1) * 10;
                RequestHistoryList();
            }
        }

    }
    /// <summary>
    /// Moves back one group, never below the first, then relabels; the shown items change only
    /// through the toggle flip.
    /// </summary>
    private void OnClickPrePage()
    {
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
        // Toggle i is shown when its page exists: with 3 pages in group 1, toggles 0 to 2 show
        // labels 1 to 3 and the rest are hidden.
        for (int i = 0; i < 10; i++)
        {
            if ((i + 10 * (pageListNumber - 1)) <= page - 1)
            {
                togglePageBtnList[i].gameObject.SetActive(true);
                pageTxtList[i].text = ((i + 10 * (pageListNumber - 1)) + 1).ToString();
            }
            else
            {
                togglePageBtnList[i].gameObject.SetActive(false);
            }
        }
        // The previous arrow is active and white only past the first group, the next arrow only
        // before the last; otherwise each is grey and not a raycast target.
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
        // No upper check here; PageManage disables the next arrow once pageListNumber reaches
        // pageListSize.
        pageListNumber++;
        LogUtil.Log("+++++page" + page);
        LogUtil.Log("+++++pageListNumber" + pageListNumber);
        PageManage();
        togglePageBtnList[0].isOn = !togglePageBtnList[0].isOn;
    }
    private void OnClickBack()
    {
        // Clears the item slots, then closes the page through UIManager.
        ClearItems();
        UIManager.ClosePage();
    }
}
