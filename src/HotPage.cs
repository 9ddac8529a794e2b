/*
 * Fills up to seven tiles with recommended resources fetched from a remote endpoint, loading them
 * only once per page instance. Awake wraps each HotItem child and wires the history and collect
 * buttons, Refresh subscribes the escape handler and requests data while `first` is still set, and
 * Hide unsubscribes it again. OnRespond clears every tile, parses the JSON and fills as many tiles
 * as there are resources, then clears `first` so later visits keep the loaded tiles.
 */
using System.Collections.Generic;
using System.Security.Cryptography;
using Galrinex.VrPlayer.Internal;
using Galrinex.VrPlayer.Model;
using UnityEngine;
using UnityEngine.UI;

/**
 * HotPage
 * 
 * Description: HotPage, loads up to 7 recommended resources
 * 
 * */

public class HotPage : UIPage
{
    private List<HotItem> hotItemList = new List<HotItem>();

    ///load data once
    private bool first = true;

    /// <summary>
    /// Computed once in Awake by Utils.EncryptToken.
    /// </summary>
    private string encryptToken = string.Empty;

    public HotPage() : base(UIType.Root3D, UIMode.HideOther)
    {
        uiPath = "UIPrefabs/HotPage";
    }

    public override void Awake(GameObject go)
    {
        for (int i = 0; i < 7; ++i)
        {
            Transform itemTrans = transform.Find("HotItem" + i);
            // Tiles missing from the prefab are skipped, so the list may hold fewer than 7 entries.
            if (itemTrans == null)
            {
                continue;
            }
            HotItem item = new HotItem(itemTrans.gameObject);
            hotItemList.Add(item);
        }

        transform.Find("HistoryBtn").GetComponent<Button>().onClick.AddListener(OnClickHistory);
        transform.Find("CollectBtn").GetComponent<Button>().onClick.AddListener(OnClickCollect);

        encryptToken = Utils.EncryptToken();

        var curvedUISettings = GameObject.Find("UIRoot/WorldRoot").GetComponent<CurvedUI.CurvedUISettings>();
        if (curvedUISettings != null)
        {
            curvedUISettings.AddEffectToChildren();
        }
    }

    public override void Refresh()
    {
        InputManager.OnEscapeClick += OnClickBack;
        if (first)
        {
            RequestHotRecommend();
        }
    }

    public override void Hide()
    {
        InputManager.OnEscapeClick -= OnClickBack;
        base.Hide();
    }

    void RequestHotRecommend()
    {
        // `first` is only cleared when a response is handled, so every Refresh before then sends
        // another request.
        Singleton<NetworkManager>.Instance.Request("https://app.videoservice.example/v1/recommend/unity-index", null, OnRespond, true);
    }

    void OnRespond(string data)
    {
        for (int i = 0; i < hotItemList.Count; ++i)
        {
            hotItemList[i].Clear();
        }

        RecommandData recommandData = JsonUtility.FromJson<RecommandData>(data);
        HotModel model = recommandData.data;
        Resource[] resouce_info = model.resources;
        int size;
        // Fills the smaller of the two counts: with 7 tiles and 10 resources 7 are filled, with 5
        // resources tiles 5 and 6 stay cleared.
        if (hotItemList.Count >= resouce_info.Length)
        {
            size = resouce_info.Length;
        }
        else
        {
            size = hotItemList.Count;
        }
        for (int i = 0; i < size; ++i)
        {
            hotItemList[i].InitItem(resouce_info[i]);
        }
        // Only reached once parsing succeeds; if FromJson or the nested fields fail, `first` stays
        // true and the next Refresh asks again.
        first = false;
    }

    void OnClickHistory()
    {
        UIManager.ShowPage<HistoryPage>();
    }
    void OnClickCollect()
    {
        UIManager.ShowPage<Collectpage>();
    }

    void OnClickBack()
    {
        // Tiles are cleared before a forced garbage collection and the load of the "Start" scene.
        for (int i = 0; i < hotItemList.Count; ++i)
        {
            hotItemList[i].Clear();
        }
        System.GC.Collect();
        SceneController.LoadScene("Start");
    }
}
