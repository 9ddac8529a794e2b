using UnityEngine;

namespace Galrinex.VrPlayer.Device
{
    /// <summary>
    /// The phone under the player: identity, the user signed in on the portrait app, favourites,
    /// watch history, resume positions, downloads and local videos, volume, and the room socket.
    /// Lists come back as JSON in the Model reply shapes (LocalRecordData, CacheData, LocalData).
    /// </summary>
    public abstract class BaseDevice
    {
        private static BaseDevice device;

        public static BaseDevice GetDevice()
        {
            if (device == null)
            {
                device = new AndroidDevice();
            }
            return device;
        }

        public abstract string GetPlateform();
        public abstract string GetAppVersion();
        public abstract string GetDeviceId();
        public abstract string GetSystemSession();
        public abstract string GetSystemVersion();
        public abstract string GetUserData();

        /// <summary>
        /// Connects the room socket and logs in with userJson; every message received is sent to
        /// objName.method as "id|payload".
        /// </summary>
        public abstract void InitServer(string userJson, string objName, string method, string ip);
        public abstract void StopServer();
        public abstract void Send(int proto, string msg);

        public abstract void AddWatchHistory(string setId, string name, string imgURL, string info, string videoId);
        public abstract string GetWitchHistory();
        public abstract void AddCollect(string setId, string name, string imgURL, string info, string videoId);
        public abstract void DeleteCollect(string setId);
        public abstract bool IsCollected(string setId);
        public abstract string GetMyCollect();

        /// <summary>
        /// Milliseconds from the last play of a video set; -1000 marks it played to the end.
        /// </summary>
        public abstract float GetTempPlayTime(string setId);
        public abstract void SetTempPlayTime(string setId, float time);

        /// <summary>
        /// The local path of a downloaded URL, or "" when it is not downloaded.
        /// </summary>
        public abstract string IsDownload(string url);
        public abstract string GetLocalCache();
        public abstract string GetLocal();

        public abstract float GetVolumeNow();
        public abstract void SetVolume(float volume);
        public abstract void ResetScreen();
    }

    /// <summary>
    /// The Android device: each call goes to the app's activity through Unity's Java bridge.
    /// </summary>
    public class AndroidDevice : BaseDevice
    {
        private readonly AndroidJavaObject activity;

        public AndroidDevice()
        {
            using (AndroidJavaClass player = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                activity = player.GetStatic<AndroidJavaObject>("currentActivity");
            }
        }

        public override string GetPlateform() { return activity.Call<string>("GetPlateform"); }
        public override string GetAppVersion() { return activity.Call<string>("GetAppVersion"); }
        public override string GetDeviceId() { return activity.Call<string>("GetDeviceId"); }
        public override string GetSystemSession() { return activity.Call<string>("GetSystemSession"); }
        public override string GetSystemVersion() { return activity.Call<string>("GetSystemVersion"); }
        public override string GetUserData() { return activity.Call<string>("GetUserData"); }

        public override void InitServer(string userJson, string objName, string method, string ip)
        {
            activity.Call("InitServer", userJson, objName, method, ip);
        }

        public override void StopServer() { activity.Call("StopServer"); }
        public override void Send(int proto, string msg) { activity.Call("Send", proto, msg); }

        public override void AddWatchHistory(string setId, string name, string imgURL, string info, string videoId)
        {
            activity.Call("AddWatchHistory", setId, name, imgURL, info, videoId);
        }

        public override string GetWitchHistory() { return activity.Call<string>("GetWitchHistory"); }

        public override void AddCollect(string setId, string name, string imgURL, string info, string videoId)
        {
            activity.Call("AddCollect", setId, name, imgURL, info, videoId);
        }

        public override void DeleteCollect(string setId) { activity.Call("DeleteCollect", setId); }
        public override bool IsCollected(string setId) { return activity.Call<bool>("IsCollected", setId); }
        public override string GetMyCollect() { return activity.Call<string>("GetMyCollect"); }
        public override float GetTempPlayTime(string setId) { return activity.Call<float>("GetTempPlayTime", setId); }
        public override void SetTempPlayTime(string setId, float time) { activity.Call("SetTempPlayTime", setId, time); }
        public override string IsDownload(string url) { return activity.Call<string>("IsDownload", url); }
        public override string GetLocalCache() { return activity.Call<string>("GetLocalCache"); }
        public override string GetLocal() { return activity.Call<string>("GetLocal"); }
        public override float GetVolumeNow() { return activity.Call<float>("GetVolumeNow"); }
        public override void SetVolume(float volume) { activity.Call("SetVolume", volume); }
        public override void ResetScreen() { activity.Call("ResetScreen"); }
    }
}
