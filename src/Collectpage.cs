/*
 * Shows the favourites stored on the device, eight per page in eight item slots, with ten page
 * toggles that are themselves grouped ten pages to a group. Refresh resets to page 1 of group 1,
 * hooks the escape key to going back and reloads; a page toggle sets pageNumber and reloads, while
 * the previous and next buttons move pageListNumber and relabel the toggles through PageManage.
 * Every reload clears all slots, parses the whole JSON again, recomputes the page counts and fills
 * only the slots of the current page. Hide removes the escape hook.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using CurvedUI;
using Galrinex.VrPlayer;
using Galrinex.VrPlayer.Device;
using Galrinex.VrPlayer.Internal;
using Galrinex.VrPlayer.Model;
using UnityEngine.UI;

public class Collectpage : UIPage
{
    private Text txtPage;
    private List<CollectItem> channelItemList = new List<CollectItem>();
    private string caId;
    private Button btnPrePage;
    private Button btnNextPage;
    private Text txtPagName;
    /// <summary>
    /// 1-based index of the group of ten page toggles now shown.
    /// </summary>
    private int pageListNumber;
    /// <summary>
    /// Number of toggle groups, ceil(page / 10).
    /// </summary>
    private int pageListSize;
    private List<Toggle> togglePageBtnList = new List<Toggle>();
    private List<Text> pageTxtList = new List<Text>();
    private GameObject pageGroup;
    /// <summary>
    /// Total pages, ceil(entries / 8).
    /// </summary>
    private int page;
        /// <summary>
        /// 1-based current page; OnClickPageToggle writes this field directly rather than through
        /// PageNumber.
        /// </summary>
        private int pageNumber;
        public static string titleName;
        private int pageSize = 8;//页面条目
        private int maxPageCount = int.MaxValue;
         /// <summary>
         /// Only positive values are stored; zero or negative assignments leave the page unchanged.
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
    /// Reuses the panorama page prefab; Awake hides the parts that do not apply to favourites and
    /// shows the title and back button.
    /// </summary>
    public Collectpage() : base(UIType.Root3D, UIMode.HideOther)
    {
        uiPath = "UIPrefabs/PanoramaPage";
    }


    public override void Awake(GameObject go)
    {
        PageNumber = 1;
        // Binds ChannelItem0 to ChannelItem7 in order, so slot i shows the i-th entry of the
        // current page.
        for (int i = 0; i < 8; i++)
        {
            GameObject item = transform.Find("PanoramaPage/GridGroup/ChannelItem" + (i)).gameObject;

            if (item == null)
            {
                continue;
            }

            CollectItem channelItem = new CollectItem(item);
            channelItemList.Add(channelItem);
        }
        transform.Find("PanoramaPage/ToggleGroup").gameObject.SetActive(false);
        transform.Find("PanoramaPage/Title").gameObject.SetActive(true);
        txtPagName = transform.Find("PanoramaPage/Title/Text").GetComponent<Text>();
        txtPagName.text = "我 的 收 藏";
        // Ten toggles TogglePageBtn0 to 9; pageTxtList[i] is the label of toggle i, so both lists
        // share indices.
        for (int i = 0; i < 10; i++)
        {
            Toggle toggleItem = transform.Find("PanoramaPage/PageGroup1/TogglePageBtn" + (i)).gameObject
                .GetComponent<Toggle>();
            toggleItem.onValueChanged.AddListener(OnClickPageToggle);
            togglePageBtnList.Add(toggleItem);
            pageTxtList.Add(toggleItem.transform.FindChild("Text").GetComponent<Text>());
        }
        pageGroup = transform.Find("PanoramaPage/PageGroup1").gameObject;
        //上一页
        btnPrePage = transform.Find("PanoramaPage/PageGroup1/BtnLeft/Btn").GetComponent<Button>();
        btnPrePage.onClick.AddListener(OnClickPrePage);
        //下一页
        btnNextPage = transform.Find("PanoramaPage/PageGroup1/BtnRight/Btn").GetComponent<Button>();
        btnNextPage.onClick.AddListener(OnClickNextPage);
        pageListNumber = 1;

        transform.Find("PanoramaPage/BtnBack").gameObject.SetActive(true);
        transform.Find("PanoramaPage/BtnBack").GetComponent<Button>().onClick.AddListener(OnClickBack);
        transform.Find("PanoramaPage/GridGroup").gameObject.SetActive(true);
        transform.Find("PanoramaPage/PanHotGroup").gameObject.SetActive(false);
        // When the world root has curved-UI settings, the curve effect is reapplied to its
        // children, including this page's newly shown parts.
        CurvedUISettings curvedUISettings =  GameObject.Find("UIRoot/WorldRoot").GetComponent<CurvedUISettings>();
        if (curvedUISettings != null)
        {
            curvedUISettings.AddEffectToChildren();
        }
    }
        
    public override void Refresh()
    {
        PageNumber = 1;
        pageListNumber = 1;
        InputManager.OnEscapeClick += OnClickBack;
        RequestCollectRecommend();
        // Flipping the first toggle fires onValueChanged even when it was already on, as the page
        // group keeps its one toggle on; OnClickPageToggle then finds page 1 already shown.
        togglePageBtnList[0].isOn = !togglePageBtnList[0].isOn;
    }

    private void RequestCollectRecommend()
    {
        ClearItems();
        // An empty string leaves every slot cleared and the toggle counts untouched.
        string Collectdata = BaseDevice.GetDevice().GetMyCollect();
        if (Collectdata.Length > 0)
        {
            GetCollectData(Collectdata);
        }
        
    }
    public override void Hide()
    {
        InputManager.OnEscapeClick -= OnClickBack;
        base.Hide();
    }
    private void GetCollectData(string Collectdata)
    {
        LogUtil.Log("++++++++++++++++++++++++++Collectdata" + Collectdata);
            LocalRecordData recordData = JsonUtility.FromJson<LocalRecordData>(Collectdata);
              LogUtil.Log("   ++++++++++++++++++++++++++pageNumberCollect" + pageNumber); 
               page = (int)Math.Ceiling (recordData.data.Length / 8d);
               
        
                  LogUtil.Log("++++++++++++++++++++++++++page" + page);
              

        pageListSize = (int)Math.Ceiling (page / 10d);
        LogUtil.Log("++++++++++++++++++++++++++pageListSize" + pageListSize);
        PageManage();
        int count = 0;
        // Entries left from the start of the current page, capped at 8; with 19 entries on page 3
        // this is 19 - 16 = 3, so slots 0 to 2 take entries 16 to 18 and the rest stay cleared.
        if (recordData.data.Length - (pageNumber - 1) * 8 > 8)
        {
            count = 8;
        }
        else
        {
            count = recordData.data.Length - (pageNumber - 1) * 8;
        }
        for (int i = 0; i < count; i++)
        {
            channelItemList[i].InitItem(recordData.data[i + 8 * (pageNumber - 1)]);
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
    /// <summary>
    /// 分页点击
    /// </summary>
    /// <param name="toggle"></param>
    private void OnClickPageToggle(bool toggle)
    {
        if (!toggle)
        {
            return;
        }

        // Skips the first and last child of the group; the index of the child that is on becomes
        // the page within the group, e.g. child 3 in group 2 gives page 13. Choosing the page
        // already shown returns without reloading.
        for (var index = 1; index < pageGroup.transform.childCount - 1; index++)
        {
            if (pageGroup.transform.GetChild(index).GetComponent<Toggle>().isOn)
            {
                if (pageNumber == index + (pageListNumber - 1) * 10)
                {
                    return;
                }
                pageNumber = index + (pageListNumber - 1) * 10;
                RequestCollectRecommend();
            }
        }
    }
    /// <summary>
    /// 上一页
    /// </summary>
    private void OnClickPrePage()
    {
        
            // At the first group the index stays 1, but the toggles are still relabelled and the
            // first toggle flipped.
            if (pageListNumber > 1)
            {
                pageListNumber--;
            }

            LogUtil.Log("+++++page" + page);
            LogUtil.Log("+++++pageListNumber" + pageListNumber);
            PageManage();
            // Flipping the first toggle fires onValueChanged even when it was already on, so the
            // page selection is re-read for the new group.
            togglePageBtnList[0].isOn = !togglePageBtnList[0].isOn;
        
    }

    private void PageManage()
    {
        // Disabling the Button alone does not stop pointer hits; the Image colour and
        // raycastTarget set below grey it and make it unhittable.
        btnPrePage.enabled = (pageListNumber > 1);
        LogUtil.Log("+++++++pageListNumber" + pageListNumber);

        for (int i = 0; i < 10; i++)
        {
            LogUtil.Log("++++++++++++++++++++++++++pageListNumber" + i);
            // Toggle i stands for page i + 10 * (pageListNumber - 1) + 1 and shows only if that
            // page exists; with 23 pages in group 3, toggles 0 to 2 read 21 to 23 and the rest are
            // hidden.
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
            btnPrePage.gameObject.GetComponent<Image>().raycastTarget=true;
        }
        else
        {
            btnPrePage.gameObject.GetComponent<Image>().color = Color.gray;
            btnPrePage.gameObject.GetComponent<Image>().raycastTarget=false;
        }

        // Next stays usable only while later groups exist.
        if (pageListNumber < pageListSize)
        {
            btnNextPage.enabled = true;
            btnNextPage.gameObject.GetComponent<Image>().color = Color.white;
            btnNextPage.gameObject.GetComponent<Image>().raycastTarget=true;
        }
        else
        {
            btnNextPage.enabled = false;
            btnNextPage.gameObject.GetComponent<Image>().color = Color.gray;
            btnNextPage.gameObject.GetComponent<Image>().raycastTarget=false;
        }
    }
    /// <summary>
    /// 下一页
    /// </summary>
    private void OnClickNextPage()
    {
      
            // No bound is checked here; PageManage disables and greys this button once
            // pageListNumber reaches pageListSize.
            pageListNumber++;

            LogUtil.Log("+++++page" + page);
            LogUtil.Log("+++++pageListNumber" + pageListNumber);
            PageManage();
            togglePageBtnList[0].isOn = !togglePageBtnList[0].isOn;
        
        
    }
    /// <summary>
    /// 返回首页
    /// </summary>
    private void OnClickBack()
    {
        // Slots are emptied before closing so a later opening does not briefly show old entries.
        ClearItems();
        UIManager.ClosePage();
    }

}
