using System;
using UnityEngine;

/// <summary>
/// The video being played: the play record from the server plus where it came from.
/// </summary>
[Serializable]
public class VideoData
{
    public string id;
    public string name;
    public string sd_url;
    public string hd_url;
    public string uhd_url;
    /// <summary>
    /// Layout name such as "vr" or "2d_common"; GetVideoType maps it.
    /// </summary>
    public string type;
    public string scripts;
    public bool is_interaction;
    public Advertisement ad;

    public string videoSetID;
    public string imgURL;
    public string info;
    public bool isLocal;
    public Definition definition;
    /// <summary>
    /// 1 returns to MainUI after playing, 0 to Start.
    /// </summary>
    public int targetSceneID;

    /// <summary>
    /// The URL of the chosen definition.
    /// </summary>
    public string selectedUrl
    {
        get
        {
            switch (definition)
            {
                case Definition.UHD:
                    return uhd_url;
                case Definition.HD:
                    return hd_url;
                default:
                    return sd_url;
            }
        }
    }

    /// <summary>
    /// Unknown or empty names count as a panorama, as the download list does.
    /// </summary>
    public VideoType GetVideoType()
    {
        int index = Array.IndexOf(Utils.VideoTypeNames, type);
        return index < 0 ? VideoType.Panorama : (VideoType)index;
    }
}

/// <summary>
/// Pre-roll ad of a play record: played first when its type is the video's type.
/// </summary>
[Serializable]
public class Advertisement
{
    public string type;
    public string resource;
}

/// <summary>
/// What a list item hands to the details page and to the statistics.
/// </summary>
public class HomeToDetailsData
{
    public string videoId;
    public string vSetId;
    public string title;
    public string imgURL;
    public string info;
    public string director;
    public string actors;
    public Texture2D videoImg;
    public Galrinex.VrPlayer.Model.Tag[] tags;
    public bool isRecommand;
}
