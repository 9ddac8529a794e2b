using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One video layout: an object named after the layout holding the screen (or sphere) that the
/// video frame is drawn on. The manager shows one layout at a time and pushes each frame to it.
/// </summary>
public abstract class BaseMediaPlayer
{
    private GameObject layoutObj;
    private RawImage screen;

    protected BaseMediaPlayer()
    {
        layoutObj = new GameObject(GetType().Name);
        screen = layoutObj.AddComponent<RawImage>();
        layoutObj.SetActive(false);
    }

    public bool IsShow
    {
        get { return layoutObj.activeSelf; }
    }

    public void Show()
    {
        layoutObj.SetActive(true);
    }

    public void Hide()
    {
        layoutObj.SetActive(false);
    }

    /// <summary>
    /// Draws the frame; a frame stored upside down is turned over by flipping the screen.
    /// </summary>
    public void UpdateTexture(Texture texture, bool isVerticalFlip)
    {
        screen.texture = texture;
        layoutObj.transform.localScale = new Vector3(1, isVerticalFlip ? -1 : 1, 1);
    }
}

// The layouts, one per VideoType; each object is named after its layout.
public class PanoramaPlayer : BaseMediaPlayer { }
public class LeftRight360Player : BaseMediaPlayer { }
public class TopBottom360Player : BaseMediaPlayer { }
public class LeftRight180Player : BaseMediaPlayer { }
public class TopBottom180Player : BaseMediaPlayer { }
public class LeftRight3DPlayer : BaseMediaPlayer { }
public class TopBottom3DPlayer : BaseMediaPlayer { }
public class Common2DPlayer : BaseMediaPlayer { }
public class Cinema2DPlayer : BaseMediaPlayer { }
