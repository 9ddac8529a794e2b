/*
 * Dialog that lists video types as toggles and passes the chosen type's native name to
 * CommonTipManager.SelectCallBack. Refresh labels each toggle from the VideoType enum, using the
 * value's integer as the child index. OnSelectOkClick reads back the first toggle that is on and
 * closes the dialog before the callback runs.
 */
using System;
using Galrinex.VrPlayer.Internal;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class SelectTypePage : UIPage
{
	private Button selectOkBtn;

	private Button selectCancelBtn;

	private Transform toggleTran;

	private Action<string> callBack;

	public SelectTypePage() : base(UIType.Root3D, UIMode.NeedBack)
	{
		this.uiPath = "UIPrefabs/SelectTypePage";
	}

	public override void Awake(GameObject go)
	{
		this.toggleTran = go.transform.FindChild("PlayModeDailog/ToggleGrid").transform;
		this.selectOkBtn = go.transform.FindChild("PlayModeDailog/OkBtn").GetComponent<Button>();
		this.selectOkBtn.onClick.AddListener(this.OnSelectOkClick);
		this.selectCancelBtn = go.transform.FindChild("PlayModeDailog/CancelBtn").GetComponent<Button>();
		this.selectCancelBtn.onClick.AddListener(this.OnCancelClick);
	}

	public override void Refresh()
	{
		foreach (VideoType videoType in Enum.GetValues(typeof(VideoType)))
		{
			// Toggle k stands for the VideoType whose value is k. The loop breaks on reaching
			// value 9, so only children 0–8 are labelled.
			int index = Convert.ToInt32(videoType);
			if (index == 9)
			{
				break;
			}
			GameObject toggleObject = this.toggleTran.GetChild(index).gameObject;
			// The type named 原片2D has its toggle hidden, so it is not offered.
			if (Utils.ParseVideoTypeName(videoType) == "原片2D")
			{
				toggleObject.SetActive(false);
			}
			// Passing true includes inactive children, so the hidden toggle is still labelled.
			Text[] labels = toggleObject.GetComponentsInChildren<Text>(true);
			labels[0].text = Utils.ParseVideoTypeName(videoType);
		}
	}

	public override void Hide()
	{
		base.Hide();
	}

	private void OnCancelClick()
	{
		UIManager.ClosePage<SelectTypePage>();
	}

	private void OnSelectOkClick()
	{
		string nativeType = string.Empty;
		// The first toggle that is on wins. If none is on, nativeType stays empty and that empty
		// string goes to the callback.
		for (int i = 0; i < this.toggleTran.childCount; i++)
		{
			GameObject toggleObject = this.toggleTran.GetChild(i).gameObject;
			Toggle toggle = toggleObject.GetComponent<Toggle>();
			if (toggle.isOn)
			{
				Text okText = toggleObject.transform.FindChild("OkText").GetComponent<Text>();
				nativeType = Utils.ParseNativeVideoType(okText.text);
				break;
			}
		}
		UIManager.ClosePage<SelectTypePage>();
		CommonTipManager.SelectCallBack(nativeType);
	}
}
