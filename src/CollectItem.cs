using Galrinex.VrPlayer.Model;
using UnityEngine;

/// <summary>
/// A watched or favourite video on HistoryPage and Collectpage, as the phone recorded it, on the
/// same tile as ChannelListItem: cover, name and an entry button that plays it again.
/// </summary>
public class CollectItem : CoverItem
{
    public CollectItem(GameObject obj)
        : base(obj, "ImgChannel", "ImgChannel/Logo", "TxtName", "BtnEntry")
    {
    }

    public void InitItem(LocalRecordModel data)
    {
        Show(data.videoName, data.imagePath, () => PlayRecord(data, CacheImage));
    }
}
