// Stand-in for the program's servers: the catalogue (users, video sets, channels, brands, subjects, halls) both sides answer from.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;

namespace VrPlayer.Server
{
    /// <summary>The catalogue file as loaded; field names are the JSON names.</summary>
    public sealed class Catalogue
    {
        public List<UserRecord> users = new List<UserRecord>();
        public List<Channel> vr_channels = new List<Channel>();
        public List<Channel> threed_channels = new List<Channel>();
        public List<VideoSet> videosets = new List<VideoSet>();
        public Dictionary<string, RecommendList> recommend = new Dictionary<string, RecommendList>();
        public List<Brand> brands = new List<Brand>();
        public List<Subject> subjects = new List<Subject>();
        public List<QQGroupRecord> qqgroups = new List<QQGroupRecord>();
        public List<Sample> samples = new List<Sample>();
        public List<Hall> halls = new List<Hall>();

        public static Catalogue Load(string path)
        {
            return JsonConvert.DeserializeObject<Catalogue>(File.ReadAllText(path));
        }

        public VideoSet FindSet(string id)
        {
            return videosets.FirstOrDefault(s => s.id == id);
        }

        /// <summary>A video by its id; a video-set id gives that set's first video.</summary>
        public (VideoSet set, Video video) FindVideo(string id)
        {
            foreach (VideoSet s in videosets)
            {
                Video v = s.videos.FirstOrDefault(x => x.id == id);
                if (v != null) return (s, v);
            }
            VideoSet set = FindSet(id);
            return set != null && set.videos.Count > 0 ? (set, set.videos[0]) : (null, null);
        }

        /// <summary>The sets listed under a VR channel (its sub-channels for a top one), a 3D channel or a brand; null if the id names none.</summary>
        public List<VideoSet> SetsUnder(string id)
        {
            Brand brand = brands.FirstOrDefault(b => b.id == id);
            if (brand != null) return brand.sets.Select(FindSet).Where(s => s != null).ToList();
            Channel top = vr_channels.FirstOrDefault(c => c.id == id);
            if (top != null)
            {
                HashSet<string> children = new HashSet<string>(top.children.Select(c => c.id));
                return videosets.Where(s => children.Contains(s.channel)).ToList();
            }
            bool known = threed_channels.Any(c => c.id == id) || vr_channels.Any(c => c.children.Any(x => x.id == id));
            return known ? videosets.Where(s => s.channel == id).ToList() : null;
        }

        /// <summary>Every media URL the catalogue names, with its length in milliseconds.</summary>
        public IEnumerable<(string url, long ms)> MediaUrls()
        {
            foreach (Video v in videosets.SelectMany(s => s.videos))
            {
                foreach (string url in new[] { v.sd_url, v.hd_url, v.uhd_url })
                    if (!string.IsNullOrEmpty(url)) yield return (url, v.duration_ms);
                if (v.ad != null && !string.IsNullOrEmpty(v.ad.resource)) yield return (v.ad.resource, v.ad.duration_ms);
            }
            foreach (Sample s in samples) yield return (s.url, s.duration_ms);
        }
    }

    public sealed class Channel
    {
        public string id;
        public string name;
        public List<Channel> children = new List<Channel>();
    }

    public sealed class Tag
    {
        public string id;
        public string title;
    }

    public sealed class VideoSet
    {
        public string id, name, channel, type, desc, description, actors, director, area, from, author;
        public string published_at, updated_at, video_time, name_en, vertical_post;
        public float rating;
        public string[] post_url = new string[0];
        public List<Tag> tags = new List<Tag>();
        public List<Video> videos = new List<Video>();
    }

    public sealed class Video
    {
        public string id, name, type, sd_url, hd_url, uhd_url, scripts;
        public int sort;
        public long duration_ms;
        /// <summary>"0" or "1", as the play reply carries it.</summary>
        public string is_interaction = "0";
        public Ad ad;
    }

    public sealed class Ad
    {
        public string type, resource;
        public long duration_ms;
    }

    public sealed class RecommendList
    {
        public string id, name, sub_name, type, updated_at, logo, desc, background, position, platform;
        public int sort;
        public List<string> sets = new List<string>();
    }

    public sealed class Brand
    {
        public string id, title, image, logo, logo2, desc, description;
        public int status;
        public List<string> sets = new List<string>();
    }

    public sealed class Subject
    {
        public string id, title, sub_title, image, url, mobile_url, updated_at, views;
        public int sort;
        public List<string> sets = new List<string>();
    }

    public sealed class QQGroupRecord
    {
        public string id, number, sort, status, title;
    }

    public sealed class Sample
    {
        public string name, url;
        public long duration_ms;
    }

    public sealed class Poster
    {
        public string heng, shu;
    }

    public sealed class Hall
    {
        public string id, title, desc, type, notice;
        public Poster images;
        public int stream_key;
        public PlayUrls play_url;
        public List<string> channels = new List<string>();
        public List<Programme> programs = new List<Programme>();
        public List<Room> rooms = new List<Room>();
    }

    public sealed class PlayUrls
    {
        public LiveStream hd, sd;
    }

    public sealed class LiveStream
    {
        public string rtmp_url, hls_url, hdlp_url;
    }

    public sealed class Programme
    {
        public string id, title, desc, type;
        public Poster posts;
        public long video_length;
    }

    public sealed class Room
    {
        public string id, chatid, roomname, channel, movie, notice;
        /// <summary>Members present without a socket (seat 1..4 = voice seats, 0 = watcher).</summary>
        public List<UserRecord> members = new List<UserRecord>();
        /// <summary>Number of further watchers made up from the room id.</summary>
        public int watchers;
    }

    public sealed class Photo
    {
        public string big, small;
    }

    /// <summary>The program's UserData, field for field.</summary>
    public sealed class UserRecord
    {
        public string id;
        public int intid;
        public string username, phone, email, score, avatar, desc, reg_time, last_login_time, login_token;
        public double x, y;
        public string inRoomId, roomname, hallId, hallname;
        public int sex, userLocationid;
        public bool isMaster;
        public int age;
        public Photo[] photo;
        public int role;
        public int seat = -1;

        public UserRecord Clone()
        {
            return (UserRecord)MemberwiseClone();
        }

        /// <summary>The profile as other members see it: no login token.</summary>
        public UserRecord Public()
        {
            UserRecord u = Clone();
            u.login_token = null;
            return u;
        }
    }
}
