/*
 * Two-step 2D guide for the live cinema: Awake centers Page1, the first click slides Page1 out to
 * the left and Page2 into the center, and the second click stores GuideLiveCinema2dUseFlag and
 * closes the page.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Galrinex.VrPlayer.Internal;

public class GuideLiveCinema2dPage : UIPage
{
    private GameObject Page1;
    private GameObject Page2;

    private Button btnPage1;
    private Button btnPage2;
    private float distance;
    public GuideLiveCinema2dPage()
        : base(UIType.Root2D, UIMode.DoNothing)
    {
        uiPath = "UIPrefabs/GuideLiveCinema2dPage";
    }

    public override void Awake(GameObject go)
    {
        Page1 = go.transform.FindChild("Page1").gameObject;
        Page2 = go.transform.FindChild("Page2").gameObject;

        btnPage1 = Page1.GetComponent<Button>();
        btnPage1.onClick.AddListener(OnStep1Done);
        btnPage2 = Page2.GetComponent<Button>();
        btnPage2.onClick.AddListener(OnStep2Done);

        // Page1's width is the slide distance: a width of 800 moves it to x = -800 while Page2
        // tweens to x = 0, both over one second with DOTween.
        distance = Page1.GetComponent<RectTransform>().sizeDelta.x;
        Vector3 pos = Page1.transform.localPosition;
        pos.x = 0;
        Page1.transform.localPosition = pos;

        base.Awake(go);
    }

    private void OnStep1Done()
    {
        Page1.transform.DOLocalMoveX(-distance, 1f);
        Page2.transform.DOLocalMoveX(0, 1f);
    }

    private void OnStep2Done()
    {
        PlayerPrefs.SetInt("GuideLiveCinema2dUseFlag", 1);
        UIManager.ClosePage<GuideLiveCinema2dPage>();
    }
}
