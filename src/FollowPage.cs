/*
 * Shows a recenter button in 3D and runs a first-use guide in the MainUI scene. Refresh moves the
 * button by scene and shows Guide while the FirstUseFlag key is absent; recentering in that state
 * swaps Guide for Guide1, Guide1's play button opens Guide2, and Guide2's button stores the flag
 * and shows the home menu, so the guide does not appear again.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using Galrinex.VrPlayer.Internal;
using Galrinex.VrPlayer;

public class FollowPage : UIPage
{
    private Button btnRecenter;
    private GameObject Guide;
    private GameObject Guide1;
    private GameObject Guide2;
    private Button btnGuide1;
    private Button btnGuide2;

    public FollowPage()
        : base(UIType.Follow3D,UIMode.DoNothing)
    {
        uiPath = "UIPrefabs/FollowPage";
    }

    /// <summary>
    /// Expects the prefab children BtnRecenter, Guide, Guide1 and Guide2, the last two each holding
    /// a BtnPlay button.
    /// </summary>
    public override void Awake(GameObject go)
    {
        btnRecenter = go.transform.Find("BtnRecenter").GetComponent<Button>();
        btnRecenter.onClick.AddListener(OnClickBtnRecenter);

        Guide = go.transform.Find("Guide").gameObject;

        Guide1 = go.transform.Find("Guide1").gameObject;
        btnGuide1 = Guide1.transform.FindChild("BtnPlay").GetComponent<Button>();
        btnGuide1.onClick.AddListener(GuidePlay);

        Guide2 = go.transform.Find("Guide2").gameObject;
        btnGuide2 = Guide2.transform.FindChild("BtnPlay").GetComponent<Button>();
        btnGuide2.onClick.AddListener(GuideTwo);
    }
    public override void Refresh()
    {
        UIRoot.MaxYaw = 5;

        string sceneName = SceneManager.GetActiveScene().name;
        if (sceneName.Equals("MainUI"))
        {
            // MainUI and the two cinema scenes place the button at different heights; any other
            // scene leaves the position and Guide unchanged.
            btnRecenter.transform.localPosition = new Vector3(0, 400, 1.5f);
            Guide.SetActive(!PlayerPrefs.HasKey("FirstUseFlag"));
            // Escape returns to the Start scene while the first-use flag is unset; GuideTwo removes
            // the handler when the guide hands over to the home menu, and Hide when the page goes.
            // It is removed before it is added, so a page refreshed again holds it once.
            if (!PlayerPrefs.HasKey("FirstUseFlag"))
            {
                InputManager.OnEscapeClick -= OnClickBack;
                InputManager.OnEscapeClick += OnClickBack;
            }
        }
        else if (sceneName.Equals("Cinema") || sceneName.Equals("LiveCinema"))
        {
            btnRecenter.transform.localPosition = new Vector3(0, 618, 1.5f);
            Guide.SetActive(false);
        }
    }
    void GuidePlay()
    {
        Guide1.SetActive(false);
        Guide2.SetActive(true);
    }
    void GuideTwo()
    {
        Guide2.SetActive(false);
        // Storing the flag before showing the home menu keeps Refresh and the recenter button from
        // reopening the guide.
        PlayerPrefs.SetInt("FirstUseFlag", 1);
        InputManager.OnEscapeClick -= OnClickBack;
        UIManager.ShowPage<HomeMenuPage>();
    }
    public override void Hide()
    {
        InputManager.OnEscapeClick -= OnClickBack;
        base.Hide();
    }

    private void OnClickBtnRecenter()
    {
        string sceneName = SceneManager.GetActiveScene().name;
        if (!PlayerPrefs.HasKey("FirstUseFlag") && sceneName.Equals("MainUI"))
        {
            Guide.SetActive(false);
            Guide1.SetActive(true);
        }
        // Recentering happens on every click; the guide step only advances on first use in MainUI.
        GvrViewer.Instance.Recenter();
        LogUtil.Log("Head Recenter!");
    }
    private void OnClickBack()
    {
        SceneController.LoadScene("Start");
    }
}
