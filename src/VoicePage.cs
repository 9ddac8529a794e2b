using Galrinex.VrPlayer.Internal;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The voice seats of the live cinema room: each VIP member at his seat (1 to 4) with name and
/// voice on or off, kept up to date while members join, leave and switch voice.
/// </summary>
public class VoicePage : UIPage
{
    private Transform[] seats = new Transform[4];

    public VoicePage() : base(UIType.Root3D, UIMode.DoNothing)
    {
        uiPath = "UIPrefabs/VoicePage";
    }

    public override void Awake(GameObject go)
    {
        for (int i = 0; i < seats.Length; i++)
        {
            seats[i] = go.transform.Find("Seat" + (i + 1));
        }
    }

    public override void Refresh()
    {
        Singleton<RoomManager>.Instance.OnMembersChanged -= ShowSeats;
        Singleton<RoomManager>.Instance.OnMembersChanged += ShowSeats;
        ShowSeats();
    }

    public override void Hide()
    {
        Singleton<RoomManager>.Instance.OnMembersChanged -= ShowSeats;
        base.Hide();
    }

    /// <summary>
    /// A seat nobody holds is hidden.
    /// </summary>
    private void ShowSeats()
    {
        UserData[] vips = CinemaRoomProxy.Instance.Model.room.vusers;
        for (int i = 0; i < seats.Length; i++)
        {
            UserData user = null;
            for (int j = 0; j < vips.Length; j++)
            {
                if (vips[j].seat == i + 1)
                {
                    user = vips[j];
                }
            }
            seats[i].gameObject.SetActive(user != null);
            if (user != null)
            {
                bool isOn = Singleton<RoomManager>.Instance.IsVoiceOn(user.id);
                seats[i].Find("Name").GetComponent<Text>().text = user.username;
                seats[i].Find("VoiceOn").gameObject.SetActive(isOn);
                seats[i].Find("VoiceOff").gameObject.SetActive(!isOn);
            }
        }
    }
}
