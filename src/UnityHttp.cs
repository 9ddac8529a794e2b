/*
 * Runs HTTP traffic as Unity WWW coroutines started on UIRoot.Instance. Form POSTs return text and
 * are cached in memory per URL, and GETs return textures. urlQueue works as a counter of requests
 * in flight: each coroutine enqueues its URL when it starts and dequeues one entry when it ends,
 * and IsRequesting reports whether any remain. Failures are logged and shown in a dialog tip
 * without calling the response callback.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Security.Cryptography;
using System.Collections.Generic;
using Galrinex.VrPlayer.Internal;

public class UnityHttp:INetwork
{
    private Timer timer;
    private Dictionary<string,string> cacheDataDic=new Dictionary<string,string>();
    private Queue<string> urlQueue=new Queue<string>();
    private Queue<string> textureQueue=new Queue<string>();
    private Dictionary<string,Action<Texture2D>> textureReqDic=new Dictionary<string, Action<Texture2D>>();
    private bool canRequestTexture=true;

    public UnityHttp()
    {
    }

    public bool IsRequesting()
    {
        return urlQueue.Count>0;
    }

    public void Request(string url,Dictionary<string,string>data, Action<string> onRespond,bool cache)
    {
        if(cache){
            string cachedReply=string.Empty;
            // The cache is keyed by URL alone, so a hit returns the stored reply synchronously,
            // whatever data holds, and no request is made.
            if(cacheDataDic.TryGetValue(url,out cachedReply)){
                if(onRespond!=null){
                    onRespond(cachedReply);
                }
                return;
            }
        }
        if(data==null){
            data=new Dictionary<string, string>();
        }
        // These fields are written into the caller's dictionary; Add throws if data already has
        // platform, version or token.
        data.Add("platform", Galrinex.VrPlayer.Device.BaseDevice.GetDevice().GetPlateform());
        data.Add("version", Galrinex.VrPlayer.Device.BaseDevice.GetDevice().GetAppVersion());
        data.Add("token", Utils.EncryptToken());

        // The coroutine belongs to UIRoot, so it stops if that object is disabled or destroyed.
        UIRoot.Instance.StartCoroutine(POST(url,data,onRespond));
    }

    public void Request (string url, Action<Texture2D> onRespond)
    {
        UIRoot.Instance.StartCoroutine(GET(url,onRespond));
    }

    public void QueueRequest()
    {
        // Only the head of textureQueue is tried, one download at a time. It is dequeued only once
        // a callback for it is found, so a head without one stays and holds back the rest.
        if(canRequestTexture && textureQueue.Count>0){
            string url=textureQueue.Peek();
            Action<Texture2D> onRespond =null;
            if(textureReqDic.TryGetValue(url,out onRespond)){
                canRequestTexture=false;
                UIRoot.Instance.StartCoroutine(GET(url, onRespond));
                textureQueue.Dequeue();
                textureReqDic.Remove(url);
            }
        }
    }

    public IEnumerator GET(string url, System.Action<Texture2D> onRespond)
    {
        // Enqueued before the download starts, so IsRequesting is true for the whole download.
        urlQueue.Enqueue(url);
        WWW www = new WWW(url);
        yield return www;

        if (www.error != null )
        {
            string error = www.error;
            LogUtil.LogError("Request is fail : " + error +" url: "+www.url);
            // A timeout message is replaced by a fixed text before it is shown to the user.
            if(error.Contains("Timed out")){
                error="请求超时！";
            }
            urlQueue.Dequeue();
            CommonTipManager.ShowDialogTip(error);
        }
        else
        {
            if (onRespond!=null){
                onRespond.Invoke(www.texture);
            }
            urlQueue.Dequeue();
        }
        // isDone is true once the yield returns, so this reopens QueueRequest for the next texture
        // whether or not the download failed.
        canRequestTexture=www.isDone;
        www.Dispose();
    }

    public IEnumerator POST(string url, Dictionary<string,string> post, System.Action<string> onRespond)
    {
        urlQueue.Enqueue(url);
        WWWForm form = new WWWForm();
        foreach (KeyValuePair<string, string> field in post){
            form.AddField(field.Key, field.Value);
        }
        WWW www = new WWW(url, form);
        yield return www;

        if (www.error != null)
        {
            string error=www.error;
            LogUtil.LogError("Request is fail : " + error +" url: "+www.url);
            if(error.Contains("Timed out")){
                error="请求超时！";
            }
            urlQueue.Dequeue();
            CommonTipManager.ShowDialogTip(error);
        }
        else
        {
            string serverData=www.text;
            LogUtil.Log("server data : " + serverData);
            if (string.IsNullOrEmpty(serverData))
            {
                // An empty body is logged with the URL and response headers but is still passed
                // on.
                LogUtil.LogError(www.url, www.responseHeaders.ToString());
            }
            // A body not wrapped in braces is taken as reversed Base64: its characters are
            // reversed, for example "ab=" becomes "=ba", and the result is decoded.
            if(!serverData.StartsWith("{")||!serverData.EndsWith("}")){
                char[]chars=serverData.ToCharArray();
                Array.Reverse(chars);
                serverData=Utils.DecodeBase64(new string(chars));
            }
            if (onRespond!=null){
                onRespond.Invoke(serverData);
            }
            // Only successful, non-empty replies are cached, after the callback has run, and this
            // class never removes them.
            if (!string.IsNullOrEmpty(serverData)){
                cacheDataDic[url]=serverData;
            }
            urlQueue.Dequeue();
        }
        www.Dispose();
    }

    private bool HasCachedTexture(ref string url){
        bool hasCached=false;
        string filePath=Application.temporaryCachePath;
        filePath+="/"+Utils.GetInt64HashCode(url);
        bool isCached=System.IO.File.Exists(filePath) && !CheckFileOutOfDate(filePath);
        if (isCached){
            url="file://" +filePath;
            hasCached=true;
        }
        return hasCached;
    }

    private bool CheckFileOutOfDate(string filePath)
    {
        DateTime time = System.IO.File.GetLastWriteTimeUtc(filePath);
        DateTime currentTime = DateTime.UtcNow;
        double totalHours=currentTime.Subtract(time).TotalHours;
        // 7*24 is 168 hours, so a file last written 169 hours ago counts as out of date.
        bool isOutOfDate=totalHours>7*24;
        return isOutOfDate;
    }

    private void CacheTexture(string filePath,byte[] bytes){
        if(System.IO.File.Exists(filePath)){
            System.IO.File.Delete(filePath); 
        }
        // Any existing file at filePath is deleted first, then bytes are written in its place.
        System.IO.File.WriteAllBytes(filePath, bytes);
    }
}
