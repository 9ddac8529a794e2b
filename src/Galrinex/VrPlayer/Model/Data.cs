/*
 * Defines the serializable shapes for server responses and locally stored records in the VR
 * player. Most response wrappers derive from ServerData, which carries code, message and total,
 * and add one payload field, usually named data, holding either a single model or an array of
 * models. The models nest inside each other: a HotModel holds Resource entries, each Resource
 * holds a DetailModel, and a DetailModel holds Tag and Video arrays. The classes have no behaviour
 * apart from UserData.IsVip, so they are filled and read purely through their public fields, whose
 * exact names must match the keys a field-based serializer binds to.
 */
using System;
using Galrinex.VrPlayer;
using Galrinex.VrPlayer.Model;
namespace Galrinex.VrPlayer.Model
{
    /// <summary>
    /// 基类
    /// </summary>
    [Serializable]
    public class ServerData
    {
        /// <summary>
        /// Each wrapper that derives from ServerData inherits these three fields and adds only its
        /// payload, so they sit beside the payload rather than inside it.
        /// </summary>
        public int code;
        public string message;
        public int total;
    }
    [Serializable]
    public class RecommandData : ServerData
    {
        /// <summary>
        /// Unlike most wrappers, data here is a single HotModel, not an array.
        /// </summary>
        public HotModel data;
    }

    [Serializable]
    public class PanoramaData : ServerData
    {
        /// <summary>
        /// The elements are DetailModel, the same type used for detail responses, not
        /// PanoramaModel.
        /// </summary>
        public DetailModel[] data;
    }
    [Serializable]
    public class BrandData : ServerData
    {
        public BrandModel[] data;
    }
    [Serializable]
    public class SubjectData : ServerData
    {
        public SubjectModel[] data;
    }

    [Serializable]
    public class QQGroupData : ServerData
    {
        public QQGroup[] data;
    }

    [Serializable]
    public class SubjectDetailData : ServerData
    {
        /// <summary>
        /// The video list is reached one level deeper, as data.videosets, because data is an object
        /// rather than an array.
        /// </summary>
        public SubjectDetailModel data;
    }
    [Serializable]
    public class SubjectDetailModel
    {
        public DetailModel[] videosets;
    }
    [Serializable]
    public class DetailData : ServerData
    {
        public DetailModel data;
    }
    [Serializable]
    public class VideoModelData : ServerData
    {
        public VideoData data;
    }
    [Serializable]
    public class CacheData : ServerData
    {
        public CacheModel[] data;
    }
    [Serializable]
    public class LocalData : ServerData
    {
        public LocalModel[] data;
    }
    //--------------------------
    [Serializable]
    public class LocalRecordData: ServerData
    {
        public LocalRecordModel[] data;
    }

    [Serializable]
    public class RoomPageModel
    {

        public int total;
        public int per_page;
        public int current_page;
        public int last_page;
        public string next_page_url;
        public string prev_page_url;
        public int from;
        public int to;
    }
    [Serializable]
    public class LocalRecordModel
    {
        public string id;
        public string videoId;
        public string description;
        public string imagePath;
        public bool isSelect;
        /// <summary>
        /// Int64 is used so values beyond the 32-bit int range still fit.
        /// </summary>
        public Int64 updateTime;
        public string videoName;
    }
    //--------------------------
    [Serializable]
    public class CacheModel
    {
        public string id;
        /// <summary>
        /// Every field of CacheModel is a string, including numeric-looking ones such as total,
        /// speed and pecent, so callers must parse them before doing arithmetic.
        /// </summary>
        public string DOWNLOADING;
        public string FINISH;
        public string PAUSE;
        public string WAITING;
        public string curState;
        public string current;
        public string downloadId;
        public string downloadSuccessed;
        public string image;
        public string isDownloading;
        public string localurl;
        public string parameter1;
        public string parameter2;
        public string parameter3;
        public string pecent;
        public string qingxidu;
        public string scripts;
        public string speed;
        public string state;
        public string time;
        public string title;
        public string total;
        public string url;
        public string vid;
    }
    [Serializable]
    public class LocalModel
    {
        public string videoPath;
        public string videoName;
        public string imagePath;
    }
    /// <summary>
    /// 首页推荐模型
    /// </summary>
    [Serializable]
    public class HotModel
    {
        public string id;
        public string name;
        public string sub_name;
        public string type;
        /// <summary>
        /// sort is an int here while other ids and names are strings, so ordering can compare it
        /// numerically without parsing.
        /// </summary>
        public int sort;
        public string updated_at;
        public string logo;
        public string desc;
        public string background;
        public string position;
        public string platform;

        /// <summary>
        /// Each Resource carries its own DetailModel in media, so a recommendation response holds
        /// full detail records nested three levels deep.
        /// </summary>
        public Resource[] resources;
    }
    [Serializable]
    public class Resource
    {
        public string id;
        public string media_id;
        public string type;
        public string image;
        public string title;
        public string desc;
        public string rec_url;
        public int sort;

        public DetailModel media;
    }
    /// <summary>
    /// 详情模型
    /// </summary>
    [Serializable]
    public class DetailModel
    {
        public string id;
        public string name;
        /// <summary>
        /// post_url is an array, so a media item can list several poster URLs.
        /// </summary>
        public string[] post_url;
        public string desc;
        public string updated_at;
        public string actors;
        public string director;
        public string published_at;
        public string video_time;
        public string description;
        public string name_en;
        public Tag[] tags;
        public Video[] videos;
        public string vertical_post;
        public int numbers;
        public string type;
        public bool is_interaction;
        public string area;
        //来源
        public string from;
        public string author;
        public float rating;
    }
    [Serializable]
    public class Tag
    {
        public string id;
        public string title;
    }

    [Serializable]
    public class QQGroup
    {
        public string id;
        public string number;
        public string sort;
        public string status;
        public string title;
    }

    [Serializable]
    public class Video
    {
        public string id;
        public string name;
        public int sort;
    }

    [Serializable]
    public class PanoramaModel
    {
        public string id;
        public string name;
        public string name_en;
        public int created_at;
        public string channel_logo;
        public string logo_click;
        public string big_logo;
        public string unity_logo;
        public string small_logo;
        public string type;


    }
    [Serializable]
    public class BrandModel
    {
        public string id;
        public string title;
        public string image;
        public string logo;
        public string desc;
        public string description;
        public int total;
        public int status;
        public string logo2;
        /// <summary>
        /// medias nests full DetailModel records, so one brand response already contains its media
        /// details.
        /// </summary>
        public DetailModel[] medias;


    }
    [Serializable]
    public class SubjectModel
    {
        public string id;
        public string title;
        public string sub_title;
        public string image;
        public string url;
        public string mobile_url;
        public int sort;
        public string updated_at;
        public string views;
    }
    [Serializable]
    public class CinemaHallData:ServerData
    {
        /// <summary>
        /// This wrapper's payload field is named halls, not data, so it binds to a different key
        /// than the other wrappers.
        /// </summary>
        public HallModel[] halls;
    }
    [Serializable]
    public class PlaybillData : ServerData
    {
        public MovieModel data;
    }
    [Serializable]
    public class LiveUrlData : ServerData
    {
        public LiveUrlModel data;
    }
    [Serializable]
    public class HallModel
    {
        public string id;
        public string title;
        public string desc;
        /// <summary>
        /// images is a PosterModel, which holds the two poster variants heng and shu.
        /// </summary>
        public PosterModel images;
        public string type;
        public string movie;
        public int audiences;
        
    }
    [Serializable]
    public class MovieModel
    {
        public string id;
        public string title;
        public string desc;
        public PosterModel images;
        public int sort;
        public string type;

        /// <summary>
        /// current_timestamp and each program's start_time are both int, while video_length is
        /// Int64, so the two time fields and the length field have different ranges.
        /// </summary>
        public int current_timestamp;
        public ProgramModel[] program;
        
    }
    [Serializable]
    public class LiveUrlModel
    {
        public int stream_key;
        /// <summary>
        /// play_url offers hd and sd streams, and each one carries rtmp, hls and hdlp URLs, so a
        /// caller picks both a quality and a protocol.
        /// </summary>
        public PlayUrlModel play_url;
    }
    [Serializable]
    public class ProgramModel
    {
        public string id;
        public string title;
        public string desc;
        public string type;
        public PosterModel posts;
        public Int64 video_length;
        public int status;
        public int start_time;
    }
    [Serializable]
    public class PlayUrlModel
    {
        public PlayStreamModel hd;
        public PlayStreamModel sd;
    }
    [Serializable]
    public class PlayStreamModel
    {
        public string rtmp_url;
        public string hls_url;
        public string hdlp_url;
    }
    //---------------------------------
    [Serializable]
    public class PosterModel
    {
        public string heng;
        public string shu;
    }
    /// <summary>
    /// LoginModel declares no fields, so it holds only the inherited code, message and total.
    /// </summary>
    public class LoginModel : ServerData
    {

    }
    [Serializable]
    public class CinemaRoomListModel : ServerData
    {
        public SingleRoomModel[] rooms;
    }
    [Serializable]
    public class SingleRoomModel
    {
        public string chatid;
        public string roomname;
        public string hallId;
        public string id;              //房间id
        /// <summary>
        /// These counts are plain ints stored next to the vusers and nusers arrays, and nothing
        /// here ties them to the array lengths.
        /// </summary>
        public int auserNum;
        public int vuserNum;           //vip数量
        public int nuserNum;           //观看者
        public string movie;
        public UserData[] vusers;
        public UserData[] nusers;
    }
    [Serializable]
    public class CinemaRoomModel : ServerData
    {
        public SingleRoomModel room;
    }
    [Serializable]
    public class ChannelData : ServerData
    {
        public string[] schoolarea;
    }
    [Serializable]
    public class NoticeData : ServerData
    {
        public string textData;
    }
    [Serializable]
    public class RoomMemberChangeData : ServerData
    {
        /// <summary>
        /// The changed member arrives as one UserData, the same type used for room member lists.
        /// </summary>
        public UserData user;
    }
    [Serializable]
    public class ChatMsg
    {
        /// <summary>
        /// A message carries a sender id plus hall and room ids, which together give where it is
        /// sent.
        /// </summary>
        public string fromid;
        public string tohallid;
        public string toroomid;
        public string msg;
    }
}

/// <summary>
/// SyncData and UserData are declared outside the namespace, so other code refers to them without
/// the Galrinex.VrPlayer.Model prefix.
/// </summary>
[Serializable]
public class SyncData
{
    /// <summary>
    /// code here is of type SyncCode rather than int, and SyncData does not derive from ServerData,
    /// so it has no message or total.
    /// </summary>
    public SyncCode code;
    public string[] data;
}
[Serializable]
public class UserData
{

    /// <summary>
    /// A user has both a string id and an int intid, and each is set and read independently.
    /// </summary>
    public string id;       //uId
    public int intid;       //Uid 
    public string username;
    public string phone;
    public string email;
    public string score;
    public string avatar;
    public string desc;

    public string reg_time;
    public string last_login_time;
    public string login_token;
    /// <summary>
    /// x and y are doubles, so they hold fractional values.
    /// </summary>
    public double x;
    public double y;
    public string inRoomId;    //id
    public string roomname;    //所在房间名
    public string hallId;
    public string hallname;
    public int sex;
    public int userLocationid;    //用户所在座位
    public bool isMaster;
    public int age;

    public Photo[] photo;
    public int role;
    /// <summary>
    /// seat starts at -1, so a user whose seat was never assigned fails IsVip.
    /// </summary>
    public int seat = -1;
    /// <summary>
    /// 是否是vip,有座位且座位在1~4
    /// </summary>
    /// <returns></returns>
    public bool IsVip()
    {
        // Only seats 1 through 4 count: seat 4 gives true, while 5, 0 or the default -1 give
        // false.
        return seat > 0 && seat < 5;
    }
}
