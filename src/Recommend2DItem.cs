/*
 * Shows one recommended 2D video as a cover picture, title, subtitle and type dropdown, and turns
 * a click into playback. InitItem fills the texts at once and starts a background cover download,
 * which OnRequestDone swaps in before setting loadFinished. A click, or OnClickToPlay, posts the
 * item's Id to the play endpoint. GetDetailsData then copies the returned name, stream URLs and
 * description into the shared AppConst.selectedVideoData, closes the recommend page and opens the
 * 2D player, which reads that shared value.
 */
using System;
using System.Net;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Collections.Generic;
using System.Reflection;
using System.Security.Cryptography;
using Galrinex.VrPlayer.Internal;
using Galrinex.VrPlayer.Device;
using BestHTTP;


public class Recommend2DItem : BaseItem
{
    private RawImage imgPic;                // 2D视频图片
    private Button btnPlay;                 // 按钮
    private Text txtTitle;                  // 视频标题
    private Text txtSubTitle;               // 视频副标题
    private Dropdown dropdownVideoType;     // 视频类型
    private InfoModel detailData;
    /// <summary>
    /// Becomes true after the first successful cover download; nothing in this class sets it back
    /// to false.
    /// </summary>
    public bool loadFinished;

    public RecommendModel ItemData
    { get; set; }

    private string videoID
    { get; set; }
    public Recommend2DItem(GameObject obj)
        : base(obj)
    {
        imgPic = obj.transform.FindChild("imgVideoCover").GetComponent<RawImage>();
        // The cover picture and the play button are on the same child, so clicking the picture
        // starts playback.
        btnPlay = obj.transform.FindChild("imgVideoCover").GetComponent<Button>();
        txtTitle = obj.transform.FindChild("txtTitle").GetComponent<Text>();
        txtSubTitle = obj.transform.FindChild("txtSubTitle").GetComponent<Text>();
        dropdownVideoType = obj.transform.FindChild("dropdownVideoType").GetComponent<Dropdown>();

        // Taken before any download, so OnRequestDone can tell the prefab's own texture from a
        // downloaded one and never destroys it.
        DefaultImage = imgPic.texture;
    }
    // 显示一个video数据
    public override void InitItem(InfoModel data)
    {
        ItemData = new RecommendModel(data);
        //点击事件
        btnPlay.onClick.AddListener(OnClickItem);
        //设置标题和副标题
        txtTitle.text = ItemData.Title;
        txtSubTitle.text = ItemData.SubTitle;

        //设置视频类型
        dropdownVideoType.value = getIndexByType(ItemData.VideoType);

        //请求封面图片
        Singleton<UIRoot>.Instance.StartCoroutine(
            WebRequest.GET(ItemData.ImgUrl, (HTTPResponse www) => { OnRequestDone(www); })
        );

    }

    // 获取URL指向的图片，并设置到image控件上
    protected void OnRequestDone(HTTPResponse www)
    {
        // A failed response leaves the current picture and loadFinished as they were.
        if (www.IsSuccess)
        {
            
            if (imgPic.texture != DefaultImage)
                UnityEngine.GameObject.DestroyImmediate(imgPic.texture, true);
            imgPic.texture = www.DataAsTexture2D;
            loadFinished = true;
        }
    }

    // item被点击,跳转到播放页面
    protected override void OnClickItem()
    {
        RequestDetails(ItemData.Id);
    }

    public void OnClickToPlay()
    {
        OnClickItem();
    }
    // 发送请求，取得指定影片的子视頻详情 
    private void RequestDetails(String videosetId)
    {
        Dictionary<string, string> data = new Dictionary<string, string>();
        data.Add("token", Utils.EncryptToken());
        data.Add("platform", BaseDevice.GetDevice().GetPlateform());
        data.Add("version", BaseDevice.GetDevice().GetAppVersion());
        Singleton<UIRoot>.Instance.StartCoroutine(
            WebRequest.POST<SingleDataModel>("https://api.vrplayer.example/v2/videoset/play/"+videosetId, data,
               (SingleDataModel singleData) => { GetDetailsData(singleData); })
        );
    }
    // 获取详情数据
    private void GetDetailsData(SingleDataModel singleData)
    {
        //赋值封面给视频数据

        VideoData temp = AppConst.selectedVideoData;
        temp.name = singleData.data.name;
        temp.sd_url = singleData.data.sd_url;
        temp.hd_url = singleData.data.hd_url;
        temp.uhd_url = singleData.data.uhd_url;
        temp.definition = Definition.HD; //默认为高清
        temp.info = singleData.data.desc;
        temp.imgURL = ItemData.ImgUrl;
        temp.videoSetID = ItemData.SetId;
        LogUtil.Log("ItemData.Id:" + ItemData.Id);
        // The copy is written back after editing, so the changes hold whether VideoData is a
        // struct or a class.
        AppConst.selectedVideoData = temp;
        // The recommend page is closed before the player opens, and the player reads the values
        // set above.
        UIManager.ClosePage<Recommend2DPage>();
        UIManager.ShowPage<Player2DPage>();

    }

    /// <summary>
    /// 根据类型名称获取对应的索引
    /// </summary>
    private int getIndexByType(string videotype)
    {
        //判断字符串在枚举中是否存在
        if (Enum.IsDefined(typeof(RecommendVideoType), "_" + videotype))
        {
            // This line runs only when "_" plus the type names an enum member. The name match is
            // case-sensitive, and the member's numeric value becomes the dropdown index.
            RecommendVideoType recommendType = (RecommendVideoType)Enum.Parse(typeof(RecommendVideoType), "_" + videotype);
            return (int)recommendType;
        }
        // Any other type falls back to the dropdown's first entry. A null type becomes just "_"
        // and lands here unless that exact name exists.
        return 0;
    }
}
