/*
 * Scroll item for one cinema video row. Init finds four child Text components by name, so the
 * item's object needs children txtName, txtDuration, txtStartTime and txtVideoState.
 */
using UnityEngine;
using UnityEngine.UI;
using Galrinex.VrPlayer.Internal;
using Galrinex.VrPlayer.Model;

public class CinemaVideosScrollItem : BaseScrollItem
{
    public Text txtVideoName;
    public Text txtDuration;
    public Text txtStartTime;
    public Text txtPlayState;
    public CinemaVideosScrollItem()
    {

    }

    public override void Init()
    {
        txtVideoName = transform.FindChild("txtName").GetComponent<Text>();
        txtDuration = transform.FindChild("txtDuration").GetComponent<Text>();        
        txtStartTime = transform.FindChild("txtStartTime").GetComponent<Text>();
        txtPlayState = transform.FindChild("txtVideoState").GetComponent<Text>();
    }
}
