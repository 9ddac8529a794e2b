using System.Collections.Generic;
using Galrinex.VrPlayer.Device;
using Galrinex.VrPlayer.Model;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Keeps the progress of the shown downloads current. MyPage adds it to the cache tab, so it runs
/// only while that tab shows: once a second it reads the phone's downloads again and rewrites the
/// state of each slot whose download is still the one the slot shows.
/// </summary>
public class CachePageRequest : MonoBehaviour
{
    /// <summary>
    /// The page shown and the url and title of the download in each of its slots: MyPage sets the
    /// page and empties the lists before it fills the items, and each CacheItem adds its own.
    /// </summary>
    public static int pageNumber = 1;
    public static List<string> title = new List<string>();
    public static List<string> url = new List<string>();

    void OnEnable()
    {
        InvokeRepeating("RequestCache", 1f, 1f);
    }

    void OnDisable()
    {
        CancelInvoke("RequestCache");
    }

    private void RequestCache()
    {
        Galrinex.VrPlayer.Model.CacheModel[] list = JsonUtility.FromJson<CacheData>(BaseDevice.GetDevice().GetLocalCache()).data;
        for (int i = 0; i < url.Count; i++)
        {
            // MyPage shows eight downloads a page, so slot i holds download i + 8 * (page - 1).
            int index = i + 8 * (pageNumber - 1);
            if (list == null || index >= list.Length)
            {
                return;
            }
            if (list[index].url == url[i] && list[index].title == title[i])
            {
                transform.Find("Page/GridGroup/CacheItem" + i + "/TxtState").GetComponent<Text>().text = CacheItem.GetStateText(list[index]);
            }
        }
    }
}
