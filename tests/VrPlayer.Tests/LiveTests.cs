using System;
using System.Collections.Concurrent;
using System.IO;
using System.Net.Sockets;
using System.Threading.Tasks;
using VrPlayer.Server;
using Xunit;

namespace VrPlayer.Tests
{
    public class LiveTests
    {
        const string Hall = "click HomeMenu/GridGroup/HallBtn";
        const string Picker = "click CinemaHallPage/Bg/SelectBtn";
        const string Rooms = "Bg/SelectPanel/GroupList/";
        const string Room = "PlayerLiveCinemaPage/Root/";

        /// <summary>Another member of the room: a plain socket client speaking the room protocol,
        /// one "id|payload" line a message; it signs in and joins a room of hall 801.</summary>
        sealed class Member : IDisposable
        {
            readonly TcpClient client;
            readonly StreamWriter writer;
            public readonly BlockingCollection<string> Lines = new BlockingCollection<string>();
            public Action<string> OnLine;

            public Member(StandInServer server, string id, string token, string room)
            {
                string[] hostPort = server.RoomAddress.Split(':');
                client = new TcpClient(hostPort[0], int.Parse(hostPort[1])) { NoDelay = true };
                writer = new StreamWriter(client.GetStream()) { AutoFlush = true, NewLine = "\n" };
                StreamReader reader = new StreamReader(client.GetStream());
                Task.Run(() =>
                {
                    string line;
                    while ((line = ReadLine(reader)) != null)
                    {
                        OnLine?.Invoke(line);
                        Lines.Add(line);
                    }
                });
                Send("1001|{\"id\":\"" + id + "\",\"login_token\":\"" + token + "\"}");
                Send("1007|" + id + ":801:" + room);
                Assert.Contains("\"Success\"", Next("1007|"));
            }

            static string ReadLine(StreamReader reader)
            {
                try
                {
                    return reader.ReadLine();
                }
                catch (IOException)
                {
                    return null;
                }
            }

            public void Send(string line)
            {
                lock (writer) writer.WriteLine(line);
            }

            /// <summary>The next line received with that start, waiting up to 10 s.</summary>
            public string Next(string start)
            {
                string line;
                while (Lines.TryTake(out line, 10000))
                {
                    if (line.StartsWith(start)) return line;
                }
                return null;
            }

            public void Dispose()
            {
                client.Close();
            }
        }

        /// <summary>Halls: the hall list with the first hall's panel, the room picker with its channels,
        /// members, help number and pages, a channel's rooms, a hall of four channels (one past the
        /// top row) offers the overflow row, and entering a room loads the live room.</summary>
        [Fact]
        public void HallsRoomPickerAndEnter()
        {
            using (PlayerRun run = PlayerRun.PastGuide())
            {
                // The second hall gets four channels on this run's own server, before the program asks.
                run.Server.Catalogue.halls[1].channels.AddRange(new[] { "南区", "北区" });
                string output = run.Play(Hall, "wait 1", "screen", Picker, "wait 1",
                    "click CinemaHallPage/Bg/SelectPanel/tipsBtn", "click CinemaHallPage/Bg/SelectPanel/AddBtn", "screen",
                    "click CinemaHallPage/Bg/SelectPanel/NextBtn", "screen",
                    "click CinemaHallPage/Bg/SelectPanel/UpToggleList/Toggle2", "wait 1", "screen",
                    "click CinemaHallPage/Bg/ToggleGroup/Toggle1", "wait 1", Picker, "wait 1", "screen",
                    "click CinemaHallPage/" + Rooms + "Item0/EnterBtn", "wait 3", "screen");
                var screens = PlayerRun.Screens(output);
                Assert.Contains("Bg/ToggleGroup/Toggle0 [on]", screens[0]);
                Assert.Contains("Toggle0/Name \"星光厅\"", screens[0]);
                Assert.Contains("Toggle2/Name \"家庭厅\"", screens[0]);
                Assert.Matches("TxtNow \"(云端列车|迷雾港口|时间旅人)\"", screens[0]);
                Assert.Contains("UpToggleList/Toggle0/Text \"全部房间\"", screens[1]);
                Assert.Contains("UpToggleList/Toggle1/Text \"东区\"", screens[1]);
                Assert.Contains("SelectToggleList/Toggle5/Text \"新校区\"", screens[1]);
                Assert.Contains("tipsBg/Text \"\\n200300400\"", screens[1]);
                Assert.Contains(Rooms + "Item0/Name \"一号放映室\"", screens[1]);
                Assert.Contains(Rooms + "Item1/MemberList/Member0/Avatar", screens[1]);
                Assert.Contains(Rooms + "Item1/MemberList/Member0/Female", screens[1]);
                Assert.Contains(Rooms + "Item1/MemberList/Member2/Empty", screens[1]);
                Assert.Contains(Rooms + "Item0/Name \"五号放映室\"", screens[2]);
                Assert.DoesNotContain("Item1/", screens[2]);
                Assert.Contains(Rooms + "Item0/Name \"三号放映室\"", screens[3]);
                Assert.DoesNotContain("Item1/", screens[3]);
                Assert.Contains("Bg/SelectPanel/AddBtn [button]", screens[4]);
                Assert.StartsWith("scene LiveCinema", screens[5]);
                Assert.Contains("== PlayerLiveCinemaPage(Clone)", screens[5]);
            }
        }

        /// <summary>The live room: the hall's stream by its stream key, the notice, the voice seat, the
        /// playbill (opened again, one row a programme), mute and volume, a recognised sentence sent as a
        /// bullet with its history row, and back to the halls.</summary>
        [Fact]
        public void LiveRoomStreamPlaybillVolumeChatAndBack()
        {
            using (PlayerRun run = PlayerRun.PastGuide())
            {
                string output = run.Play(Hall, "wait 1", Picker, "wait 1", "click CinemaHallPage/" + Rooms + "Item0/EnterBtn", "wait 3",
                    "click " + Room + "TopFuncBar/TopFuncPanel/btnOpenVideoList", "wait 1",
                    "click " + Room + "TopFuncBar/TopFuncPanel/btnOpenVideoList", "click " + Room + "TopFuncBar/TopFuncPanel/btnOpenVideoList", "wait 1", "screen",
                    "click " + Room + "CenterAxisPanel/FunctionPanel/btnVolume", "click " + Room + "CenterAxisPanel/VolumePanel/imgBg/btnVolOn", "screen",
                    "slide " + Room + "CenterAxisPanel/VolumePanel/imgBg/sliderVolume 0.8", "screen",
                    "click " + Room + "CenterAxisPanel/VolumePanel/btnBackBg/btnVolumeBack",
                    "click " + Room + "CenterAxisPanel/FunctionPanel/btnTalk", "say 开场了", "screen",
                    "click " + Room + "CenterAxisPanel/TalkPanel/btnSentBg/btnSent", "wait 1", "screen",
                    "click " + Room + "TopFuncBar/TopFuncPanel/btnBack", "wait 2", "screen");
                var screens = PlayerRun.Screens(output);
                Assert.Contains("video https://live.vrplayer.example/live/hall1.m3u8", screens[0]);
                Assert.Contains("TxtContent \"欢迎来到星光厅，文明观影，友好聊天。\"", PlayerRun.Page(screens[0], "NoticePage"));
                Assert.Contains("Seat1/Name \"林夏\"", PlayerRun.Page(screens[0], "VoicePage"));
                string playbill = PlayerRun.Page(screens[0], "LiveCinemaVideoListPage");
                Assert.Single(System.Text.RegularExpressions.Regex.Matches(playbill, "正在播放"));
                Assert.Equal(2, System.Text.RegularExpressions.Regex.Matches(playbill, "即将播放").Count);
                Assert.Contains("迷雾港口", playbill);
                Assert.Contains("playing muted", screens[1]);
                Assert.DoesNotContain("muted", screens[2].Split('\n')[1]);
                Assert.Contains("sliderVolume [slider 0.8]", screens[2]);
                Assert.Contains("phone: volume 0.8", File.ReadAllText(Path.Combine(run.Data, "Player.log")));
                Assert.Contains("txtTalkContent \"开场了\"", screens[3]);
                // Recording mutes the room's voices and the sentence brings them back.
                Assert.Matches("loudspeaker on: False[\\s\\S]*loudspeaker on: True", File.ReadAllText(Path.Combine(run.Data, "Player.log")));
                Assert.Contains("DanmukuDisplayer/Bullet \"开场了\"", screens[4]);
                Assert.Contains("DanmukuHistoryList/Row \"林夏: 开场了\"", screens[4]);
                Assert.StartsWith("scene MainUI", screens[5]);
                Assert.Contains("== CinemaHallPage(Clone)", screens[5]);
            }
        }

        /// <summary>The account gate's other answers (a full profile gets the halls, as above): an
        /// incomplete profile is asked to complete it, nobody signed in is asked to sign in, and the
        /// countdown ends at Start.</summary>
        [Fact]
        public void AccountGateThreeAnswers()
        {
            using (PlayerRun incomplete = PlayerRun.PastGuide("{\"id\":\"90004\",\"login_token\":\"tok-90004-d0f6\",\"username\":\"\",\"sex\":0}"))
            using (PlayerRun nobody = PlayerRun.PastGuide(null))
            {
                string asked = PlayerRun.Last(incomplete.Play(Hall, "wait 1", "screen"));
                Assert.Contains("秒内自动返回竖版\\n请补全资料!\"", asked);
                Assert.DoesNotContain("Bg/ToggleGroup", asked);
                string output = nobody.Play(Hall, "wait 1", "screen", "wait 10");
                Assert.Contains("秒内自动返回竖版\\n请登录!\"", PlayerRun.Last(output));
                Assert.Contains("Start: back to the phone's portrait app", output);
            }
        }

        /// <summary>The enter button by members: up to 4 enters, 5 to 34 watches, more is full and
        /// takes no click.</summary>
        [Fact]
        public void RoomSizeRule()
        {
            using (PlayerRun run = PlayerRun.PastGuide())
            using (Member a = new Member(run.Server, "90002", "tok-90002-b8d4", "8102"))
            using (Member b = new Member(run.Server, "90003", "tok-90003-c9e5", "8102"))
            using (Member c = new Member(run.Server, "90004", "tok-90004-d0f6", "8102"))
            {
                string output = run.Play(Hall, "wait 1", Picker, "wait 1", "screen", "click CinemaHallPage/" + Rooms + "Item3/EnterBtn", "wait 2", "screen");
                string picker = PlayerRun.Screens(output)[0];
                Assert.Contains(Rooms + "Item0/EnterBtn/Text \"进入房间\"", picker);
                Assert.Contains(Rooms + "Item1/EnterBtn/Text \"旁观\"", picker);
                Assert.Contains(Rooms + "Item2/EnterBtn/Text \"旁观\"", picker);
                Assert.Contains(Rooms + "Item3/EnterBtn [button disabled]", picker);
                Assert.Contains(Rooms + "Item3/EnterBtn/Text \"房间已满\"", picker);
                Assert.StartsWith("scene MainUI", PlayerRun.Last(output));
            }
        }

        /// <summary>Two in one room: the member already there takes a voice seat beside the user, each
        /// sees the other's chat line, and the user's exit reaches the member while the user is back
        /// at the halls.</summary>
        [Fact]
        public void ChatBetweenMembersAndExit()
        {
            using (PlayerRun run = PlayerRun.PastGuide())
            using (Member member = new Member(run.Server, "90002", "tok-90002-b8d4", "8101"))
            {
                member.OnLine = line =>
                {
                    if (line.StartsWith("1013|") && line.Contains("你好")) member.Send("1012|{\"fromid\":\"90002\",\"tohallid\":\"801\",\"toroomid\":\"8101\",\"msg\":\"欢迎\"}");
                };
                string output = run.Play(Hall, "wait 1", Picker, "wait 1", "click CinemaHallPage/" + Rooms + "Item0/EnterBtn", "wait 3", "screen",
                    "click " + Room + "CenterAxisPanel/FunctionPanel/btnTalk", "say 你好",
                    "click " + Room + "CenterAxisPanel/TalkPanel/btnSentBg/btnSent", "wait 5", "screen",
                    "click " + Room + "TopFuncBar/TopFuncPanel/btnBack", "wait 2", "screen");
                var screens = PlayerRun.Screens(output);
                Assert.Contains("Seat1/Name \"周远\"", PlayerRun.Page(screens[0], "VoicePage"));
                Assert.Contains("Seat2/Name \"林夏\"", PlayerRun.Page(screens[0], "VoicePage"));
                Assert.Contains("\"id\":\"90001\"", member.Next("1008|"));
                Assert.Contains("\"fromid\":\"90001\"", member.Next("1013|"));
                Assert.Contains("DanmukuDisplayer/Bullet \"欢迎\"", screens[1]);
                Assert.Contains("DanmukuHistoryList/Row \"周远: 欢迎\"", screens[1]);
                Assert.Contains("\"id\":\"90001\"", member.Next("1009|"));
                Assert.StartsWith("scene MainUI", screens[2]);
            }
        }

        /// <summary>A lost room connection shows the reconnect notice while the socket retries.</summary>
        [Fact]
        public void LostConnectionShowsReconnectNotice()
        {
            using (StandInServer server = StandInServer.Start())
            using (PlayerRun run = new PlayerRun(PlayerRun.SignedIn, server))
            using (Member member = new Member(server, "90002", "tok-90002-b8d4", "8101"))
            {
                File.WriteAllText(Path.Combine(run.Data, "PlayerPrefs.json"), "{\"FirstUseFlag\":1}");
                // The user's page sends its voice state once it is up; then the servers go away.
                member.OnLine = line =>
                {
                    if (line.StartsWith("1015|")) server.Dispose();
                };
                string output = run.Play(Hall, "wait 1", Picker, "wait 1", "click CinemaHallPage/" + Rooms + "Item0/EnterBtn", "wait 30", "screen");
                Assert.Contains("TxtStatus \"正在重新连接，请稍后", PlayerRun.Page(PlayerRun.Last(output), "StatusPage"));
            }
        }
    }
}
