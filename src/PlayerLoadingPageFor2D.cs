/*
 * Loading page for the 2D player; it keeps its root object and resets that object's local rotation
 * to identity on each Refresh.
 */
using UnityEngine;
using Galrinex.VrPlayer.Internal;

public class PlayerLoadingPageFor2D : UIPage
{
    private GameObject go;

    public PlayerLoadingPageFor2D() : base(UIType.Fixed3D, UIMode.DoNothing, UICollider.None)
    {
        uiPath = "UIPrefabs/PlayerLoadingPageFor2D";
    }

    public override void Awake(GameObject go)
    {
        this.go = go;
    }

    public override void Refresh()
    {
        go.transform.localRotation = Quaternion.identity;
    }

    public override void Hide()
    {
       
        base.Hide();
    }
}
