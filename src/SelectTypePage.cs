using System;
using Galrinex.VrPlayer.Internal;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Dialog for choosing a playback type; the chosen type goes to CommonTipManager.SelectCallBack.
/// </summary>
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
		this.selectOkBtn.onClick.AddListener(new UnityAction(this.OnSelectOkClick));
		this.selectCancelBtn = go.transform.FindChild("PlayModeDailog/CancelBtn").GetComponent<Button>();
		this.selectCancelBtn.onClick.AddListener(new UnityAction(this.OnCancelClick));
	}

	public override void Refresh()
	{
		// Each enum value's integer is used as the child index of its toggle in ToggleGrid.
		foreach (object obj in Enum.GetValues(typeof(VideoType)))
		{
			VideoType videoType = (VideoType)obj;
			int num = Convert.ToInt32(videoType);
			// Values from 9 on have no toggle, so labelling stops there.
			if (num == 9)
			{
				break;
			}
			GameObject gameObject = this.toggleTran.GetChild(num).gameObject;
			if (Utils.ParseVideoTypeName(videoType) == "原片2D")
			{
				gameObject.SetActive(false);
			}
			Text[] componentsInChildren = gameObject.GetComponentsInChildren<Text>(true);
			componentsInChildren[0].text = Utils.ParseVideoTypeName(videoType);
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
		// Stays empty when no toggle is on, and that empty string is still passed to the callback.
		string text = string.Empty;
		for (int i = 0; i < this.toggleTran.childCount; i++)
		{
			GameObject gameObject = this.toggleTran.GetChild(i).gameObject;
			Toggle component = gameObject.GetComponent<Toggle>();
			if (component.isOn)
			{
				// Reads the toggle's "OkText" label and maps it back to a native type name.
				Text component2 = gameObject.transform.FindChild("OkText").GetComponent<Text>();
				text = Utils.ParseNativeVideoType(component2.text);
				break;
			}
		}
		UIManager.ClosePage<SelectTypePage>();
		CommonTipManager.SelectCallBack(text);
	}
}
