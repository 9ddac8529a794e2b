/*
 * Drives one reusable recommendation tile. The constructor finds the child widgets and keeps the
 * prefab's texture as the default. InitItem binds a Resource, shows its title and downloads its
 * cover, and Clear puts back the empty look. Older InfoModel records are copied into a Resource
 * and take the same path. Clicking the tile opens the details page with the record's data, and the
 * play button starts playback through DetailsPlay; both first reset shared AppConst ids.
 */
using UnityEngine;
using System;
using Galrinex.VrPlayer.Model;
using UnityEngine.UI;
using Galrinex.VrPlayer.Internal;

public class HotItem
{
    public Texture DefaultImage;
    public Texture2D CacheImage;
    public GameObject ItemObj { get; private set; }

    private RawImage image;
    private Button btnEntry;
    private Transform tra;
    private Text txtName;
    private Button btnPlay;
    private GameObject imgCover;
    private GameObject logo;
    /// <summary>
    /// The current record, or null after Clear; the cover callback compares it by reference, so
    /// refilling with an equal but new Resource still drops the older cover.
    /// </summary>
    public Resource ItemData;
	
   

    public HotItem(GameObject obj)
    {
        ItemObj = obj;
        tra = obj.transform;
        image = obj.transform.FindChild("Img").GetComponent<RawImage>();
        btnEntry = obj.transform.FindChild("Image/BtnEntry").GetComponent<Button>();
        txtName = obj.transform.FindChild("Image/TxtName").GetComponent<Text>();
        imgCover = obj.transform.FindChild("Image").gameObject;
        logo = obj.transform.FindChild("Img/Logo").gameObject;
        GameObject go = obj.transform.FindChild("Image/BtnPlay").gameObject;
        if (go != null) btnPlay = go.GetComponent<Button>();
        // Captured before any download, so Clear can put it back.
        DefaultImage = image.texture;
    }

    public void InitItem(Resource data)
    {
        ItemData = data;  //record data
        // Listeners are removed first so a reused tile does not also fire the handlers bound for
        // earlier fills; both handlers read ItemData only when clicked.
        btnEntry.onClick.RemoveAllListeners();
        btnPlay.onClick.RemoveAllListeners();
        btnEntry.onClick.AddListener(OnClickItem);
        btnPlay.onClick.AddListener(Play);
        // The overlay holding the title and both buttons starts hidden on each fill.
        imgCover.SetActive(false);
        // A texture this item downloaded earlier is destroyed before the new one goes in, so
        // reusing the item does not pile up textures. The default texture is never destroyed.
        // A cover arriving after Clear, or after the item was filled with other data, is dropped.
        Singleton<NetworkManager>.Instance.Request(data.image, (Texture2D tex) =>
        {
            if (ItemData != data) { UnityEngine.Object.DestroyImmediate(tex, true); return; }
            if (image.texture != DefaultImage) UnityEngine.Object.DestroyImmediate(image.texture, true);//清理对象资源
            image.texture = tex;
            logo.SetActive(false);
        });
        SetVideoName();
    }


    /// <summary>
    /// A record of the older lists, shown as the recommendation it carries.
    /// </summary>
    public void InitItem(InfoModel data)
    {
        // Fields are copied into a fresh Resource, so each call is a new record as far as the
        // cover check goes, and a new download starts.
        InitItem(new Resource { id = data.id, media_id = data.media_id, type = data.type, image = data.image, title = data.title, desc = data.desc, rec_url = data.rec_url, media = data.media });
    }

    public void Clear()
    {
        btnEntry.onClick.RemoveAllListeners();
        ItemData = null;
        logo.SetActive(true);
        if (image.texture != DefaultImage) UnityEngine.Object.DestroyImmediate(image.texture, true);//清理对象资源
        image.texture = DefaultImage;
        txtName.text = null;
    }

    protected void OnClickItem()
    {
		// Clear removes this listener, so ItemData is set whenever it runs; media must be non-null
		// for the description and tags. The image handed on is CacheImage, not the downloaded
		// cover shown in the tile.
		HomeToDetailsData data=new HomeToDetailsData ();
		AppConst.panoChildID=null;
		data.videoId=ItemData.media_id;
		data.title=ItemData.title;
		data.videoImg=CacheImage;
		data.vSetId=ItemData.id;
        data.imgURL = ItemData.image;
        data.info=ItemData.media.desc;
        data.tags=ItemData.media.tags;
       data.isRecommand=true;
			UIManager.ShowPage<DetailsPage>(data);
			
			// After the page opens, z is set to 0 with x and y kept, and the overlay is hidden
			// again.
			tra.localPosition = new Vector3(tra.localPosition.x, tra.localPosition.y, 0);
			imgCover.SetActive(false);
			
    }


    private void SetVideoName()
    {
        // A tile without a title text just skips the name.
        if (null == txtName) return;
        txtName.text = ItemData.title;
    }


    protected void Play()
    {

        // panoID, panoChildID, threeID and the first-entry flag are cleared before the record and
        // CacheImage go to a new DetailsPlay.
        AppConst.panoID = null;
        AppConst.panoChildID = null;
        AppConst.threeID = null;
        PanoramaPage.isFirst=false;
        DetailsPlay detailsPlay=new DetailsPlay();
        detailsPlay.Play(ItemData, CacheImage);
    }
}
