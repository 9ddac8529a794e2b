using Galrinex.VrPlayer.Model;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The hall view of the cinema hall page: the selected hall's poster and what its playbill has on
/// now and next.
/// </summary>
public class HallPlayPanel
{
    private RawImage poster;
    private Texture defaultImage;
    private Text txtNow;
    private Text txtNext;

    public HallPlayPanel(GameObject go)
    {
        poster = go.transform.FindChild("ImgPoster").GetComponent<RawImage>();
        // The prefab's own texture is the placeholder that ClearImage restores and never destroys.
        defaultImage = poster.texture;
        txtNow = go.transform.FindChild("TxtNow").GetComponent<Text>();
        txtNext = go.transform.FindChild("TxtNext").GetComponent<Text>();
    }

    public void ClearImage()
    {
        if (poster.texture != defaultImage)
        {
            Object.DestroyImmediate(poster.texture, true);
            poster.texture = defaultImage;
        }
    }

    /// <summary>
    /// Shows the hall's landscape poster (the portrait one when it has none) and asks for its
    /// playbill.
    /// </summary>
    public void InitItem(string hallId)
    {
        foreach (HallModel hall in CinemaHallProxy.Instance.CinemaHallData.halls)
        {
            if (hall.id == hallId && hall.images != null)
            {
                string url = string.IsNullOrEmpty(hall.images.heng) ? hall.images.shu : hall.images.heng;
                if (!string.IsNullOrEmpty(url))
                {
                    Singleton<NetworkManager>.Instance.Request(url, OnPoster);
                }
            }
        }
        CinemaHallProxy.Instance.OnPlaybillRespond -= OnPlaybill;
        CinemaHallProxy.Instance.OnPlaybillRespond += OnPlaybill;
        CinemaHallProxy.Instance.RequestPlaybill(hallId);
    }

    public void RemoveCallback()
    {
        CinemaHallProxy.Instance.OnPlaybillRespond -= OnPlaybill;
    }

    private void OnPoster(Texture2D tex)
    {
        ClearImage();
        poster.texture = tex;
    }

    /// <summary>
    /// The programme with start_time 0 is on now, the one after it next; with none on, the first
    /// is next.
    /// </summary>
    private void OnPlaybill(PlaybillData data)
    {
        ProgramModel[] program = data.data.program;
        int now = -1;
        for (int i = 0; i < program.Length && now < 0; i++)
        {
            if (program[i].start_time == 0)
            {
                now = i;
            }
        }
        txtNow.text = now < 0 ? string.Empty : program[now].title;
        txtNext.text = now + 1 < program.Length ? program[now + 1].title : string.Empty;
    }
}
