/*
 * Lists the programmes of the current cinema hall's playbill as rows in a scroll view. Init
 * subscribes to the hall proxy's playbill response and requests the playbill for the room's hall.
 * Each response destroys the previous rows and clones a hidden template row once per programme.
 * Before a row's texts are built, SetCurState sets curState from that programme, and SetStytle
 * wraps every text in a rich-text colour tag chosen by it. OnDisable removes the subscription, so
 * Init has to run again after the object is re-enabled.
 */
using System;
using System.Collections.Generic;
using Galrinex.VrPlayer.Model;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class CinemaVideosScroller : MonoBehaviour
{
    /// <summary>
    /// Rows built for the latest playbill, kept so the next response can destroy them before
    /// building new ones.
    /// </summary>
    private List<CinemaVideosScrollItem> shownItemsList = new List<CinemaVideosScrollItem>();
    private RectTransform container;
    private GameObject itemPrefab;
    
    /// <summary>
    /// Shared between SetCurState, SetStytle and the label switch in CreateItem, so it always
    /// describes the programme whose row is being filled.
    /// </summary>
    private PlayState curState;

    private void Awake()
    {
        container = transform.FindChild("videoList/Viewport/ListContent").GetComponent<RectTransform>();
        // The template gets its item component and Init before it is stored and hidden, so every
        // Instantiate clone already carries an initialised component while the template itself
        // never shows.
        transform.FindChild("videoList/Viewport/ListContent/TempVideoInfoItem").gameObject.AddComponent<CinemaVideosScrollItem>().Init();
        itemPrefab = transform.FindChild("videoList/Viewport/ListContent/TempVideoInfoItem").gameObject;
        transform.FindChild("videoList/Viewport/ListContent/TempVideoInfoItem").gameObject.SetActive(false);
    }
    
    private void OnDisable()
    {
        // Pairs with the += in Init; without it a disabled list would still rebuild rows on later
        // responses.
        CinemaHallProxy.Instance.OnPlaybillRespond -= OnViewDataUpdated;
    }

    public void Init()
    {
        CinemaHallProxy.Instance.OnPlaybillRespond += OnViewDataUpdated;
        // The answer arrives later through OnViewDataUpdated.
        CinemaHallProxy.Instance.RequestPlaybill(CinemaRoomProxy.Instance.HallId);
    }


    private void OnViewDataUpdated(PlaybillData data)
    {
        // The rows of an earlier playbill are dropped, so each opening of the list shows one set.
        foreach (CinemaVideosScrollItem item in shownItemsList)
        {
            Destroy(item.gameObject);
        }
        shownItemsList.Clear();
        for (int i = 0; i < data.data.program.Length; i++)
        {
            CreateItem(data.data.program[i]);
        }
    }

    private void CreateItem(ProgramModel program)
    {
        GameObject go = GameObject.Instantiate(itemPrefab);
        go.SetActive(true);
        go.transform.SetParent(container);
        go.transform.localScale = Vector3.one;
        go.transform.localPosition = Vector3.zero;
        Quaternion quaternion = go.transform.rotation;
        quaternion.y = 0;
        go.transform.localRotation = quaternion;
        CinemaVideosScrollItem itemScrollInfo = go.GetComponent<CinemaVideosScrollItem>();
        shownItemsList.Add(itemScrollInfo);
        // Must come before the SetStytle calls below, which read curState for their colour.
        SetCurState(program.start_time,program.video_length);
        itemScrollInfo.txtVideoName.text = SetStytle(FormatString(program.title));
        
        // The length is scaled by 1000 in long arithmetic before conversion, so 90 becomes 90000
        // without int overflow.
        itemScrollInfo.txtDuration.text = SetStytle(Utils.ConvertTimeIntToStr(program.video_length*1000L));
        // A zero start time prints an unstyled dash; SetCurState marks the same programme as
        // Playing.
        if(program.start_time==0)
        {
            itemScrollInfo.txtStartTime.text = "——";
        }
        else
        {
            
            var starTime=Utils.ConvertIntToDateTime(program.start_time);
            DateTime       dt     = TimeZone.CurrentTimeZone.ToLocalTime(starTime);
            // Only hours and minutes come from the time and seconds are fixed, e.g. 20:15 local
            // becomes "20:15:00".
            itemScrollInfo.txtStartTime.text = SetStytle(dt.ToString("HH:mm")+":00");
        }
        switch (curState)
        {
            case PlayState.PlayOver:
                itemScrollInfo.txtPlayState.text = SetStytle("播放完毕");
                break;
            case PlayState.Playing:
                itemScrollInfo.txtPlayState.text = SetStytle("正在播放");
                break;
            case PlayState.WillPlay:
                itemScrollInfo.txtPlayState.text = SetStytle("即将播放");
                break;
            default:
                itemScrollInfo.txtPlayState.text = SetStytle("即将播放");
                break;
        }
    }
    
    private void SetCurState(int startTime,long videoLength)
    {
        // Zero start gives Playing and any other value gives WillPlay; videoLength is not read.
        if(startTime==0)
        {
            curState = PlayState.Playing;
        }
        else
        {
            curState = PlayState.WillPlay;
        }
    }

    /// <summary>
    /// Grey for PlayOver, green for Playing, white for WillPlay; any other state returns null
    /// instead of text.
    /// </summary>
    public string SetStytle(string content)
    {
        switch (curState)
        {
            case PlayState.PlayOver:
                return "<color=#676767>"+content+"</color>";
            case PlayState.Playing:
                return  "<color=#379f48>"+content+"</color>";
               
            case PlayState.WillPlay:
                return  "<color=white>"+content+"</color>";
               
            default:
                return null;
                
        }
    }
    
    private string FormatString(string txt)
    {
        // A 10-character title becomes its first 7 characters plus "..."; a title of exactly 8 is
        // left whole.
        if (txt.Length > 8)
        {
            return txt.Substring(0, 7) + "...";
        }
        else
        {
            return txt;
        }
    }
}
