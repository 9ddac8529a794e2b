/*
 * Shows up to six related videos for the selected video set on a Follow3D page, counts down to
 * play the first one, and offers replay, back and favourite controls. Awake finds the controls
 * under Recommend3DPanel and builds the item slots. Refresh restarts the ten-step countdown,
 * resyncs the favourite toggle and sends the request, whose reply fills the slots through
 * GetRecommendData. Hide stops the countdown.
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

public class Recommend3DPage : UIPage
{
	private Toggle toggleCollect;

	private Button btnReplay;

	private Button btnBack;

	private Image imgCollect;

	private Text txtTip;

	/// <summary>
	/// Steps left before auto-play; each Refresh resets it to 10.
	/// </summary>
	private int timer = 10;

	private List<RecommendItem> ItemList = new List<RecommendItem>();

	private string encryptToken = string.Empty;

	public Recommend3DPage() : base(UIType.Follow3D, UIMode.DoNothing)
	{
		this.uiPath = "UIPrefabs/Recommend3DPage";
	}

	public override void Awake(GameObject go)
	{
		this.imgCollect = go.transform.FindChild("Recommend3DPanel/buttonBar/btnCollect").GetComponent<Image>();
		this.txtTip = go.transform.FindChild("Recommend3DPanel/txtTip").GetComponent<Text>();
		// Slots are kept in name order, so index 0 is the one the countdown plays. Each item gets
		// true, where the 2D page passes false.
		for (int i = 0; i < 6; i++)
		{
			GameObject itemObject = this.transform.Find("Recommend3DPanel/ContentLayout/RecommendItem" + i).gameObject;
			if (itemObject == null)
			{
				continue;
			}
			RecommendItem recommendItem = new RecommendItem(itemObject, true);
			this.ItemList.Add(recommendItem);
		}
		this.btnReplay = go.transform.FindChild("Recommend3DPanel/buttonBar/btnReplay").GetComponent<Button>();
		this.btnReplay.onClick.AddListener(this.OnReplayClick);
		this.toggleCollect = go.transform.FindChild("Recommend3DPanel/buttonBar/btnCollect").GetComponent<Toggle>();
		// This is assigned before the listener is added, so the first sync does not call
		// OnCollect.
		this.toggleCollect.isOn = this.IsCollect();
		this.toggleCollect.onValueChanged.AddListener(this.OnCollect);
		this.btnBack = go.transform.FindChild("Recommend3DPanel/buttonBar/btnBack").GetComponent<Button>();
		this.btnBack.onClick.AddListener(this.OnBackClick);
		this.encryptToken = Utils.EncryptToken();
	}

	public override void Refresh()
	{
		InputManager.OnEscapeClick += this.OnBackClick;
		this.timer = 10;
		// With OnCollect attached, a changed value here calls it, which repeats the add or delete
		// for the stored state.
		this.toggleCollect.isOn = this.IsCollect();
		// The 3D page calls SwitchEventSystem(false) when it is shown, while the 2D page calls it
		// on back.
		MediaPlayerManager.SwitchEventSystem(false);
		BaseVRModule.SetupVRModule().EnableGyro(true);
		this.RequestRecommend3D();
		Singleton<UIRoot>.Instance.StartCoroutine(this.CountdownTimer3D());
	}

	public override void Hide()
	{
		// Refresh adds this handler each time, so every Refresh needs a matching Hide.
		InputManager.OnEscapeClick -= this.OnBackClick;
		// StopAllCoroutines ends the countdown along with any other coroutine on the UIRoot
		// instance.
		Singleton<UIRoot>.Instance.StopAllCoroutines();
		base.Hide();
	}

	private IEnumerator CountdownTimer3D()
	{
		while (this.timer > 0)
		{
			// Steps are used up only once slot 0 has loaded, so auto-play comes about ten loaded
			// seconds later; before that the finished tip shows.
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
		this.ItemList[0].OnClickToPlay(true);
		yield break;
	}

	private void RequestRecommend3D()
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
		// The count is the smaller of slots and results: extra results are ignored, and slots
		// without a result are left as they were.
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
			this.ItemList[i].InitItem(panoramaData.data[i], true);
		}
	}

	private void OnBackClick()
	{
		UIManager.ClosePage<Recommend3DPage>();
		// Any target other than 1, including 0, loads Start.
		if (AppConst.selectedVideoData.targetSceneID == 1)
		{
			SceneController.LoadScene("MainUI");
		}
		else
		{
			SceneController.LoadScene("Start");
		}
	}

	private void OnReplayClick()
	{
		UIManager.ClosePage<Recommend3DPage>();
		UIManager.ShowPage<Player3DPage>();
	}

	private void OnCollect(bool isOn)
	{
		if (isOn)
		{
			this.imgCollect.color = Color.clear;
			// A clear icon means collected and a white one means not collected; only the set id is
			// needed to delete.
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
		// This also recolors the icon, so each call keeps the icon and the stored state in step.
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
