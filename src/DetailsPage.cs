using Galrinex.VrPlayer.Internal;
using Galrinex.VrPlayer.Model;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Details of a recommended video, opened by HotItem with a HomeToDetailsData: cover, title,
/// description, director, actors and tags, a play button, and back (button or Escape).
/// </summary>
public class DetailsPage : UIPage
{
    private CoverItem cover;
    private Text txtInfo, txtDirector, txtActors, txtTags;

    public DetailsPage() : base(UIType.Root3D, UIMode.HideOther)
    {
        uiPath = "UIPrefabs/DetailsPage";
    }

    public override void Awake(GameObject go)
    {
        cover = new CoverItem(go, "Img", null, "TxtTitle", "BtnPlay");
        txtInfo = transform.Find("TxtInfo").GetComponent<Text>();
        txtDirector = transform.Find("TxtDirector").GetComponent<Text>();
        txtActors = transform.Find("TxtActors").GetComponent<Text>();
        txtTags = transform.Find("TxtTags").GetComponent<Text>();
        transform.Find("BtnBack").GetComponent<Button>().onClick.AddListener(OnClickBack);
        CurvedUI.CurvedUISettings curved = GameObject.Find("UIRoot/WorldRoot").GetComponent<CurvedUI.CurvedUISettings>();
        if (curved != null)
        {
            curved.AddEffectToChildren();
        }
    }

    public override void Refresh()
    {
        // Paired with the removal in Hide.
        InputManager.OnEscapeClick += OnClickBack;
        HomeToDetailsData details = (HomeToDetailsData)data;
        cover.Show(details.title, details.imgURL, OnClickPlay);
        txtInfo.text = details.info;
        txtDirector.text = details.director;
        txtActors.text = details.actors;
        txtTags.text = string.Empty;
        if (details.tags != null)
        {
            foreach (Tag tag in details.tags)
            {
                txtTags.text += tag.title + " ";
            }
        }
    }

    public override void Hide()
    {
        InputManager.OnEscapeClick -= OnClickBack;
        cover.Clear();
        base.Hide();
    }

    /// <summary>
    /// DetailsPlay plays a recorded video by its set and video id, which the details carry.
    /// </summary>
    private void OnClickPlay()
    {
        HomeToDetailsData details = (HomeToDetailsData)data;
        LocalRecordModel record = new LocalRecordModel
        {
            id = details.vSetId,
            videoId = details.videoId,
            videoName = details.title,
            imagePath = details.imgURL,
            description = details.info
        };
        CoverItem.PlayRecord(record, cover.CacheImage);
    }

    private void OnClickBack()
    {
        UIManager.ClosePage<DetailsPage>();
    }
}
