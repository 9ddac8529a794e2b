/*
 * Shows a paged grid of brand entries, eight per page, with ten numbered page toggles per group
 * and previous/next buttons that move between groups of ten. Refresh requests the whole list from
 * a network endpoint. GetBrandData then takes the current page's slice, fills the SpecialItem
 * views and calls PageManage so only toggles for existing pages are shown. Choosing a toggle
 * stores the page and group in AppConst.BrandNumber and AppConst.BrandListNumber and requests
 * again. GetBrandData reads those shared values back, so the chosen page survives a rebuild.
 * Refresh subscribes to escape and Hide unsubscribes.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Galrinex.VrPlayer.Internal;
using System.Collections.Generic;
using UnityEngine.Events;
using Galrinex.VrPlayer.Model;

public class BrandPage : UIPage
{

    private Text txtPage;
    private Button btnPrePage;
    private Button btnNextPage;
    private int pageListNumber;
    private int pageListSize; 
    private List<GameObject> specialItemList = new List<GameObject>();
    private List<GameObject> spePanItemList = new List<GameObject>();
    private GameObject pageGroup;
    private int page;
    private int pageNumber;
    private int maxPageCount = int.MaxValue;
    private string encryptToken = string.Empty;
    /// <summary>
    /// Stays true until the first response arrives, so Refresh requests the list only while no data
    /// has been received.
    /// </summary>
    private bool isFrist = true;

    private List<ChannelListItem> itemList = new List<ChannelListItem>();
    private List<SpecialItem> speItemList = new List<SpecialItem>();
    private List<Toggle> togglePageBtnList = new List<Toggle>();
    private List<Text> pageTxtList = new List<Text>();
    public BrandPage() : base(UIType.Root3D, UIMode.HideOther) {  uiPath = "UIPrefabs/BrandPage"; }

    private int PageNumber
    {
        get
        {
            return pageNumber;
        }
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
        for (int i = 0; i < 10; i++)
        {
            // Ten toggles are expected at TogglePageBtn0 to TogglePageBtn9, and each one's Text
            // child is kept in pageTxtList at the same index so PageManage can relabel it.
            Toggle btnPage = transform.Find("SpecialPanel/PageGroup1/TogglePageBtn" + i).gameObject.GetComponent<Toggle>();
            btnPage.onValueChanged.AddListener(OnClickPageToggle);
            togglePageBtnList.Add(btnPage);
            pageTxtList.Add(btnPage.transform.FindChild("Text").GetComponent<Text>());
        }
        pageGroup = transform.Find("SpecialPanel/PageGroup1").gameObject;
        btnPrePage = transform.Find("SpecialPanel/PageGroup1/BtnLeft/Btn").GetComponent<Button>();
        btnPrePage.onClick.AddListener(OnClickPrePage);
        btnNextPage = transform.Find("SpecialPanel/PageGroup1/BtnRight/Btn").GetComponent<Button>();
        btnNextPage.onClick.AddListener(OnClickNextPage);
        pageListNumber = 1;
        for (int i = 0; i < 8; i++)
        {
            // Eight grid slots match the eight entries per page, and GetBrandData fills them by
            // slot index through speItemList.
            GameObject specialItem = transform.Find("SpecialPanel/GridGroup/SpecialItem" + i).gameObject;
            specialItemList.Add(specialItem);
            if (specialItem == null)
            {
                continue;
            }
            SpecialItem item = new SpecialItem(specialItem);
            speItemList.Add(item);            
        }
        for (int j = 0; j < 8; j++)
        {
            // Each grid slot also holds a SpecialListItem child, wrapped as a ChannelListItem and
            // cleared together with the SpecialItem views.
            GameObject spePanItem = specialItemList[j].transform.FindChild("SpecialListItem").gameObject;
            spePanItemList.Add(spePanItem);
            if (spePanItem == null)
            {
                continue;
            }
            ChannelListItem item = new ChannelListItem(spePanItem);
            itemList.Add(item);            
        }
        encryptToken = Utils.EncryptToken();
        
        CurvedUI.CurvedUISettings curvedUISetting = GameObject.Find("UIRoot/WorldRoot").GetComponent<CurvedUI.CurvedUISettings>();
        if (curvedUISetting != null)
        {
            curvedUISetting.AddEffectToChildren();
        }

    }

    private void SetPageNumber(int num)
    {
        txtPage.text = num.ToString();
    }
    
    public override void Refresh()
    {
        
        // Hide removes this handler, so each show adds exactly one escape handler.
        InputManager.OnEscapeClick += OnClickBack;
      
        if (isFrist)
        {
            RequestSpecialList();

        }

    }

    private void OnClickPageToggle(bool toggle)
    {
        if (!toggle)
        {
            return;
        }        
        // Scans pageGroup's children except the first and last, and acts on each child that is on.
        // The page is the child index plus ten per earlier group, e.g. child 3 in group 2 gives
        // page 13. Choosing the page already shown returns without a request.
        for (int i = 1; i < pageGroup.transform.childCount - 1; i++)
        {
            if (pageGroup.transform.GetChild(i).GetComponent<Toggle>().isOn == false) continue;
            if (this.pageNumber == i + (pageListNumber - 1) * 10)                   
                return;
            this.pageNumber = i + (pageListNumber - 1) * 10;
            // Stored globally because GetBrandData reads these back to highlight and slice the
            // chosen page.
            AppConst.BrandNumber = this.pageNumber;
            AppConst.BrandListNumber = pageListNumber;
            RequestSpecialList();
        }
    }
    
    private void OnClickPrePage()
    {        
        // The group never drops below 1.
        if (pageListNumber > 1)
        {
            pageListNumber--;
        }
        LogUtil.Log("+++++page" + page);
        LogUtil.Log("+++++pageListNumber" + pageListNumber);
        PageManage();
        // Flipping the first toggle raises its value-changed event; when it turns on,
        // OnClickPageToggle runs and requests the list for the new group.
        togglePageBtnList[0].isOn = !togglePageBtnList[0].isOn;

    }
    private void PageManage()
    {
        // Toggle i stands for page i + 10*(group-1) + 1 and is shown only if that page exists,
        // e.g. 13 pages in group 2 show toggles 0 to 2 labelled 11 to 13. The previous and next
        // buttons are greyed and stop taking raycasts at the first and last group.
        btnPrePage.enabled = pageListNumber > 1;
        LogUtil.Log("+++++++pageListNumber" + pageListNumber);
        for (int i = 0; i < 10; i++)
        {
            LogUtil.Log("++++++++++++++++++++++++++pageListNumber" + i);
            if (i + 10 * (pageListNumber - 1) <= page - 1)
            {                
                togglePageBtnList[i].gameObject.SetActive(true);
                pageTxtList[i].text = (i + 10 * (pageListNumber - 1) + 1).ToString();
            }
            else {
                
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
        // There is no upper bound here; PageManage disables this button on the last group, where
        // pageListNumber equals pageListSize.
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
    
    private void RequestSpecialList()
    {
        // Clears the views first so old entries do not stay visible while the request is pending.
        ClearItems();

        NetworkManager.Instance.Request("https://app.vrplayer.example/v1/pgc/list", null, GetBrandData, true);
    }
    private void GetBrandData(string data)
    {
        isFrist = false;
        BrandData result = JsonUtility.FromJson<BrandData>(data);
        
        BrandModel[] brandData = result.data;

        
        // Turns the stored page into a toggle index within its group: page 13 in group 2 gives 13
        // - 10 - 1 = 2, the third toggle.
        int pageNum = AppConst.BrandNumber - 10 * (AppConst.BrandListNumber - 1) - 1;

        this.pageNumber = AppConst.BrandNumber;
        this.pageListNumber = AppConst.BrandListNumber;

        togglePageBtnList[pageNum].isOn = true;
        // The response holds every entry, and the page counts are worked out here, e.g. 19 entries
        // give ceil(19/8) = 3 pages and ceil(3/10) = 1 group.
        page = (int)Math.Ceiling((double)brandData.Length / 8);
        
        
        LogUtil.Log("++++++++++++++++++++++++++page" + page);
        pageListSize = (int)Math.Ceiling((double)page / 10);
        
        LogUtil.Log("++++++++++++++++++++++++++pageListSize" + pageListSize);
        PageManage();

        int length = 0;
        // Fills at most eight slots, and on the last page only the remainder, e.g. page 3 of 19
        // entries takes 19 - 16 = 3 entries, indices 16 to 18.
        if ((brandData.Length - (pageNumber - 1) * 8) > 8)
        {
            length = 8;
        }
        else
        {
            length = brandData.Length - (pageNumber - 1) * 8;
        }
        if (brandData.Length > 0)
        {
            for (int i = 0; i < length; i++)
            {
                speItemList[i].InitItem(brandData[i + 8 * (pageNumber - 1)]);
            }
        }
        

    }

    private void OnClickBack()
    {
        ClearItems();
        // Clears the item views and forces a garbage collection before loading the Start scene.
        GC.Collect();
        SceneController.LoadScene("Start");
    }
    
    private void DotweenStar(GameObject obj)
    {
        obj.SetActive(true);
    }
    /// <summary>
    /// Clears both view lists; it runs before every request and when leaving by escape.
    /// </summary>
    private void ClearItems()
    {
        for (int i = 0; i < itemList.Count; i++)
        {
            itemList[i].Clear();
        }
        for (int i = 0; i < speItemList.Count; i++) {
            speItemList[i].Clear();
        }
    }
}
