/*
 * Shows a cinema video list in the 3D root, with a scroller and a poster image. Awake adds a
 * CinemaVideosScroller to the Root child, and each Refresh calls its Init after the base refresh.
 * GetPostUrl picks the poster pair of the program airing now, and RefreshPoster loads the first
 * non-empty url of that pair into rawImagePost, replacing the previous texture.
 */
using System;
using UnityEngine;
using Galrinex.VrPlayer.Internal;
using Galrinex.VrPlayer.Model;
using Galrinex.VrPlayer.Delegate;
using UnityEngine.UI;

public class LiveCinemaVideoListPage : BasePlayerUIPage
{
    private RawImage rawImagePost;
    private CinemaVideosScroller videosScroller;

    public LiveCinemaVideoListPage() : base(UIType.Root3D, UIMode.DoNothing)
    {
        uiPath = "UIPrefabs/LiveCinemaVideoListPage";
    }

    public override void Awake(GameObject go)
    {
        rawImagePost = go.transform.FindChild("Root/rawImagePost").GetComponent<RawImage>();

        // Added in Awake, so each page object gets one scroller, which is then re-initialised on
        // every Refresh.
        videosScroller = go.transform.FindChild("Root").gameObject.AddComponent<CinemaVideosScroller>();
    }
    public override void Refresh()
    {
        base.Refresh();
        videosScroller.Init();
    }

    public override void Hide()
    {
        base.Hide();
    }

    /// <summary>
    /// Needs an array of at least two entries; index 0 wins over index 1, and with both empty the
    /// current poster stays.
    /// </summary>
    void RefreshPoster(string[] urls)
    {
        string url;
        if (!string.IsNullOrEmpty(urls[0]))
        {
            url = urls[0];
        }
        else if (!string.IsNullOrEmpty(urls[1]))
        {
            url = urls[1];
        }
        else
        {
            return;
        }
        Singleton<NetworkManager>.Instance.Request(url, (Texture2D tex) =>
        {
            // The old texture is destroyed only when a different one arrives, so receiving the
            // same texture again does not destroy the one on display.
            if (tex != rawImagePost.texture)
            {
                UnityEngine.Object.DestroyImmediate(rawImagePost.texture, true);
            }
            rawImagePost.texture = tex;
        });
    }

    private string[] GetPostUrl(ProgramModel[] data)
    {
        string[] urls = new string[2];
        // now is compared with start_time and start_time plus video_length, so all three must
        // share one unit; with start 1000 and length 600 an entry counts as airing for now between
        // 1001 and 1599.
        long now = Utils.ConvertDateTimeToInt10(DateTime.Now);
        for (int ix = 0; ix < data.Length; ++ix)
        {
            long beginTime = data[ix].start_time;
            long endTime = beginTime + data[ix].video_length;
            // The entry airing now, or the first with start_time 0, is taken as is.
            if ((now > beginTime && now < endTime) || beginTime == 0)
            {
                urls = new string[] { data[ix].posts.shu, data[ix].posts.heng };

                break;
            }
            // Until one is found the first entry's posters are kept, so with none airing the first
            // entry is shown. An empty array returns two null urls.
            if (ix < 1)
            {
                urls = new string[] { data[ix].posts.shu, data[ix].posts.heng };
            }
        }
        return urls;
    }
}
