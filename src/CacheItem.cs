using Galrinex.VrPlayer.Model;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A download in MyPage's cache tab, on the same tile as NativeItem: cover, title and the
/// download's state with its progress, which CachePageRequest keeps current while the tab shows.
/// Play goes through DetailsPlay, which takes the downloaded file for each definition that has one.
/// </summary>
public class CacheItem : CoverItem
{
    private Text txtState;

    public Galrinex.VrPlayer.Model.CacheModel ItemData { get; private set; }

    public CacheItem(GameObject obj)
        : base(obj, "BtnGroup", "BtnGroup/Logo", "TxtTitle", "BtnPlay")
    {
        txtState = obj.transform.FindChild("TxtState").GetComponent<Text>();
    }

    public void InitItem(Galrinex.VrPlayer.Model.CacheModel data)
    {
        ItemData = data;
        Show(data.title, data.image, Play);
        txtState.text = GetStateText(data);
        // Tells CachePageRequest which download this slot of the page shows.
        CachePageRequest.url.Add(data.url);
        CachePageRequest.title.Add(data.title);
    }

    public override void Clear()
    {
        base.Clear();
        txtState.text = null;
    }

    /// <summary>
    /// The record carries its own state values (DOWNLOADING, FINISH, PAUSE, WAITING) to compare
    /// curState with; pecent is the share done, speed the current rate.
    /// </summary>
    public static string GetStateText(Galrinex.VrPlayer.Model.CacheModel data)
    {
        if (data.curState == data.FINISH)
        {
            return "已下载";
        }
        if (data.curState == data.DOWNLOADING)
        {
            return data.pecent + "%  " + data.speed;
        }
        if (data.curState == data.PAUSE)
        {
            return "已暂停  " + data.pecent + "%";
        }
        return "等待下载";
    }

    /// <summary>
    /// id is the video set and vid the video, the ids DetailsPlay asks the server with.
    /// </summary>
    private void Play()
    {
        LocalRecordModel record = new LocalRecordModel
        {
            id = ItemData.id,
            videoId = ItemData.vid,
            videoName = ItemData.title,
            imagePath = ItemData.image
        };
        PlayRecord(record, CacheImage);
    }
}
