// Stand-in for the program's content server: the HTTP API (lists, details, play data, live URLs), media files and images.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using System.Web;
using Newtonsoft.Json;

namespace VrPlayer.Server
{
    internal sealed class ContentApi : IDisposable
    {
        private static readonly JsonSerializerSettings JsonSettings = new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore };
        private static readonly byte[] BlankPngBytes = BlankPng(64, 64);
        private static readonly byte[] Mp4Body = Encoding.ASCII.GetBytes("\0\0\0\x18" + "ftypmp42\0\0\0\0mp42isom");

        private readonly HttpListener listener = new HttpListener();
        private readonly Catalogue cat;
        private readonly Action<string> log;
        private readonly Dictionary<string, long> media = new Dictionary<string, long>();
        private readonly HashSet<string> live = new HashSet<string>();

        public ContentApi(Catalogue catalogue, int port, Action<string> log)
        {
            cat = catalogue;
            this.log = log;
            foreach ((string url, long ms) in cat.MediaUrls()) media[new Uri(url).AbsolutePath] = ms;
            foreach (Hall h in cat.halls)
                foreach (LiveStream s in new[] { h.play_url?.hd, h.play_url?.sd }.Where(s => s != null))
                    foreach (string url in new[] { s.rtmp_url, s.hls_url, s.hdlp_url }.Where(u => !string.IsNullOrEmpty(u)))
                        live.Add(new Uri(url).AbsolutePath);
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            Task.Run(AcceptLoop);
        }

        public void Dispose()
        {
            try { listener.Close(); } catch (ObjectDisposedException) { }
        }

        private async Task AcceptLoop()
        {
            while (listener.IsListening)
            {
                HttpListenerContext ctx;
                try { ctx = await listener.GetContextAsync(); }
                catch (Exception) { return; }
                _ = Task.Run(() => Serve(ctx));
            }
        }

        private sealed class Reply
        {
            public int Status = 200;
            public string ContentType = "text/plain; charset=utf-8";
            public byte[] Body = new byte[0];
            public long? DurationMs;
        }

        private void Serve(HttpListenerContext ctx)
        {
            HttpListenerRequest req = ctx.Request;
            Reply reply;
            try { reply = Route(req); }
            catch (Exception e) { reply = Json(500, "{\"code\":500,\"message\":\"" + e.GetType().Name + "\"}"); }
            log?.Invoke("HTTP " + req.HttpMethod + " " + req.Url.PathAndQuery + " -> " + reply.Status);
            try
            {
                HttpListenerResponse res = ctx.Response;
                res.StatusCode = reply.Status;
                res.ContentType = reply.ContentType;
                if (reply.DurationMs.HasValue) res.AddHeader("X-Duration-Ms", reply.DurationMs.Value.ToString());
                res.ContentLength64 = reply.Body.Length;
                if (req.HttpMethod != "HEAD") res.OutputStream.Write(reply.Body, 0, reply.Body.Length);
                res.Close();
            }
            catch (Exception) { } // client went away
        }

        private Reply Route(HttpListenerRequest req)
        {
            string path = req.Url.AbsolutePath;
            string lower = path.ToLowerInvariant();
            if (lower.EndsWith(".png") || lower.EndsWith(".jpg") || lower.EndsWith(".jpeg"))
                return new Reply { ContentType = "image/png", Body = BlankPngBytes };
            if (path.StartsWith("/media/"))
                return media.TryGetValue(path, out long ms) ? new Reply { ContentType = "video/mp4", Body = Mp4Body, DurationMs = ms } : NotFound();
            if (path.StartsWith("/live/"))
            {
                if (!live.Contains(path) && !live.Any(p => path.StartsWith(Path.ChangeExtension(p, null) + "/"))) return NotFound();
                return lower.EndsWith(".m3u8")
                    ? new Reply { ContentType = "application/vnd.apple.mpegurl", Body = Encoding.ASCII.GetBytes("#EXTM3U\n#EXT-X-VERSION:3\n") }
                    : new Reply { ContentType = "video/mp4", Body = Mp4Body };
            }

            NameValueCollection form = HttpUtility.ParseQueryString(req.Url.Query);
            if (req.HasEntityBody)
            {
                using StreamReader reader = new StreamReader(req.InputStream, Encoding.UTF8);
                form.Add(HttpUtility.ParseQueryString(reader.ReadToEnd()));
            }
            if (form["token"] == null) return Json(400, "{\"code\":400,\"message\":\"token required\"}");

            string[] seg = path.Split('/', StringSplitOptions.RemoveEmptyEntries).Select(Uri.UnescapeDataString).ToArray();
            object data = Api(seg, out int total);
            if (data == null) return NotFound();
            string json = JsonConvert.SerializeObject(new { code = 0, message = "Success", total, data }, JsonSettings);
            char[] encoded = Convert.ToBase64String(Encoding.UTF8.GetBytes(json)).ToCharArray();
            Array.Reverse(encoded);
            return new Reply { Body = Encoding.ASCII.GetBytes(encoded) };
        }

        /// <summary>The data object of an API reply, or null for an unknown path or id.</summary>
        private object Api(string[] seg, out int total)
        {
            total = 0;
            string At(int i) => i < seg.Length ? seg[i] : null;
            string route = string.Join("/", seg.Take(3));
            if (seg.Length == 2 && route == "app/qqgroup") return cat.qqgroups;
            if (At(0) != "v1") return null;

            if (seg.Length == 3 && At(1) == "recommend" && cat.recommend.TryGetValue(At(2), out RecommendList rec))
                return Recommend(rec);
            if (seg.Length == 5 && route == "v1/recommend/relation" && int.TryParse(At(4), out int n) && n >= 0)
            {
                VideoSet self = cat.FindSet(At(3)) ?? cat.FindVideo(At(3)).set;
                if (self == null) return null;
                return cat.videosets.Where(s => s != self)
                    .OrderBy(s => !string.IsNullOrEmpty(self.channel) && s.channel == self.channel ? 0 : 1)
                    .Take(n).Select(Detail).ToList();
            }
            if (seg.Length == 3 && route == "v1/channel/vrchannel")
                return Named(cat.vr_channels, out total);
            if (seg.Length == 4 && route == "v1/channel/child")
            {
                Channel top = cat.vr_channels.FirstOrDefault(c => c.id == At(3));
                return top == null ? null : Named(top.children, out total);
            }
            if (seg.Length == 3 && route == "v1/channel/3dchannel")
                return Named(cat.threed_channels, out total);
            if (seg.Length == 6 && route == "v1/channel/videosets" && PageArgs(At(4), At(5), out int page, out int size))
            {
                List<VideoSet> sets = cat.SetsUnder(At(3));
                if (sets == null) return null;
                total = sets.Count;
                return sets.Skip((page - 1) * size).Take(size).Select(Detail).ToList();
            }
            if (seg.Length == 3 && route == "v1/pgc/list")
            {
                total = cat.brands.Count;
                return cat.brands.Select(b =>
                {
                    List<VideoSet> sets = cat.SetsUnder(b.id);
                    return new { b.id, b.title, b.image, b.logo, b.desc, b.description, total = sets.Count, b.status, b.logo2, medias = sets.Select(Detail).ToList() };
                }).ToList();
            }
            if (seg.Length == 5 && route == "v1/subject/list" && PageArgs(At(3), At(4), out int sPage, out int sSize))
            {
                total = cat.subjects.Count;
                return cat.subjects.Skip((sPage - 1) * sSize).Take(sSize).Select(s => new
                {
                    s.id, s.title, sub_title = s.sub_title ?? "", s.image, s.url, s.mobile_url, s.sort, s.updated_at, s.views
                }).ToList();
            }
            if (seg.Length == 4 && route == "v1/subject/detail")
            {
                Subject subject = cat.subjects.FirstOrDefault(s => s.id == At(3));
                if (subject == null) return null;
                List<object> sets = subject.sets.Select(cat.FindSet).Where(s => s != null).Select(Detail).ToList();
                total = sets.Count;
                return new { videosets = sets };
            }
            if (seg.Length == 4 && route == "v1/videoset/play")
            {
                Video v = cat.FindVideo(At(3)).video;
                if (v == null) return null;
                return new
                {
                    v.id, v.name, sd_url = v.sd_url ?? "", hd_url = v.hd_url ?? "", uhd_url = v.uhd_url ?? "", v.type,
                    is_interaction = v.is_interaction ?? "0", scripts = v.scripts ?? "",
                    ad = v.ad == null ? null : new { v.ad.type, v.ad.resource }
                };
            }
            if (seg.Length == 4 && At(1) == "cinema" && At(3) == "new")
            {
                Hall hall = cat.halls.FirstOrDefault(h => h.id == At(2));
                return hall == null ? null : new { hall.stream_key, hall.play_url };
            }
            return null;
        }

        private object Recommend(RecommendList r)
        {
            List<VideoSet> sets = r.sets.Select(cat.FindSet).Where(s => s != null).ToList();
            object[] resources = sets.Select((s, i) => (object)new
            {
                id = s.id, media_id = s.id, type = "videoset", image = s.post_url.FirstOrDefault() ?? "", title = s.name,
                desc = s.desc, rec_url = "", sort = i + 1, media = Detail(s)
            }).ToArray();
            return new { r.id, r.name, r.sub_name, r.type, r.sort, r.updated_at, r.logo, r.desc, r.background, r.position, r.platform, resources };
        }

        private static object Named(List<Channel> list, out int total)
        {
            total = list.Count;
            return list.Select(c => new { c.id, c.name }).ToList();
        }

        /// <summary>A video set as the program's DetailModel.</summary>
        private static object Detail(VideoSet s)
        {
            return new
            {
                s.id, s.name, s.post_url, s.desc, s.updated_at, s.actors, s.director, s.published_at, s.video_time,
                s.description, s.name_en, s.tags, videos = s.videos.Select(v => new { v.id, v.name, v.sort }).ToList(),
                s.vertical_post, numbers = s.videos.Count, s.type, is_interaction = s.videos.Any(v => v.is_interaction == "1"),
                s.area, s.from, s.author, s.rating
            };
        }

        private static bool PageArgs(string pageText, string sizeText, out int page, out int size)
        {
            size = 0;
            return int.TryParse(pageText, out page) && int.TryParse(sizeText, out size) && page >= 1 && size >= 1;
        }

        private static Reply Json(int status, string body)
        {
            return new Reply { Status = status, ContentType = "application/json; charset=utf-8", Body = Encoding.UTF8.GetBytes(body) };
        }

        private static Reply NotFound()
        {
            return Json(404, "{\"code\":404,\"message\":\"not found\"}");
        }

        /// <summary>A grey RGB PNG of the given size.</summary>
        private static byte[] BlankPng(int width, int height)
        {
            byte[] raw = new byte[height * (1 + width * 3)];
            for (int i = 0; i < raw.Length; i++) raw[i] = (byte)(i % (1 + width * 3) == 0 ? 0 : 0xC0);
            MemoryStream packed = new MemoryStream();
            using (ZLibStream z = new ZLibStream(packed, CompressionLevel.Optimal, true)) z.Write(raw, 0, raw.Length);

            MemoryStream png = new MemoryStream();
            png.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A }, 0, 8);
            byte[] ihdr = new byte[13];
            BigEndian(ihdr, 0, (uint)width);
            BigEndian(ihdr, 4, (uint)height);
            ihdr[8] = 8; // bit depth; colour type 2 (RGB), default compression, filter, no interlace
            ihdr[9] = 2;
            Chunk(png, "IHDR", ihdr);
            Chunk(png, "IDAT", packed.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        private static void Chunk(MemoryStream png, string type, byte[] data)
        {
            byte[] head = new byte[8];
            BigEndian(head, 0, (uint)data.Length);
            Encoding.ASCII.GetBytes(type, 0, 4, head, 4);
            png.Write(head, 0, 8);
            png.Write(data, 0, data.Length);
            byte[] crc = new byte[4];
            BigEndian(crc, 0, Crc32(head.Skip(4).Concat(data)));
            png.Write(crc, 0, 4);
        }

        private static uint Crc32(IEnumerable<byte> bytes)
        {
            uint crc = 0xFFFFFFFF;
            foreach (byte b in bytes)
            {
                crc ^= b;
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320u : crc >> 1;
            }
            return ~crc;
        }

        private static void BigEndian(byte[] buffer, int offset, uint value)
        {
            buffer[offset] = (byte)(value >> 24);
            buffer[offset + 1] = (byte)(value >> 16);
            buffer[offset + 2] = (byte)(value >> 8);
            buffer[offset + 3] = (byte)value;
        }
    }
}
