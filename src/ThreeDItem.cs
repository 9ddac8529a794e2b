/*
 * Shows one 3D channel entry as a cover picture and a title, and opens the details page when
 * clicked. The item can be reused. InitItem fills it and starts a background cover download. Clear
 * empties it, hides its button and puts back the prefab's texture. A download started for an
 * earlier ItemData is dropped. A finished download becomes CacheImage, which the click handler
 * passes to the details page along with the model's ids, text, director, actors and tags.
 */
using System.Net;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Security.Cryptography;
using Galrinex.VrPlayer.Internal;
using Galrinex.VrPlayer.Device;
using BestHTTP;

public class ThreeDItem : BaseItem
{
    private RawImage image;                  // 视频图片
    private Text txtName;                    // 视频名称文本框
    private Button btnEntry;                 // 视频按钮

    public ThreeDModel ItemData
    { get; private set; }

    public ThreeDItem(GameObject obj)
        : base(obj)
    {
        image = obj.transform.FindChild("ImgChannel").GetComponent<RawImage>();
        // Taken before any download, so neither Clear nor OnRequestDone ever destroys the prefab's
        // own texture.
        DefaultImage = image.texture;
        Transform name = obj.transform.FindChild("TxtName");
        if (null != name)
            txtName = name.GetComponent<Text>();

        btnEntry = obj.transform.FindChild("BtnEntry").GetComponent<Button>();
        // The listener is added once here rather than in InitItem, so filling the item again never
        // doubles the click.
        if (null != btnEntry)
            btnEntry.onClick.AddListener(OnClickItem);
    }

    public void Clear()
    {
        // Once ItemData is null, the guard in InitItem's callback drops any download that is still
        // running.
        ItemData = null;
        btnEntry.gameObject.SetActive(false);
        if (image.texture != DefaultImage)
            UnityEngine.GameObject.DestroyImmediate(image.texture, true);
        image.texture = DefaultImage;
    }

    // 显示一个video数据
    public override void InitItem(InfoModel data)
    {
        ItemData = new ThreeDModel(data);
        // Clear hides the button; the filled item shows it again.
        btnEntry.gameObject.SetActive(true);
        // A cover arriving after Clear, or after the item was filled again, is not shown.
        ThreeDModel requested = ItemData;
        Singleton<UIRoot>.Instance.StartCoroutine(
            WebRequest.GET(ItemData.ImgUrl, (WWW www) => { if (ItemData == requested) OnRequestDone(www); })
        );
        SetVideoName();
    }

    // item被点击
    protected override void OnClickItem()
    {
        HomeToDetailsData data = new HomeToDetailsData();
        data.videoId = ItemData.VideoId;
        // The details page gets both the video id and the model's Id, passed as vSetId; videoImg
        // carries the last downloaded cover.
        data.vSetId = ItemData.Id;
        LogUtil.Log("++++++++++++++data.videoId" + data.videoId);
        data.title = ItemData.Title;
        LogUtil.Log("++++++++++++++++++data.title" + data.title);
        data.videoImg = CacheImage;
        data.imgURL = ItemData.ImgUrl;
        LogUtil.Log("++++++++++++++++++data.videoImg" + data.videoImg);
        data.info = ItemData.Desc;
        LogUtil.Log("+++++++++++++++++++++++++++++data.info" + data.info);
        data.director = ItemData.Director;
        LogUtil.Log("++++++++++++++++++++++++++ data.director" + data.director);
        data.actors = ItemData.Actors;
        data.tags = ToTags(ItemData.Tags);
        LogUtil.Log("+++++++++++++++++++++++++data.actors" + data.actors);
        UIManager.ShowPage<DetailsPage>(data);
    }

    // 获取URL指向的图片，并设置到image控件上
    protected override void OnRequestDone(WWW www)
    {
        // Only a finished request replaces the picture, and an earlier downloaded cover is
        // destroyed first.
        if (www.isDone)
        {
            if (image.texture != DefaultImage)
                UnityEngine.GameObject.DestroyImmediate(image.texture, true);
            CacheImage = www.texture;
            image.texture = CacheImage;
        }
    }

    // 设置影片名
    private void SetVideoName()
    {
        // Without a TxtName child, the title is simply not shown.
        if (null == txtName) 
            return;
        txtName.text = ItemData.Title;
    }
}
