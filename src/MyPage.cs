/*
 * Shows the user's items on two tabs, cached and local, each as a grid of eight items per page
 * with numbered page buttons below it. The device layer gives each list as a JSON string, parsed
 * with JsonUtility. Awake finds the prefab's items, page toggles and arrow buttons once and hooks
 * up their listeners. Refresh reopens the tab last chosen, stored in AppConst.myToggleIndex.
 * Loading a tab clears its grid, works out page and group counts, redraws the page buttons, then
 * fills the grid slots for the current page. Page buttons come in groups of ten; the arrow buttons
 * move between groups.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using CurvedUI;
using Galrinex.VrPlayer;
using Galrinex.VrPlayer.Device;
using Galrinex.VrPlayer.Internal;
using Galrinex.VrPlayer.Model;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A 3D root page that hides other pages while open; its two tab panels share one title bar and
/// both use eight slots per page.
/// </summary>
public class MyPage : Galrinex.VrPlayer.Internal.UIPage
{
    #region 常量
    /// <summary>
    /// 每页的图片数
    /// </summary>
    private int pageSize = 8;
    private int maxPageCount = int.MaxValue;
    private GameObject nativeItemObj;
    private GameObject cacheItemObj;
    /// <summary>
    /// Slot wrappers in grid order; slot i on page p shows data entry i + 8*(p-1).
    /// </summary>
    private List<CacheItem> itemList = new List<CacheItem>(); 
    public Toggle nativeTitleBtn;
    public Toggle cacheTitleBtn;
    private GameObject cacheSingle;
    private GameObject titleBtns;
    /// <summary>
    /// 顶部页数文本
    /// </summary>
    private Text txtPage;
    /// <summary>
    /// 页数按钮列表
    /// </summary>
    private List<Toggle> cacheTogglePageBtnList = new List<Toggle>();
    /// <summary>
    /// Label text of each page toggle, in the same order as cacheTogglePageBtnList.
    /// </summary>
    private List<Text> cachePageTxtList = new List<Text>(); 
    /// <summary>
    /// 左右页按钮
    /// </summary>
    private Button btnCachePagL;
    private Button btnCachePagR;
    /// <summary>
    /// One-based index of the group of ten page buttons shown; group n covers pages 10n-9 to 10n.
    /// </summary>
    private int cachePageListNumber = 1;
    /// <summary>
    /// Number of button groups, the ceiling of cachePage/10.
    /// </summary>
    private int cachePageListSize;
    /// <summary>
    /// The page button row, hidden when the cache list is missing or empty.
    /// </summary>
    private GameObject cachePageGroup;
    /// <summary>
    /// 当前页数
    /// </summary>
    private int pageNumber = 1;
    /// <summary>
    /// 总页数
    /// </summary>
    private int cachePage;

    /// <summary>
    /// Only positive values are stored; zero or negative values are ignored.
    /// </summary>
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
    /// <summary>
    /// 每页的图片总数
    /// </summary>
    public int PageSize
    {
        get { return pageSize; }
    }

    /// <summary>
    /// Opens as a 3D root page in HideOther mode, built from the prefab at uiPath.
    /// </summary>
    public MyPage() : base(UIType.Root3D, UIMode.HideOther)
    {
        uiPath = "UIPrefabs/MyPage";
    }

    private void SetPageNumber(int num)
    {
        txtPage.text = num.ToString();
    }

    /// <summary>
    /// Runs once per prefab instance. Slots and toggles are found by name with suffixes 0..7 and
    /// 0..9, so list index i always matches the object numbered i.
    /// </summary>
    public override void Awake(GameObject go)
    {
        PageNumber = 1;
        PageNumberNative = 1;
        PageNumberCollect = 1;
        //初始化图片项
        for (int i = 0; i < PageSize; i++)
        {
            GameObject itemObj = transform.Find("CachePage/Page/GridGroup/CacheItem" + i).gameObject;
            if (null == itemObj)
                continue;
            CacheItem item = new CacheItem(itemObj);
            itemList.Add(item);
        }
        //页数btn
        for (int i = 0; i < 10; i++)
        {
            Toggle toggle = transform.Find("CachePage/Page/PageGroup1/TogglePageBtn" + i).gameObject.GetComponent<Toggle>();
            // All ten toggles share one handler, which works out the clicked page from the group's
            // children rather than from the toggle that sent the event.
            toggle.onValueChanged.AddListener(OnClickCachePageToggle);
            cacheTogglePageBtnList.Add(toggle);
            cachePageTxtList.Add(toggle.transform.FindChild("Text").GetComponent<Text>());

        }
        //初始化请求脚本
        transform.Find("CachePage")
            .gameObject.AddComponent<CachePageRequest>();
        //上一页按钮
        btnCachePagL = transform.Find("CachePage/Page/PageGroup1/BtnLeft/Btn").GetComponent<Button>();
        btnCachePagL.onClick.AddListener(OnClickCachePrePage);
        //下一页按钮
        btnCachePagR = transform.Find("CachePage/Page/PageGroup1/BtnRight/Btn").GetComponent<Button>();
        btnCachePagR.onClick.AddListener(OnClickCacheNextPage);
        cachePageGroup = transform.Find("CachePage/Page/PageGroup1").gameObject;
        cachePageListNumber = 1;
        //初始化图片项
        for (int i = 0; i < PageSize; i++)
        {
            GameObject itemObj = transform.Find("NativePage/Page/GridGroup/CacheItem" + i).gameObject;
            if (null == itemObj)
                continue;
            NativeItem item = new NativeItem(itemObj);
            itemNativeList.Add(item);
        }
        //页数btn
        for (int i = 0; i < 10; i++)
        {
            Toggle toggle = transform.Find("NativePage/Page/PageGroup1/TogglePageBtn" + i).gameObject.GetComponent<Toggle>();
            toggle.onValueChanged.AddListener(OnClickNativePageToggle);
            nativeTogglePageBtnList.Add(toggle);
            nativePageTxtList.Add(toggle.transform.FindChild("Text").GetComponent<Text>());

        }
        //上一页按钮
        btnNativePagL = transform.Find("NativePage/Page/PageGroup1/BtnLeft/Btn").GetComponent<Button>();
        btnNativePagL.onClick.AddListener(OnClickNativePrePage);
        //下一页按钮
        btnNativePagR = transform.Find("NativePage/Page/PageGroup1/BtnRight/Btn").GetComponent<Button>();
        btnNativePagR.onClick.AddListener(OnClickNativeNextPage);
        nativePageGroup = transform.Find("NativePage/Page/PageGroup1").gameObject;
        nativePageListNumber = 1;
        titleBtns = transform.Find("TitleBtns").gameObject;
        cacheSingle = transform.Find("CacheSingle").gameObject;
        nativeItemObj = transform.Find("NativePage").gameObject;
        cacheItemObj = transform.Find("CachePage").gameObject;
        nativeTitleBtn = transform.Find("TitleBtns/NativeTitleBtn").GetComponent<Toggle>();
        cacheTitleBtn = transform.Find("TitleBtns/CacheTitleBtn").GetComponent<Toggle>();
        nativeTitleBtn.onValueChanged.AddListener(OnClickTitleNativeBtn);
        cacheTitleBtn.onValueChanged.AddListener(OnClickTitleCacheBtn);
        // Applies the curved-UI effect to the newly built children of the world root, if that root
        // has the component.
        CurvedUISettings _parentCurvedUI = GameObject.Find("UIRoot/WorldRoot").GetComponent<CurvedUISettings>();
        if (_parentCurvedUI != null)
        {
            _parentCurvedUI.AddEffectToChildren();
        }
    }
    /// <summary>
    /// Each call subscribes the escape handler that Hide removes. Selecting a tab toggle that is
    /// off fires its listener, which loads data; if it is already on, the load is started directly,
    /// since no change event would fire.
    /// </summary>
    public override void Refresh()
    {
        // These two fields hold total page counts; GetCacheData and GetNativeData recompute them
        // from the data they load.
        nativePage = 1;
        cachePage = 1;

        InputManager.OnEscapeClick += OnClickBack;
        titleBtns.gameObject.SetActive(true);
        cacheSingle.gameObject.SetActive(false);
        switch (AppConst.myToggleIndex)
        {
             case 0:
                
                if (!cacheTitleBtn.isOn)
                {
                    cacheTitleBtn.isOn = true;
                }
                else
                    UIRoot.Instance.StartCoroutine(RequestCacheRecommend());
                break;
            case 1:
                if (!nativeTitleBtn.isOn)
                {
                    nativeTitleBtn.isOn = true;
                }
                else
                   UIRoot.Instance.StartCoroutine(RequestNativeRecommend());
                break;

        }
        // Turns on the button of the page last chosen (page 1 at first), so the page loaded above
        // shows as selected and is not reloaded.
        nativeTogglePageBtnList[pageNumberNative - 10 * (nativePageListNumber - 1) - 1].isOn = true;
        cacheTogglePageBtnList[pageNumber - 10 * (cachePageListNumber - 1) - 1].isOn = true;
        // With pageNumber 13 in group 2 the index is 13 - 10 - 1 = 2, the third button, labelled
        // 13.
        HomeMenuPage.MenuBig();

    }
    public override void Hide()
    {

        InputManager.OnEscapeClick -= OnClickBack;
        base.Hide();

    }

    /// <summary>
    /// 一键返回开始界面
    /// </summary>
    private void OnClickBack()
    {
        ClearCacheItems();
        ClearNativeItems();
        UIManager.ClosePage<MyPage>();
        GC.Collect();
        SceneController.LoadScene("Start");
    }

    /// <summary>
    /// 请求缓存数据
    /// </summary>
    /// <returns></returns>
	private IEnumerator RequestCacheRecommend()
    {
        LogUtil.Log("请求缓存数据");
        ClearCacheItems();
        // Passes the current page to CachePageRequest before the cache data is parsed.
        CachePageRequest.pageNumber = this.pageNumber;
        GetCacheData(BaseDevice.GetDevice().GetLocalCache());
        yield return Yielders.EndOfFrame;
    }
    /// <summary>
    /// 获取缓存资源数据
    /// </summary>
    /// <param name="cacheData">缓存的资源数据</param>
    private void GetCacheData(string cacheData)
    {
        //清除数据       
        CachePageRequest.url.Clear();
        CachePageRequest.title.Clear();
        //获取数据
        CacheData data = JsonUtility.FromJson<CacheData>(cacheData);
        // A missing or empty array hides the page buttons and leaves the grid blank, as
        // RequestCacheRecommend has already cleared it.
        if (data.data == null)
        {
            cachePageGroup.gameObject.SetActive(false);
            return;
        }
        //暂时无缓存
        if (data.data.Length == 0)
        {
            cachePageGroup.gameObject.SetActive(false);
            return;
        }
        //开启子项
        cachePageGroup.gameObject.SetActive(true);
        //计算页数
        cachePage = (int)Math.Ceiling(data.data.Length/8.0);
        LogUtil.Log("++++++++++++++++++++++++++page" + cachePage);
        cachePageListSize = (int) Math.Ceiling(cachePage/10.0);
        LogUtil.Log("++++++++++++++++++++++++++pageListSize" + cachePageListSize);

        //更新页数
        CachePageManage();

    

        //计算实际显示图片数
        int showItemListCount = 0;
        // The last page may be partly filled: with 85 entries on page 11, 85 - 80 = 5 slots are
        // shown; earlier pages show all eight.
        if (data.data == null || data.data.Length - (pageNumber - 1) * PageSize <= PageSize)
        {
            if (data.data != null)
            {
                showItemListCount = data.data.Length - (pageNumber - 1) * PageSize;
            }
            else
            {
                showItemListCount = 0;
            }

            if(data.data == null)
                return;
        }
        else if (data.data.Length - (pageNumber - 1)*PageSize > PageSize)
        {
            showItemListCount = PageSize;
        }

        //初始化展示图片数据
        if (data.data.Length > 0)
        {
            for (int i = 0; i < showItemListCount; i++)
            {
                // Page 2, slot 0 reads entry 0 + 8*1 = 8.
                itemList[i].InitItem(data.data[i + PageSize * (pageNumber - 1)]);
            }
        }
    }

    /// <summary>
    /// 点击页面的回调
    /// </summary>
    /// <param name="toggle"></param>
    private void OnClickCachePageToggle(bool toggle)
    {
        if (toggle)
        {
            for (int i = 1; i < cachePageGroup.transform.childCount - 1; i++)
            {
                if (cachePageGroup.transform.GetChild(i).GetComponent<Toggle>().isOn)
                {
                    if (pageNumber == (i + (cachePageListNumber - 1) * 10))
                    {
                        return;
                    }
                    pageNumber = (i + (cachePageListNumber - 1) * 10);
                    UIRoot.Instance.StartCoroutine(RequestCacheRecommend());
                }
            }
        }
    }


    private void OnClickCachePrePage()
    {
        if (cachePageListNumber > 1)
        {
            cachePageListNumber--;
        }
        LogUtil.Log("+++++page" + cachePage);
        LogUtil.Log("+++++pageListNumber" + cachePageListNumber);
        // Flipping toggle 0 raises its change event; when the flip turns it on, the handler loads
        // the first page of the new group unless that is already the current page.
        cacheTogglePageBtnList[0].isOn = !cacheTogglePageBtnList[0].isOn;
        CachePageManage();
    }
    /// <summary>
    /// The right button is disabled and greyed by CachePageManage once the last group is reached.
    /// </summary>
    private void OnClickCacheNextPage()
    {
            cachePageListNumber++;
        LogUtil.Log("+++++page" + cachePage);
        LogUtil.Log("+++++pageListNumber" + cachePageListNumber);
        cacheTogglePageBtnList[0].isOn = !cacheTogglePageBtnList[0].isOn;
        CachePageManage();
    }
    /// <summary>
    /// Shows toggle i only if page i + 10*(group-1) + 1 exists: with 11 pages in group 2, only
    /// toggle 0 shows, labelled 11. Also enables or greys the arrow buttons by group position.
    /// </summary>
    private void CachePageManage()
    {
        btnCachePagL.enabled = cachePageListNumber > 1;
        LogUtil.Log("+++++++pageListNumber" + cachePageListNumber);
        for (int i = 0; i < 10; i++)
        {
            LogUtil.Log("++++++++++++++++++++++++++pageListNumber" + i);
            if (i + 10*(cachePageListNumber - 1) <= cachePage - 1)
            {
                cacheTogglePageBtnList[i].gameObject.SetActive(true);
                cachePageTxtList[i].text = (i + 10*(cachePageListNumber - 1) + 1).ToString();
            }
            else
            {
                cacheTogglePageBtnList[i].gameObject.SetActive(false);
            }
        }
        if (cachePageListNumber > 1)
        {
            btnCachePagL.gameObject.GetComponent<Image>().color = Color.white;
            btnCachePagL.gameObject.GetComponent<Image>().raycastTarget = true;
        }
        else
        {
            btnCachePagL.gameObject.GetComponent<Image>().color = Color.gray;
            btnCachePagL.gameObject.GetComponent<Image>().raycastTarget = false;
        }
        if (cachePageListNumber < cachePageListSize)
        {
            btnCachePagR.enabled = true;
            btnCachePagR.gameObject.GetComponent<Image>().color = Color.white;
            btnCachePagR.gameObject.GetComponent<Image>().raycastTarget = true;
        }
        else
        {
            btnCachePagR.enabled = false;
            btnCachePagR.gameObject.GetComponent<Image>().color = Color.gray;
            btnCachePagR.gameObject.GetComponent<Image>().raycastTarget = false;
        }
    }
    /// <summary>
    /// Only positive values are stored; zero or negative values are ignored.
    /// </summary>
    private int PageNumberNative
    {
        get { return pageNumberNative; }
        set
        {
            if (value > 0)
            {
                pageNumberNative = value;
            }
        }
    }
    private int PageNumberCollect
    {
        get { return pageNumberCollect; }
        set
        {
            if (value > 0)
            {
                pageNumberCollect = value;
            }
        }
    }

    /// <summary>
    /// 请求本地数据
    /// </summary>
    /// <returns></returns>
    private IEnumerator RequestNativeRecommend()
    {
        ClearNativeItems();
        GetNativeData(BaseDevice.GetDevice().GetLocal());
        yield return Yielders.EndOfFrame;
    }
    #region 本地

    /// <summary>
    /// 每页的图片总数
    /// </summary>
    private int pageSizeNative = 8;
    private int maxPageCountNative = int.MaxValue;
    /// <summary>
    /// 图片项列表
    /// </summary>
    private List<NativeItem> itemNativeList = new List<NativeItem>();
    /// <summary>
    /// 页数按钮列表
    /// </summary>
    private List<Toggle> nativeTogglePageBtnList = new List<Toggle>();
    private List<Text> nativePageTxtList = new List<Text>();
    private Text nativetxtPage;
    /// <summary>
    /// 左右页按钮
    /// </summary>
    private Button btnNativePagL;
    private Button btnNativePagR;
    /// <summary>
    /// 当前页数
    /// </summary>
    private int pageNumberNative = 1;
    private int pageNumberCollect = 1;
    /// <summary>
    /// 总页数
    /// </summary>
    private int nativePage;
    /// <summary>
    /// 页数按钮Toggle排序页数，控制起始数会看页面状态
    /// </summary>
    private int nativePageListNumber = 1;
    private int nativePageListSize;
    private GameObject nativePageGroup;
    /// <summary>
    /// 每页的图片总数
    /// </summary>
    public int PageSizeNative
    {
        get { return pageSizeNative; }
    }

    /// <summary>
    /// 获取本地资源数据
    /// </summary>
    /// <param name="nativeData">本地的资源数据</param>
    private void GetNativeData(string nativeData)
    {
        //获取数据
        LocalData data = JsonUtility.FromJson<LocalData>(nativeData);
        // A missing or empty array hides the page buttons, leaving the grid cleared by
        // RequestNativeRecommend.
        if (data.data == null || data.data.Length == 0)
        {
            nativePageGroup.gameObject.SetActive(false);
            return;
        }
        //开启子项
        nativePageGroup.gameObject.SetActive(true);
        //计算页数
        nativePage = (int)Math.Ceiling(data.data.Length / 8.0); 
        LogUtil.Log("++++++++++++++++++++++++++page" + nativePage);
        nativePageListSize = (int) Math.Ceiling(nativePage/10.0);
        LogUtil.Log("++++++++++++++++++++++++++pageListSize" + nativePageListSize);
        
       
        //更新页数
        NativePageManage();

       
        

        //计算实际显示图片数
        int showItemListCount = 0;
        // With 20 local entries on page 3, 20 - 16 = 4 slots are filled.
        if (data.data == null || data.data.Length - (pageNumberNative - 1) * PageSizeNative <= PageSizeNative)
        {
            if (data.data != null)
            {
                showItemListCount = data.data.Length - (pageNumberNative - 1) * PageSizeNative;
            }
            else
            {
                showItemListCount = 0;
            }

            if (data.data == null)
                return;
        }
        else if (data.data.Length - (pageNumberNative - 1) * PageSizeNative > PageSizeNative)
        {
            showItemListCount = PageSizeNative;
        }

        //初始化展示图片数据
        for (int i = 0; i < showItemListCount; i++)
        {
            itemNativeList[i].InitItem(data.data[i + PageSize * (pageNumberNative - 1)]);
        }
    }
    /// <summary>
    /// 点击页面的回调
    /// </summary>
    /// <param name="toggle"></param>
    private void OnClickNativePageToggle(bool toggle)
    {
        // Uses the same child-index mapping as OnClickCachePageToggle: child i is page i +
        // 10*(group-1).
        if (toggle)
        {
            for (int i = 1; i < nativePageGroup.transform.childCount - 1; i++)
            {
                if (nativePageGroup.transform.GetChild(i).GetComponent<Toggle>().isOn)
                {
                    if (pageNumberNative == (i + (nativePageListNumber - 1) * 10))
                    {
                        return;
                    }
                    pageNumberNative = (i + (nativePageListNumber - 1) * 10);
                    UIRoot.Instance.StartCoroutine(RequestNativeRecommend());
                }
            }
        }
    }


    private void OnClickNativePrePage()
    {
        if (nativePageListNumber > 1)
        {
            nativePageListNumber--;
        }
        LogUtil.Log("+++++page" + nativePage);
        LogUtil.Log("+++++pageListNumber" + nativePageListNumber);
        // Flipping the first toggle raises its change event, which loads the new group's first
        // page when the flip turns it on.
        nativeTogglePageBtnList[0].isOn = !nativeTogglePageBtnList[0].isOn;
        NativePageManage();
    }
    private void OnClickNativeNextPage()
    {
        nativePageListNumber++;
        LogUtil.Log("+++++page" + nativePage);
        LogUtil.Log("+++++pageListNumber" + nativePageListNumber);
        nativeTogglePageBtnList[0].isOn = !nativeTogglePageBtnList[0].isOn;
        NativePageManage();
    }
    /// <summary>
    /// Same layout rules as CachePageManage, using nativePage and nativePageListSize.
    /// </summary>
    private void NativePageManage()
    {
        btnNativePagL.enabled = nativePageListNumber > 1;
        LogUtil.Log("+++++++pageListNumber" + nativePageListNumber);
        for (int i = 0; i < 10; i++)
        {
            LogUtil.Log("++++++++++++++++++++++++++pageListNumber" + i);
            if (i + 10*(nativePageListNumber - 1) <= nativePage - 1)
            {
                nativeTogglePageBtnList[i].gameObject.SetActive(true);
                nativePageTxtList[i].text = (i + 10*(nativePageListNumber - 1) + 1).ToString();
            }
            else
            {
                nativeTogglePageBtnList[i].gameObject.SetActive(false);
            }
        }
        if (nativePageListNumber > 1)
        {
            btnNativePagL.gameObject.GetComponent<Image>().color = Color.white;
            btnNativePagL.gameObject.GetComponent<Image>().raycastTarget = true;
        }
        else
        {
            btnNativePagL.gameObject.GetComponent<Image>().color = Color.gray;
            btnNativePagL.gameObject.GetComponent<Image>().raycastTarget = false;
        }
        if (nativePageListNumber < nativePageListSize)
        {
            btnNativePagR.enabled = true;
            btnNativePagR.gameObject.GetComponent<Image>().color = Color.white;
            btnNativePagR.gameObject.GetComponent<Image>().raycastTarget = true;
        }
        else
        {
            btnNativePagR.enabled = false;
            btnNativePagR.gameObject.GetComponent<Image>().color = Color.gray;
            btnNativePagR.gameObject.GetComponent<Image>().raycastTarget = false;
        }
    }
    #endregion
    /// <summary>
    /// Acts only when the toggle turns on. It loads the cache list, shows its panel and records
    /// index 0 so Refresh reopens this tab.
    /// </summary>
    public void OnClickTitleCacheBtn(bool toggle)
    {
        if (!toggle)
            return;
        UIRoot.Instance.StartCoroutine(RequestCacheRecommend());
        nativeItemObj.gameObject.SetActive(false);
        cacheItemObj.gameObject.SetActive(true);
        AppConst.myToggleIndex = 0;

    }
    /// <summary>
    /// Acts only when the toggle turns on. It loads the local list, shows its panel and records
    /// index 1 so Refresh reopens this tab.
    /// </summary>
    public void OnClickTitleNativeBtn(bool toggle)
    {
        if (!toggle)
            return;
        UIRoot.Instance.StartCoroutine(RequestNativeRecommend());
        nativeItemObj.gameObject.SetActive(true);
        cacheItemObj.gameObject.SetActive(false);
        AppConst.myToggleIndex = 1;
    }
    /// <summary>
    /// Needs eight slots in itemList, one per slot found in Awake.
    /// </summary>
    private void ClearCacheItems()
    {
        for (int i = 0; i < PageSize; i++)
        {
            itemList[i].Clear();
        }
    }
    private void ClearNativeItems()
    {
        for (int i = 0; i < PageSize; i++)
        {
            itemNativeList[i].Clear();
        }
    }
    #endregion
}
