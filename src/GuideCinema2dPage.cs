/*
 * One-step 2D guide for the cinema: clicking Page1 stores the GuideCinema2dPageUseFlag key in
 * PlayerPrefs and then closes this page through UIManager.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Galrinex.VrPlayer.Internal;

public class GuideCinema2dPage : UIPage
{
    private GameObject Page1;

    private Button btnPage1;
    private float distance;
    public GuideCinema2dPage()
        : base(UIType.Root2D, UIMode.DoNothing)
    {
        uiPath = "UIPrefabs/GuideCinema2dPage";
    }

    public override void Awake(GameObject go)
    {
        Page1 = go.transform.FindChild("Page1").gameObject;

        btnPage1 = Page1.GetComponent<Button>();
        btnPage1.onClick.AddListener(OnStep1Done);

        base.Awake(go);
    }
    private void OnStep1Done()
    {
        PlayerPrefs.SetInt("GuideCinema2dPageUseFlag", 1);
        UIManager.ClosePage<GuideCinema2dPage>();
    }
}
