/*
 * Shows one channel's video sets eight per page, with previous and next buttons. Refresh starts a
 * coroutine that waits a frame and reads the ChannelModel passed in as page data for the id, title
 * and count. It then posts a request whose URL carries the id, the current page and the page size.
 * The callback updates the page label and navigation buttons, blanks slots beyond the returned
 * count and binds returned entries to slot objects. The paging handlers change pageNumber and
 * request again.
 */
using System.Collections;
using System.Collections.Generic;
using Galrinex.VrPlayer.Internal;
using UnityEngine;
using UnityEngine.UI;
using Galrinex.VrPlayer.Device;
using Galrinex.VrPlayer;

public class ChannelPage : UIPage {
	private Text txtPage;
	private Text txtTitle;
	private string caId ;
	private Button btnPrePage;
	private Button btnNextPage;
	private List<GameObject>  channelItemList = new List<GameObject>();
	private DataModel channelListData;
	/// <summary>
	/// Receives every item bound by GetChannelData, across all pages loaded.
	/// </summary>
	private List<ChannelListItem> itemList = new List<ChannelListItem>();//栏目item
	private List<Button> btnEntry = new List<Button>();
	private List<RawImage> imgChannel = new List<RawImage>();
	private List<Text> txtName = new List<Text>();//名称
	private Texture2D defaultBackgound;//默认背景
	private int pageNumber;//当前页
	/// <summary>
	/// Must match the eight slots found in Awake, because GetChannelData indexes slots by their
	/// position in the response.
	/// </summary>
	private int pageSize = 8;
	private int maxPageCount = int.MaxValue;//总页数
	public ChannelPage():base(UIType.Root3D, UIMode.HideOther, UICollider.None) {
        this.uiPath = "UIPrefabs/NewChannelPage";
}
    private int PageNumber {
        get
        {
            return pageNumber;
        }

        set
        {
            // Zero or negative values are ignored, so the page stays at least 1.
            if (value > 0 )
            {
                pageNumber = value;
                if(pageNumber != value)
                    SetPageNumber(value);
            }
        }
    }
    public override void Awake(GameObject go) {
		// Starts at page 1 before any request is built.
		PageNumber = 1;
		for (int i = 0; i < 8; i++) {
			GameObject obj = transform.Find("ChannelPage/GridGroup/ChannelItem" + i).gameObject;
			channelItemList.Add (obj);
		}
		for (int j = 0; j < 8; j++) {
			// Each slot needs TxtName, ImgChannel and BtnEntry children. Index i in all three
			// lists refers to slot i.
			txtName.Add(channelItemList[j].transform.FindChild ("TxtName").gameObject.GetComponent<Text> ());
			imgChannel.Add(channelItemList[j].transform.FindChild ("ImgChannel").gameObject.GetComponent<RawImage> ());
			btnEntry.Add(channelItemList[j].transform.FindChild ("BtnEntry").gameObject.GetComponent<Button> ());
		}
		txtTitle = transform.Find ("ChannelPage/Title/Text").GetComponent<Text> ();
		txtPage = transform.Find ("ChannelPage/TxtPage").GetComponent<Text> ();
		btnPrePage = transform.Find ("ChannelPage/BtnLeft").GetComponent<Button> ();
		btnPrePage.onClick.AddListener (OnClickPrePage);
		btnNextPage = transform.Find ("ChannelPage/BtnRight").GetComponent<Button> ();
		btnNextPage.onClick.AddListener (OnClickNextPage);

		transform.Find ("ChannelPage/BtnBack").GetComponent<Button> ().onClick.AddListener (OnClickBack);
		// This texture is shown in slots left empty by a short page. It is null if the resource is
		// missing or is not a Texture2D.
		defaultBackgound = Resources.Load ("yinxing") as Texture2D;
      
    }
	public override void Refresh() {
		InputManager.OnEscapeClick += OnClickBack;
        UIRoot.Instance.StartCoroutine(LoadOnlineData());
        
    }
	private IEnumerator LoadOnlineData() {
		yield return new WaitForEndOfFrame ();
		// The cast throws if the page data is not a ChannelModel.
		ChannelModel data = (ChannelModel)this.data;
		maxPageCount = data.Count;
		caId = data.Id;
		txtTitle.text = data.Title;
		channelListData = AppConst.channelListData;
		RequestChannelList (caId);
		yield return new WaitForEndOfFrame();
      
    }

	public override void Hide() {
		InputManager.OnEscapeClick -= OnClickBack;
		base.Hide();
	}
	private void RequestChannelList(string channelId) {
		Dictionary<string, string> parameters = new Dictionary<string, string> ();
		parameters.Add ("token", Utils.EncryptToken());
		parameters.Add ("platform", BaseDevice.GetDevice().GetPlateform());
		parameters.Add ("version", BaseDevice.GetDevice().GetAppVersion());
		// Page and size travel in the URL path. For id 12 on page 2, the path ends in /12/2/8.
		string url = "http://api.videoservice.example/v2/channel/videosets/" + channelId + "/" + pageNumber.ToString () + "/" + pageSize.ToString ();
		UIRoot.Instance.StartCoroutine(WebRequest.POST<DataModel>(url, parameters, GetChannelData));
	}


	private void GetChannelData(DataModel data) {
		txtPage.text = string.Format ("第{0}页", pageNumber);
		// Previous is clickable only past page 1.
		btnPrePage.enabled = pageNumber > 1;
		// A short page means there are no further pages. With 5 entries, next is disabled, and
		// slots 5 to 7 lose their name and button and show the default texture.
		if (data.data.Length < pageSize) {
			btnNextPage.enabled = false;
			for (int i = 0; i < 8; i++) {
				if (i >= data.data.Length) {
					txtName [i].text = null;
					btnEntry [i].enabled = false;
					imgChannel [i].texture = defaultBackgound;
				}
			}
		} else {
			btnNextPage.enabled = true;
		}
		// Re-enables the entry button of each filled slot, which an earlier short page may have
		// disabled. Old click listeners are dropped before the new item binds the slot.
		for (int i = 0; i < data.data.Length; i++) {
			btnEntry [i].enabled = true;
			btnEntry [i].onClick.RemoveAllListeners ();
			ChannelListItem item = new ChannelListItem (channelItemList [i]);
			item.InitItem (data.data [i]);
			itemList.Add (item);
		}
	}
	/// <summary>
	/// 设置页码
	/// </summary>
	/// <param name="num">Number.</param>
	private void SetPageNumber(int num) {
		
		// The label shows only the number, unlike the formatted label set in GetChannelData.
		txtPage.text = num.ToString () ;
	}

	private void ClearItems() {
		for (int i = 0; i < itemList.Count; i++) {
			itemList [i].Clear ();
		}
	}
	private void OnClickPrePage() {
		// On page 1 the number stays at 1, but a fresh request is still sent.
		if (PageNumber > 1) {
			pageNumber--;
		}
		RequestChannelList (caId);
	}
	private void OnClickNextPage() {
		// There is no upper bound here. Only the next button's enabled state, set by the last
		// response, stops further paging.
		pageNumber++;
		RequestChannelList (caId);
	}
	private void OnClickBack() {
		// Closes this page through UIManager instead of loading a scene, as the top-level list
		// does.
		UIManager.ClosePage ();
	}
}
