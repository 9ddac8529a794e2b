using Galrinex.VrPlayer.Internal;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A VR channel button of ChannelListPage: shows the channel's logo and opens ChannelPage with the
/// channel. (The live cinema's channel toggle is ChannelItem.)
/// </summary>
public class VRChannelItem
{
    private RawImage image;
    private Button btnEntry;
    private ChannelModel itemData;

    public VRChannelItem(GameObject obj)
    {
        image = obj.GetComponent<RawImage>();
        btnEntry = obj.GetComponent<Button>();
    }

    public void InitItem(InfoModel data)
    {
        itemData = new ChannelModel(data, true);
        btnEntry.onClick.RemoveAllListeners();
        btnEntry.onClick.AddListener(OnClickItem);
        Singleton<UIRoot>.Instance.StartCoroutine(WebRequest.GET(itemData.ImgUrl, (WWW www) => { image.texture = www.texture; }));
    }

    private void OnClickItem()
    {
        UIManager.ShowPage<ChannelPage>(itemData);
    }
}
