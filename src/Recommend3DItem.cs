/*
 * Shows one recommended 3D video as a cover picture only and starts 3D playback on a click.
 * InitItem wires the button and begins a background cover download. A successful response replaces
 * the picture, destroying any earlier downloaded one, and sets loadFinished. A click posts the
 * item's Id to the play endpoint. GetDetailsData writes the returned name, SD/HD/UHD URLs and
 * description into AppConst.selectedVideoData with HD chosen, then closes the recommend page and
 * opens the 3D player.
 */
using System;
using System.Net;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Collections.Generic;
using System.Security.Cryptography;
using Galrinex.VrPlayer.Internal;
using Galrinex.VrPlayer.Device;
using BestHTTP;


public class Recommend3DItem : BaseItem
{
    private RawImage imgPic; // 3D视频图片
    private Button btnPlay;
    public InfoModel detailData;
    public bool loadFinished;

    public RecommendModel ItemData
    { get; private set; }

    public Recommend3DItem(GameObject obj)
        : base(obj)
    {
        imgPic = obj.transform.FindChild("imgVideoCover").GetComponent<RawImage>();
        // The clickable button is on the cover's child object named Image, not on the cover
        // itself.
        btnPlay = obj.transform.FindChild("imgVideoCover/Image").GetComponent<Button>();
        // This is the prefab's own texture; OnRequestDone destroys only textures that differ from
        // it.
        DefaultImage = imgPic.texture;
    }

    // 显示一个video数据
    public override void InitItem(InfoModel data)
    {
        ItemData = new RecommendModel(data);
        btnPlay.onClick.AddListener(OnClickItem);

        Singleton<UIRoot>.Instance.StartCoroutine(
            WebRequest.GET(ItemData.ImgUrl, (HTTPResponse www) => { OnRequestDone(www); })
        );
    }

    // 获取URL指向的图片，并设置到image控件上
    protected void OnRequestDone(HTTPResponse www)
    {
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
        // The cover's z offset is reset to 0 before the request, while its x and y are kept.
        imgPic.transform.localPosition = new Vector3(imgPic.transform.localPosition.x, imgPic.transform.localPosition.y,0);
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
        // Token, platform and app version are sent as form fields, and the item's Id is appended
        // directly to the URL path.
        data.Add("token", Utils.EncryptToken());
        data.Add("platform", BaseDevice.GetDevice().GetPlateform());
        data.Add("version", BaseDevice.GetDevice().GetAppVersion());
        Singleton<UIRoot>.Instance.StartCoroutine(
            WebRequest.POST<SingleDataModel>("https://api.vrplayer.example/v2/videoset/play/" + videosetId, data,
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
        // The copy is written back so the edits hold whether VideoData is a struct or a class; the
        // player opened next reads it.
        AppConst.selectedVideoData = temp;
        UIManager.ClosePage<Recommend3DPage>();
        UIManager.ShowPage<Player3DPage>();

    }
}
