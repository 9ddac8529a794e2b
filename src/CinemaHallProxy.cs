/*
 * Singleton that fetches hall lists, playbills and live-stream addresses for cinema halls. Hall
 * list and playbill requests go out through NetworkManager.Send. Their replies come back through
 * two dispatcher handlers, which store the parsed data and raise OnHallRespond or
 * OnPlaybillRespond. Live addresses instead go through NetworkManager.Request with a per-hall
 * cache, and their results are delivered through OnLiveUrlRespond.
 */
using System;
using System.Collections.Generic;
using Galrinex.VrPlayer.Model;
using UnityEngine;

public class CinemaHallProxy
{
    #region Singleton
    private static CinemaHallProxy instance;

    public static CinemaHallProxy Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new CinemaHallProxy();
            }
            return instance;
        }
    }

    private CinemaHallProxy()
    {
        MessageDispatcher.Instance.RegisterHandler(Protocal.GetHallList, delegate(string data)
        {
            CinemaHallData = JsonUtility.FromJson<CinemaHallData>(data);
            if (OnHallRespond != null)
            {
                OnHallRespond(CinemaHallData);
            }
			LogUtil.Log("Protocal.GetHallList---->" + data);
        });
        MessageDispatcher.Instance.RegisterHandler(Protocal.GetPlaybill, delegate(string data)
        {
            PlaybillData = JsonUtility.FromJson<PlaybillData>(data);
            if (OnPlaybillRespond != null)
            {
                OnPlaybillRespond(PlaybillData);
            }
			LogUtil.Log("Protocal.GetPlaybill---->" + data);
        });
    }

    ~CinemaHallProxy()
    {
        MessageDispatcher.Instance.UnregisterHandler(Protocal.GetHallList);
        MessageDispatcher.Instance.UnregisterHandler(Protocal.GetPlaybill);
    }
    #endregion

    public event Action<CinemaHallData> OnHallRespond;
    public event Action<PlaybillData> OnPlaybillRespond;
    public event Action<LiveUrlModel> OnLiveUrlRespond;

    public CinemaHallData CinemaHallData
    {
        get;
        private set;
    }
    public PlaybillData PlaybillData
    {
        get;
        private set;
    }

    public void RequestHallList()
    {
        // Until the first reply arrives, every call sends again. After that, listeners get the
        // stored CinemaHallData synchronously and no request is made.
        if (CinemaHallData == null)
        {
            NetworkManager.Instance.Send(Protocal.GetHallList, string.Empty);
        }
        else if (OnHallRespond != null)
        {
            OnHallRespond(CinemaHallData);
        }
    }

    public void RequestPlaybill(string hallId)
    {
        // Playbills are not cached: each call sends, and each reply replaces PlaybillData.
        NetworkManager.Instance.Send(Protocal.GetPlaybill, hallId);
    }
	/// <summary>
	/// Keyed by hall id, this holds every parsed live-address reply for the life of the singleton,
	/// with no expiry.
	/// </summary>
	private Dictionary<string, LiveUrlData> liveUrlDic = new Dictionary<string, LiveUrlData>();

    public void RequestLiveUrl(string hallId)
    {
		LiveUrlData model = null;
		// A cache hit answers synchronously and makes no request. A null hallId makes TryGetValue
		// throw ArgumentNullException.
		if (liveUrlDic.TryGetValue (hallId, out model)) {
			if(OnLiveUrlRespond != null){
				OnLiveUrlRespond(model.data);
			}
			return;
		}
		Dictionary<string,string> param = new Dictionary<string, string>();
		param.Add ("cinema_id",hallId);
		// The request path embeds the hall id, which is also sent as the cinema_id parameter.
		string path = string.Format("{0}{1}", "https://app.vrcinema.example/v1", string.Format("/cinema/{0}/new", hallId));
		NetworkManager.Instance.Request(path,param,(string   singleData) => {
			LiveUrlData m = JsonUtility.FromJson<LiveUrlData>(singleData);
			// The indexer is used rather than Add, so two overlapping requests for the same hall
			// overwrite each other instead of throwing.
			liveUrlDic[hallId] = m;
			if(OnLiveUrlRespond != null){
				OnLiveUrlRespond(m.data);
			}
		},true);
    }
}
