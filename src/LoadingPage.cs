using UnityEngine;
using Galrinex.VrPlayer.Internal;

/**
 * LoadingPage
 * 
 * Description: LoadingPage, shown on top of the other pages
 * 
 * */

public class LoadingPage : UIPage
{
    public LoadingPage() : base(UIType.Trace3D, UIMode.DoNothing)
    {
        uiPath = "UIPrefabs/LoadingPage";
    }

    public override void Awake(GameObject go)
    {
    }

    public override void Refresh()
    {
        // Moved to the last sibling on each Refresh so it draws above the pages shown after it.
        transform.SetAsLastSibling();
    }

    public override void Hide()
    {
        base.Hide();
    }
}
