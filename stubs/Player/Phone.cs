// Stand-in for the phone's native layer (the Android activity the program calls through Unity's Java
// bridge): the signed-in user, favourites, watch history, resume positions, downloads, local videos
// and volume, kept in files under VRPLAYER_DATA; and the room socket to VRPLAYER_ROOM.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine;

namespace VrPlayer.Player
{
    /// <summary>A record of the favourites and the watch history, as the program's LocalRecordModel reads it.</summary>
    public class Record
    {
        public string id;
        public string videoId;
        public string description;
        public string imagePath;
        public bool isSelect;
        public long updateTime;
        public string videoName;
    }

    /// <summary>The Java class "com.unity3d.player.UnityPlayer": its static currentActivity.</summary>
    public class UnityPlayerClass
    {
        public PhoneActivity currentActivity;
    }

    public class PhoneActivity
    {
        public const string DefaultRoom = "127.0.0.1:9090";

        readonly string session = Guid.NewGuid().ToString("N");
        readonly RoomSocket socket = new RoomSocket();
        float volume = 0.5f;

        static string Data
        {
            get { return Settings.DataFolder; }
        }

        static string PhoneFile(string name)
        {
            string dir = Path.Combine(Data, "phone");
            Directory.CreateDirectory(dir);
            return Path.Combine(dir, name);
        }

        static T Load<T>(string name) where T : new()
        {
            string file = PhoneFile(name);
            return File.Exists(file) ? JsonConvert.DeserializeObject<T>(File.ReadAllText(file)) : new T();
        }

        static void Save(string name, object value)
        {
            File.WriteAllText(PhoneFile(name), JsonConvert.SerializeObject(value, Formatting.Indented));
        }

        /// <summary>A reply in the program's list shape: {"code":0,"message":"","total":n,"data":[...]}.</summary>
        static string List(System.Collections.ICollection items)
        {
            return JsonConvert.SerializeObject(new { code = 0, message = "Success", total = items.Count, data = items });
        }

        public string GetPlateform() { return "android"; }
        public string GetAppVersion() { return "2.1.0"; }
        public string GetSystemSession() { return session; }
        public string GetSystemVersion() { return "Android 9 (stand-in phone)"; }

        public string GetDeviceId()
        {
            string file = PhoneFile("device-id");
            if (!File.Exists(file)) File.WriteAllText(file, Guid.NewGuid().ToString("N"));
            return File.ReadAllText(file).Trim();
        }

        /// <summary>The user signed in on the portrait app: user.json in the data folder, or "" when nobody is.</summary>
        public string GetUserData()
        {
            string file = Path.Combine(Data, "user.json");
            return File.Exists(file) ? File.ReadAllText(file) : string.Empty;
        }

        static void Put(string file, string setId, string name, string imgURL, string info, string videoId)
        {
            List<Record> records = Load<List<Record>>(file);
            records.RemoveAll(r => r.id == setId);
            records.Insert(0, new Record
            {
                id = setId,
                videoId = videoId,
                videoName = name,
                imagePath = imgURL,
                description = info,
                updateTime = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds()
            });
            Save(file, records);
        }

        public void AddWatchHistory(string setId, string name, string imgURL, string info, string videoId)
        {
            Put("history.json", setId, name, imgURL, info, videoId);
        }

        public string GetWitchHistory() { return List(Load<List<Record>>("history.json")); }

        public void AddCollect(string setId, string name, string imgURL, string info, string videoId)
        {
            Put("favourites.json", setId, name, imgURL, info, videoId);
        }

        public void DeleteCollect(string setId)
        {
            List<Record> records = Load<List<Record>>("favourites.json");
            records.RemoveAll(r => r.id == setId);
            Save("favourites.json", records);
        }

        public bool IsCollected(string setId) { return Load<List<Record>>("favourites.json").Any(r => r.id == setId); }
        public string GetMyCollect() { return List(Load<List<Record>>("favourites.json")); }

        public float GetTempPlayTime(string setId)
        {
            float time;
            return setId != null && Load<Dictionary<string, float>>("playtime.json").TryGetValue(setId, out time) ? time : 0f;
        }

        public void SetTempPlayTime(string setId, float time)
        {
            if (setId == null) return;
            Dictionary<string, float> times = Load<Dictionary<string, float>>("playtime.json");
            times[setId] = time;
            Save("playtime.json", times);
        }

        /// <summary>The downloads the portrait app made: phone/downloads.json, records in the program's CacheModel shape.</summary>
        static List<Dictionary<string, string>> Downloads()
        {
            return Load<List<Dictionary<string, string>>>("downloads.json");
        }

        /// <summary>The local file of a finished download of the URL, or "".</summary>
        public string IsDownload(string url)
        {
            foreach (Dictionary<string, string> d in Downloads())
            {
                string remote, local, state, finish;
                if (d.TryGetValue("url", out remote) && remote == url && d.TryGetValue("curState", out state) && d.TryGetValue("FINISH", out finish)
                    && state == finish && d.TryGetValue("localurl", out local) && File.Exists(local)) return local;
            }
            return string.Empty;
        }

        public string GetLocalCache() { return List(Downloads()); }

        /// <summary>The video files in the videos folder, each with a thumbnail of the same name if there is one.</summary>
        public string GetLocal()
        {
            string dir = Path.Combine(Data, "videos");
            List<object> videos = new List<object>();
            if (Directory.Exists(dir))
            {
                foreach (string file in Directory.GetFiles(dir).OrderBy(f => f, StringComparer.Ordinal))
                {
                    string ext = Path.GetExtension(file).ToLowerInvariant();
                    if (ext != ".mp4" && ext != ".mkv" && ext != ".mov" && ext != ".avi") continue;
                    string thumb = new[] { ".jpg", ".png" }.Select(e => Path.ChangeExtension(file, e)).FirstOrDefault(File.Exists);
                    videos.Add(new { videoPath = file, videoName = Path.GetFileNameWithoutExtension(file), imagePath = thumb ?? string.Empty });
                }
            }
            return List(videos);
        }

        public float GetVolumeNow() { return volume; }

        public void SetVolume(float value)
        {
            volume = Mathf.Clamp01(value);
            Debug.Log("phone: volume " + volume);
        }

        public void ResetScreen()
        {
            Debug.Log("phone: screen reset after the keyboard");
        }

        /// <summary>Connects to VRPLAYER_ROOM (never the address the program names) and logs in.</summary>
        public void InitServer(string userJson, string objName, string method, string ip)
        {
            string room = Environment.GetEnvironmentVariable("VRPLAYER_ROOM");
            socket.Connect(string.IsNullOrEmpty(room) ? DefaultRoom : room, userJson, objName, method);
        }

        public void StopServer() { socket.Stop(); }
        public void Send(int proto, string msg) { socket.Send(proto, msg); }
    }
}
