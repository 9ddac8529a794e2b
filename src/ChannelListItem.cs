using Galrinex.VrPlayer.Model;
using UnityEngine;

/// <summary>
/// A video set in the grids of PanoramaPage, ThreeDPage, SpecialPage and SubjectListPage, and the
/// set shown under a publisher on BrandPage: poster, name and an entry button that plays the set.
/// </summary>
public class ChannelListItem : CoverItem
{
    public DetailModel ItemData { get; private set; }

    public ChannelListItem(GameObject obj)
        : base(obj, "ImgChannel", "ImgChannel/Logo", "TxtName", "BtnEntry")
    {
    }

    public void InitItem(DetailModel data)
    {
        ItemData = data;
        // The second poster is taken when there are two, as SpecialItem does for the same tile; an
        // empty post_url throws.
        string[] urls = data.post_url;
        Show(data.name, urls.Length < 2 ? urls[0] : urls[1], Play);
    }

    /// <summary>
    /// A record of the older lists, shown as the video set it is.
    /// </summary>
    public void InitItem(InfoModel data)
    {
        InitItem(new DetailModel { id = data.id, name = data.name, post_url = data.post_url, desc = data.desc, description = data.description, actors = data.actors, type = data.type, vertical_post = data.vertical_post, tags = data.tags, videos = data.videos });
    }

    /// <summary>
    /// The remembered channel and page stay, so the channel view reopens where it was after the
    /// video; isFirst is cleared so that reopening it keeps the remembered sub-channel too.
    /// </summary>
    private void Play()
    {
        PanoramaPage.isFirst = false;
        new DetailsPlay().Play(ItemData, CacheImage);
    }
}
