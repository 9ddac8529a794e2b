using UnityEngine;
using UnityEngine.UI;
using Galrinex.VrPlayer.Internal;

/// <summary>
/// The cinema's headset view, shown with FollowPage: the controls of Player3DPage plus locking the
/// view, during which GazePage presses BtnUnlockView by gaze. Its single-eye button goes back to
/// PlayerCinema2dPage; a video that ends is only recorded as watched, as in the phone view.
/// </summary>
public class PlayerCinemaPage : Player3DPage
{
    private GameObject btnLockView;
    private GameObject btnUnlockView;

    public PlayerCinemaPage()
    {
        uiPath = "UIPrefabs/PlayerCinemaPage";
    }

    public override void Awake(GameObject go)
    {
        base.Awake(go);
        btnLockView = go.transform.Find("BottomBar/BtnLockView").gameObject;
        btnLockView.GetComponent<Button>().onClick.AddListener(() => LockView(true));
        btnUnlockView = go.transform.Find("BtnUnlockView").gameObject;
        btnUnlockView.GetComponent<Button>().onClick.AddListener(() => LockView(false));
        btnUnlockView.SetActive(false);
    }

    public override void Hide()
    {
        LockView(false);
        base.Hide();
    }

    public override void ShowRecommendContent()
    {
    }

    protected override void ClosePage()
    {
        UIManager.ClosePage<PlayerCinemaPage>();
    }

    protected override void ShowPhonePage()
    {
        UIManager.ClosePage<FollowPage>();
        UIManager.ShowPage<PlayerCinema2dPage>();
    }

    /// <summary>
    /// A locked view keeps the UI where the head looked; only BtnUnlockView is offered then, and the
    /// gaze can press it.
    /// </summary>
    void LockView(bool isLocked)
    {
        btnLockView.SetActive(!isLocked);
        btnUnlockView.SetActive(isLocked);
        BaseVRModule.SetupVRModule().LockView(isLocked);
        if (isLocked)
        {
            UIManager.ShowPage<GazePage>();
        }
        else
        {
            UIManager.ClosePage<GazePage>();
        }
    }
}
