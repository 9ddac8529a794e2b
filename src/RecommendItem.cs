using System;
using Galrinex.VrPlayer.Model;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A related video on Recommend2DPage and Recommend3DPage: its cover, and on the 2D page also its
/// title, description and video type. Playing it goes through DetailsPlay; from the 3D page the
/// player opens in the headset view.
/// </summary>
public class RecommendItem : CoverItem
{
    private Text txtSubTitle;
    private Dropdown dropdownVideoType;

    public DetailModel ItemData { get; private set; }

    /// <summary>
    /// Only the 2D tile has texts and the type; the 3D tile is clicked on the Image under its cover.
    /// </summary>
    public RecommendItem(GameObject obj, bool is3D)
        : base(obj, "imgVideoCover", null, is3D ? null : "txtTitle", is3D ? "imgVideoCover/Image" : "imgVideoCover")
    {
        if (!is3D)
        {
            txtSubTitle = obj.transform.FindChild("txtSubTitle").GetComponent<Text>();
            dropdownVideoType = obj.transform.FindChild("dropdownVideoType").GetComponent<Dropdown>();
        }
    }

    /// <summary>
    /// True once the cover has loaded; the pages start their countdown only then.
    /// </summary>
    public bool loadFinished
    {
        get { return CacheImage != null; }
    }

    /// <summary>
    /// is3D is the VR mode a click plays the video in.
    /// </summary>
    public void InitItem(DetailModel data, bool is3D)
    {
        ItemData = data;
        Show(data.name, data.post_url[0], () => OnClickToPlay(is3D));
        if (txtSubTitle != null)
        {
            txtSubTitle.text = data.desc;
            dropdownVideoType.value = GetIndexByType(data.type);
        }
    }

    public void OnClickToPlay(bool is3D)
    {
        MediaPlayerManager.playInVR = is3D;
        new DetailsPlay().Play(ItemData, CacheImage);
    }

    /// <summary>
    /// The dropdown lists the types in RecommendVideoType order; a type it does not list shows the
    /// first one.
    /// </summary>
    private int GetIndexByType(string videoType)
    {
        if (Enum.IsDefined(typeof(RecommendVideoType), "_" + videoType))
        {
            return (int)Enum.Parse(typeof(RecommendVideoType), "_" + videoType);
        }
        return 0;
    }
}
