using System;
using System.Security.Cryptography;
using System.Text;
using Galrinex.VrPlayer.Device;
using UnityEngine;

/// <summary>
/// Helpers shared by the pages: time and date conversions, the request token, the reply decoding
/// and the names of definitions and video types.
/// </summary>
public static class Utils
{
    private static readonly DateTime Epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

    /// <summary>
    /// Runs the action when the phone is online; otherwise tells the user and does nothing.
    /// </summary>
    public static void CheckNetState(Action onOnline)
    {
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            CommonTipManager.ShowDialogTip("网络未连接，请检查网络设置");
            return;
        }
        if (onOnline != null)
        {
            onOnline();
        }
    }

    /// <summary>
    /// Seconds since 1970 (a 10-digit number).
    /// </summary>
    public static long ConvertDateTimeToInt10(DateTime time)
    {
        return (long)(time.ToUniversalTime() - Epoch).TotalSeconds;
    }

    /// <summary>
    /// The UTC time of a count of seconds since 1970.
    /// </summary>
    public static DateTime ConvertIntToDateTime(long seconds)
    {
        return Epoch.AddSeconds(seconds);
    }

    /// <summary>
    /// Milliseconds as "hh:mm:ss", e.g. 90000 gives "00:01:30".
    /// </summary>
    public static string ConvertTimeIntToStr(double ms)
    {
        long total = (long)(Math.Max(0, ms) / 1000);
        return string.Format("{0:00}:{1:00}:{2:00}", total / 3600, total / 60 % 60, total % 60);
    }

    /// <summary>
    /// Decodes the server's Base64 replies (UTF-8 text).
    /// </summary>
    public static string DecodeBase64(string text)
    {
        return Encoding.UTF8.GetString(Convert.FromBase64String(text));
    }

    /// <summary>
    /// The token sent with every request: the time in seconds and an MD5 of the device id with
    /// that time.
    /// </summary>
    public static string EncryptToken()
    {
        string time = ConvertDateTimeToInt10(DateTime.Now).ToString();
        string device = BaseDevice.GetDevice().GetDeviceId();
        using (MD5 md5 = MD5.Create())
        {
            byte[] hash = md5.ComputeHash(Encoding.UTF8.GetBytes(device + time));
            return time + "." + BitConverter.ToString(hash).Replace("-", string.Empty).ToLowerInvariant();
        }
    }

    /// <summary>
    /// The name of a definition's URL field in a play record.
    /// </summary>
    public static string GetDefinitionStr(Definition definition)
    {
        switch (definition)
        {
            case Definition.SD:
                return "sd_url";
            case Definition.UHD:
                return "uhd_url";
            default:
                return "hd_url";
        }
    }

    /// <summary>
    /// A 64-bit FNV-1a hash of the text, stable from run to run.
    /// </summary>
    public static long GetInt64HashCode(string text)
    {
        ulong hash = 14695981039346656037UL;
        foreach (byte b in Encoding.UTF8.GetBytes(text))
        {
            hash = (hash ^ b) * 1099511628211UL;
        }
        return (long)hash;
    }

    public static T Load<T>(string path) where T : UnityEngine.Object
    {
        return Resources.Load<T>(path);
    }

    /// <summary>
    /// The name a play record gives each video type, in VideoType order.
    /// </summary>
    public static readonly string[] VideoTypeNames =
    {
        "vr", "vr_letf_right", "vr_top_bottom", "180_left_right", "180_top_bottom", "3d_left_right", "3d_top_bottom", "2d_common", "2d_cinema"
    };

    /// <summary>
    /// The label the play-mode picker shows for each video type, in VideoType order.
    /// </summary>
    private static readonly string[] VideoTypeLabels =
    {
        "全景", "左右360", "上下360", "左右180", "上下180", "左右3D", "上下3D", "原片2D", "影院2D"
    };

    /// <summary>
    /// The label of a video type as the play-mode picker shows it.
    /// </summary>
    public static string ParseVideoTypeName(VideoType type)
    {
        return VideoTypeLabels[(int)type];
    }

    /// <summary>
    /// Maps a picker label back to the type name a play record carries; an unknown label gives "".
    /// </summary>
    public static string ParseNativeVideoType(string label)
    {
        int index = Array.IndexOf(VideoTypeLabels, label);
        return index < 0 ? string.Empty : VideoTypeNames[index];
    }
}
