/*
 * Shows a special list in pages of four items. Page numbers are chosen from a row of ten toggles,
 * and that row itself pages in groups of ten. RequestSpecialList shows a loading page and posts
 * for the whole list. GetSpeData closes the loading page, derives the page and group counts, lays
 * out the toggles through PageManage and fills or clears the four slots for pageNumber. Each slot
 * has a SpecialItem with a nested ChannelListItem, and channel responses fill the slots in arrival
 * order through channelIndex.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Galrinex.VrPlayer.Internal;
using System;

public class SpePanPage : UIPage
{
    private Text txtPage;
    private string encryptToken = string.Empty;

    /// <summary>
    /// These lists, specialItemList, spePanItemList and the per-slot lists below run in parallel:
    /// index i always refers to slot i.
    /// </summary>
    private List<ChannelListItem> itemList = new List<ChannelListItem>();
    private List<SpecialItem> speItemList = new List<SpecialItem>();
    private DataModel spePanData;
    private DataModel channelListData;

    private List<Button> btnEntry = new List<Button>();
    private List<Button> pinpaibtnEntry = new List<Button>();

    private List<Button> btnListEntryList = new List<Button>();
    private List<RawImage> imgChannel = new List<RawImage>();
    private List<Text> txtName = new List<Text>();
    private List<GameObject> img = new List<GameObject>();

    /// <summary>
    /// Number of slots filled by the last list response; channelIndex wraps back to 0 when it
    /// reaches this.
    /// </summary>
    private int speItemCount;
    private int channelIndex = 0;
    /// <summary>
    /// Current group of ten page toggles, starting at 1; group 2 shows pages 11 to 20.
    /// </summary>
    private int pageListNumber;
    /// <summary>
    /// Number of toggle groups, ceil(page / 10).
    /// </summary>
    private int pageListSize;
    private Button btnPrePage;
    private Button btnNextPage;
    private GameObject pageGroup;

    /// <summary>
    /// Total page count, ceil(list length / 4).
    /// </summary>
    private int page;

    private int maxPageCount = int.MaxValue;
    private List<GameObject> specialItemList = new List<GameObject>();

    private List<GameObject> spePanItemList = new List<GameObject>();

    private List<Toggle> togglePageBtnList = new List<Toggle>();

    private List<Text> pageTxtList = new List<Text>();

    public SpePanPage() : base(UIType.Root3D, UIMode.HideOther, UICollider.None)
    {
        uiPath = "UIPrefabs/SpePanPage";
    }

    private int pageNumber;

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

    public override void Awake(GameObject go)
    {
        PageNumber = 1;

        for (int i = 0; i < 10; i++)
        {
            // Each toggle's label Text is kept in pageTxtList at the same index, so PageManage can
            // renumber it.
            Toggle item = transform.Find("SpecialPanel/PageGroup1/TogglePageBtn"+i).gameObject.GetComponent<Toggle>();
            item.onValueChanged.AddListener(OnClickPageToggle);
            togglePageBtnList.Add(item);
            pageTxtList.Add(item.transform.FindChild("Text").GetComponent<Text>());
        }
        pageGroup = transform.Find("SpecialPanel/PageGroup1").gameObject;
        btnPrePage = transform.Find("SpecialPanel/PageGroup1/BtnLeft/Btn").GetComponent<Button>();
        btnPrePage.onClick.AddListener(OnClickPrePage);
        btnNextPage = transform.Find("SpecialPanel/PageGroup1/BtnRight/Btn").GetComponent<Button>();
        btnNextPage.onClick.AddListener(OnClickNextPage);
        pageListNumber = 1;

        for (int i = 0; i < 4; i++)
        {
            GameObject specialItem = transform.Find("SpecialPanel/GridGroup/SpecialItem" + i).gameObject;
            specialItemList.Add(specialItem);
            if (specialItem == null)
            {
                continue;
            }
            SpecialItem item = new SpecialItem(specialItem);
            speItemList.Add(item);
  
        }
        for (int i = 0; i < 4; i++)
        {
            // Each special slot holds a SpecialListItem child, which gets its own ChannelListItem
            // wrapper.
            GameObject spePanItem = specialItemList[i].transform.FindChild("SpecialListItem").gameObject;
            spePanItemList.Add(spePanItem);
            if (spePanItem == null)
            {
                continue;
            }

            ChannelListItem item = new ChannelListItem(spePanItem);
            itemList.Add(item);
        }

        for (int i = 0; i < 4; i++)
        {
            txtName.Add(spePanItemList[i].transform.FindChild("TxtName").gameObject.GetComponent<Text>());
            imgChannel.Add(spePanItemList[i].transform.FindChild("ImgChannel").gameObject.GetComponent<RawImage>());
            btnEntry.Add(spePanItemList[i].transform.FindChild("BtnEntry").gameObject.GetComponent<Button>());
            // pinpaibtnEntry is the BtnEntry of the special slot itself, while btnEntry belongs to
            // the nested list item.
            pinpaibtnEntry.Add(specialItemList[i].transform.FindChild("BtnEntry").gameObject.GetComponent<Button>());
            img.Add(spePanItemList[i].transform.FindChild("Image").gameObject);
        }
        encryptToken = Utils.EncryptToken();

    }

    private void SetPageNumber(int num)
    {
        txtPage.text = num.ToString();
    }

    public override void Refresh()
    {
        InputManager.OnEscapeClick += OnClickBack;
        pageListNumber = 1;
        // Flipping toggle 0 fires its onValueChanged, and OnClickPageToggle acts only when the new
        // value is true. The list is also requested directly below.
        togglePageBtnList[0].isOn = !togglePageBtnList[0].isOn;
        RequestSpecialList();
    }

    private void OnClickPageToggle(bool toggle)
    {
        if(!toggle)
        {
            return;
        }
        
        // Skips the first and last children of pageGroup. Child i maps to page i + (pageListNumber
        // - 1) * 10, so child 3 in group 2 is page 13.
        for(int i =1;i<pageGroup.transform.childCount-1;i++)
        {
            if(pageGroup.transform.GetChild(i).GetComponent<Toggle>().isOn == true)
            {
                // Selecting the page already shown sends no request.
                if(pageNumber == i + (pageListNumber-1) * 10)
                {
                    return;
                }
                pageNumber = i + (pageListNumber - 1) * 10;
                RequestSpecialList();
            }
        }
    }

    private void OnClickPrePage()
    {
        // The group number stays at least 1.
        if(pageListNumber > 1)
        {
            pageListNumber -= 1;
        }
        LogUtil.Log("+++++page" + page);
        LogUtil.Log("+++++pageListNumber" + pageListNumber);
        PageManage();
        // After the toggles are renumbered, flipping toggle 0 lets OnClickPageToggle pick a page
        // in the new group when the flip turns it on.
        togglePageBtnList[0].isOn = !togglePageBtnList[0].isOn;
    }

    private void PageManage()
    {
        // Previous works only past the first group, and the colors set below mirror that.
        btnPrePage.enabled = (pageListNumber > 1);
        LogUtil.Log("+++++++pageListNumber" + pageListNumber);
        for (int j = 0; j < 10; j++)
        {
            LogUtil.Log("++++++++++++++++++++++++++pageListNumber" + j );
            // Toggle j shows page j + 10 * (pageListNumber - 1) + 1 when that page exists. With 6
            // pages in group 1, toggles 0 to 5 read 1 to 6 and toggles 6 to 9 are hidden.
            if (j + 10 * (pageListNumber- 1) <= page - 1)
            {
                togglePageBtnList[j].gameObject.SetActive(true);
                pageTxtList[j].text = (j + 10 * (pageListNumber - 1)+1).ToString();
            }
            else
            {
                togglePageBtnList[j].gameObject.SetActive(false);
            }
        }
        if (pageListNumber > 1)
        {
            btnPrePage.gameObject.GetComponent<Image>().color = Color.white;
        }
        else
        {
            btnPrePage.gameObject.GetComponent<Image>().color = Color.gray;
        }
        //通过page判断需要显示页面的num所以在之后的操作中 等于把togglePageBtnList 重新赋值[0-9]所以未判断点击下一页时要isOn第一个toggle
        if (pageListNumber < pageListSize)
        {
            // Reached while a later group exists. For example, 25 pages give 3 groups, so next
            // works from groups 1 and 2.
            btnNextPage.enabled = true;
            btnNextPage.gameObject.GetComponent<Image>().color = Color.white;
        }
        else
        {
            btnNextPage.enabled = false;
            btnNextPage.gameObject.GetComponent<Image>().color = Color.gray;
        }
    }

    private void OnClickNextPage()
    {
        // Not capped here; PageManage disables next at the last group.
        pageListNumber +=1;
        LogUtil.Log("+++++page" + page);
        LogUtil.Log("+++++pageListNumber" + pageListNumber);
        PageManage();
        togglePageBtnList[0].isOn = !togglePageBtnList[0].isOn;
    }

    public override void Hide()
    {
        InputManager.OnEscapeClick -= OnClickBack;
        // Reset so the next round of channel responses starts at slot 0.
        channelIndex = 0;
        base.Hide();
    }

    /// <summary>
    /// 专题片单列表
    /// </summary>
    private void RequestSpecialList()
    {
        channelIndex = 0;
        // Closed again in GetSpeData when the response arrives.
        UIManager.ShowPage<LoDingPage>();
        Dictionary<string, string> param = new Dictionary<string, string>();
        param.Add("token", encryptToken);
        param.Add("version", Galrinex.VrPlayer.Device.BaseDevice.GetDevice().GetAppVersion());
        param.Add("platform", Galrinex.VrPlayer.Device.BaseDevice.GetDevice().GetPlateform());

        string url = "http://api.vrplayer.example/v2/pgc/list";
        UIRoot.Instance.StartCoroutine(WebRequest.POST<DataModel>(url, param, GetSpeData));

    }

    /// <summary>
    /// 获取专区列表
    /// </summary>
    private void GetSpeData(DataModel data)
    {
        UIManager.ClosePage<LoDingPage>();
        // Example: 23 items give page = 6 and pageListSize = 1. On page 6, 23 - 20 = 3 items
        // remain, so size is 3 and slot 3 is cleared and disabled.
        page = (int)Math.Ceiling((double)data.data.Length / 4);
        LogUtil.Log("++++++++++++++++++++++++++page" + page);
        pageListSize = (int)Math.Ceiling((double)page / 10);
        LogUtil.Log("++++++++++++++++++++++++++pageListSize" + pageListSize);
        PageManage();
        int size = 0;
        if (data.data.Length - (pageNumber - 1) * 4 > 4)
        {
            size = 4;
        }
        else
        {
            // On a partial last page, slots from size up to 3 are cleared, their Button and both
            // EventTriggers disabled, the name emptied and the image hidden.
            size = data.data.Length - (pageNumber - 1) * 4;

            for (int i = 0; i < 4; i++)
            {
                if (i >= size)
                {
                    itemList[i].Clear();
                    specialItemList[i].GetComponent<Button>().enabled = false;
                    specialItemList[i].GetComponent<EventTrigger>().enabled = false;
                    spePanItemList[i].GetComponent<EventTrigger>().enabled = false;
                    txtName[i].text = null;
                    img[i].SetActive(false);
                    btnEntry[i].enabled = false;
                    speItemList[i].Clear();
                }
            }
        }
        speItemCount = size;
        if (data.data.Length > 0)
        {
            // Filled slots read item i + 4 * (pageNumber - 1), hide both entry buttons, show the
            // image, clear the nested channel item and turn input back on.
            for (int i = 0; i < size; i++)
            {
                btnEntry[i].gameObject.SetActive(false);
                pinpaibtnEntry[i].gameObject.SetActive(false);
                img[i].SetActive(true);
                itemList[i].Clear();
                specialItemList[i].GetComponent<Button>().enabled = true;
                specialItemList[i].GetComponent<EventTrigger>().enabled = true;
                speItemList[i].InitItem(data.data[i + 4 * (pageNumber - 1)]);
            }
        }
    }

    /// <summary>
    /// 频道请求
    /// </summary>
    private void RequestChannelList(string channelId,int index)
    {
        Dictionary<string, string> param = new Dictionary<string, string>();
        // A fresh token is computed here instead of reusing encryptToken, and the last two URL
        // path values are fixed at 1.
        param.Add("token", Utils.EncryptToken());
        param.Add("platform", Galrinex.VrPlayer.Device.BaseDevice.GetDevice().GetPlateform());
        param.Add("version", Galrinex.VrPlayer.Device.BaseDevice.GetDevice().GetAppVersion());

        string url = String.Format("http://api.vrplayer.example/v2/channel/videosets/{0}/{1}/{2}", channelId, 1, 1);
        UIRoot.Instance.StartCoroutine(WebRequest.POST<DataModel>(url, param, GetChannelData));

    }

    /// <summary>
    /// 频道返回
    /// </summary>
    private void GetChannelData(DataModel data)
    {
        // Responses are matched to slots by arrival order through channelIndex, not by channel id,
        // and the first returned entry fills the slot.
        InfoModel[] dataList = data.data;
        btnEntry[channelIndex].gameObject.SetActive(false);
        // The entry button is enabled, but its object stays inactive.
        btnEntry[channelIndex].enabled = true;

        spePanItemList[channelIndex].GetComponent<EventTrigger>().enabled = true;
        itemList[channelIndex].InitItem(dataList[0]);
        // Wraps to 0 at speItemCount; with 3 filled slots the order is 0, 1, 2, 0.
        channelIndex++;
        if (channelIndex >= speItemCount)
        {
            channelIndex = 0;
        }
    }

    private void OnClickBack()
    {
        // Every slot wrapper is cleared, the page is closed and a garbage collection is forced
        // before the Start scene loads.
        for (int i = 0; i < itemList.Count; i++)
        {
            itemList[i].Clear();
        }
        for (int i = 0; i < speItemList.Count; i++)
        {
            speItemList[i].Clear();
        }
        UIManager.ClosePage<SpePanPage>();
        GC.Collect();
        SceneController.LoadScene("Start");
    }

    private void DotweenStar(GameObject obj)
    {
        // Only activates the object; no tween runs here.
        obj.SetActive(true);
    }
}
