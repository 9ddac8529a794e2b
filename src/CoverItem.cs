using Galrinex.VrPlayer.Model;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// What the video tiles share (ChannelListItem, CollectItem, CacheItem, RecommendItem and the
/// cover of DetailsPage): a cover downloaded over the prefab's own texture, a logo shown until the
/// cover arrives, a name, and one button that plays the video.
/// </summary>
public class CoverItem
{
    public GameObject ItemObj { get; private set; }
    public Texture DefaultImage;
    public Texture2D CacheImage;

    private RawImage image;
    private GameObject logo;
    private Text txtName;
    private Button btnEntry;
    private string coverUrl;

    /// <summary>
    /// Paths of the children under obj; logoPath and namePath are null for tiles that have none.
    /// </summary>
    public CoverItem(GameObject obj, string imagePath, string logoPath, string namePath, string buttonPath)
    {
        ItemObj = obj;
        image = obj.transform.FindChild(imagePath).GetComponent<RawImage>();
        DefaultImage = image.texture;
        if (logoPath != null)
        {
            logo = obj.transform.FindChild(logoPath).gameObject;
        }
        if (namePath != null)
        {
            txtName = obj.transform.FindChild(namePath).GetComponent<Text>();
        }
        btnEntry = obj.transform.FindChild(buttonPath).GetComponent<Button>();
    }

    /// <summary>
    /// Shows the name, the cover at url and the button, which runs onClick only, so a reused tile
    /// never fires for the video it showed before; Clear hides the button of the emptied tile.
    /// Without a cover the prefab's texture stays.
    /// </summary>
    public void Show(string name, string url, UnityAction onClick)
    {
        if (txtName != null)
        {
            txtName.text = name;
        }
        btnEntry.onClick.RemoveAllListeners();
        btnEntry.onClick.AddListener(onClick);
        btnEntry.gameObject.SetActive(true);
        // A cover that is not a web address is a file the phone stored (a download's image).
        coverUrl = string.IsNullOrEmpty(url) || url.StartsWith("http") ? url : "file://" + url;
        if (string.IsNullOrEmpty(coverUrl))
        {
            return;
        }
        string requested = coverUrl;
        Singleton<NetworkManager>.Instance.Request(requested, (Texture2D tex) =>
        {
            // A cover arriving after Clear, or after the tile moved on to another video, is dropped.
            if (coverUrl != requested)
            {
                UnityEngine.Object.DestroyImmediate(tex, true);
                return;
            }
            // Only textures this tile downloaded are destroyed, never the prefab's own.
            if (CacheImage != null) UnityEngine.Object.DestroyImmediate(CacheImage, true);
            CacheImage = tex;
            image.texture = tex;
            if (logo != null) logo.SetActive(false);
        });
    }

    public virtual void Clear()
    {
        coverUrl = null;
        btnEntry.onClick.RemoveAllListeners();
        btnEntry.gameObject.SetActive(false);
        if (txtName != null) txtName.text = null;
        if (logo != null) logo.SetActive(true);
        if (CacheImage != null)
        {
            UnityEngine.Object.DestroyImmediate(CacheImage, true);
            CacheImage = null;
            image.texture = DefaultImage;
        }
    }

    /// <summary>
    /// Plays a video the phone recorded (watched, favourite, downloaded) or a recommendation's
    /// details. Like HotItem and NativeItem, a play from outside the channel views forgets the
    /// remembered channels, so those tabs open on their recommendations afterwards.
    /// </summary>
    public static void PlayRecord(LocalRecordModel record, Texture2D cover)
    {
        AppConst.panoID = null;
        AppConst.panoChildID = null;
        AppConst.threeID = null;
        PanoramaPage.isFirst = false;
        new DetailsPlay().Play(record, cover);
    }
}
