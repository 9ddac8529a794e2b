/*
 * Video loading page built from the UIPrefabs/PlayerLoadingPage prefab as a Trace3D page.
 */
using Galrinex.VrPlayer.Internal;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 视频加载界面
/// </summary>
public class PlayerLoadingPage : UIPage
{
    private GameObject loadingPanel;
    private GameObject go;
    public PlayerLoadingPage() : base(UIType.Trace3D, UIMode.DoNothing, UICollider.None)
    {
        uiPath = "UIPrefabs/PlayerLoadingPage";
    }

    /// <summary>
    /// 初始化
    /// </summary>
    public override void Awake(GameObject go)
    {
        // Shows this page's own loading panel and hides the SDK one; Find returns null for a
        // missing child, and that throws here.
        go.transform.Find("SDKLoadingPanel").gameObject.SetActive(false);
        go.transform.Find("OneselfLoadingPanel").gameObject.SetActive(true);
        this.go = go;
        
    }

    /// <summary>
    /// 刷新界面
    /// </summary>
    public override void Refresh()
    {
        // Resets local rotation on each refresh so the page lines up with its parent.
        go.transform.localRotation = Quaternion.identity;
      
    }
    /// <summary>
    /// 隐藏当前界面
    /// </summary>
    public override void Hide()
    {
        base.Hide();
        
    }

}
