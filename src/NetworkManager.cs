/*
 * Persistent singleton component that forwards HTTP calls to a UnityHttp instance and sends socket
 * messages through the device object. It also pumps MessageDispatcher once per frame. While
 * enabled, it polls the HTTP layer every 0.2 seconds, starting 0.5 seconds after enabling, and
 * shows or closes LoadingPage when the busy state changes.
 */
using System;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using System.Collections.Generic;
using Galrinex.VrPlayer;
using Galrinex.VrPlayer.Internal;

public class NetworkManager:Singleton<NetworkManager>{

    private INetwork network;
    private bool isRequesting;

	protected override void Awake(){
		base.Awake();
        network=new UnityHttp();
		DontDestroyOnLoad(gameObject);
    }

    void OnEnable(){
        // The method is found by its name string, so renaming CheckLoading stops the polling
        // without a compile error.
        InvokeRepeating("CheckLoading",0.5f,0.2f);
    }

    void OnDisable(){
        CancelInvoke();
    }

    void Update(){
        MessageDispatcher.Instance.Update();
    }

    private void CheckLoading()
    {
        bool isBusy = network.IsRequesting();
        // Comparing with the last seen state opens the page once when requests start and closes it
        // once when all of them finish.
        if (isBusy != isRequesting)
        {
            if (isBusy)
            {
                UIManager.ShowPage<LoadingPage>();
            }
            else {
                UIManager.ClosePage<LoadingPage>();
            }
            isRequesting = isBusy;
        }
    }

    public void Request(string url,Action<Texture2D> onRespond){
        network.Request(url,onRespond);
    }

    public void Request(string url,Dictionary<string,string> data,Action<string> onRespond,bool cache=true){
        network.Request(url,data,onRespond,cache);    
    }

    public void ConnectSocket(){
        string json=JsonUtility.ToJson(UserDataProxy.Instance.Model);
		LogUtil.Log("ConnectSocket-------------> userData: "+json);
		Galrinex.VrPlayer.Device.BaseDevice.GetDevice().InitServer(json,"Singleton","Receive", "203.0.113.10");
    }

	public void DisconnectSocket(){
		Galrinex.VrPlayer.Device.BaseDevice.GetDevice().StopServer();
	}
    public void Send(Protocal proto,string msg)
    {
        Galrinex.VrPlayer.Device.BaseDevice.GetDevice().Send((int)proto, msg);
    }
    void OnApplicationQuit(){
        DisconnectSocket();
    }
}
