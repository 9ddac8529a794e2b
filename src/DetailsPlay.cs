/*
 * Starts playback of a video chosen from one of three item models: each Play overload stores its
 * item and cached image, then posts a play request for one video id. The matching response handler
 * parses the reply into videoJsonData, copies display fields from the stored item into detailData,
 * picks a default definition in InitToggle, and hands StartPlay to Utils.CheckNetState. StartPlay
 * builds a VideoData whose per-definition URLs prefer a downloaded local path, records watch
 * history, publishes the data through AppConst and loads a level for the video type. Each handler
 * reads the item field that its own Play overload set.
 */
using System.Collections.Generic;
using Galrinex.VrPlayer;
using Galrinex.VrPlayer.Device;
using Galrinex.VrPlayer.Model;
using UnityEngine;

public class DetailsPlay
{
    private HomeToDetailsData detailData;
    /// <summary>
    /// Data part of the last play response; GetVideoUrl, GetLocalUrl, InitToggle and StartPlay all
    /// read it, so they can run only after a response handler has set it.
    /// </summary>
    private VideoData videoJsonData;
    public UnityEngine.Texture2D CacheImage;
    public Galrinex.VrPlayer.Model.Resource HotItemData;
    public Galrinex.VrPlayer.Model.LocalRecordModel localItemData;
    public Galrinex.VrPlayer.Model.DetailModel DetailsItemData;
    /// <summary>
    /// Chosen by InitToggle before StartPlay copies it into the VideoData and the statistics model.
    /// </summary>
    private Definition selectedDefinition;

    private Definition SelectedDefinition
    {
        get
        {
            return selectedDefinition;
        }

        set
        {
            selectedDefinition = value;
        }
    }

    /// <summary>
    /// Needs media.videos to hold at least one entry; the first video's id becomes both the vid
    /// parameter and the last URL segment, and GetVideoData later reads HotItemData.
    /// </summary>
    public void Play(Galrinex.VrPlayer.Model.Resource itemData, UnityEngine.Texture2D cacheImage)
    {
        this.HotItemData = itemData;
        this.CacheImage = cacheImage;
        RequestVideos(itemData.media.id, itemData.media.videos[0].id);
    }

    /// <summary>
    /// Unlike the other overloads, takes both ids straight from the stored record instead of from a
    /// video list.
    /// </summary>
    public void Play(Galrinex.VrPlayer.Model.LocalRecordModel itemData, UnityEngine.Texture2D cacheImage)
    {
        localItemData = itemData;
        CacheImage = cacheImage;
        LogUtil.Log("++++++++++++++data.videoId" + itemData.videoId);
        LogUtil.Log("++++++++++++++data.Id" + itemData.id);
        RequestLocalVideos(itemData.id, itemData.videoId);
    }
    public void Play(Galrinex.VrPlayer.Model.DetailModel itemData, UnityEngine.Texture2D cacheImage)
    {
        DetailsItemData = itemData;
        CacheImage = cacheImage;
        RequestDetailsVideos(itemData.id, itemData.videos[0].id);
    }
    /// <summary>
    /// Sends package, app version, device id, set id and video id as parameters; the URL joins the
    /// base address, "/videoset/play/" and videoId, so the video id appears in the path as well as
    /// in vid.
    /// </summary>
    private void RequestVideos(string videoSetId, string videoId)
    {
        Dictionary<string, string> param = new Dictionary<string, string>();
        param.Add("package", "com.galrinex.vr");
        param.Add("app_version", BaseDevice.GetDevice().GetAppVersion());
        param.Add("device", BaseDevice.GetDevice().GetDeviceId());
        param.Add("videoset_id", videoSetId);
        param.Add("vid", videoId);

        string url = string.Format("{0}{1}{2}",
            "https://app.galrinex.example/v1",
            "/videoset/play/",
            videoId);
        Singleton<NetworkManager>.Instance.Request(url, param, GetVideoData, true);
    }
    /// <summary>
    /// Parses the reply first, then builds detailData from HotItemData; info comes from media.desc
    /// and director from media.description.
    /// </summary>
    private void GetVideoData(string json)
    {

        videoJsonData = JsonUtility.FromJson<Galrinex.VrPlayer.Model.VideoModelData>(json).data;
        HomeToDetailsData data = new HomeToDetailsData();
        data.videoId = HotItemData.media.videos[0].id;
        data.vSetId = HotItemData.media_id;
        data.title = HotItemData.title;
        data.videoImg = CacheImage;
        data.imgURL = HotItemData.image;
        data.info = HotItemData.media.desc;
        data.director = HotItemData.media.description;
        data.actors = HotItemData.media.actors;
        data.tags = HotItemData.media.tags;
        this.detailData = data;
        // InitToggle and StartPlay both read videoJsonData and detailData, so they come after both
        // are set.
        InitToggle();
        Utils.CheckNetState(StartPlay);

    }
    /// <summary>
    /// Same request as RequestVideos; only the callback differs, so the reply reaches
    /// GetDetailsVideoData.
    /// </summary>
    private void RequestDetailsVideos(string videoSetId, string videoId)
    {
        Dictionary<string, string> param = new Dictionary<string, string>();
        string version = BaseDevice.GetDevice().GetAppVersion();
        param.Add("package", "com.galrinex.vr");
        param.Add("app_version", version);
        param.Add("device", BaseDevice.GetDevice().GetDeviceId());
        param.Add("videoset_id", videoSetId);
        param.Add("vid", videoId);
        string url = string.Format("{0}{1}{2}",
            "https://app.galrinex.example/v1",
            "/videoset/play/",
            videoId);
        Singleton<NetworkManager>.Instance.Request(url, param, GetDetailsVideoData, true);
    }
    private void GetDetailsVideoData(string json)
    {
        videoJsonData = JsonUtility.FromJson<Galrinex.VrPlayer.Model.VideoModelData>(json).data;
        HomeToDetailsData data = new HomeToDetailsData();
        data.videoId = DetailsItemData.videos[0].id;
        data.vSetId = DetailsItemData.id;
        data.title = DetailsItemData.name;
        data.videoImg = CacheImage;
        string[] posterUrls = DetailsItemData.post_url;
        // Needs at least one poster: with a single entry the first is used, with two or more the
        // second, so ["a","b","c"] gives "b".
        data.imgURL = posterUrls.Length < 2 ? posterUrls[0].ToString() : posterUrls[1].ToString();
        data.info = DetailsItemData.desc;
        data.director = DetailsItemData.director;
        data.actors = DetailsItemData.actors;
        data.tags = DetailsItemData.tags;

        this.detailData = data;
        InitToggle();
        Utils.CheckNetState(StartPlay);
    }
    private void RequestLocalVideos(string videoSetId, string videoId)
    {
        Dictionary<string, string> param = new Dictionary<string, string>();
        param.Add("package", "com.galrinex.vr");
        param.Add("app_version", BaseDevice.GetDevice().GetAppVersion());
        param.Add("device", BaseDevice.GetDevice().GetDeviceId());
        param.Add("videoset_id", videoSetId);
        param.Add("vid", videoId);
        string url = string.Format("{0}{1}{2}",
            "https://app.galrinex.example/v1",
            "/videoset/play/",
            videoId);
        Singleton<NetworkManager>.Instance.Request(url, param, GetLocalVideoData, true);
    }
    /// <summary>
    /// info, director and actors all take the record's description, and tags are left unset.
    /// </summary>
    private void GetLocalVideoData(string json)
    {
        videoJsonData = JsonUtility.FromJson<Galrinex.VrPlayer.Model.VideoModelData>(json).data;
        HomeToDetailsData data = new HomeToDetailsData();
        data.videoId = localItemData.videoId;
        data.vSetId = localItemData.id;
        data.title = localItemData.videoName;
        data.videoImg = CacheImage;
        data.imgURL = localItemData.imagePath;
        data.info = localItemData.description;
        data.director = localItemData.description;
        data.actors = localItemData.description;
        this.detailData = data;
        InitToggle();
        Utils.CheckNetState(StartPlay);
    }



    /// <summary>
    /// Called through Utils.CheckNetState after a handler; the three URLs are resolved
    /// independently, so one clip can mix local and remote sources.
    /// </summary>
    void StartPlay()
    {
        VideoData data = new VideoData();
        data.name = videoJsonData.name.ToString();
        data.sd_url = GetLocalUrl(Definition.SD);
        data.hd_url = GetLocalUrl(Definition.HD);
        data.uhd_url = GetLocalUrl(Definition.UHD);
        LogUtil.Log("+++++++++++data.selectedUrl:" + data.selectedUrl);
        string type = videoJsonData.type.ToString();
        data.type = type;
        data.is_interaction = videoJsonData.is_interaction;
        data.scripts = videoJsonData.scripts;
        data.definition = this.SelectedDefinition;
        data.targetSceneID = 1;

        // History uses the server's name for the title and the detail data for set id, image, info
        // and video id.
        BaseDevice.GetDevice().AddWatchHistory(detailData.vSetId, data.name, detailData.imgURL, detailData.info, detailData.videoId);
        data.videoSetID = detailData.vSetId;
        data.imgURL = detailData.imgURL;
        data.info = detailData.info;
        data.id = detailData.videoId;
        data.scripts = this.videoJsonData.scripts;
        data.ad = videoJsonData.ad;

        AppConst.statisticsData = new StatisticsModel(this.detailData, this.videoJsonData, SelectedDefinition);
        AppConst.selectedVideoData = data;
        // With an empty type, history and AppConst are still written but no level loads.
        if (type.Length > 0)
        {
            AppManager.LoadLevel(data.GetVideoType());
        }

    }

    /// <summary>
    /// 得到"sd_url"，"hd_url"，“uhd_url"的url
    /// </summary>
    /// <param name="definition"></param>
    /// <returns></returns>
    string GetLocalUrl(Definition definition)
    {
        // Asks the device whether the remote URL has been downloaded; a null or empty answer, or
        // the literal "ios123", falls back to the remote URL, and any other answer is returned as
        // the local path.
        string remoteUrl = GetVideoUrl(definition);
        string filename = videoJsonData.name.ToString();
        string path = BaseDevice.GetDevice().IsDownload(remoteUrl);
        if (string.IsNullOrEmpty(path))
        {
            path = remoteUrl;
        }
        else
        {
            if (path.Equals("ios123"))
            {
                path = remoteUrl;
            }
        }
        return path;
    }

    /// <summary>
    /// 得到可播放的各种url
    /// </summary>
    /// <param name="definition"></param>
    /// <returns></returns>
    string GetVideoUrl(Definition definition)
    {
        // Utils.GetDefinitionStr maps the definition to a field name, and the switch reads the
        // matching URL; any other name yields an empty string.
        string def = Utils.GetDefinitionStr(definition);
        var url = string.Empty;
        switch (def)
        {
            case "sd_url":
                url = this.videoJsonData.sd_url.ToString();
                break;
            case "uhd_url":
                url = this.videoJsonData.uhd_url.ToString();
                break;
            case "hd_url":
                url = this.videoJsonData.hd_url.ToString();
                break;
        }
        return url;
    }
    /// <summary>
    /// 判断各种清晰度
    /// </summary>
    private void InitToggle()
    {
        // Prefers HD, then UHD, then SD by whether each resolved URL is non-empty; with HD empty
        // and UHD set it picks UHD, and SD is chosen even when its own URL is empty.
        string sdUrl = GetLocalUrl(Definition.SD);
        string hdUrl = GetLocalUrl(Definition.HD);
        string uhdUrl = GetLocalUrl(Definition.UHD);
        bool hasHD = !string.IsNullOrEmpty(hdUrl);
        bool hasUHD = !string.IsNullOrEmpty(uhdUrl);
        if (hasHD)
        {
            SelectedDefinition = Definition.HD;
        }
        else if (hasUHD)
        {
            SelectedDefinition = Definition.UHD;
        }
        else
        {
            SelectedDefinition = Definition.SD;
        }
    }
}
