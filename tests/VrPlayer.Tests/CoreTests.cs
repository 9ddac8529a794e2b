/*
 * Runs the player's core code in this process: the message dispatcher and the socket-line
 * receiver, parsing replies into models with Unity's JsonUtility, the time, date, base64,
 * definition and video-type helpers, the UI page stack, and the media player's layouts. The tests
 * share process-wide state, including MessageDispatcher.Instance, UIManager's page stack and the
 * static refreshes dictionary. For that reason the engine collection runs them one at a time. The
 * static constructor sets VRPLAYER_DATA to a temp folder before the first test creates an
 * instance.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Galrinex.VrPlayer.Internal;
using Galrinex.VrPlayer.Model;
using UnityEngine;
using Xunit;

namespace VrPlayer.Tests
{
    /// <summary>The program's own code run in this process on the engine stand-in; one at a time.</summary>
    [CollectionDefinition("engine", DisableParallelization = true)]
    public class EngineCollection
    {
    }

    [Collection("engine")]
    public class CoreTests
    {
        static CoreTests()
        {
            // A static constructor runs before any instance of this class exists, so every test
            // sees this data folder.
            Environment.SetEnvironmentVariable("VRPLAYER_DATA", Path.Combine(Path.GetTempPath(), "vrplayer-core-tests"));
        }

        [Fact]
        public void DispatcherRunsOnePacketAFrameWithTheLatestHandler()
        {
            List<string> seen = new List<string>();
            MessageDispatcher d = MessageDispatcher.Instance;
            d.RegisterHandler(7001, s => seen.Add("old " + s));
            d.RegisterHandler(7001, s => seen.Add("new " + s));
            // The second registration for 7001 replaced the first, so only "new" lines can appear.
            d.Dispacher(7001, "a");
            d.Dispacher(7999, "nobody");
            d.Dispacher(7001, "b");
            // Update handles at most one queued packet. The first frame takes "a", the second
            // takes 7999, which has no handler and adds nothing, and the third takes "b".
            d.Update();
            Assert.Equal(new[] { "new a" }, seen);
            d.Update();
            d.Update();
            Assert.Equal(new[] { "new a", "new b" }, seen);
            // Unregistering reports true only while a handler is registered, so the second call
            // gets false.
            Assert.True(d.UnregisterHandler(7001));
            Assert.False(d.UnregisterHandler(7001));
        }

        /// <summary>A socket line reaches the handler of its id with the payload after the first '|'.</summary>
        [Fact]
        public void ReceiverSplitsSocketLines()
        {
            string got = null;
            MessageDispatcher.Instance.RegisterHandler(Protocal.RecvMsg, s => got = s);
            MsgRecevier receiver = new GameObject("Singleton").AddComponent<MsgRecevier>();
            // Only the first '|' splits the id from the payload, so the '|' inside the JSON stays
            // in the payload.
            receiver.Receive("1013|{\"msg\":\"a|b\"}");
            // A line without an id must not reach any handler.
            receiver.Receive("no id here");
            MessageDispatcher.Instance.Update();
            MessageDispatcher.Instance.Update();
            Assert.Equal("{\"msg\":\"a|b\"}", got);
            UnityEngine.Object.DestroyImmediate(receiver.gameObject);
        }

        /// <summary>Replies parse with Unity's rules: named payloads, nested arrays, absent fields keep defaults.</summary>
        [Fact]
        public void RepliesParseIntoTheModels()
        {
            CinemaHallData halls = JsonUtility.FromJson<CinemaHallData>("{\"code\":0,\"halls\":[{\"id\":\"801\",\"images\":{\"heng\":\"h.png\"}}]}");
            Assert.Equal("h.png", halls.halls[0].images.heng);
            RecommandData hot = JsonUtility.FromJson<RecommandData>("{\"data\":{\"resources\":[{\"media_id\":\"1001\",\"media\":{\"videos\":[{\"id\":\"5001\"}],\"is_interaction\":\"1\"}}]}}");
            Assert.Equal("5001", hot.data.resources[0].media.videos[0].id);
            // The string "1" must read as true.
            Assert.True(hot.data.resources[0].media.is_interaction);
            CinemaRoomModel room = JsonUtility.FromJson<CinemaRoomModel>("{\"room\":{\"id\":\"8102\",\"vusers\":[{\"id\":\"1\",\"seat\":2}],\"nusers\":[{\"id\":\"2\"}]}}");
            Assert.True(room.room.vusers[0].IsVip());
            // A user with no seat in the JSON keeps the model's default of -1.
            Assert.Equal(-1, room.room.nusers[0].seat);
            // Code 1 maps to SyncCode.Voice.
            Assert.Equal(SyncCode.Voice, JsonUtility.FromJson<SyncData>("{\"code\":1,\"data\":[\"1\",\"True\"]}").code);
            Assert.Contains("\"fromid\":\"9\"", JsonUtility.ToJson(new ChatMsg { fromid = "9", msg = "hi" }));
        }

        [Fact]
        public void UtilsConversions()
        {
            // 90000 ms is 90 s, which gives 00:01:30.
            Assert.Equal("00:01:30", Utils.ConvertTimeIntToStr(90000L));
            // 3723999 ms is 3723.999 s. The fraction is dropped, leaving 1 h 2 min 3 s.
            Assert.Equal("01:02:03", Utils.ConvertTimeIntToStr(3723999f));
            // These two checks are a round trip between seconds since the Unix epoch and a UTC
            // DateTime.
            Assert.Equal(new DateTime(2026, 12, 13, 8, 0, 0, DateTimeKind.Utc), Utils.ConvertIntToDateTime(1797148800));
            Assert.Equal(1797148800L, Utils.ConvertDateTimeToInt10(new DateTime(2026, 12, 13, 8, 0, 0, DateTimeKind.Utc)));
            // Non-ASCII text must survive UTF-8 encoding and base64 decoding.
            Assert.Equal("{\"a\":\"视频\"}", Utils.DecodeBase64(Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes("{\"a\":\"视频\"}"))));
            Assert.Equal("uhd_url", Utils.GetDefinitionStr(Definition.UHD));
            Assert.Equal("sd_url", Utils.GetDefinitionStr(Definition.SD));
            foreach (VideoType type in Enum.GetValues(typeof(VideoType)))
            {
                // Every VideoType must survive the trip from type to name, to native string, and
                // back through GetVideoType.
                VideoData video = new VideoData { type = Utils.ParseNativeVideoType(Utils.ParseVideoTypeName(type)) };
                Assert.Equal(type, video.GetVideoType());
            }
            // An unknown name gives an empty string.
            Assert.Equal(string.Empty, Utils.ParseNativeVideoType("?"));
        }

        /// <summary>
        /// Counts Refresh calls by page class name. It is static, so the count spans every page
        /// instance.
        /// </summary>
        static readonly Dictionary<string, int> refreshes = new Dictionary<string, int>();

        class CountingPage : UIPage
        {
            public CountingPage(UIMode mode) : base(UIType.Root3D, mode)
            {
                // The prefab path comes from the class name. Shown looks up the "(Clone)" of that
                // same name.
                uiPath = "UIPrefabs/" + GetType().Name;
            }

            public override void Refresh()
            {
                // Shows returns 0 for a page not yet counted, so the first refresh stores 1.
                refreshes[GetType().Name] = Shows(GetType().Name) + 1;
            }
        }

        class ListA : CountingPage { public ListA() : base(UIMode.HideOther) { } }
        class ListB : CountingPage { public ListB() : base(UIMode.HideOther) { } }
        class Dialog : CountingPage { public Dialog() : base(UIMode.NeedBack) { } }

        static int Shows(string page)
        {
            int n;
            return refreshes.TryGetValue(page, out n) ? n : 0;
        }

        static bool Shown(string page)
        {
            return GameObject.Find("UIRoot/WorldRoot/" + page + "(Clone)") != null;
        }

        /// <summary>HideOther pages hide the ones below until they close; a dialog does not; a page
        /// shown again refreshes only with new data; closing the top shows the page below again.</summary>
        [Fact]
        public void PageStackHidesAndReturns()
        {
            UIManager.ShowPage<ListA>();
            UIManager.ShowPage<ListB>();
            // A HideOther page hides the pages below it.
            Assert.False(Shown("ListA"));
            UIManager.ShowPage<ListB>();
            // Showing ListB again with no data leaves its count at 1.
            Assert.Equal(1, Shows("ListB"));
            UIManager.ShowPage<Dialog>("tip");
            // Different data refreshes the Dialog again, so its count reaches 2.
            UIManager.ShowPage<Dialog>("another tip");
            // A NeedBack dialog leaves the page below it visible.
            Assert.True(Shown("ListB") && Shown("Dialog"));
            Assert.Equal(2, Shows("Dialog"));

            UIManager.ClosePage();
            Assert.False(Shown("Dialog"));
            // Closing the dialog does not refresh ListB again.
            Assert.Equal(1, Shows("ListB"));
            UIManager.ClosePage();
            Assert.True(Shown("ListA") && !Shown("ListB"));
            // Closing ListB brings ListA back and refreshes it, a second time in all.
            Assert.Equal(2, Shows("ListA"));
            // ClosePage<T> closes a page by its type rather than taking the top.
            UIManager.ClosePage<ListA>();
            Assert.False(Shown("ListA"));
        }
    
        /// <summary>The player shows the one layout of the video's type.</summary>
        [Fact]
        public void OneLayoutShownPerVideoType()
        {
            GameObject manager = new GameObject("MediaPlayerManager");
            manager.AddComponent<MediaPlayerManager>();
            // ShowMediaPlayer works through the MediaPlayerManager object created just above.
            MediaPlayerManager.ShowMediaPlayer(VideoType.LeftRight3D);
            Assert.NotNull(GameObject.Find("LeftRight3DPlayer"));
            MediaPlayerManager.ShowMediaPlayer(VideoType.Common2D);
            // Switching the type removes the previous layout.
            Assert.Null(GameObject.Find("LeftRight3DPlayer"));
            Assert.NotNull(GameObject.Find("Common2DPlayer"));
            // Destroying the manager stops later tests from finding it by name.
            UnityEngine.Object.DestroyImmediate(manager);
        }
    }
}
