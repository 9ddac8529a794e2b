// Stand-in for the BestHTTP plug-in: requests go out through the WWW stand-in (so to VRPLAYER_SERVER,
// with its connect and request limits), and the callback runs on the main thread in the frame the
// reply has arrived, with the request's state: Finished with the response when the server answered,
// TimedOut or Error (no response) when it did not.
using System;
using UnityEngine;

namespace BestHTTP
{
    public enum HTTPMethods
    {
        Get,
        Post
    }

    public enum HTTPRequestStates
    {
        Processing,
        Finished,
        Error,
        Aborted,
        ConnectionTimedOut,
        TimedOut
    }

    public delegate void OnRequestFinishedDelegate(HTTPRequest originalRequest, HTTPResponse response);

    public static class HTTPManager
    {
        /// <summary>Kept as set; the WWW stand-in's own limits apply to the connection.</summary>
        public static TimeSpan ConnectTimeout { get; set; } = TimeSpan.FromSeconds(20);
        public static TimeSpan RequestTimeout { get; set; } = TimeSpan.FromSeconds(60);
    }

    public class HTTPRequest
    {
        readonly Uri uri;
        readonly HTTPMethods method;
        readonly OnRequestFinishedDelegate callback;
        readonly WWWForm form = new WWWForm();
        WWW www;

        public HTTPRequestStates State { get; private set; }
        public Exception Exception { get; private set; }

        public HTTPRequest(Uri uri, OnRequestFinishedDelegate callback) : this(uri, HTTPMethods.Get, callback)
        {
        }

        public HTTPRequest(Uri uri, HTTPMethods method, OnRequestFinishedDelegate callback)
        {
            this.uri = uri;
            this.method = method;
            this.callback = callback;
        }

        public void AddField(string fieldName, string value)
        {
            form.AddField(fieldName, value);
        }

        public HTTPRequest Send()
        {
            State = HTTPRequestStates.Processing;
            www = new WWW(uri.ToString(), method == HTTPMethods.Post ? form : null);
            EngineLoop.Ticked += Poll;
            return this;
        }

        void Poll()
        {
            if (!www.isDone) return;
            EngineLoop.Ticked -= Poll;
            HTTPResponse response = null;
            if (www.responseHeaders.ContainsKey("STATUS"))
            {
                State = HTTPRequestStates.Finished;
                response = new HTTPResponse(www);
            }
            else if (www.error == "Timed out")
            {
                State = HTTPRequestStates.TimedOut;
            }
            else
            {
                State = HTTPRequestStates.Error;
                Exception = new Exception(www.error);
            }
            if (callback != null) callback(this, response);
        }
    }

    public class HTTPResponse
    {
        readonly WWW www;

        internal HTTPResponse(WWW www)
        {
            this.www = www;
        }

        /// <summary>WWW reports an error for an answer outside 2xx.</summary>
        public bool IsSuccess
        {
            get { return www.error == null; }
        }

        public string DataAsText
        {
            get { return www.text; }
        }

        public Texture2D DataAsTexture2D
        {
            get { return www.texture; }
        }
    }
}
