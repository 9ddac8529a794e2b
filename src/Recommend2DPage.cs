/*
 * Shows up to six related videos for the video set in AppConst.selectedVideoData and counts down
 * to play the first one automatically. Awake builds the six item slots and wires the replay, back
 * and favourite controls. Refresh restarts the ten-step countdown, resyncs the favourite toggle
 * and sends the request, and the reply fills the slots through GetRecommendData. The countdown
 * advances only while the first slot reports it has loaded, and Hide stops it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using CurvedUI;
using Galrinex.VrPlayer.Device;
using Galrinex.VrPlayer.Internal;
using Galrinex.VrPlayer.Model;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class Recommend2DPage : UIPage
{
	private Toggle toggleCollect;

	private Button btnReplay;

	private Button btnBack;

	private Image imgCollect;

	private Text txtTip;

	/// <summary>
	/// Countdown steps left before auto-play; every Refresh resets it to 10, so a reopened page
	/// starts over.
	/// </summary>
	private int timer = 10;

	private List<RecommendItem> ItemList = new List<RecommendItem>();

	private string encryptToken = string.Empty;

	public Recommend2DPage() : base(UIType.Root2D, UIMode.DoNothing)
	{
		this.uiPath = "UIPrefabs/Recommend2DPage";
	}

	public override void Awake(GameObject go)
	{
		this.imgCollect = go.transform.FindChild("buttonBar/btnCollect").GetComponent<Image>();
		this.txtTip = go.transform.FindChild("txtTip").GetComponent<Text>();
		// Six slots match the "/6" count sent in RequestRecommend2D, and they are kept in name
		// order, so index 0 is the slot that auto-plays.
		for (int i = 0; i < 6; i++)
		{
			GameObject itemObject = this.transform.Find("ContentLayout/RecommendItem" + i).gameObject;
			if (itemObject == null)
			{
				continue;
			}
			RecommendItem recommendItem = new RecommendItem(itemObject, false);
			this.ItemList.Add(recommendItem);
		}
		this.btnReplay = go.transform.FindChild("buttonBar/btnReplay").GetComponent<Button>();
		this.btnReplay.onClick.AddListener(this.OnReplayClick);
		this.toggleCollect = go.transform.FindChild("buttonBar/btnCollect").GetComponent<Toggle>();
		// This is set before the listener is attached, so the first sync does not run
		// OnCollectClick.
		this.toggleCollect.isOn = this.IsCollect();
		this.toggleCollect.onValueChanged.AddListener(this.OnCollectClick);
		this.btnBack = go.transform.FindChild("buttonBar/btnBack").GetComponent<Button>();
		this.btnBack.onClick.AddListener(this.OnBackClick);
		this.encryptToken = Utils.EncryptToken();
	}

	public override void Refresh()
	{
		// Hide removes this handler, so each Refresh needs a matching Hide; otherwise back would
		// run more than once per press.
		InputManager.OnEscapeClick += this.OnBackClick;
		this.timer = 10;
		BaseVRModule.SetupVRModule().EnableGyro(true);
		// The listener is attached by now, so if the stored state differs from the toggle, this
		// assignment runs OnCollectClick, which repeats the add or delete for that state.
		this.toggleCollect.isOn = this.IsCollect();
		this.RequestRecommend2D();
		Singleton<UIRoot>.Instance.StartCoroutine(this.CountdownTimer2D());
	}

	public override void Hide()
	{
		InputManager.OnEscapeClick -= this.OnBackClick;
		// This ends the countdown and also every other coroutine running on the UIRoot instance.
		Singleton<UIRoot>.Instance.StopAllCoroutines();
		base.Hide();
	}

	public IEnumerator CountdownTimer2D()
	{
		// A tick uses up a step only after slot 0 has loaded. Until then the tip shows the
		// finished message and the loop waits a second at a time, so auto-play comes about ten
		// loaded ticks later.
		while (this.timer > 0)
		{
			if (this.ItemList[0].loadFinished)
			{
				this.txtTip.text = string.Format("{0}秒后自动播放下一个", this.timer);
				this.timer--;
			}
			else
			{
				this.txtTip.text = "播放完毕";
			}
			yield return Yielders.GetWaitForSeconds(1f);
		}
		this.txtTip.text = "播放下一个";
		// This passes false, where the 3D page passes true, matching the flag given to InitItem.
		this.ItemList[0].OnClickToPlay(false);
		yield break;
	}

	private void RequestRecommend2D()
	{
		Singleton<NetworkManager>.Instance.Request(string.Format("{0}{1}{2}/6",
			"https://api.example/v1",
			"/recommend/relation/",
			AppConst.selectedVideoData.videoSetID), null, this.GetRecommendData, true);
	}

	private void GetRecommendData(string data)
	{
		PanoramaData panoramaData = JsonUtility.FromJson<PanoramaData>(data);
		int count;
		// The count is the smaller of slots and results: with six slots and four results, slots
		// 0–3 are set and slots 4–5 keep what they showed.
		if (this.ItemList.Count >= panoramaData.data.Length)
		{
			count = panoramaData.data.Length;
		}
		else
		{
			count = this.ItemList.Count;
		}
		for (int i = 0; i < count; i++)
		{
			this.ItemList[i].InitItem(panoramaData.data[i], false);
		}
	}

	private void OnBackClick()
	{
		MediaPlayerManager.SwitchEventSystem(false);
		UIManager.ClosePage<Recommend2DPage>();
		// A target of 1 loads MainUI and 0 loads Start; any other value only closes the page.
		if (AppConst.selectedVideoData.targetSceneID == 1)
		{
			SceneController.LoadScene("MainUI");
		}
		else if (AppConst.selectedVideoData.targetSceneID == 0)
		{
			SceneController.LoadScene("Start");
		}
	}

	private void OnReplayClick()
	{
		UIManager.ClosePage<Recommend2DPage>();
		UIManager.ShowPage<Player2DPage>();
	}

	private void OnCollectClick(bool isOn)
	{
		if (isOn)
		{
			this.imgCollect.color = Color.clear;
			// A clear icon means collected. AddCollect takes the set id plus the name, image URL,
			// info and id, and DeleteCollect needs only the set id.
			BaseDevice.GetDevice().AddCollect(AppConst.selectedVideoData.videoSetID, AppConst.selectedVideoData.name, AppConst.selectedVideoData.imgURL, AppConst.selectedVideoData.info, AppConst.selectedVideoData.id);
		}
		else
		{
			this.imgCollect.color = Color.white;
			BaseDevice.GetDevice().DeleteCollect(AppConst.selectedVideoData.videoSetID);
		}
	}

	private bool IsCollect()
	{
		// As a side effect this recolors the icon, so each call keeps the icon in step with the
		// stored state.
		bool isCollected = BaseDevice.GetDevice().IsCollected(AppConst.selectedVideoData.videoSetID);
		if (isCollected)
		{
			this.imgCollect.color = Color.clear;
		}
		else
		{
			this.imgCollect.color = Color.white;
		}
		return isCollected;
	}
}
