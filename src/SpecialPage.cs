/*
 * Lists the video sets of one channel eight at a time, with ten numbered page toggles per group
 * and arrows to move between groups. Refresh takes the channel id from the BrandModel passed as
 * page data and requests a page. GetChannelData fills the slots, works out the page and group
 * totals and redraws the toggles through PageManage. The current page and group live in
 * AppConst.SpePageNumber and SpePageListNumber, and RequestChannelList reads them back, so
 * reopening returns to the saved page until OnClickBack resets both to 1.
 */
using System;
using System.Collections.Generic;
using CurvedUI;
using Galrinex.VrPlayer.Internal;
using Galrinex.VrPlayer.Model;
using UnityEngine;
using UnityEngine.UI;

public class SpecialPage : UIPage
{
	public static string titleName;

	private Text txtPage;

	private string caId;

	private Button btnPrePage;

	private Button btnNextPage;

	private Text txtPagName;

	/// <summary>
	/// This is the 1-based group of ten pages shown on the toggles: slot i of group g stands for
	/// page i + 10*(g-1) + 1.
	/// </summary>
	private int pageListNumber;

	/// <summary>
	/// Number of groups, ceil(page / 10); 12 pages give 2.
	/// </summary>
	private int pageListSize;

	private GameObject pageGroup;

	/// <summary>
	/// Total page count from the last reply, ceil(total / 8).
	/// </summary>
	private int page;

	private int pageNumber;

	private int pageSize = 8;

	private int maxPageCount = int.MaxValue;

	private List<ChannelListItem> channelItemList = new List<ChannelListItem>();

	private bool isFirst = true;

	private List<Toggle> togglePageBtnList = new List<Toggle>();

	private List<Text> pageTxtList = new List<Text>();

	public SpecialPage() : base(UIType.Root3D, UIMode.HideOther)
	{
		// This reuses the PanoramaPage prefab, so Awake switches its parts on or off to fit this
		// page.
		this.uiPath = "UIPrefabs/PanoramaPage";
	}

	private int PageNumber
	{
		get
		{
			return this.pageNumber;
		}
		set
		{
			if (value > 0)
			{
				this.pageNumber = value;
				if (this.pageNumber != value)
				{
					this.SetPageNumber(value);
				}
			}
		}
	}

	public override void Awake(GameObject go)
	{
		// Eight slots match the pageSize of 8 sent with each request and the 8.0 divisor in
		// GetChannelData.
		for (int i = 0; i < 8; i++)
		{
			GameObject itemObj = this.transform.Find("PanoramaPage/GridGroup/ChannelItem" + i).gameObject;
			if (null == itemObj)
			{
				continue;
			}
			ChannelListItem channelListItem = new ChannelListItem(itemObj);
			this.channelItemList.Add(channelListItem);
		}
		// This hides the prefab's toggle group and hot group, and the following lines show the
		// title, back button and grid used here.
		this.transform.Find("PanoramaPage/ToggleGroup").gameObject.SetActive(false);
		this.transform.Find("PanoramaPage/Title").gameObject.SetActive(true);
		for (int j = 0; j < 10; j++)
		{
			Toggle togglePageBtn = this.transform.Find("PanoramaPage/PageGroup1/TogglePageBtn" + j).gameObject.GetComponent<Toggle>();
			togglePageBtn.onValueChanged.AddListener(this.OnClickPageToggle);
			this.togglePageBtnList.Add(togglePageBtn);
			this.pageTxtList.Add(togglePageBtn.transform.FindChild("Text").GetComponent<Text>());
		}
		this.pageGroup = this.transform.Find("PanoramaPage/PageGroup1").gameObject;
		this.btnPrePage = this.transform.Find("PanoramaPage/PageGroup1/BtnLeft/Btn").GetComponent<Button>();
		this.btnPrePage.onClick.AddListener(this.OnClickPrePage);
		this.btnNextPage = this.transform.Find("PanoramaPage/PageGroup1/BtnRight/Btn").GetComponent<Button>();
		this.btnNextPage.onClick.AddListener(this.OnClickNextPage);
		this.pageListNumber = 1;
		this.txtPagName = this.transform.Find("PanoramaPage/Title/Text").GetComponent<Text>();
		this.txtPagName.text = SpecialPage.titleName;
		this.transform.Find("PanoramaPage/BtnBack").gameObject.SetActive(true);
		this.transform.Find("PanoramaPage/BtnBack").GetComponent<Button>().onClick.AddListener(this.OnClickBack);
		this.transform.Find("PanoramaPage/GridGroup").gameObject.SetActive(true);
		this.transform.Find("PanoramaPage/PanHotGroup").gameObject.SetActive(false);
		CurvedUISettings curvedUISettings = GameObject.Find("UIRoot/WorldRoot").GetComponent<CurvedUISettings>();
		if (curvedUISettings != null)
		{
			curvedUISettings.AddEffectToChildren();
		}
	}

	public override void Refresh()
	{
		this.txtPagName.text = SpecialPage.titleName;
		// RequestChannelList overwrites the page and group from AppConst, so these resets hold
		// only until the request is sent.
		this.PageNumber = 1;
		this.pageListNumber = 1;
		InputManager.OnEscapeClick += this.OnClickBack;
		// The page data must be a BrandModel, or this cast throws.
		BrandModel brandModel = (BrandModel)this.data;
		this.maxPageCount = brandModel.medias.Length;
		this.caId = brandModel.id;
		// Inverting instead of assigning guarantees that onValueChanged fires; only when it turns
		// on does OnClickPageToggle get past its early return.
		this.togglePageBtnList[0].isOn = !this.togglePageBtnList[0].isOn;
		this.RequestChannelList(this.caId);
	}

	public override void Hide()
	{
		InputManager.OnEscapeClick -= this.OnClickBack;
		base.Hide();
	}

	private void RequestChannelList(string channelId)
	{
		// AppConst holds the page to fetch, so callers store into it before calling.
		this.pageNumber = AppConst.SpePageNumber;
		this.pageListNumber = AppConst.SpePageListNumber;
		this.ClearItems();
		Singleton<NetworkManager>.Instance.Request(string.Format("{0}{1}{2}/{3}/{4}", "https://api.example/v1", "/channel/videosets/", channelId, this.pageNumber, this.pageSize), null, this.GetChannelData, true);
	}

	private void GetChannelData(string data)
	{
		// This is the slot of the saved page within its group: page 13 in group 2 gives 13 - 10 -
		// 1 = 2.
		int index = AppConst.SpePageNumber - 10 * (AppConst.SpePageListNumber - 1) - 1;
		this.pageNumber = AppConst.SpePageNumber;
		this.pageListNumber = AppConst.SpePageListNumber;
		// pageNumber is set first, so the toggle event raised here sees the same page and returns
		// without a second request.
		this.togglePageBtnList[index].isOn = true;
		PanoramaData panoramaData = JsonUtility.FromJson<PanoramaData>(data);
		DetailModel[] list = panoramaData.data;
		// With total 95, page = ceil(95/8) = 12 and pageListSize = ceil(12/10) = 2.
		this.page = (int)Math.Ceiling(panoramaData.total / 8.0);
		this.pageListSize = (int)Math.Ceiling(this.page / 10.0);
		this.PageManage();
		// One slot is filled per result; ClearItems ran before the request, so slots past the last
		// result stay empty.
		for (int i = 0; i < list.Length; i++)
		{
			this.channelItemList[i].InitItem(list[i]);
		}
	}

	private void SetPageNumber(int num)
	{
		this.txtPage.text = num.ToString();
	}

	private void ClearItems()
	{
		for (int i = 0; i < this.channelItemList.Count; i++)
		{
			this.channelItemList[i].Clear();
		}
	}

	private void OnClickPageToggle(bool toggle)
	{
		if (!toggle)
		{
			return;
		}
		// The first and last children of the page group are skipped, and child i stands for page i
		// + 10*(pageListNumber - 1).
		for (int i = 1; i < this.pageGroup.transform.childCount - 1; i++)
		{
			if (this.pageGroup.transform.GetChild(i).GetComponent<Toggle>().isOn)
			{
				// Selecting the page already shown returns here without a request.
				if (this.pageNumber == i + (this.pageListNumber - 1) * 10)
				{
					return;
				}
				this.pageNumber = i + (this.pageListNumber - 1) * 10;
				AppConst.SpePageNumber = this.pageNumber;
				AppConst.SpePageListNumber = this.pageListNumber;
				this.RequestChannelList(this.caId);
			}
		}
	}

	private void OnClickPrePage()
	{
		if (this.pageListNumber > 1)
		{
			this.pageListNumber--;
		}
		LogUtil.Log("+++++page" + this.page);
		LogUtil.Log("+++++pageListNumber" + this.pageListNumber);
		this.PageManage();
		this.togglePageBtnList[0].isOn = !this.togglePageBtnList[0].isOn;
	}

	private void PageManage()
	{
		// The previous arrow works only above group 1 and the next arrow only below pageListSize;
		// that is what keeps OnClickNextPage in range.
		this.btnPrePage.enabled = (this.pageListNumber > 1);
		LogUtil.Log("+++++++pageListNumber" + this.pageListNumber);
		for (int i = 0; i < 10; i++)
		{
			// Slot i shows only if its page exists: with 12 pages in group 2, slots 0–1 show 11
			// and 12 and slots 2–9 are hidden.
			if (i + 10 * (this.pageListNumber - 1) <= this.page - 1)
			{
				this.togglePageBtnList[i].gameObject.SetActive(true);
				this.pageTxtList[i].text = (i + 10 * (this.pageListNumber - 1) + 1).ToString();
			}
			else
			{
				this.togglePageBtnList[i].gameObject.SetActive(false);
			}
		}
		if (this.pageListNumber > 1)
		{
			this.btnPrePage.gameObject.GetComponent<Image>().color = Color.white;
			this.btnPrePage.gameObject.GetComponent<Image>().raycastTarget = true;
		}
		else
		{
			this.btnPrePage.gameObject.GetComponent<Image>().color = Color.gray;
			this.btnPrePage.gameObject.GetComponent<Image>().raycastTarget = false;
		}
		if (this.pageListNumber < this.pageListSize)
		{
			this.btnNextPage.enabled = true;
			this.btnNextPage.gameObject.GetComponent<Image>().color = Color.white;
			this.btnNextPage.gameObject.GetComponent<Image>().raycastTarget = true;
		}
		else
		{
			this.btnNextPage.enabled = false;
			this.btnNextPage.gameObject.GetComponent<Image>().color = Color.gray;
			this.btnNextPage.gameObject.GetComponent<Image>().raycastTarget = false;
		}
	}

	private void OnClickNextPage()
	{
		this.pageListNumber++;
		LogUtil.Log("+++++page" + this.page);
		LogUtil.Log("+++++pageListNumber" + this.pageListNumber);
		this.PageManage();
		// Flipping slot 0 raises its event, and when the flip turns it on, the first page of the
		// new group is requested.
		this.togglePageBtnList[0].isOn = !this.togglePageBtnList[0].isOn;
	}

	private void OnClickBack()
	{
		this.ClearItems();
		// Resetting the saved page makes the next open start at page 1 of group 1.
		AppConst.SpePageNumber = 1;
		AppConst.SpePageListNumber = 1;
		UIManager.ClosePage<SpecialPage>();
	}
}
