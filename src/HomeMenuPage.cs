/*
 * Builds a 3D menu with two rows of seven category toggles, a full row and a compact row, and each
 * pair of matching toggles is wired to the same handler. Each handler ignores switch-off events,
 * turns both toggles of its pair on, stores its index in AppConst.homeToggleIndex and asks
 * UIManager to show the matching category page. Refresh reads that index back to reselect the last
 * category when the menu reappears, or closes the menu if the "FirstUseFlag" preference key is
 * missing. The row objects and several toggles are static, so Awake must run before MenuBig,
 * MenuSmall, MenuSwitch or any handler uses them.
 */
using System.Collections.Generic;
using UnityEngine;
using Galrinex.VrPlayer.Internal;
using UnityEngine.UI;
using CurvedUI;
using System;

/**
 * HomeMenuPage
 * 
 * Description: HomeMenuPage
 * have two toggle groups, a big one and a small one, both switch the shown category page
 * 
 * */

public class HomeMenuPage : UIPage
{
    /// <summary>
    /// Static fields are shared by all instances and are only filled in Awake; before that they are
    /// null.
    /// </summary>
    public static Toggle toggleHot;
    private Toggle toggleChannel;
    public static Toggle toggleThreeD;
    public static Toggle toggleSpe;
    private Toggle toggleMy;
    private Toggle toggleSub;
    private Toggle toggleHall;
    public static Toggle toggleHotSmall;
    public static Toggle toggleThreeDSmall;
    public static Toggle toggleSpeSmall;
    private Toggle toggleChannelSmall;
    private Toggle toggleMySmall;
    private Toggle toggleSubSmall;
    private Toggle toggleHallSmall;
    /// <summary>
    /// Parent objects of the full and compact rows; showing or hiding them decides which row of
    /// toggles is visible.
    /// </summary>
    public static GameObject toogleGroupBig;
    public static GameObject toogleGroupSmall;
    /// <summary>
    /// Filled in Awake in the order hot, latest, special, channel, my, subject, hall, and read by
    /// ToggleSetactiv to switch a whole row off.
    /// </summary>
    public List<Toggle> toogleListBig = new List<Toggle>();
    public List<Toggle> toogleListSmall = new List<Toggle>();

    public HomeMenuPage() : base(UIType.Root3D, UIMode.DoNothing)
    {
        uiPath = "UIPrefabs/HomeMenu";
    }

    public override void Awake(GameObject go)
    {
        // Paths are relative to this page's transform, so the prefab must contain these children;
        // a missing one makes Find return null and the chained call throws.
        toogleGroupBig = transform.Find("GridGroup").gameObject;
        toogleGroupSmall = transform.Find("GridGroupSmall").gameObject;
        toggleHot = transform.Find("GridGroup/HotBtn").GetComponent<Toggle>();
        toogleListBig.Add(toggleHot);
        toggleThreeD = transform.Find("GridGroup/LatestBtn").GetComponent<Toggle>();
        toogleListBig.Add(toggleThreeD);
        toggleSpe = transform.Find("GridGroup/SpecialBtn").GetComponent<Toggle>();
        toogleListBig.Add(toggleSpe);
        toggleChannel = transform.Find("GridGroup/ChannelBtn").GetComponent<Toggle>();
        toogleListBig.Add(toggleChannel);
        toggleMy = transform.Find("GridGroup/MyBtn").GetComponent<Toggle>();
        toogleListBig.Add(toggleMy);
        toggleSub = transform.Find("GridGroup/SubjectBtn").GetComponent<Toggle>();
        toogleListBig.Add(toggleSub);
        toggleHall = transform.Find("GridGroup/HallBtn").GetComponent<Toggle>();
        toogleListBig.Add(toggleHall);

        toggleHotSmall = transform.Find("GridGroupSmall/HotBtn").GetComponent<Toggle>();
        toogleListSmall.Add(toggleHotSmall);
        toggleThreeDSmall = transform.Find("GridGroupSmall/LatestBtn").GetComponent<Toggle>();
        toogleListSmall.Add(toggleThreeDSmall);
        toggleSpeSmall = transform.Find("GridGroupSmall/SpecialBtn").GetComponent<Toggle>();
        toogleListSmall.Add(toggleSpeSmall);
        toggleChannelSmall = transform.Find("GridGroupSmall/ChannelBtn").GetComponent<Toggle>();
        toogleListSmall.Add(toggleChannelSmall);
        toggleMySmall = transform.Find("GridGroupSmall/MyBtn").GetComponent<Toggle>();
        toogleListSmall.Add(toggleMySmall);
        toggleSubSmall = transform.Find("GridGroupSmall/SubjectBtn").GetComponent<Toggle>();
        toogleListSmall.Add(toggleSubSmall);
        toggleHallSmall = transform.Find("GridGroupSmall/HallBtn").GetComponent<Toggle>();
        toogleListSmall.Add(toggleHallSmall);

        // onValueChanged fires for both on and off changes, which is why every handler returns at
        // once on false.
        toggleHot.onValueChanged.AddListener(OnClickHotBtn);
        toggleThreeD.onValueChanged.AddListener(OnClickThreeDBtn);
        toggleSpe.onValueChanged.AddListener(OnClickSpeBtn);
        toggleChannel.onValueChanged.AddListener(OnClickChannelBtn);
        toggleSub.onValueChanged.AddListener(OnClickSub);
        toggleMy.onValueChanged.AddListener(OnClickMyBtn);
        toggleHall.onValueChanged.AddListener(OnClickHallBtn);

        // These lookups reach the same compact-row toggles stored above, so both toggles of a pair
        // run the same handler.
        transform.Find("GridGroupSmall/HotBtn").GetComponent<Toggle>().onValueChanged.AddListener(OnClickHotBtn);
        transform.Find("GridGroupSmall/LatestBtn").GetComponent<Toggle>().onValueChanged.AddListener(OnClickThreeDBtn);
        transform.Find("GridGroupSmall/SpecialBtn").GetComponent<Toggle>().onValueChanged.AddListener(OnClickSpeBtn);
        transform.Find("GridGroupSmall/ChannelBtn").GetComponent<Toggle>().onValueChanged.AddListener(OnClickChannelBtn);
        transform.Find("GridGroupSmall/SubjectBtn").GetComponent<Toggle>().onValueChanged.AddListener(OnClickSub);
        transform.Find("GridGroupSmall/HallBtn").GetComponent<Toggle>().onValueChanged.AddListener(OnClickHallBtn);
        transform.Find("GridGroupSmall/MyBtn").GetComponent<Toggle>().onValueChanged.AddListener(OnClickMyBtn);


        // The scene must contain UIRoot/WorldRoot, otherwise Find returns null and GetComponent
        // throws; the curve effect is applied after the menu's objects exist, so they are
        // included.
        CurvedUISettings curveHome = GameObject.Find("UIRoot/WorldRoot").GetComponent<CurvedUISettings>();
        if (curveHome != null)
        {
            curveHome.AddEffectToChildren();
        }
    }

    public override void Refresh()
    {
        // Without this preference key the menu closes itself and selects nothing.
        if (!PlayerPrefs.HasKey("FirstUseFlag"))
        {
            UIManager.ClosePage<HomeMenuPage>();
            return;
        }

        // Setting isOn below raises onValueChanged, which runs the matching handler and shows its
        // page; Unity's Toggle only raises it when the value changes, so a toggle that is already
        // on shows nothing. Index 6 runs OnClickHallBtn, which hides the full row again, so the
        // menu ends on the compact row. Values outside 0 to 6 change nothing.
        MenuBig();
        switch (AppConst.homeToggleIndex)
        {
            case 0:
                toggleHot.isOn = true;
                break;
            case 1:
                MenuBig();
                toggleChannel.isOn = true;
                break;
            case 2:
                MenuBig();
                toggleThreeD.isOn = true;
                break;
            case 3:
                toggleSpe.isOn = true;
                break;
            case 4:
                toggleSub.isOn = true;
                break;
            case 5:
                MenuBig();
                toggleMy.isOn = true;
                break;
            case 6:
                MenuBig();
                toggleHall.isOn = true;
                break;
        }
    }

    public override void Hide()
    {
        base.Hide();
    }

    #region Listener

    /// <summary>
    /// If the paired toggle was off, setting it on re-enters this handler once with true; that
    /// inner call finds both toggles already on, so the nesting stops there.
    /// </summary>
    void OnClickHotBtn(bool toggle)
    {
        if (!toggle)
        {
            return;
        }
        // Both rows are activated and MenuBig then hides the compact one, so the net result is the
        // full row only.
        toogleGroupBig.SetActive(true);
        toogleGroupSmall.SetActive(true);
        toggleHot.isOn = true;
        toggleHotSmall.isOn = true;
        MenuBig();
        AppConst.homeToggleIndex = 0;
        UIManager.ShowPage<HotPage>();
    }
    void OnClickSpeBtn(bool toggle)
    {
        if (!toggle)
        {
            return;
        }
        toogleGroupBig.SetActive(true);
        toogleGroupSmall.SetActive(true);
        toggleSpe.isOn = true;
        toggleSpeSmall.isOn = true;
        MenuBig();
        AppConst.homeToggleIndex = 3;
        UIManager.ShowPage<BrandPage>();
    }
    void OnClickThreeDBtn(bool toggle)
    {
        if (!toggle)
        {
            return;
        }
        // While the 3D page object is active, a repeated selection returns before any state
        // changes and does not show the page again.
        var threeDPage = GameObject.Find("UIRoot/WorldRoot/ThreeDPage");
        if (threeDPage != null && threeDPage.activeSelf)
        {
            return;
        }
        // No MenuBig call here, so both rows stay active after this handler.
        toogleGroupBig.SetActive(true);
        toogleGroupSmall.SetActive(true);
        toggleThreeD.isOn = true;
        toggleThreeDSmall.isOn = true;
        AppConst.homeToggleIndex = 2;
        UIManager.ShowPage<ThreeDPage>();
    }
    void OnClickSub(bool toggle)
    {
        if (!toggle)
        {
            return;
        }
        toogleGroupBig.SetActive(true);
        toogleGroupSmall.SetActive(true);
        toggleSub.isOn = true;
        toggleSubSmall.isOn = true;
        MenuBig();
        AppConst.homeToggleIndex = 4;
        UIManager.ShowPage<SubjectPage>();
    }
    void OnClickChannelBtn(bool toggle)
    {
        if (!toggle)
        {
            return;
        }
        // Same guard as the 3D handler: an active panorama page makes this a no-op.
        var panormaPage = GameObject.Find("UIRoot/WorldRoot/PanormaPage");
        if (panormaPage != null && panormaPage.activeSelf)
        {
            return;
        }
        toogleGroupBig.SetActive(true);
        toogleGroupSmall.SetActive(true);
        toggleChannel.isOn = true;
        toggleChannelSmall.isOn = true;
        AppConst.homeToggleIndex = 1;
        UIManager.ShowPage<PanoramaPage>();
    }

    void OnClickMyBtn(bool toggle)
    {
        if (!toggle)
        {
            return;
        }
        toogleGroupBig.SetActive(true);
        toogleGroupSmall.SetActive(true);
        toggleMy.isOn = true;
        toggleMySmall.isOn = true;
        MenuBig();
        AppConst.homeToggleIndex = 5;
        UIManager.ShowPage<MyPage>();
    }

    void OnClickHallBtn(bool toggle)
    {
        if (!toggle)
        {
            return;
        }

        // The hall handler is the only one that hides the full row, leaving just the compact row
        // visible.
        toogleGroupBig.SetActive(false);
        toogleGroupSmall.SetActive(true);
        toggleHall.isOn = true;
        toggleHallSmall.isOn = true;
        AppConst.homeToggleIndex = 6;
        UIManager.ShowPage<CinemaHallPage>();
    }

    /// <summary>
    /// Forces a garbage collection before loading the "Start" scene.
    /// </summary>
    void OnClickBack()
    {
        System.GC.Collect();
        SceneController.LoadScene("Start");
    }

    /// <summary>
    /// For each row that is currently hidden, every toggle in it is switched off; those changes
    /// reach the handlers with false, so they return without showing a page.
    /// </summary>
    void ToggleSetactiv()
    {
        if (!toogleGroupBig.activeSelf)
        {
            for (int i = 0; i < toogleListBig.Count; i++)
            {
                toogleListBig[i].isOn = false;
            }
        }

        if (!toogleGroupSmall.activeSelf)
        {
            for (int i = 0; i < toogleListSmall.Count; i++)
            {
                toogleListSmall[i].isOn = false;
            }
        }
    }

    #endregion Listener

    #region Menu

    /// <summary>
    /// Shows the compact row unless an active "DetailsPage(Clone)" exists under WorldRoot, in which
    /// case the full row is shown; "(Clone)" is the suffix Unity gives to instantiated objects.
    /// </summary>
    public static void MenuSwitch()
    {
        GameObject detailsPage = GameObject.Find("UIRoot/WorldRoot/DetailsPage(Clone)");
        if (detailsPage == null || !detailsPage.activeSelf)
        {
            MenuSmall();
        }
        else
        {
            MenuBig();
        }
    }

    public static void MenuBig()
    {
        toogleGroupSmall.SetActive(false);
        toogleGroupBig.SetActive(true);
    }

    public static void MenuSmall()
    {

        toogleGroupBig.SetActive(false);
        toogleGroupSmall.SetActive(true);
    }

    #endregion Menu

    public void OnBackClick()
    {
    }
}
