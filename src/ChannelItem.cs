/*
 * Binds one channel toggle to its page: Init sets the label, and turning the toggle on makes the
 * page select that channel and load its room list.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChannelItem
{
    private Text name;
    private Toggle toggle;
    private string data;
    private GameObject obj;

    public ChannelItem(GameObject go, CinemaHallPage page)
    {
        obj = go;
        name = go.transform.FindChild("Text").GetComponent<Text>();
        toggle = go.GetComponent<Toggle>();
        toggle.onValueChanged.AddListener((bool state) =>
        {
            // Turning off does nothing, and one fixed label loads the default list instead of a
            // channel list.
            if (!state) return;
            page.SetCurrentChannel(data);
            if (data == "全部房间") page.GetDefaultRoomList();
            else page.GetChannelRoomList(data);
        });
    }

    public void Init(string _data)
    {
        data = _data;
        name.text = _data;
    }

    public void SetActive(bool state)
    {
        obj.SetActive(state);
    }
}
