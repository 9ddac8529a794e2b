using System.Collections.Generic;
using Galrinex.VrPlayer.Model;
using UnityEngine;

/// <summary>
/// An item of the older lists (LatestItem, ThreeDItem, Recommend2DItem, Recommend3DItem): filled
/// from one InfoModel record, with the prefab's own texture kept as the default and the downloaded
/// cover cached for the details page.
/// </summary>
public abstract class BaseItem
{
    protected Texture DefaultImage;
    protected Texture2D CacheImage;

    protected BaseItem(GameObject obj)
    {
    }

    public abstract void InitItem(InfoModel data);

    protected abstract void OnClickItem();

    /// <summary>
    /// Receives the cover downloaded with WWW; items that download theirs another way keep this.
    /// </summary>
    protected virtual void OnRequestDone(WWW www)
    {
    }

    /// <summary>
    /// The details page takes tags as Tag records; the older models keep only their titles.
    /// </summary>
    protected static Tag[] ToTags(List<string> titles)
    {
        return titles == null ? null : titles.ConvertAll(title => new Tag { title = title }).ToArray();
    }
}
