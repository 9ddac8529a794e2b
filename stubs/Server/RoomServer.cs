// Stand-in for the program's cinema room server: login, halls, playbill, channels, rooms, join/exit notices, chat, notice and sync over TCP lines "<id>|<payload>".
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace VrPlayer.Server
{
    internal sealed class RoomServer : IDisposable
    {
        // The program's Protocal ids.
        private const int Login = 1001, GetHallList = 1002, GetPlaybill = 1003, GetChannelList = 1004, GetRoomList = 1005,
            GetChannelRoomList = 1006, GetRoomDetails = 1007, SomeoneJoinRoom = 1008, SomeoneExitRoom = 1009, ExitRoom = 1010,
            SelfExitRoom = 1011, RoomChat = 1012, RecvMsg = 1013, RoomNotice = 1014, SyncData = 1015;
        private const int FullRoom = 35;
        private static readonly JsonSerializerSettings JsonSettings = new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore };

        private readonly TcpListener listener;
        private readonly Catalogue cat;
        private readonly Action<string> log;
        private readonly object gate = new object();
        private readonly List<HallState> halls;
        private readonly List<Session> sessions = new List<Session>();
        private int nextSession;

        public int Port { get; }

        public RoomServer(Catalogue catalogue, int port, Action<string> log)
        {
            cat = catalogue;
            this.log = log;
            halls = cat.halls.Select((h, i) => new HallState(h, i + 1)).ToList();
            listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Port = ((IPEndPoint)listener.LocalEndpoint).Port;
            Task.Run(AcceptLoop);
        }

        public void Dispose()
        {
            listener.Stop();
            lock (gate)
            {
                foreach (Session s in sessions) s.Client.Close();
                sessions.Clear();
            }
        }

        private sealed class Session
        {
            public int Number;
            public TcpClient Client;
            public StreamWriter Writer;
            public UserRecord User;   // null until a login succeeds
            public RoomState Room;
            private readonly object writeLock = new object();

            public void Send(string line)
            {
                lock (writeLock)
                {
                    try { Writer.Write(line + "\n"); Writer.Flush(); }
                    catch (Exception) { } // the reader side notices the closed socket
                }
            }
        }

        private sealed class HallState
        {
            public readonly Hall Def;
            public readonly int Index;
            public readonly List<RoomState> Rooms;

            public HallState(Hall def, int index)
            {
                Def = def;
                Index = index;
                Rooms = def.rooms.Select(r => new RoomState(r, this)).ToList();
            }
        }

        private sealed class RoomState
        {
            public readonly Room Def;
            public readonly HallState Hall;
            public readonly List<(UserRecord user, Session session)> Members = new List<(UserRecord, Session)>();

            public RoomState(Room def, HallState hall)
            {
                Def = def;
                Hall = hall;
                foreach (UserRecord m in def.members)
                {
                    UserRecord u = m.Clone();
                    if (u.seat < 1 || u.seat > 4) u.seat = 0;
                    Members.Add((Seated(u), null));
                }
                for (int i = 1; i <= def.watchers; i++)
                {
                    string id = def.id + i.ToString("D2");
                    UserRecord w = new UserRecord
                    {
                        id = id, intid = int.TryParse(id, out int n) ? n : 0, username = "观众" + i, sex = 1 + i % 2, age = 18 + i % 12,
                        avatar = "https://img.vrplayer.example/avatar/" + id + ".png", photo = new Photo[0], seat = 0
                    };
                    Members.Add((Seated(w), null));
                }
            }

            public UserRecord Seated(UserRecord u)
            {
                u.inRoomId = Def.id;
                u.roomname = Def.roomname;
                u.hallId = Hall.Def.id;
                u.hallname = Hall.Def.title;
                return u;
            }
        }

        private async Task AcceptLoop()
        {
            while (true)
            {
                TcpClient client;
                try { client = await listener.AcceptTcpClientAsync(); }
                catch (Exception) { return; }
                // Lines go out at once: with Nagle's wait a second line (the chat after its
                // answer) lagged ~40 ms behind the first while the player's frames ran on.
                client.NoDelay = true;
                Session s = new Session { Client = client, Writer = new StreamWriter(client.GetStream(), new UTF8Encoding(false)) };
                lock (gate)
                {
                    s.Number = ++nextSession;
                    sessions.Add(s);
                }
                log?.Invoke("ROOM #" + s.Number + " connected");
                _ = Task.Run(() => ReadLoop(s));
            }
        }

        private async Task ReadLoop(Session s)
        {
            try
            {
                using StreamReader reader = new StreamReader(s.Client.GetStream(), new UTF8Encoding(false));
                string line;
                while ((line = await reader.ReadLineAsync()) != null)
                {
                    if (line.Length > 0) Handle(s, line);
                }
            }
            catch (Exception) { }
            List<(Session, string)> outbox = new List<(Session, string)>();
            lock (gate)
            {
                Leave(s, outbox);
                sessions.Remove(s);
            }
            Deliver(outbox);
            s.Client.Close();
            log?.Invoke("ROOM #" + s.Number + " disconnected");
        }

        private void Handle(Session s, string line)
        {
            int bar = line.IndexOf('|');
            string payload = bar < 0 ? "" : line.Substring(bar + 1);
            bool known = int.TryParse(bar < 0 ? line : line.Substring(0, bar), out int id);
            log?.Invoke("ROOM #" + s.Number + " <- " + (line.Length > 300 ? line.Substring(0, 300) + "..." : line));
            if (!known) { log?.Invoke("ROOM #" + s.Number + " ignored: no message id"); return; }

            List<(Session, string)> outbox = new List<(Session, string)>();
            lock (gate)
            {
                if (id == Login) DoLogin(s, payload, outbox);
                else if (s.User == null) log?.Invoke("ROOM #" + s.Number + " ignored: not signed in");
                else Dispatch(s, id, payload, outbox);
            }
            Deliver(outbox);
        }

        private void Dispatch(Session s, int id, string payload, List<(Session, string)> outbox)
        {
            string[] parts = payload.Split(':', 3);
            string Part(int i) => i < parts.Length ? parts[i].Trim() : "";
            void Reply(object body) => outbox.Add((s, id + "|" + Json(body)));
            switch (id)
            {
                case GetHallList:
                    Reply(new
                    {
                        code = 0, message = "Success",
                        halls = halls.Select(h => new
                        {
                            h.Def.id, h.Def.title, h.Def.desc, h.Def.images, h.Def.type, movie = Playbill(h.Def).Item1.title,
                            audiences = h.Rooms.Sum(r => r.Members.Count)
                        })
                    });
                    break;
                case GetPlaybill:
                    HallState ph = halls.FirstOrDefault(h => h.Def.id == payload.Trim());
                    if (ph == null) { Reply(NotFoundBody()); break; }
                    Reply(new { code = 0, message = "Success", data = MovieOf(ph) });
                    break;
                case GetChannelList:
                    HallState ch = HallAt(Part(1));
                    Reply(ch == null ? new { code = 404, message = "not found", schoolarea = new string[0] }
                                     : new { code = 0, message = "Success", schoolarea = ch.Def.channels.ToArray() });
                    break;
                case GetRoomList:
                case GetChannelRoomList:
                    HallState rh = HallAt(Part(1));
                    IEnumerable<RoomState> rooms = rh == null ? new RoomState[0]
                        : id == GetRoomList ? rh.Rooms : rh.Rooms.Where(r => r.Def.channel == Part(2));
                    Reply(new { code = rh == null ? 404 : 0, message = rh == null ? "not found" : "Success", rooms = rooms.Select(RoomModel).ToList() });
                    break;
                case GetRoomDetails:
                    Join(s, FindRoom(Part(1), Part(2)), outbox);
                    break;
                case ExitRoom:
                    Leave(s, outbox);
                    outbox.Add((s, SelfExitRoom + "|" + Json(new { code = 0, message = "Success" })));
                    break;
                case RoomChat:
                    Dictionary<string, string> chat = TryParse<Dictionary<string, string>>(payload);
                    RoomState chatRoom = chat == null ? null : FindRoom(chat.GetValueOrDefault("tohallid"), chat.GetValueOrDefault("toroomid"));
                    if (chatRoom == null) { Reply(NotFoundBody()); break; }
                    Reply(new { code = 0, message = "Success" });
                    foreach (Session to in chatRoom.Members.Select(m => m.session).Where(x => x != null).Append(s).Distinct())
                        outbox.Add((to, RecvMsg + "|" + payload));
                    break;
                case RoomNotice:
                    HallState nh = halls.FirstOrDefault(h => h.Def.id == Part(1));
                    RoomState nr = nh?.Rooms.FirstOrDefault(r => r.Def.id == Part(2));
                    Reply(nh == null ? new { code = 404, message = "not found", textData = "" }
                                     : new { code = 0, message = "Success", textData = nr?.Def.notice ?? nh.Def.notice ?? "" });
                    break;
                case SyncData:
                    if (s.Room == null) { log?.Invoke("ROOM #" + s.Number + " sync dropped: not in a room"); break; }
                    foreach (Session to in s.Room.Members.Select(m => m.session).Where(x => x != null && x != s))
                        outbox.Add((to, SyncData + "|" + payload));
                    break;
                default:
                    log?.Invoke("ROOM #" + s.Number + " ignored: unknown message " + id);
                    break;
            }
        }

        private void DoLogin(Session s, string payload, List<(Session, string)> outbox)
        {
            Leave(s, outbox);
            UserRecord claimed = TryParse<UserRecord>(payload);
            UserRecord known = claimed == null || string.IsNullOrEmpty(claimed.id) || string.IsNullOrEmpty(claimed.login_token) ? null
                : cat.users.FirstOrDefault(u => u.id == claimed.id && u.login_token == claimed.login_token);
            s.User = known?.Clone();
            if (s.User != null) s.User.seat = -1;
            outbox.Add((s, Login + "|" + Json(known != null ? new { code = 0, message = "Success" } : new { code = 1, message = "Failed" })));
        }

        /// <summary>Seats the session's user in the room (lowest free voice seat 1..4, else 0) and tells the others.</summary>
        private void Join(Session s, RoomState room, List<(Session, string)> outbox)
        {
            string Line(object body) => GetRoomDetails + "|" + Json(body);
            if (room == null) { outbox.Add((s, Line(NotFoundBody()))); return; }
            if (s.Room != room)
            {
                if (room.Members.Count(m => m.user.id != s.User.id) >= FullRoom) { outbox.Add((s, Line(new { code = 1, message = "Room is full" }))); return; }
                Leave(s, outbox);
                RemoveEverywhere(s.User.id, outbox); // the same user signed in elsewhere
                HashSet<int> taken = new HashSet<int>(room.Members.Select(m => m.user.seat));
                s.User.seat = Enumerable.Range(1, 4).FirstOrDefault(n => !taken.Contains(n));
                room.Seated(s.User);
                room.Members.Add((s.User, s));
                s.Room = room;
                string notice = SomeoneJoinRoom + "|" + Json(new { code = 0, message = "Success", user = s.User.Public() });
                foreach (Session other in room.Members.Select(m => m.session).Where(x => x != null && x != s)) outbox.Add((other, notice));
            }
            outbox.Add((s, Line(new { code = 0, message = "Success", room = RoomModel(room) })));
        }

        private void Leave(Session s, List<(Session, string)> outbox)
        {
            if (s.Room == null) return;
            RoomState room = s.Room;
            room.Members.RemoveAll(m => m.session == s);
            s.Room = null;
            UserRecord gone = s.User.Public();
            s.User.inRoomId = s.User.roomname = s.User.hallId = s.User.hallname = null;
            s.User.seat = -1;
            string notice = SomeoneExitRoom + "|" + Json(new { code = 0, message = "Success", user = gone });
            foreach (Session other in room.Members.Select(m => m.session).Where(x => x != null)) outbox.Add((other, notice));
        }

        private void RemoveEverywhere(string userId, List<(Session, string)> outbox)
        {
            foreach (Session other in sessions.Where(x => x.Room != null && x.User.id == userId).ToList()) Leave(other, outbox);
        }

        /// <summary>Each session's lines of one request go out in one write, so they arrive together.</summary>
        private static void Deliver(List<(Session to, string line)> outbox)
        {
            foreach (IGrouping<Session, string> lines in outbox.GroupBy(x => x.to, x => x.line)) lines.Key.Send(string.Join("\n", lines));
        }

        private HallState HallAt(string index)
        {
            return int.TryParse(index, out int i) && i >= 1 && i <= halls.Count ? halls[i - 1] : null;
        }

        private RoomState FindRoom(string hallId, string roomId)
        {
            return halls.FirstOrDefault(h => h.Def.id == hallId)?.Rooms.FirstOrDefault(r => r.Def.id == roomId);
        }

        private object RoomModel(RoomState r)
        {
            List<UserRecord> vips = r.Members.Select(m => m.user).Where(u => u.seat >= 1 && u.seat <= 4).OrderBy(u => u.seat).Select(u => u.Public()).ToList();
            List<UserRecord> normals = r.Members.Select(m => m.user).Where(u => u.seat < 1 || u.seat > 4).Select(u => u.Public()).ToList();
            return new
            {
                r.Def.chatid, r.Def.roomname, hallId = r.Hall.Def.id, r.Def.id, auserNum = r.Members.Count, vuserNum = vips.Count,
                nuserNum = normals.Count, movie = r.Def.movie ?? Playbill(r.Hall.Def).Item1.title, vusers = vips, nusers = normals
            };
        }

        private object MovieOf(HallState h)
        {
            (Programme current, long now, List<(Programme p, long start)> order) = Playbill(h.Def);
            return new
            {
                id = h.Def.id, title = current.title, desc = h.Def.desc, images = h.Def.images, sort = h.Index, type = h.Def.type,
                current_timestamp = (int)now,
                program = order.Select((x, k) => new
                {
                    x.p.id, x.p.title, x.p.desc, x.p.type, x.p.posts, x.p.video_length, status = k == 0 ? 1 : 0, start_time = k == 0 ? 0 : (int)x.start
                }).ToList()
            };
        }

        /// <summary>The hall's programmes loop from the unix epoch; gives the one playing now and all in play order with their start times.</summary>
        private static (Programme, long, List<(Programme, long)>) Playbill(Hall hall)
        {
            long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            List<Programme> progs = hall.programs.Where(p => p.video_length > 0).ToList();
            if (progs.Count == 0) return (new Programme { title = "" }, now, new List<(Programme, long)>());
            long position = now % progs.Sum(p => p.video_length);
            int current = 0;
            while (position >= progs[current].video_length) position -= progs[current++].video_length;
            List<(Programme, long)> order = new List<(Programme, long)>();
            long start = now - position;
            for (int k = 0; k < progs.Count; k++)
            {
                Programme p = progs[(current + k) % progs.Count];
                order.Add((p, start));
                start += p.video_length;
            }
            return (progs[current], now, order);
        }

        private static object NotFoundBody()
        {
            return new { code = 404, message = "not found" };
        }

        private static string Json(object body)
        {
            return JsonConvert.SerializeObject(body, JsonSettings);
        }

        private static T TryParse<T>(string json) where T : class
        {
            try { return JsonConvert.DeserializeObject<T>(json); }
            catch (JsonException) { return null; }
        }
    }
}
