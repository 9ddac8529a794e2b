/*
 * Drives a paged cinema-room picker. The constructor binds the panel's child objects once.
 * InitChannelInfo then fills the channel toggles, and InitItem loads a room list and shows page
 * one. Paging state lives in curPageIndex. Each page change runs SetRoomPageData, RefreshRoomState
 * and RefreshPageBtnState in that order, because the latter two read the start index and room
 * count the first one computes. Each GroupItem owns one room slot and shows a room's name, up to
 * four member avatars fetched through NetworkManager, and an enter button whose label and state
 * follow the member count.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Galrinex.VrPlayer.Model;
using System.Collections.Generic;

/// <summary>
/// UI parts are found by child name, so renaming a child in the scene makes its lookup fail when
/// the panel is built.
/// </summary>
public class HallSelectPannel
{
    private Button upBtn;
    private Button nextBtn;
    private Button addBtn;
    private Transform upTran;
    private Transform groupTran;
    private Transform seleclPanel;
    private GameObject allBtn;
    private CinemaHallPage mainPage;
    private CinemaRoomListModel roomData;
    private GameObject tipsBg;
    private Text tipsTxt;
    private Button tipsBtn;
    private Button tipsBackBtn;
    /// <summary>
    /// One GroupItem per GroupList child, in Item0 order; its count equals PageMaxNum, which
    /// RefreshRoomState relies on when it indexes this list.
    /// </summary>
    private List<GroupItem> enterGroup = new List<GroupItem>();
    /// <summary>
    /// Channel slots in one flat list: top-row Toggle1 onward, then the expanded panel's toggles
    /// numbered on from there; with 5 top children and 6 panel children it holds Toggle1 to
    /// Toggle10.
    /// </summary>
    private List<ChannelItem> channels = new List<ChannelItem>();

    public HallSelectPannel(GameObject obj, CinemaHallPage page)
    {
        mainPage = page;
        upBtn = obj.transform.FindChild("UpBtn").GetComponent<Button>();
        nextBtn = obj.transform.FindChild("NextBtn").GetComponent<Button>();
        addBtn = obj.transform.FindChild("AddBtn").GetComponent<Button>();
        tipsBg = obj.transform.FindChild("tipsBg").gameObject;
        tipsTxt = tipsBg.transform.FindChild("Text").GetComponent<Text>();
        tipsBtn = obj.transform.FindChild("tipsBtn").GetComponent<Button>();
        tipsBackBtn = tipsBg.transform.FindChild("backBtn").GetComponent<Button>();
        // tipsBtn opens the tips overlay and its back button closes it; InitChannelInfo also
        // closes it.
        tipsBtn.onClick.AddListener(() =>
        {
            tipsBg.SetActive(true);
        });
        tipsBackBtn.onClick.AddListener(() =>
        {
            tipsBg.SetActive(false);
        });
        upTran = obj.transform.FindChild("UpToggleList").transform;
        groupTran = obj.transform.FindChild("GroupList").transform;
        seleclPanel = obj.transform.FindChild("SelectToggleList").transform;

        upBtn.onClick.AddListener(OnClickUpPage);
        nextBtn.onClick.AddListener(OnClickDownPage);
        addBtn.onClick.AddListener(OnClickAddBtn);

        // Items must be named Item0 to ItemN-1 with no gaps, since each index is looked up by
        // name.
        for (int i = 0; i < groupTran.childCount; i++)
        {
            GameObject go = groupTran.FindChild("Item" + i).gameObject;
            GroupItem groupItem = new GroupItem(go, mainPage);
            enterGroup.Add(groupItem);
            go.SetActive(false);
        }

        // Toggle0 is the all-rooms entry and is kept out of channels, so channel index i maps to
        // Toggle(i+1).
        allBtn = upTran.FindChild("Toggle0").gameObject;
        ChannelItem item = new ChannelItem(allBtn, mainPage);
        item.Init("全部房间");

        for (int i = 1; i < upTran.childCount; i++)
        {
            GameObject go = null;
            {
                go = upTran.FindChild("Toggle" + i).gameObject;
                ChannelItem channelItem = new ChannelItem(go, mainPage);
                channels.Add(channelItem);
                go.SetActive(false);
            }
        }
        // Panel toggle names continue the top row's numbering, so the first one looked up is
        // Toggle followed by upTran.childCount.
        for (int i = upTran.childCount; i < upTran.childCount + seleclPanel.childCount; i++)
        {
            GameObject go = null;
            {
                go = seleclPanel.FindChild("Toggle" + i).gameObject;
                ChannelItem channelItem = new ChannelItem(go, mainPage);
                channels.Add(channelItem);
                go.SetActive(false);
            }
        }
        // The expanded panel starts hidden; OnClickAddBtn shows and hides it.
        seleclPanel.gameObject.SetActive(false);

        // The group lookup runs once per panel, and its reply goes to QQGroupData.
        RequestqqGroup();
    }

    public void InitChannelInfo(ChannelData channelModel)
    {
        if (tipsBg != null)
        {
            tipsBg.SetActive(false);
        }
        LogUtil.Log("频道列表数" + channelModel.schoolarea.Length);
        // The expand button appears only when there are more channels than the top row shows (its
        // children less the all-rooms toggle), e.g. 4 channels with 4 top children shows it.
        addBtn.gameObject.SetActive(channelModel.schoolarea.Length > upTran.childCount - 1 && channelModel.schoolarea.Length != 0);
        // The bound equals channels.Count, so channels beyond the slots are not shown and unused
        // slots are hidden; 3 channels light slots 0 to 2.
        for (int i = 0; i < upTran.childCount + seleclPanel.childCount - 1; i++)
        {
            if (i < channelModel.schoolarea.Length)
            {
                channels[i].SetActive(true);
                channels[i].Init(channelModel.schoolarea[i]);
            }
            else
            {
                channels[i].SetActive(false);
            }
        }
        // Inverting isOn changes the toggle's value on every call, so its value-changed listeners
        // run even when it was already on.
        allBtn.GetComponent<Toggle>().isOn = !allBtn.GetComponent<Toggle>().isOn;
    }

    public void InitItem(CinemaRoomListModel hallModel)
    {
        LogUtil.Log("==========hallModel==========" + hallModel.rooms.Length);
        roomData = hallModel;
        // The field is reset directly so the refresh below starts from the first page.
        curPageIndex = 1;
        RefreshRoomByPageNum();
    }

    private int PageMaxNum
    {
        get 
        {
            if (groupTran != null)
            {
                return groupTran.childCount;
            }
            return 0;
        }
    }

    private int TotalNum
    {
        get
        {
            if (roomData != null)
            {
                return roomData.rooms.Length;
            }
            return 0;
        }
    }
    private int curPageIndex = 1;
    /// <summary>
    /// Clamps the stored page to 0..LastPageIndex on read; with no rooms LastPageIndex is 0, so
    /// this reads 0.
    /// </summary>
    private int CurPageIndex
    {
        get
        {
            if (curPageIndex > LastPageIndex)
            {
                return LastPageIndex;
            }
            else if (curPageIndex < 0)
            {
                return 0;
            }
            else
            {
                return curPageIndex;
            }
        }
        set
        {
            curPageIndex = value;
        }
    }

    private int LastPageIndex
    {
        get
        {
            // Rounds up: 10 rooms over 4 slots gives 2 full pages plus one partial, so 3; no slots
            // or no rooms gives 0.
            int pageCount = 0;
            if (PageMaxNum != 0)
            {
                pageCount = TotalNum / PageMaxNum;
                pageCount = TotalNum % PageMaxNum > 0 ? pageCount + 1 : pageCount;
            }
            LogUtil.Log("==========num==========" + pageCount);
            return pageCount;
        }
    }
    private void RefreshRoomByPageNum()
    {
        SetRoomPageData();
        RefreshRoomState();
        RefreshPageBtnState();
    }

    /// <summary>
    /// Requests the qq group.
    /// </summary>
    private void RequestqqGroup()
    {
        Singleton<NetworkManager>.Instance.Request(string.Format("https://app.cinemahall.example/app/qqgroup"), null, QQGroupData, true);
    }

    /// <summary>
    /// Qs the Q group data.
    /// </summary>
    /// <param name="data">Data.</param>
    private void QQGroupData(string data)
    {
        // Takes the first group whose status is "0", appends its number on a new line of the tips
        // text and stops; if none matches, the text stays as it is.
        QQGroupData model = JsonUtility.FromJson<QQGroupData>(data);
        QQGroup[] groups = model.data;
        for (int i = 0; i < groups.Length; i++)
        {
            if (groups[i].status.Equals("0"))
            {
                tipsTxt.text = tipsTxt.text + "\n" + groups[i].number;
                return;
            }
        }
    }

    /// <summary>
    /// Page window set by SetRoomPageData and read by RefreshRoomState.
    /// </summary>
    private double startIndex = 0;
    private double lastIndx = 0;
    private double curPageRoomNum = 0;
    private double lastRoomNum = 0;

    private void SetRoomPageData()
    {
        // Uses the raw field, not the clamped property. Last page: 10 rooms, 4 slots, page 3 gives
        // start 8 and 2 rooms. When rooms exactly fill one page, page 1 is also the last and this
        // branch takes them all; with no rooms, page 1 reaches the final branch with a count of 0.
        if (curPageIndex == LastPageIndex)
        {
            startIndex = (curPageIndex - 1) * PageMaxNum;
            curPageRoomNum = TotalNum - (curPageIndex - 1) * PageMaxNum;
        }
        else if (curPageIndex > 1 && curPageIndex < LastPageIndex)
        {
            startIndex = (curPageIndex - 1) * PageMaxNum;
            curPageRoomNum = PageMaxNum;
        }
        else if (curPageIndex == 1 && TotalNum > PageMaxNum)
        {
            startIndex = 0;
            curPageRoomNum = PageMaxNum;
        }
        else if (curPageIndex == 1 && TotalNum < PageMaxNum)
        {
            startIndex = 0;
            curPageRoomNum = TotalNum;
        }
    }

    private void RefreshRoomState()
    {
        for (int i = 0; i < PageMaxNum; i++)
        {
            // Slots past the page's room count are hidden, so a last page of 2 rooms shows slots 0
            // and 1 only.
            if (i < curPageRoomNum)
            {
                enterGroup[i].SetActive(true);
                // The window fields are doubles, so the index is converted back to int.
                enterGroup[i].Init(roomData.rooms[Convert.ToInt32(startIndex + i)]);
            }
            else
            {
                enterGroup[i].SetActive(false);
            }
        }
    }


    private void RefreshPageBtnState()
    {
        // Turning off raycasts on the Image keeps clicks from reaching the button, and the grey
        // label marks it as off.
        if (CurPageIndex <= 1)
        {
            upBtn.GetComponent<Image>().raycastTarget = false;
            upBtn.transform.FindChild("Text").GetComponent<Text>().color = Color.gray;
        }
        else
        {
            upBtn.GetComponent<Image>().raycastTarget = true;
            upBtn.transform.FindChild("Text").GetComponent<Text>().color = Color.white;
        }
        LogUtil.Log("==========CurPageIndex==========" + CurPageIndex);
        LogUtil.Log("==========LastPageIndex==========" + LastPageIndex);
        // With LastPageIndex 0 both this and the check above hold, so both buttons are off.
        if (CurPageIndex >= LastPageIndex)
        {
            nextBtn.GetComponent<Image>().raycastTarget = false;
            nextBtn.transform.FindChild("Text").GetComponent<Text>().color = Color.gray;
        }
        else
        {
            nextBtn.GetComponent<Image>().raycastTarget = true;
            nextBtn.transform.FindChild("Text").GetComponent<Text>().color = Color.white;
        }
    }

    /// <summary>
    /// Ons the click up page.
    /// </summary>
    void OnClickUpPage()
    {
        if (CurPageIndex > 1)
        {
            // Steps back one page on the raw field, then redraws rooms and buttons.
            curPageIndex--;
            RefreshRoomByPageNum();
        }
    }

    /// <summary>
    /// Ons the click down page.
    /// </summary>
    void OnClickDownPage()
    {
        if (CurPageIndex < LastPageIndex)
        {
            // The increment reads the clamped value, adds one and writes the field, so a stored
            // page above LastPageIndex is pulled back before stepping.
            CurPageIndex++;
            RefreshRoomByPageNum();
        }
    }

    /// <summary>
    /// Ons the click add button.
    /// </summary>
    void OnClickAddBtn()
    {
        if (seleclPanel.gameObject.activeSelf)
        {
            seleclPanel.gameObject.SetActive(false);
        }
        else
        {
            seleclPanel.gameObject.SetActive(true);
        }
    }
}


/// <summary>
/// Item.
/// </summary>
public class GroupItem
{
    /// <summary>
    /// One room slot on a page; the instance is reused for each room Init passes in, and roomModel
    /// holds the latest one.
    /// </summary>
    private Button enterBtn;
    private Text name;
    private GameObject obj;
    private SingleRoomModel roomModel;
    private Transform itemTran;
    private Sprite defaultHead;

    public GroupItem(GameObject go, CinemaHallPage page)
    {
        obj = go;
        enterBtn = go.transform.FindChild("EnterBtn").GetComponent<Button>();
        name = go.transform.FindChild("Name").GetComponent<Text>();
        itemTran = go.transform.FindChild("MemberList").GetComponent<Transform>();
        // The prefab's avatar sprite is read before any download replaces it; it is shared by
        // every slot and never destroyed.
        defaultHead = itemTran.GetChild(0).GetChild(0).GetComponent<Image>().sprite;
        enterBtn.onClick.AddListener(() =>
        {
            // Reads roomModel when clicked, so it enters whichever room the slot shows at that
            // moment.
            page.EnterCinemaRoom(roomModel.hallId.ToString(), roomModel.id.ToString());
        });
    }

    /// <summary>
    /// Init the specified data.
    /// </summary>
    /// <param name="data">Data.</param>
    public void Init(SingleRoomModel data)
    {
        name.text = data.roomname;
        roomModel = data;
        // roomModel is set before both refreshes because they read it and the avatar callback
        // compares against it.
        RefreshHead();
        RefeshBtn();
    }

    public void SetActive(bool state)
    {
        obj.SetActive(state);
    }

    void RefeshBtn()
    {
        // Over 34 members the button is disabled and its child 0 shown; 4 or fewer give the enter
        // label; 5 to 34 keep it enabled with a second label, so 5 members gets the second label.
        if (roomModel.auserNum > 34)
        {
            SetBtnState(false, true, "房间已满");
        }
        else if (roomModel.auserNum <= 4)
        {
            SetBtnState(true, false, "进入房间");
        }
        else if (roomModel.auserNum > 4)
        {
            SetBtnState(true, false, "旁观");
        }
    }

    void SetBtnState(bool isBtnActive, bool isHeadShow, string btnText)
    {
        // A disabled Button component stops reacting to clicks; child 0 is the marker shown for a
        // full room and child 1 holds the label text.
        enterBtn.enabled = isBtnActive;
        enterBtn.transform.GetChild(0).gameObject.SetActive(isHeadShow);
        enterBtn.transform.GetChild(1).GetComponent<Text>().text = btnText;
    }

    /// <summary>
    /// Refreshs the head.
    /// </summary>
    void RefreshHead()
    {
        LogUtil.Log(roomModel.roomname + "当前房间总人数" + roomModel.auserNum);
        // Four member slots are drawn; each slot's children are hidden first so nothing from the
        // previous room stays visible.
        for (int i = 0; i < 4; i++)
        {
            for (int j = 0; j < itemTran.GetChild(i).childCount;j++ )
            {
                itemTran.GetChild(i).GetChild(j).gameObject.SetActive(false);
            }
            // A filled slot shows its avatar in child 0, plus child 3 for sex 1 or child 2 for sex
            // 2, and neither for other values. With vuserNum 2, slots 0 and 1 fill and slots 2 and
            // 3 show child 1.
            if (i < roomModel.vuserNum)
            {
                GameObject head = itemTran.GetChild(i).GetChild(0).gameObject;
                head.SetActive(true);
                RefreshHead(head.GetComponent<Image>(), roomModel.vusers[i].avatar);
                if (roomModel.vusers[i].sex == 1)
                {
                    itemTran.GetChild(i).GetChild(3).gameObject.SetActive(true);
                }
                else if (roomModel.vusers[i].sex == 2)
                {
                    itemTran.GetChild(i).GetChild(2).gameObject.SetActive(true);
                }
            }
            else
            {
                itemTran.GetChild(i).GetChild(1).gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Refreshs the head.
    /// </summary>
    /// <param name="image">Image.</param>
    /// <param name="url">URL.</param>
    void RefreshHead(Image image, string url)
    {
        // The previous user's avatar goes at once, so a user without one, or whose one is still
        // loading, shows the default head.
        if (image.sprite != defaultHead)
        {
            UnityEngine.Object.DestroyImmediate(image.sprite, true);
            image.sprite = defaultHead;
        }
        if (!string.IsNullOrEmpty(url))
        {
            // The room is captured so the callback can tell whether the slot still shows it when
            // the texture arrives.
            SingleRoomModel room = roomModel;
            Singleton<NetworkManager>.Instance.Request(url, (Texture2D tex) =>
                {
                    // A reply that comes after the slot took another room is dropped.
                    if (room != roomModel)
                    {
                        UnityEngine.Object.DestroyImmediate(tex, true);
                        return;
                    }
                    // The previous sprite is destroyed before it is replaced so repeated refreshes
                    // do not pile up sprites; the default head stays.
                    if (image.sprite != defaultHead)
                    {
                        UnityEngine.Object.DestroyImmediate(image.sprite, true);
                    }
                    // Vector2.zero puts the sprite's pivot at its bottom-left corner, and the rect
                    // covers the whole texture.
                    image.sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), Vector2.zero);
                });
        }
    }
}
