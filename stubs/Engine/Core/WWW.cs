// Stand-in for UnityEngine.WWW and WWWForm: real HTTP with System.Net.Http. Every http(s) request goes
// to VRPLAYER_SERVER instead of the host named in its URL (path and query kept); file:// reads a local file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value)
        {
            fields.Add(new KeyValuePair<string, string>(fieldName, value ?? string.Empty));
        }

        public void AddField(string fieldName, int i)
        {
            AddField(fieldName, i.ToString());
        }

        public byte[] data
        {
            get { return new FormUrlEncodedContent(fields).ReadAsByteArrayAsync().Result; }
        }
    }

    public class WWW : CustomYieldInstruction, IDisposable
    {
        /// <summary>
        /// Unity's WWW sets no time limit; here a connection must open within 10 s and the whole
        /// request must end within 30 s, and a request that runs over is cut off.
        /// </summary>
        static readonly HttpClient client = new HttpClient(new SocketsHttpHandler { ConnectTimeout = TimeSpan.FromSeconds(10) })
        {
            Timeout = TimeSpan.FromSeconds(30)
        };

        readonly Task task;
        readonly string requestUrl;
        byte[] body = new byte[0];
        string errorText;
        readonly Dictionary<string, string> headers = new Dictionary<string, string>();

        public WWW(string url) : this(url, (WWWForm)null)
        {
        }

        public WWW(string url, WWWForm form)
        {
            requestUrl = url;
            task = Fetch(form);
            EngineLoop.TrackIO(task);
        }

        /// <summary>The address a request for this URL really goes to on this machine.</summary>
        public static string Resolve(string url)
        {
            Uri u;
            if (Uri.TryCreate(url, UriKind.Absolute, out u) && (u.Scheme == "http" || u.Scheme == "https"))
            {
                return Settings.Server + u.PathAndQuery;
            }
            return url;
        }

        async Task Fetch(WWWForm form)
        {
            try
            {
                if (requestUrl.StartsWith("file://"))
                {
                    body = await File.ReadAllBytesAsync(new Uri(requestUrl).LocalPath);
                    return;
                }
                HttpResponseMessage response = form == null
                    ? await client.GetAsync(Resolve(requestUrl))
                    : await client.PostAsync(Resolve(requestUrl), new FormUrlEncodedContent(form.fields));
                headers["STATUS"] = "HTTP/1.1 " + (int)response.StatusCode + " " + response.ReasonPhrase;
                foreach (var h in response.Headers.Concat(response.Content.Headers))
                {
                    headers[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);
                }
                body = await response.Content.ReadAsByteArrayAsync();
                if (!response.IsSuccessStatusCode) errorText = (int)response.StatusCode + " " + response.ReasonPhrase;
            }
            catch (TaskCanceledException)
            {
                errorText = "Timed out";
            }
            catch (HttpRequestException)
            {
                errorText = "Cannot connect to destination host";
            }
            catch (IOException e)
            {
                errorText = e.Message;
            }
        }

        public override bool keepWaiting
        {
            get { return !task.IsCompleted; }
        }

        public bool isDone
        {
            get { return task.IsCompleted; }
        }

        public float progress
        {
            // This is only 0 until the task completes and 1 after that; Unity's WWW reports the
            // fraction downloaded so far.
            get { return isDone ? 1f : 0f; }
        }

        public string url
        {
            get { return requestUrl; }
        }

        public string error
        {
            get { return isDone ? errorText : null; }
        }

        public byte[] bytes
        {
            get { return isDone ? body : new byte[0]; }
        }

        public string text
        {
            get
            {
                string s = Encoding.UTF8.GetString(bytes);
                return s.Length > 0 && s[0] == '\uFEFF' ? s.Substring(1) : s;
            }
        }

        public Texture2D texture
        {
            get
            {
                Texture2D t = new Texture2D(2, 2);
                t.LoadImage(bytes);
                return t;
            }
        }

        public Dictionary<string, string> responseHeaders
        {
            get { return headers; }
        }

        public void Dispose()
        {
        }
    }
}
