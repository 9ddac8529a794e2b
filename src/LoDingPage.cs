/*
 * Loading page built from the UIPrefabs/LoaDingPage prefab as a Root3D page.
 */
using UnityEngine;
using Galrinex.VrPlayer.Internal;
using UnityEngine.UI;

public class LoDingPage : UIPage
{
    public Image imgLoading;
    public Text txtTips;
    public string[] tips;

    float timer;
    int index;

    public LoDingPage() : base(UIType.Root3D, UIMode.DoNothing, UICollider.None)
    {
        uiPath = "UIPrefabs/LoaDingPage";
    }

    public override void Awake(GameObject go)
    {

    }

    public override void Refresh()
    {
        // Sets a fixed sibling index on every refresh, which fixes its draw order among its UI
        // siblings.
        transform.SetSiblingIndex(15);
    }

    public override void Hide()
    {
        base.Hide();
    }

    void OnClickBack()
    {
    }
}
