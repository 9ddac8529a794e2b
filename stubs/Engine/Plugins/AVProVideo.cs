// Stand-in for the AVPro Video plug-in's MediaPlayer. Nothing is decoded: opening a path that exists
// (a local file, or a URL that answers 200 through VRPLAYER_SERVER) raises MetaDataReady, ReadyToPlay,
// Started and FirstFrameReady (once a video), then the video plays in game time to FinishedPlaying; a
// path that can't be opened (missing, or an empty file) raises the Error event. The length comes from
// the server's X-Duration-Ms header; a local file, or a reply without it, lasts DefaultDurationMs; live
// streams (rtmp, .m3u8, .flv) never end.
using System;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.Events;

namespace RenderHeads.Media.AVProVideo
{
    public enum ErrorCode
    {
        None = 0,
        LoadFailed = 100,
        DecodeFailed = 200
    }

    public interface IMediaControl
    {
        void Play();
        void Pause();
        void Stop();
        void Seek(float timeMs);
        float GetCurrentTimeMs();
        bool IsPlaying();
        bool IsPaused();
        bool IsFinished();
        bool IsSeeking();
        bool CanPlay();
        void MuteAudio(bool mute);
        bool IsMuted();
        void SetVolume(float volume);
        float GetVolume();
        void SetLooping(bool looping);
        bool IsLooping();
    }

    public interface IMediaInfo
    {
        float GetDurationMs();
        int GetVideoWidth();
        int GetVideoHeight();
        bool HasVideo();
    }

    public interface IMediaProducer
    {
        Texture GetTexture(int index = 0);
        bool RequiresVerticalFlip();
    }

    public class MediaPlayerEvent : UnityEvent<MediaPlayer, MediaPlayerEvent.EventType, ErrorCode>
    {
        public enum EventType
        {
            MetaDataReady = 0,
            ReadyToPlay = 1,
            Started = 2,
            FirstFrameReady = 3,
            FinishedPlaying = 4,
            Closing = 5,
            Error = 6
        }
    }

    public class MediaPlayer : MonoBehaviour
    {
        public enum FileLocation
        {
            AbsolutePathOrURL = 0,
            RelativeToProjectFolder = 1,
            RelativeToStreamingAssetsFolder = 2,
            RelativeToDataFolder = 3,
            RelativeToPeristentDataFolder = 4
        }

        public const float DefaultDurationMs = 60000f;
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };

        public bool m_AutoOpen = true;
        public bool m_AutoStart = true;
        public bool m_Loop;
        public string m_VideoPath;
        public FileLocation m_VideoLocation = FileLocation.AbsolutePathOrURL;

        readonly Playback playback = new Playback();
        MediaPlayerEvent events = new MediaPlayerEvent();

        public MediaPlayerEvent Events
        {
            get { return events; }
        }

        public IMediaControl Control
        {
            get { return playback; }
        }

        public IMediaInfo Info
        {
            get { return playback; }
        }

        public IMediaProducer TextureProducer
        {
            get { return playback; }
        }

        public bool VideoOpened
        {
            get { return playback.opened; }
        }

        void Awake()
        {
            playback.owner = this;
        }

        void Start()
        {
            if (m_AutoOpen && !string.IsNullOrEmpty(m_VideoPath)) OpenVideoFromFile(m_VideoLocation, m_VideoPath, m_AutoStart);
        }

        void Update()
        {
            playback.Update();
        }

        void OnDestroy()
        {
            playback.Close();
        }

        public bool OpenVideoFromFile(FileLocation location, string path, bool autoPlay = true)
        {
            playback.Close();
            m_VideoLocation = location;
            m_VideoPath = path;
            if (string.IsNullOrEmpty(path)) return false;
            // The location is stored but never used: the path is probed exactly as given, whereas
            // the real plug-in resolves it against the chosen folder, such as streaming assets or
            // the data folder.
            playback.Open(path, autoPlay);
            return true;
        }

        public void CloseVideo()
        {
            if (playback.opened || playback.opening != null) Raise(MediaPlayerEvent.EventType.Closing, ErrorCode.None);
            playback.Close();
        }

        public void Play()
        {
            playback.Play();
        }

        public void Pause()
        {
            playback.Pause();
        }

        public void Stop()
        {
            playback.Stop();
        }

        internal void Raise(MediaPlayerEvent.EventType type, ErrorCode code)
        {
            events.Invoke(this, type, code);
        }

        /// <summary>What a path opens to: whether it exists, its length in ms (0 for a live stream).</summary>
        internal static async Task<float?> Probe(string path)
        {
            bool live = path.StartsWith("rtmp") || path.StartsWith("rtsp") || path.EndsWith(".m3u8") || path.EndsWith(".flv");
            Uri uri;
            if (!Uri.TryCreate(path, UriKind.Absolute, out uri) || uri.Scheme == "file")
            {
                string file = uri != null ? uri.LocalPath : path;
                if (!File.Exists(file) || new FileInfo(file).Length == 0) return null;
                return live ? 0f : DefaultDurationMs;
            }
            // The content server stands in for the stream servers too: rtmp and rtsp are asked there over HTTP.
            if (uri.Scheme == "rtmp" || uri.Scheme == "rtsp") path = "http://" + uri.Authority + uri.PathAndQuery;
            else if (uri.Scheme != "http" && uri.Scheme != "https") return null;
            try
            {
                using (HttpResponseMessage r = await client.GetAsync(WWW.Resolve(path), HttpCompletionOption.ResponseHeadersRead))
                {
                    if (!r.IsSuccessStatusCode) return null;
                    if (live) return 0f;
                    System.Collections.Generic.IEnumerable<string> values;
                    float ms;
                    if (r.Headers.TryGetValues("X-Duration-Ms", out values) && float.TryParse(System.Linq.Enumerable.First(values), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out ms)) return ms;
                    return DefaultDurationMs;
                }
            }
            catch (Exception)
            {
                return null;
            }
        }

        sealed class Playback : IMediaControl, IMediaInfo, IMediaProducer
        {
            internal MediaPlayer owner;
            internal Task<float?> opening;
            internal bool opened;
            bool autoPlay;
            bool playing;
            bool finished;
            bool started;
            bool firstFramePending;
            bool muted;
            bool looping;
            float volume = 1f;
            float timeMs;
            float durationMs;
            /// <summary>
            /// Every opened video reports this fixed 1920 by 1080 size and hands out this blank
            /// texture, whatever the file holds; the plug-in gives the decoded video's own size and
            /// frames.
            /// </summary>
            readonly Texture2D frame = new Texture2D(1920, 1080) { name = "VideoFrame" };

            bool Live
            {
                get { return durationMs <= 0f; }
            }

            internal void Open(string path, bool play)
            {
                autoPlay = play;
                opening = Probe(path);
                EngineLoop.TrackIO(opening);
            }

            internal void Close()
            {
                opening = null;
                opened = playing = finished = started = firstFramePending = false;
                timeMs = durationMs = 0f;
            }

            internal void Update()
            {
                if (opening != null && opening.IsCompleted)
                {
                    float? result = opening.Result;
                    opening = null;
                    if (result == null)
                    {
                        owner.Raise(MediaPlayerEvent.EventType.Error, ErrorCode.LoadFailed);
                        return;
                    }
                    opened = true;
                    durationMs = result.Value;
                    looping = owner.m_Loop;
                    owner.Raise(MediaPlayerEvent.EventType.MetaDataReady, ErrorCode.None);
                    owner.Raise(MediaPlayerEvent.EventType.ReadyToPlay, ErrorCode.None);
                    if (autoPlay) Play();
                    return;
                }
                if (!opened || !playing) return;
                if (firstFramePending)
                {
                    firstFramePending = false;
                    owner.Raise(MediaPlayerEvent.EventType.FirstFrameReady, ErrorCode.None);
                    return;
                }
                timeMs += Time.deltaTime * 1000f;
                if (Live || timeMs < durationMs) return;
                if (looping)
                {
                    timeMs -= durationMs;
                    return;
                }
                timeMs = durationMs;
                playing = false;
                finished = true;
                owner.Raise(MediaPlayerEvent.EventType.FinishedPlaying, ErrorCode.None);
            }

            public void Play()
            {
                if (!opened) return;
                if (finished)
                {
                    finished = false;
                    timeMs = 0f;
                }
                playing = true;
                // Started and FirstFrameReady come once for each video opened, not on every play from 0.
                if (!started)
                {
                    started = true;
                    firstFramePending = true;
                    owner.Raise(MediaPlayerEvent.EventType.Started, ErrorCode.None);
                }
            }

            public void Pause() { playing = false; }
            public void Stop() { playing = false; }

            public void Seek(float ms)
            {
                if (!opened || Live) return;
                timeMs = Mathf.Clamp(ms, 0f, durationMs);
                finished = false;
            }

            public float GetCurrentTimeMs() { return timeMs; }
            public bool IsPlaying() { return playing; }
            public bool IsPaused() { return opened && !playing && !finished; }
            public bool IsFinished() { return finished; }
            /// <summary>
            /// Always false, because Seek moves the time at once; the plug-in reports true while a
            /// seek is still under way.
            /// </summary>
            public bool IsSeeking() { return false; }
            public bool CanPlay() { return opened; }
            /// <summary>
            /// Mute and volume are only stored and read back here; no audio is played.
            /// </summary>
            public void MuteAudio(bool mute) { muted = mute; }
            public bool IsMuted() { return muted; }
            public void SetVolume(float v) { volume = v; }
            public float GetVolume() { return volume; }
            public void SetLooping(bool l) { looping = l; }
            public bool IsLooping() { return looping; }
            public float GetDurationMs() { return durationMs; }
            public int GetVideoWidth() { return opened ? frame.width : 0; }
            public int GetVideoHeight() { return opened ? frame.height : 0; }
            public bool HasVideo() { return opened; }
            public Texture GetTexture(int index = 0) { return opened && index == 0 ? frame : null; }
            public bool RequiresVerticalFlip() { return false; }
        }
    }
}
