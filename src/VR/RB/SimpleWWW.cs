/*
 * Runs one WWW request for each call to Load, each on its own new GameObject, and hands the
 * converted result to a callback. Subclasses pass themselves as WWWType so that Load returns the
 * concrete component. They implement OnLoad to turn the finished request into T: TextWWW gives the
 * response text and BytesWWW gives the raw bytes.
 */
using UnityEngine;
using System.Collections;
using System;

namespace VR.RB
{
    public abstract class SimpleWWW<T, WWWType> : MonoBehaviour where WWWType : SimpleWWW<T, WWWType>
    {

        protected bool mIsDone;
        public bool isDone { get { return mIsDone; } }
        /// <summary>
        /// Holds the converted result only after a successful request.
        /// </summary>
        public T data;

        protected string path;
        protected Action<T> callBack;

        /// <summary>
        /// path and callBack are set before startLoad, so the coroutine sees both.
        /// </summary>
        public static WWWType Load(string _path, Action<T> _callBack)
        {
            GameObject go = new GameObject("SimpleWWW");
            WWWType www = go.AddComponent<WWWType>();
            www.path = _path;
            www.callBack = _callBack;
            www.startLoad();
            return www;
        }

        protected void startLoad()
        {
            mIsDone = false;
            StartCoroutine(loadFunc());
        }

        protected virtual IEnumerator loadFunc()
        {
            WWW www = new WWW(path);
            yield return www;
            // Data is converted and the callback fired only when the request finished without an
            // error; a failed request is logged and fires no callback. The return value of OnLoad is
            // ignored.
            if (www.isDone)
            {
                // isDone turns true once the request ends, even when it failed.
                mIsDone = true;
                if (www.error != null)
                {
                    LogUtil.LogError(string.Format("url:{0},error :{1}", path, www.error));
                }
                else
                {
                    OnLoad(www, out data);
                    if (callBack != null)
                        callBack(data);
                }
            }
            // Dispose releases the request whether it succeeded or failed.
            www.Dispose();
        }

        public abstract bool OnLoad(WWW www, out T dataContent);
    }

    public class TextWWW : SimpleWWW<string, TextWWW>
    {
        public override bool OnLoad(WWW www, out string dataContent)
        {
            dataContent = www.text;
            return true;
        }
    }

    public class BytesWWW : SimpleWWW<byte[], BytesWWW>
    {
        public override bool OnLoad(WWW www, out byte[] dataContent)
        {
            dataContent = www.bytes;
            return true;
        }
    }
}
