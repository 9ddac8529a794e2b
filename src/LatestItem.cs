using System.Net;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Security.Cryptography;
using Galrinex.VrPlayer.Internal;
using Galrinex.VrPlayer.Device;
using BestHTTP;

/// <summary>
/// Item view for one entry of the latest list. Its cover loads from the web, and a click opens the
/// details page.
/// </summary>
public class LatestItem : BaseItem
{
    private RawImage image;
    private Text txtName;                    // 视频名称文本框
    private Button btnEntry;                 // 视频按钮
    private Transform tra;
    
    public LatestModel ItemData
    { get; private set; }

    public LatestItem(GameObject obj)
        : base(obj)
    {
        tra = obj.transform;
        image = obj.transform.FindChild("Img").GetComponent<RawImage>();
        // Taken before any download, so Clear puts back the prefab's own picture and never a
        // cover.
        DefaultImage = image.texture;
        Transform name = obj.transform.FindChild("TxtName");
        // The name label is optional. SetVideoName does nothing when it is missing.
        if (null != name)
            txtName = name.GetComponent<Text>();
        
        btnEntry = obj.transform.FindChild("BtnEntry").GetComponent<Button>();
        if (null != btnEntry)
            btnEntry.onClick.AddListener(OnClickItem);
    }

    // 显示一个video数据
    public override void InitItem(InfoModel data)
    {
        ItemData = new LatestModel(data, true);
        // The cover is fetched in the background. The title below is set at once without waiting
        // for it. A cover arriving after Clear, or after the item was filled again, is not shown.
        LatestModel requested = ItemData;
        Singleton<UIRoot>.Instance.StartCoroutine(
            WebRequest.GET(ItemData.ImgUrl, (WWW www) => { if (ItemData == requested) OnRequestDone(www); })
        );

        SetVideoName();
    }

    public void Clear()
    {
        ItemData = null;
        if (image.texture != DefaultImage)
            UnityEngine.GameObject.DestroyImmediate(image.texture, true);
        image.texture = DefaultImage;
    }

    // item被点击
    protected override void OnClickItem()
    {
        HomeToDetailsData data = new HomeToDetailsData();
        data.videoId = ItemData.VideoId;
        data.title = ItemData.Title;
        data.videoImg = CacheImage;
        data.vSetId = ItemData.Id;
        data.imgURL = ItemData.ImgUrl;
        data.info = ItemData.Desc;
        data.director = ItemData.Director;
        data.actors = ItemData.Actors;
        data.tags = ToTags(ItemData.Tags);

        UIManager.ShowPage<DetailsPage>(data);
        tra.localPosition = new Vector3(tra.localPosition.x, tra.localPosition.y, 0);
    }

    // 获取URL指向的图片，并设置到image控件上
    protected override void OnRequestDone(WWW www)
    {
        // A cover downloaded earlier is destroyed; the default picture is left alone.
        if (image.texture != DefaultImage)
            UnityEngine.GameObject.DestroyImmediate(image.texture, true);
        CacheImage = www.texture;
        image.texture = CacheImage;
    }

    // 设置影片名
    private void SetVideoName()
    {
        if (null == txtName) 
            return;
        txtName.text = ItemData.Title;
    }
}
