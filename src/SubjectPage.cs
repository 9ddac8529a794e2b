/*
 * Lists subjects twelve per page in a 3D panel, fetching one page at a time from the server. Awake
 * binds ten page toggles, the left and right group buttons and twelve grid slots; the first
 * Refresh calls RequestSubjectList, which clears the slots and asks for the page in pageNumber.
 * GetSubjectData derives the page and group counts from the reported total, redraws the pager
 * through PageManage and fills one slot per returned subject. Page toggles set pageNumber and
 * request again, while the group buttons only move pageListNumber and redraw the pager.
 */
using System;
using System.Collections.Generic;
using Galrinex.VrPlayer;
using Galrinex.VrPlayer.Internal;
using Galrinex.VrPlayer.Model;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class SubjectPage : UIPage
{
    private Text txtPage;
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
    /// <summary>
    /// 1-based index of the group of ten page toggles shown.
    /// </summary>
    private int pageListNumber;
    private int pageListSize;

    private GameObject pageGroup;
    /// <summary>
    /// Total page count, from the server's total divided by 12, rounded up.
    /// </summary>
    private int page;
    private int pageNumber;
    private int maxPageCount = int.MaxValue;
    /// <summary>
    /// Every grid object found, kept alongside the SubjectItem wrappers.
    /// </summary>
    private List<GameObject> subObjList = new List<GameObject>();
    private string encryptToken = string.Empty;
    private List<SubjectItem> subItemList = new List<SubjectItem>();

    /// <summary>
    /// Cleared when the first response arrives, so later Refresh calls keep the loaded page instead
    /// of requesting again.
    /// </summary>
    private bool isFrist = true;

    private List<Toggle> togglePageBtnList = new List<Toggle>();
    private List<Text> pageTxtList = new List<Text>();

    public SubjectPage()
        : base(UIType.Root3D, UIMode.HideOther)
    {
        uiPath = "UIPrefabs/SubjectPage";
    }

    public override void Awake(GameObject go)
    {
        // Starts at 1 so the first RequestSubjectList asks for page 1.
        PageNumber = 1;

        for (int i = 0; i < 10; i++)
        {
            var togglePageBtn = transform.Find("SubjectPanel/PageGroup1/TogglePageBtn" + i).gameObject.GetComponent<Toggle>();
            togglePageBtn.onValueChanged.AddListener(OnClickPageToggle);
            togglePageBtnList.Add(togglePageBtn);
            pageTxtList.Add(togglePageBtn.transform.FindChild("Text").GetComponent<Text>());
        }

        pageGroup = transform.Find("SubjectPanel/PageGroup1").gameObject;


        btnPrePage = transform.Find("SubjectPanel/PageGroup1/BtnLeft/Btn").GetComponent<Button>();
        btnPrePage.onClick.AddListener(OnClickPrePage);
        btnNextPage = transform.Find("SubjectPanel/PageGroup1/BtnRight/Btn").GetComponent<Button>();
        btnNextPage.onClick.AddListener(OnClickNextPage);
        pageListNumber = 1;

        // Twelve slots match the page size in the request URL and in ClearItem.
        for (int i = 0; i < 12; i++)
        {
            var subObj = transform.Find("SubjectPanel/GridGroup/SubjectItem" + i).gameObject;
            subObjList.Add(subObj);
            if (null == subObj)
            {
                continue;
            }
            SubjectItem subItem = new SubjectItem(subObj);
            subItemList.Add(subItem);
        }

        encryptToken = Utils.EncryptToken();

        var curved = GameObject.Find("UIRoot/WorldRoot").GetComponent<CurvedUI.CurvedUISettings>();
        if (curved != null)
        {
            curved.AddEffectToChildren();
        }

        // Flipping the first toggle raises onValueChanged; OnClickPageToggle acts only when a
        // toggle turns on.
        togglePageBtnList[0].isOn = !togglePageBtnList[0].isOn;

    }

    private void SetPageNumber(int num)
    {
        txtPage.text = num.ToString();
    }

    public override void Refresh()
    {
        InputManager.OnEscapeClick += OnClickBack;
        // The group resets to 1 on each Refresh, while the page number and loaded items are kept.
        pageListNumber = 1;
        if (isFrist)
        {
            RequestSubjectList();
        }
    }

    private void OnClickPageToggle(bool toggle)
    {
        if (!toggle) return;
        // Child i stands for page i + (pageListNumber - 1) * 10; reselecting the current page
        // returns without a request.
        for (var i = 1; i < pageGroup.transform.childCount - 1; i++)
        {
            if (pageGroup.transform.GetChild(i).GetComponent<Toggle>().isOn)
            {
                if (pageNumber == i + (pageListNumber - 1) * 10)
                {
                    return;
                }
                else
                {
                    // Each change of page fetches that page of 12 from the server.
                    pageNumber = i + (pageListNumber - 1) * 10;
                    RequestSubjectList();
                }
            }
        }
    }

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
        for (int i = 0; i < 10; i++)
        {
            LogUtil.Log("++++++++++++++++++++++++++pageListNumber" + i);
            // For example, 30 subjects give 3 pages, so toggles 0-2 show 1-3 in group 1 and the
            // other seven are hidden.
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

        // At the last group the next button is disabled, greyed and stops taking raycasts;
        // OnClickNextPage relies on this for its upper bound.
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
        pageListNumber++;
        LogUtil.Log("+++++page" + page);
        LogUtil.Log("+++++pageListNumber" + pageListNumber);
        PageManage();

        togglePageBtnList[0].isOn = !togglePageBtnList[0].isOn;
    }

    public override void Hide()
    {
        InputManager.OnEscapeClick -= OnClickBack;
        base.Hide();
    }

    private void RequestSubjectList()
    {
        ClearItem();
        // The URL carries the page number and a page size of 12, so only that page comes back.
        NetworkManager.Instance.Request(string.Format("{0}{1}/{2}/12", "https://app.vrplayer.example/v1", "/subject/list", pageNumber), null, GetSubjectData, true);
    }

    private void GetSubjectData(string data)
    {
        isFrist = false;
        var subjectData = JsonUtility.FromJson<SubjectData>(data);
        SubjectModel[] subList = subjectData.data;
        // total is the full subject count; 30 / 12 rounds up to 3 pages, and ceiling(3 / 10) gives
        // 1 group.
        page = (int)Math.Ceiling(subjectData.total / 12.0);
        LogUtil.Log("++++++++++++++++++++++++++page" + page);
        pageListSize = (int)Math.Ceiling(page / 10.0);
        LogUtil.Log("++++++++++++++++++++++++++pageListSize" + pageListSize);
        PageManage();
        // One slot per returned subject; on a short last page the remaining slots stay cleared
        // from RequestSubjectList.
        for (var i = 0; i < subList.Length; i++)
        {
            subItemList[i].InitItem(subList[i]);
        }
    }
    private void OnClickBack()
    {
        for (int i = 0; i < subItemList.Count; i++)
        {
            subItemList[i].Clear();
        }
        // Slots are cleared and a collection is forced before loading the Start scene, which
        // leaves this page.
        GC.Collect();
        SceneController.LoadScene("Start");

    }

    private void DotweenStar(GameObject obj)
    {
        obj.SetActive(true);
    }

    private void ClearItem()
    {
        // Clears all 12 slots by index.
        for (int i = 0; i < 12; i++)
        {
            subItemList[i].Clear();
        }
    }
}
