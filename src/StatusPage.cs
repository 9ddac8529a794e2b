/*
 * Shows a reconnecting message whose trailing dots cycle through four steps, driven by a repeating
 * Timer that calls CheckStatus. The first Refresh creates the timer, later ones resume it, and
 * Hide pauses it.
 */
using Galrinex.VrPlayer.Internal;
using UnityEngine;
using UnityEngine.UI;

public class StatusPage : UIPage
{
	private Text txtStatus;

	private Timer timer;

	private float counter;

	private string[] status = new string[]
	{
		"正在重新连接，请稍后",
		"正在重新连接，请稍后.",
		"正在重新连接，请稍后..",
		"正在重新连接，请稍后..."
	};

	public StatusPage() : base(UIType.Follow3D, UIMode.DoNothing)
	{
		this.uiPath = "UIPrefabs/StatusPage";
	}

	public override void Awake(GameObject go)
	{
		this.txtStatus = go.transform.Find("TxtStatus").GetComponent<Text>();
	}

	public override void Refresh()
	{
		if (this.timer == null)
		{
			this.timer = Timer.Register(0.5f, null, this.CheckStatus, true, false, null);
		}
		else
		{
			this.timer.Resume();
		}
	}

	public override void Hide()
	{
		this.timer.Pause();
		base.Hide();
	}

	private void CheckStatus(float time)
	{
		// The counter grows by a fifth of each time value, and floor(counter) % 4 picks the
		// string; a counter of 5.3 gives index 1.
		this.counter += time * 0.2f;
		int statusIndex = Mathf.FloorToInt(this.counter) % this.status.Length;
		this.txtStatus.text = this.status[statusIndex];
	}
}
