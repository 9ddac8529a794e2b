/*
 * Drives one reusable cell of the album list view, bound to a brand record and its first media.
 * InitItem fills the texts, rewires both buttons and starts two image downloads, one for the brand
 * logo and one for the first media's poster. Clear undoes this so the same GameObject can show
 * another brand. The downloadImg flag and the current ItemData are shared with the download
 * callbacks, so late results for a cell that was cleared or refilled are destroyed instead of
 * shown. OnClickItem opens the brand's page, while Play starts the first media directly.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Galrinex.VrPlayer;
using Galrinex.VrPlayer.Model;
using Galrinex.VrPlayer.Internal;
/// <summary>
/// 专题视图中的一个item 
/// </summary>
public class SpecialItem{
  
    private RawImage image;
    public Texture DefaultImage;//默认图片Texture
    private Texture DefaultSpeImage;//海报的默认图片Texture
    public Texture2D CacheImage;//缓存时用的未经过手动截取的图片
    private string title;
    private Button btnEntry;
    private GameObject logo;
    public SpecialItem(GameObject obj)
    {
        ItemObj = obj;
        this.tra = obj.transform;
        this.speNameTxt = obj.transform.FindChild("TxtSpeName").GetComponent<Text>();
        this.txtSort = obj.transform.FindChild("TxtSpeNum").GetComponent<Text>();
        image = obj.transform.FindChild("Img").GetComponent<RawImage>();
        btnEntry = obj.transform.FindChild("BtnEntry").GetComponent<Button>();
        // The texture set in the scene is kept as the placeholder, so Clear can tell downloaded
        // textures, which it destroys, from the placeholder, which it keeps.
        DefaultImage = image.texture;

        imageSpe = obj.transform.FindChild("SpecialListItem/ImgChannel").GetComponent<RawImage>();
        // The poster keeps its own placeholder in the same way.
        DefaultSpeImage = imageSpe.texture;
        logo = obj.transform.FindChild("SpecialListItem/ImgChannel/Logo").gameObject;
        UnityEngine.Transform nameTransform= obj.transform.FindChild("SpecialListItem/TxtName");
        // The name label is optional; txtName stays null when the child is absent, and both later
        // uses check for that.
        if (null != nameTransform)
        {
            txtName = nameTransform.GetComponent<Text>();
        }
        btnEntrySpe = obj.transform.FindChild("SpecialListItem/BtnEntry").GetComponent<Button>();
    }
    private Text speNameTxt;//专辑名称
    private RawImage imageSpe;
    private Text txtName;
    private Button btnEntrySpe;
   
    private Text txtSort; //排序编号
    private Transform tra;
    /// <summary>
    /// Component of item 
    /// </summary>
    public GameObject ItemObj
    {
        get;
        private set;
    }
    public BrandModel ItemData
    {
        get;
        private set;
    }
    /// <summary>
    /// 播放视频
    /// </summary>
    public DetailModel SpeItemData
    {
        get;
        private set;
    }
    /// <summary>
    /// 初始化列表Item的数据
    /// </summary>
    /// <param name="data">Data.</param>
	public void InitItem (BrandModel data)
	{
        this.ItemObj.GetComponent<UnityEngine.EventSystems.EventTrigger>().enabled = true;
        downloadImg = true;
		ItemData = data;
        // The record needs at least one media, since the second entry button plays medias[0].
        SpeItemData = data.medias[0];
        btnEntry.enabled = true;//引导页的部分按钮可能被禁用，需要还原
        // Removing old listeners first keeps a recycled cell from firing handlers bound to a
        // previous brand.
        btnEntry.onClick.RemoveAllListeners();

        btnEntry.onClick.AddListener(OnClickItem);

        btnEntrySpe.enabled = true;
        btnEntrySpe.onClick.RemoveAllListeners();
        btnEntrySpe.onClick.AddListener(Play);
        title = ItemData.title;
        Singleton<NetworkManager>.Instance.Request(data.logo, (tex) =>
        {
            // A download for a brand this item no longer shows is dropped: after Clear downloadImg
            // is false, and after a new InitItem, which sets it again, ItemData is another brand.
            if (!this.downloadImg || ItemData != data) { UnityEngine.Object.DestroyImmediate(tex, true); return; }
            // A downloaded texture is destroyed before being replaced so recycled cells do not
            // keep old textures alive; the placeholder is never destroyed.
            if (this.image.texture != DefaultImage)//如果不是默认图片，则删除循环使用的图片
            {
                UnityEngine.Object.DestroyImmediate(this.image.texture, true);

            }
            if (this.downloadImg)
            {
                image.texture = tex;
            }
        });
        string[] strUrls = SpeItemData.post_url;
        // The second poster URL is preferred when there is one: [a, b] gives b and [a] gives a; an
        // empty array makes the indexing throw.
        string url = strUrls.Length < 2 ? strUrls[0] : strUrls[1];
        Singleton<NetworkManager>.Instance.Request(url, (tex) =>
        {
            if (!this.downloadImg || ItemData != data) { UnityEngine.Object.DestroyImmediate(tex, true); return; }
            if (this.imageSpe.texture != DefaultSpeImage)//如果不是默认图片，则删除循环使用的图片
            {
                UnityEngine.Object.DestroyImmediate(this.imageSpe.texture, true);

            }
            if (this.downloadImg)
            {
                imageSpe.texture = tex;
                // The logo overlay is hidden only once the poster has arrived; Clear shows it
                // again.
                logo.SetActive(false);
            }
        });
        SetVideoName();
	}
    /// <summary>
    /// A record of the older lists: its image is the brand's logo and its medias the brand's sets.
    /// </summary>
    public void InitItem(InfoModel data)
    {
        // Each media is copied into a new DetailModel field by field, and the record's image
        // doubles as the logo.
        InitItem(new BrandModel { id = data.id, title = data.title, image = data.image, logo = data.image, desc = data.desc, description = data.description, logo2 = data.logo2,
            medias = Array.ConvertAll(data.medias, m => new DetailModel { id = m.id, name = m.name, post_url = m.post_url, desc = m.desc, description = m.description, type = m.type, vertical_post = m.vertical_post, tags = m.tags, videos = m.videos }) });
    }
    protected void OnClickItem()
    {
        LogUtil.Log("OnClickItem");
        // The title is handed over through a static field set before the page is shown.
        SpecialPage.titleName = title;
        UIManager.ShowPage<SpecialPage>(ItemData);
        tra.localPosition = new Vector3(tra.localPosition.x, tra.localPosition.y, 0);
        btnEntry.gameObject.SetActive(false);
        btnEntrySpe.gameObject.SetActive(false);
    }
    /// <summary>
    /// 释放资源
    /// </summary>
    public void Clear(){
        // Disabling the EventTrigger and setting downloadImg to false together stop the cell from
        // reacting and make pending downloads discard their textures.
        this.ItemObj.GetComponent<UnityEngine.EventSystems.EventTrigger>().enabled = false;
        ItemData = null;
        SpeItemData = null;
        this.downloadImg = false;
        logo.SetActive(true);
        this.txtSort.text = null;
        if (null != txtName)
        {
            this.txtName.text = null;
        }
        this.speNameTxt.text = null;
        btnEntry.gameObject.SetActive(false);
        btnEntrySpe.gameObject.SetActive(false);
        if (this.image.texture != DefaultImage)//如果不是默认图片，则删除循环使用的图片
        {
            UnityEngine.Object.DestroyImmediate(this.image.texture, true);

        }
        image.texture = DefaultImage;

        if (this.imageSpe.texture != DefaultSpeImage)//如果不是默认图片，则删除循环使用的图片
        {
            UnityEngine.Object.DestroyImmediate(this.imageSpe.texture, true);

        }
        imageSpe.texture = DefaultSpeImage;
    }
    /// <summary>
    /// 刷新视图中的视频列表
    /// </summary>
    private void SetVideoName()
    {
            speNameTxt.text = this.title;
        txtSort.text = ItemData.total + "个视频";
        // Without a name label only the album name and count are set.
        if (null == this.txtName)
        {
            return;
        }
        this.txtName.text = SpeItemData.name;
    }//SetVideoName()

    protected void Play()
    {
        // The panorama IDs and the first-entry flag are cleared before playback starts.
        AppConst.panoID = null;
        AppConst.panoChildID = null;
        AppConst.threeID = null;
        PanoramaPage.isFirst = false;
        DetailsPlay detailsPlay = new DetailsPlay();
        detailsPlay.Play(SpeItemData, CacheImage);

    }

    bool downloadImg = true;
}//class SpecialItem
