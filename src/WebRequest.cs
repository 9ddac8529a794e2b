using System;
using System.Collections;
using System.Collections.Generic;
using Galrinex.VrPlayer.Internal;
using UnityEngine;
using BestHTTP;

public class WebRequest
{
    /// <summary>
    /// 连接超时
    /// </summary>
    const float m_ConnectTimeout = 30;
    /// <summary>
    /// 请求超时
    /// </summary>
    const float m_RequestTimeout = 60;

    /// <summary>
    /// Call this before sending requests. Both limits apply globally to every later BestHTTP
    /// request: 30 seconds to connect and 60 seconds for the whole request.
    /// </summary>
    public static void InitTimeOut()
    {
        HTTPManager.ConnectTimeout = TimeSpan.FromSeconds(m_ConnectTimeout);
        HTTPManager.RequestTimeout = TimeSpan.FromSeconds(m_RequestTimeout);
    }

    /// <summary>
    /// 获取图片转换为Texture类型
    /// </summary>
    /// <param name="url"></param>
    /// <param name="callBack"></param>
    public static void GetTextureByType(string url, Action<bool, Texture2D> callBack)
    {
        if (url.Contains("file://"))
        {
            Singleton<UIRoot>.Instance.StartCoroutine(GET(url, (WWW www) =>
            {
                if (callBack != null)
                {
                    // isDone is passed as the success flag; GET runs this callback only when www
                    // reported no error.
                    callBack(www.isDone, www.texture);
                }
            }));
        }
        else
        {
            Singleton<UIRoot>.Instance.StartCoroutine(GET(url, (HTTPResponse response) =>
            {
                if (callBack != null)
                {
                    callBack(response.IsSuccess, response.DataAsTexture2D);
                }
            }));
        }
    }

    /// <summary>
    /// GET请求
    /// </summary>
    public static IEnumerator GET(string url, Action<WWW> OnPostData)
    {
        WWW www = new WWW(url);//请求服务器
        yield return www;
        if (www.error != null)
        {
            LogUtil.LogError(string.Format("url:{0},error :{1}", url, www.error));

            if (www.error.Contains("Timed out"))
            {
                CommonTipManager.ShowDialogTip("请求超时！");
            }
        }
        else
        {
            if (OnPostData != null)
            {
                OnPostData(www);
            }
        }
        // Dispose runs after the callback in both branches, so the callback must read www during
        // the call, not later.
        www.Dispose();
    }
    /// <summary>
    /// GET请求
    /// </summary>
    public static IEnumerator GET(string url, Action<HTTPResponse> callBack)
    {
        // Waits one frame before sending. The reply then arrives on BestHTTP's schedule, after
        // this coroutine has already ended.
        yield return null;
        new HTTPRequest(new Uri(url), (request, response) =>
        {
            RequestState(request, response, () =>
            {

                if (callBack != null)
                {
                    callBack(response);
                }
            });
        
        }).Send();
    }


    /// <summary>
    /// POST请求
    /// </summary>
    public static IEnumerator POST<T>(string url, Dictionary<string, string> postDic, Action<T> OnPostData)
    {
        yield return null;
        var request = new HTTPRequest(new Uri(url), HTTPMethods.Post, (originalRequest, response) =>
        {
            RequestState(originalRequest, response, () =>
            {
                T data = default(T);
                string body = response.DataAsText;
                // A body wrapped in braces is parsed as JSON directly. Any other body, including
                // an empty one, is reversed and Base64-decoded first. Example: the body "cba" is
                // reversed to "abc" before decoding.
                if (body.StartsWith("{") && body.EndsWith("}"))
                {
                    data = JsonUtility.FromJson<T>(body);
                }
                else
                {
                    string json = Utils.DecodeBase64(Reverse(body));
                    data = JsonUtility.FromJson<T>(json);
                }
                if (OnPostData != null)
                {
                    OnPostData(data);
                }
            });
        });
        // Fields are added after the request and its callback are built but before Send; a null
        // postDic throws here.
        foreach (var field in postDic)
        {
            request.AddField(field.Key, field.Value);
        }
        request.Send();
    }
    private static void RequestState(HTTPRequest req, HTTPResponse resp, Action callBack)
    {
        switch (req.State)
        {
            case HTTPRequestStates.Finished:
                // A Finished reply with a failing status code is dropped without a log.
                if (resp.IsSuccess)
                {
                    if (callBack != null)
                    {
                        callBack();
                    }
                }
                break;
            case HTTPRequestStates.Error:
                LogUtil.LogError("Request Finished with Error! " + (req.Exception != null ? (req.Exception.Message + "\n" + req.Exception.StackTrace) : "No Exception"));
                break;
            case HTTPRequestStates.Aborted:
                LogUtil.LogWarning("Request Aborted!");
                break;
            case HTTPRequestStates.ConnectionTimedOut:
                LogUtil.LogError("Connection Timed Out!");
                // Only connection timeouts show the dialog; a processing timeout is only logged.
                CommonTipManager.ShowDialogTip("请求超时！");
                break;
            case HTTPRequestStates.TimedOut:
                LogUtil.LogError("Processing the request Timed Out!");
                break;
        }
    }

    /// <summary>
    /// 字符串翻转
    /// </summary>
    private static string Reverse(string original)
    {
        // Reverses char by char; POST uses it to undo a reply body sent as Base64 text written
        // backwards.
        char[] chars = original.ToCharArray();
        Array.Reverse(chars);
        return new string(chars);
    }

}
