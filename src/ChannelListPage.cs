/*
 * Shows the top-level channel menu. Awake collects eight fixed button slots and encrypts a token
 * once. Refresh shows a loading page, hooks the escape key and posts a request. The response
 * callback closes the loading page, stores the result in a shared static field and binds each
 * returned entry to a slot. Hide removes the escape handler that Refresh added.
 */
using Galrinex.VrPlayer;
using System;
using System.Collections.Generic;
using System.Linq;
using Galrinex.VrPlayer.Internal;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Galrinex.VrPlayer.Device;

public class ChannelListPage : UIPage {
	private List<GameObject>  channelItemList = new List<GameObject>();
	private string encryptToken = string.Empty;
	public ChannelListPage():base(UIType.Root3D, UIMode.HideOther, UICollider.None) {
        this.uiPath = "UIPrefabs/NewChannelListPage";
}
	public override void Awake(GameObject go) {
		// The slot count is fixed at eight. Children BtnChannel0 to BtnChannel7 must exist under
		// ChannelPanel/Image, or Find returns null and reading gameObject throws.
		for(int i = 0; i < 8; i++) {
			GameObject obj = this.transform.Find("ChannelPanel/Image/BtnChannel" + i).gameObject;
			channelItemList.Add (obj);
		}
		// The token is encrypted once per Awake and reused by every later request from this page.
		encryptToken = Utils.EncryptToken ();
	}
	public override void Refresh() {
		//加载过渡界面
		UIManager.ShowPage<LoDingPage>();
		// This handler is added on each Refresh and removed only in Hide, so each Refresh needs a
		// matching Hide to avoid stacking subscriptions.
		InputManager.OnEscapeClick += OnClickBack;
		RequestChannelList ();
	}
	public override void Hide() {
		InputManager.OnEscapeClick -= OnClickBack;
		base.Hide();
	}

	/// <summary>
	/// 请求一级栏目数据
	/// </summary>
	private void RequestChannelList() {
		Dictionary<string, string> parameters = new Dictionary<string, string> ();
		parameters.Add ("token", encryptToken);
		parameters.Add ("platform", BaseDevice.GetDevice().GetPlateform());
		parameters.Add ("version", BaseDevice.GetDevice().GetAppVersion());
		string url = "http://api.videoservice.example/v2/channel/vrchannel";
		UIRoot.Instance.StartCoroutine(WebRequest.POST<DataModel>(url, parameters, GetChannelListData));
	}

	/// <summary>
	/// 回调一级栏目数据
	/// </summary>
	/// <param name="data">Data.</param>
	private void GetChannelListData(DataModel data) {
		//关闭过渡界面
		UIManager.ClosePage<LoDingPage>();
		// Stored globally so that ChannelPage can copy it into its own field when it loads.
		AppConst.channelListData = data;
		for (int i = 0; i < data.data.Length; i++) {
			// Entries are bound only when the whole response fits the slots. With 9 entries and 8
			// slots, none are bound.
			if (data.data.Length <= channelItemList.Count) {
				VRChannelItem item = new VRChannelItem(channelItemList[i]);
				item.InitItem (data.data[i]);
			}
		}
		for (int j = 0; j < channelItemList.Count; j++) {
			// Slots past the returned count get their Button disabled. With 5 entries, slots 5 to
			// 7 become unclickable.
			if (j >= data.data.Length) {
				channelItemList[j].GetComponent<Button> ().enabled = false;
			}
		}
	}
	/// <summary>
	/// 返回
	/// </summary>
	private void OnClickBack() {
		SceneController.LoadScene("Start");
	}
}
