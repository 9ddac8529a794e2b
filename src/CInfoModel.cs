/*
 * Serializable data classes that mirror server reply records. SingleDataModel wraps one InfoModel
 * with a code and message, and DataModel wraps an array of them. InfoModel is one flat class
 * shared by many reply shapes, and each model type reads only the fields its constructor needs.
 * LatestInfoModel is a slimmer record nested in InfoModel.medias. All fields are public so that
 * JsonUtility, which WebRequest.POST uses, can fill them.
 */
using System;
using Galrinex.VrPlayer.Model;

/// <summary>
/// 场景设置单个返回的数据
/// </summary>
[Serializable]
public class SingleDataModel
{
    public int code;
    public string message;
    public InfoModel data;
}

/// <summary>
/// One record class reused for catalog items, channels, downloads and local files; nested arrays
/// use Tag, Video, InfoModel and LatestInfoModel.
/// </summary>
[Serializable]
public class InfoModel
{
    public string id;
    public string name;
    /// <summary>
    /// Poster addresses; LatestModel takes element 1 when there are two or more, and RecommendModel
    /// always takes element 0.
    /// </summary>
    public string[] post_url;
    public string desc;
    public string updated_at;
    public string actors;
    public string published_at;
    public string video_time;
    public string description;
    public Tag[] tags;
    public Video[] videos;
    public string vertical_post;
    public string numbers;
    public string type;
    public string is_interaction;
    public string area;
    public string from;
    public string name_en;
    public string created_at;
    public string channel_logo;
    public string logo_click;
    public string big_logo;
    public string unity_logo;
    public string small_logo;
    public string logo2;
    public string code;
    public string rec_id;
    public string media_id;
    public string sort;
    public string count;
    public string image;
    public string title;
    public DetailModel media;
    /// <summary>
    /// Holds records of this same type, so replies can nest InfoModel inside itself.
    /// </summary>
    public InfoModel[] resources;
    /// <summary>
    /// CacheModel parses this as an int, and state 3 skips speed and pecent.
    /// </summary>
    public string curState;
    public string speed;
    public string pecent;
    public string current;
    public string total;
    public string localurl;
    public string url;
    public string rec_url;
    public string imagePath;
    public string videoName;
    public string videoPath;
    public string sd_url;
    public string hd_url;
    public string uhd_url;
    public string username;
    public string avatar;
    public string DOWNLOADING;
    public string FINISH;
    public string PAUSE;
    public string WAITING;
    public int downloadId;
    public bool downloadSuccessed;
    public bool isDownloading;
    public int qingxidu;
    public string state;
    public int time;
    public string mp3_url;
    public string sub_title;
    public LatestInfoModel[] medias;
    public Advertisement ad;
}

/// <summary>
/// Reply envelope around a list of records.
/// </summary>
[Serializable]
public class DataModel
{
    public InfoModel[] data;
}

/// <summary>
/// One video set of a record's medias list.
/// </summary>
[Serializable]
public class LatestInfoModel
{
    /// <summary>
    /// Its field names match InfoModel's, so LatestModel builds from either with the same isMedia
    /// split.
    /// </summary>
    public string id;
    public string name;
    public string[] post_url;
    public string desc;
    public string type;
    public string vertical_post;
    public string description;
    public Tag[] tags;
    public Video[] videos;
    public string videoName;
    public string imagePath;
}
