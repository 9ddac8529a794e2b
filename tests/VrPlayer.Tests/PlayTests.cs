using System.Collections.Generic;
using System.IO;
using System.Linq;
using VrPlayer.Server;
using Xunit;

namespace VrPlayer.Tests
{
    public class PlayTests
    {
        const string PastGuides = "{\"FirstUseFlag\":1,\"2DPlayerFirstUseFlag\":1,\"GuideCinema2dPageUseFlag\":1}";

        /// <summary>A signed-in run past the menu's guide, and the players' guides unless prefs says otherwise.</summary>
        static PlayerRun Run(string prefs = PastGuides)
        {
            PlayerRun run = new PlayerRun();
            File.WriteAllText(Path.Combine(run.Data, "PlayerPrefs.json"), prefs);
            return run;
        }

        static Video First(PlayerRun run, string setId)
        {
            return run.Server.Catalogue.FindSet(setId).videos[0];
        }

        /// <summary>The playing position in seconds on a screen's "video URL T/Ds state" line.</summary>
        static float At(string screen)
        {
            string line = screen.Split('\n')[1];
            return float.Parse(line.Split(' ')[2].Split('/')[0], System.Globalization.CultureInfo.InvariantCulture);
        }

        /// <summary>From the menu, plays local video i of MyPage as a panorama, then the commands after.</summary>
        static IEnumerable<string> PlayLocal(int i, params string[] then)
        {
            return new[] { "wait 1", "click HomeMenu/GridGroup/MyBtn", "wait 1", "click MyPage/TitleBtns/NativeTitleBtn", "wait 1",
                "click MyPage/NativePage/Page/GridGroup/CacheItem" + i + "/BtnPlay", "wait 1",
                "click SelectTypePage/PlayModeDailog/ToggleGrid/Toggle0", "click SelectTypePage/PlayModeDailog/OkBtn" }.Concat(then);
        }

        static string Read(PlayerRun run, string phoneFile)
        {
            string file = run.PhoneFile(phoneFile);
            return File.Exists(file) ? File.ReadAllText(file) : string.Empty;
        }

        /// <summary>A hot item's play button asks for the play record, records the watch history and
        /// opens the player scene for its type with the flat player.</summary>
        [Fact]
        public void PlayRecordsHistoryAndOpensThePlayerScene()
        {
            using (PlayerRun run = Run())
            {
                Video v = First(run, "1001");
                string s = PlayerRun.Last(run.Play("wait 1", "click HotPage/HotItem0/Image/BtnPlay", "wait 2", "screen"));
                Assert.StartsWith("scene VRPlayer | view phone", s);
                Assert.Contains("video " + v.hd_url, s);
                Assert.Contains("TxtVideoTitle \"" + v.name + "\"", PlayerRun.Page(s, "Player2DPage"));
                Assert.Contains("\"videoId\": \"" + v.id + "\"", Read(run, "history.json"));
            }
        }

        /// <summary>Flat player: the first-use guide's pages one at a time, then play and pause, seek,
        /// another definition at the same point, bars hidden after 8 s and shown by a tap, gyro and
        /// slide, and back to the menu.</summary>
        [Fact]
        public void FlatPlayerGuideControlsAndBack()
        {
            using (PlayerRun run = Run("{\"FirstUseFlag\":1}"))
            {
                Video v = First(run, "1001");
                string output = run.Play("wait 1", "click HotPage/HotItem0/Image/BtnPlay", "wait 2", "screen",
                    "click Player2DPage/GuidePage/page1/btnNextStep", "wait 1.5", "screen",
                    "click Player2DPage/GuidePage/page2/btnFinishGuide", "wait 1",
                    "click Player2DPage/BottomBar/BtnPause", "wait 1", "screen", "click Player2DPage/BottomBar/BtnPlay",
                    "slide Player2DPage/BottomBar/SliderProgress 0.5", "pick Player2DPage/TopBar/Bg/Definition/DropdownDefinition 2",
                    "wait 1", "screen", "wait 8", "screen", "click Player2DPage/BtnUISwitch", "click Player2DPage/BottomBar/BtnSlide",
                    "screen", "click Player2DPage/TopBar/BtnBack", "wait 2", "screen");
                List<string> s = PlayerRun.Screens(output);
                Assert.Contains("GuidePage/page1/btnNextStep", s[0]);
                Assert.DoesNotContain("btnFinishGuide", s[0]);
                Assert.Contains("GuidePage/page2/btnFinishGuide", s[1]);
                Assert.DoesNotContain("btnNextStep", s[1]);
                Assert.Contains("paused", s[1]);
                Assert.DoesNotContain("GuidePage", s[2]);
                Assert.Contains("paused", s[2]);
                Assert.Contains("BottomBar/BtnPlay [button]", s[2]);
                Assert.Contains("video " + v.uhd_url + " 23.", s[3]);
                Assert.Contains("DropdownDefinition/Label \"超清\"", s[3]);
                Assert.DoesNotContain("BottomBar", s[4]);
                Assert.Contains("BottomBar/BtnGyro [button]", s[5]);
                Assert.StartsWith("scene MainUI", s[6]);
                Assert.Contains("\"1001\": 3", Read(run, "playtime.json"));
                Assert.Contains("\"2DPlayerFirstUseFlag\":1", File.ReadAllText(Path.Combine(run.Data, "PlayerPrefs.json")));
            }
        }

        /// <summary>BtnDualEye turns to the VR player, which plays on; single eye goes back to the flat
        /// player at the same point; an end in VR lists what is next there, and the next video opens
        /// in VR.</summary>
        [Fact]
        public void VrPlayerSwitchesBothWaysAndPlaysNextInVr()
        {
            using (PlayerRun run = Run())
            {
                string output = run.Play("wait 1", "click HotPage/HotItem0/Image/BtnPlay", "wait 3",
                    "click Player2DPage/BottomBar/BtnDualEye", "wait 1", "click Player3DPage/BottomBar/BtnPause", "screen",
                    "click Player3DPage/BottomBar/BtnSingleEye", "wait 1", "screen",
                    "click Player2DPage/BtnUISwitch", "click Player2DPage/BottomBar/BtnDualEye",
                    "slide Player3DPage/BottomBar/SliderProgress 0.97", "wait 3", "screen", "wait 12", "screen");
                List<string> s = PlayerRun.Screens(output);
                Assert.StartsWith("scene VRPlayer | view vr", s[0]);
                Assert.Contains("s paused", s[0]);
                Assert.Contains("BottomBar/BtnPlay [button]", PlayerRun.Page(s[0], "Player3DPage"));
                Assert.StartsWith("scene VRPlayer | view phone", s[1]);
                Assert.Contains("s playing", s[1]);
                Assert.InRange(At(s[1]) - At(s[0]), 0.5f, 1.5f);
                Assert.Contains("== Recommend3DPage", s[2]);
                Assert.StartsWith("scene VRPlayer | view vr", s[3]);
                Assert.Contains("TxtVideoTitle \"" + First(run, "1002").name + "\"", PlayerRun.Page(s[3], "Player3DPage"));
            }
        }

        /// <summary>A cinema video opens the Cinema scene with its guide; BtnDualEye turns to the cinema's
        /// VR player with the floating page, whose view can be locked and unlocked by a second's gaze; Escape
        /// goes back to the menu.</summary>
        [Fact]
        public void CinemaPlayersGuideLockAndBack()
        {
            using (PlayerRun run = Run("{\"FirstUseFlag\":1}"))
            {
                var commands = new List<string> { "wait 1", "click HotPage/HotItem3/Image/BtnPlay", "wait 2", "screen",
                    "click GuideCinema2dPage/Page1", "click PlayerCinema2dPage/BottomBar/BtnDualEye", "wait 1",
                    "click PlayerCinemaPage/BottomBar/BtnLockView", "screen", "point PlayerCinemaPage/BtnUnlockView", "wait 2", "screen",
                    "click PlayerCinemaPage/BottomBar/BtnLockView", "point PlayerCinemaPage/BtnUnlockView", "wait 0.8" };
                for (int i = 0; i < 8; i++) commands.AddRange(new[] { "click PlayerCinemaPage/BottomBar/BtnLockView", "point PlayerCinemaPage/BtnUnlockView" });
                commands.AddRange(new[] { "wait 0.6", "screen", "key escape", "wait 2", "screen" });
                string output = run.Play(commands.ToArray());
                List<string> s = PlayerRun.Screens(output);
                Assert.StartsWith("scene Cinema | view phone", s[0]);
                Assert.Contains("video " + First(run, "1032").sd_url, s[0]);
                Assert.Contains("== GuideCinema2dPage", s[0]);
                Assert.StartsWith("scene Cinema | view vr", s[1]);
                Assert.Contains("PlayerCinemaPage(Clone)\n  TopBar", s[1]);
                Assert.Contains("BtnUnlockView [button]", s[1]);
                Assert.Contains("== GazePage", s[1]);
                Assert.Contains("== FollowPage", s[1]);
                Assert.DoesNotContain("Guide", s[1]);
                Assert.Contains("BottomBar/BtnLockView [button]", s[2]);
                Assert.DoesNotContain("BtnUnlockView", s[2]);
                Assert.DoesNotContain("== GazePage", s[2]);
                // Locked again in the frames after the gaze unlocks: one gaze loop at a time, whose second starts over.
                Assert.Contains("BtnUnlockView [button]", s[3]);
                Assert.StartsWith("scene MainUI", s[4]);
                Assert.Contains("\"GuideCinema2dPageUseFlag\":1", File.ReadAllText(Path.Combine(run.Data, "PlayerPrefs.json")));
            }
        }

        /// <summary>An online panorama that ends lists related videos; btnCollect keeps it as a favourite,
        /// btnReplay plays it again from the start, btnBack goes back to the menu.</summary>
        [Fact]
        public void UpNextListsRelatedVideosWithCollectReplayAndBack()
        {
            using (PlayerRun run = Run())
            {
                string output = run.Play("wait 1", "click HotPage/HotItem0/Image/BtnPlay", "wait 2",
                    "slide Player2DPage/BottomBar/SliderProgress 0.97", "wait 3", "screen",
                    "click Recommend2DPage/buttonBar/btnCollect", "click Recommend2DPage/buttonBar/btnReplay", "wait 2", "screen",
                    "click Player2DPage/BtnUISwitch", "slide Player2DPage/BottomBar/SliderProgress 0.97", "wait 3",
                    "click Recommend2DPage/buttonBar/btnBack", "wait 1", "screen");
                List<string> s = PlayerRun.Screens(output);
                string next = PlayerRun.Page(s[0], "Recommend2DPage");
                Assert.Contains("RecommendItem0/txtTitle \"" + First(run, "1002").name + "\"", next);
                Assert.Contains("RecommendItem5/txtTitle", next);
                Assert.Contains("buttonBar/btnCollect [off]", next);
                Assert.Contains("\"id\": \"1001\"", Read(run, "favourites.json"));
                Assert.Contains("video " + First(run, "1001").hd_url, s[1]);
                Assert.InRange(At(s[1]), 0.1f, 2f);
                Assert.Contains("== Player2DPage", s[1]);
                Assert.StartsWith("scene MainUI", s[2]);
            }
        }

        /// <summary>An interactive video: choose a character, answer a question, choose again from the result,
        /// answer again, go on, answer the judge by nodding, answer it again from the final panel, view
        /// character one's ending, which leads back to the choice; Escape goes back to the menu.</summary>
        [Fact]
        public void InteractiveVideoChoiceQuestionResultJudgeAndBack()
        {
            using (PlayerRun run = Run())
            {
                const string Canvas = "click BlackBackGround/Canvas/";
                string output = run.Play("wait 1", "click HotPage/HotItem1/Image/BtnPlay", "wait 2", "screen",
                    Canvas + "ChoosePanel/P1", "wait 18", Canvas + "QuestionOne/btnA", "wait 14", Canvas + "ResultPanel/btnReselectPerson", "screen",
                    Canvas + "ChoosePanel/P1", "wait 18", "screen",
                    Canvas + "QuestionOne/btnA", "wait 14", "screen", Canvas + "ResultPanel/btnReselectAnswer", Canvas + "QuestionOne/btnA", "wait 14",
                    Canvas + "ResultPanel/btnNextQuestion", "wait 9", "screen",
                    "head nod", "wait 7", "screen", Canvas + "FinalPanel/btnReselectAnswer", "screen", "head nod", "wait 7",
                    Canvas + "FinalPanel/btnViewResult", "wait 2", "screen", "wait 10", "screen", "key escape", "wait 2", "screen");
                List<string> s = PlayerRun.Screens(output);
                Assert.DoesNotContain("\n? ", output);
                Assert.StartsWith("scene InteractiveVideo | view vr", s[0]);
                Assert.Contains("Canvas/ChoosePanel/P1", s[1]);
                Assert.Contains(" 0.0/240.0s paused", s[1]);
                Assert.Contains("Canvas/JudgePanel", s[4]);
                Assert.Contains("55.0/240.0s paused", s[4]);
                Assert.Contains("Canvas/FinalPanel/btnViewResult [button]", s[5]);
                Assert.Contains("Canvas/JudgePanel", s[6]);
                Assert.InRange(At(s[7]), 214.5f, 218f);
                Assert.Contains(" 0.0/240.0s paused", s[8]);
                Assert.StartsWith("scene MainUI", s[9]);
            }
        }

        /// <summary>A local video offers every play mode, and a VR one turns to the VR player; a file that
        /// can't be opened leaves the flat player loading at 0, and back leaves it.</summary>
        [Fact]
        public void LocalVideoPlayModesAndUnopenableFile()
        {
            using (PlayerRun run = Run())
            {
                Directory.CreateDirectory(Path.Combine(run.Data, "videos"));
                File.WriteAllText(Path.Combine(run.Data, "videos", "a-good.mp4"), "ftypmp42");
                File.WriteAllText(Path.Combine(run.Data, "videos", "b-broken.mp4"), string.Empty);
                string output = run.Play(PlayLocal(0, "wait 2", "screen", "pick Player2DPage/TopBar/Bg/Type/DropdownVideoType 2", "wait 1", "screen",
                    "key escape", "wait 2").Concat(PlayLocal(1, "wait 3", "screen", "click Player2DPage/TopBar/BtnBack", "wait 2", "screen")).ToArray());
                List<string> s = PlayerRun.Screens(output);
                Assert.DoesNotContain("\n? ", output);
                Assert.Contains("DropdownVideoType [pick 0: 全景, 左右360, 上下360, 左右180, 上下180, 原片]", s[0]);
                Assert.Contains("view vr", s[1]);
                Assert.Contains("b-broken.mp4 0.0/0.0s closed", s[2]);
                Assert.Contains("LoadingPanel/OneselfLoadingPanel", s[2]);
                Assert.StartsWith("scene MainUI", s[3]);
            }
        }

        /// <summary>The definition is HD, else UHD, else SD; a downloaded copy plays instead of its URL.</summary>
        [Fact]
        public void DefinitionHdElseUhdElseSdAndDownloadedCopyFirst()
        {
            using (PlayerRun run = Run())
            {
                string local = Path.Combine(run.Data, "v5001-hd.mp4");
                File.WriteAllText(local, "ftypmp42");
                File.WriteAllText(run.PhoneFile("downloads.json"), "[{\"id\":\"1001\",\"vid\":\"5001\",\"url\":\"" + First(run, "1001").hd_url
                    + "\",\"localurl\":\"" + local.Replace("\\", "\\\\") + "\",\"curState\":\"4\",\"FINISH\":\"4\"}]");
                string output = run.Play("wait 1", "click HotPage/HotItem0/Image/BtnPlay", "wait 2", "screen", "key escape", "wait 2",
                    "click HotPage/HotItem6/Image/BtnPlay", "wait 2", "screen", "key escape", "wait 2",
                    "click HotPage/HotItem5/Image/BtnPlay", "wait 2", "screen");
                List<string> s = PlayerRun.Screens(output);
                Assert.Contains("video " + local, s[0]);
                Assert.Contains("DropdownDefinition/Label \"高清\"", s[0]);
                Assert.Contains("video " + First(run, "1013").uhd_url, s[1]);
                Assert.Contains("DropdownDefinition [pick 1: 标清, 超清]", s[1]);
                Assert.Contains("video " + First(run, "1002").sd_url, s[2]);
            }
        }

        /// <summary>A pre-roll ad of the video's own type plays first with the bars hidden, then the video.</summary>
        [Fact]
        public void AdPlaysBeforeTheVideo()
        {
            using (PlayerRun run = Run())
            {
                Video v = First(run, "1031");
                string output = run.Play("wait 1", "click HotPage/HotItem2/Image/BtnPlay", "wait 2", "screen", "wait 15",
                    "click Player2DPage/BtnUISwitch", "screen");
                List<string> s = PlayerRun.Screens(output);
                Assert.Contains("video " + v.ad.resource + " 1.", s[0]);
                Assert.DoesNotContain("BottomBar", s[0]);
                Assert.Contains("video " + v.uhd_url, s[1]);
                Assert.Contains("BottomBar/BtnPause [button]", s[1]);
            }
        }

        /// <summary>Back saves the position and the next play, after a restart, resumes there; a video
        /// played to the end is kept as finished (-1000) and starts again from the beginning.</summary>
        [Fact]
        public void ResumePositionSavedRestoredAndClearedAtTheEnd()
        {
            using (PlayerRun run = Run())
            {
                run.Play("wait 1", "click HotPage/HotItem4/Image/BtnPlay", "wait 6", "click Player2DPage/TopBar/BtnBack", "wait 2");
                string output = run.Play("wait 1", "click HotPage/HotItem4/Image/BtnPlay", "wait 2", "screen",
                    "slide Player2DPage/BottomBar/SliderProgress 0.99", "wait 3", "screen",
                    "click HotPage/HotItem4/Image/BtnPlay", "wait 2", "screen");
                List<string> s = PlayerRun.Screens(output);
                Assert.InRange(At(s[0]), 3f, 7f);
                Assert.StartsWith("scene MainUI", s[1]);
                Assert.Contains("s playing", s[2]);
                Assert.InRange(At(s[2]), 0.1f, 2f);
                Assert.Contains("\"1022\": -1000.0", Read(run, "playtime.json"));
            }
        }

        /// <summary>The up-next page counts down from 10 s, then plays the first related video.</summary>
        [Fact]
        public void UpNextCountsDownThenPlaysTheFirst()
        {
            using (PlayerRun run = Run())
            {
                string output = run.Play("wait 1", "click HotPage/HotItem0/Image/BtnPlay", "wait 2",
                    "slide Player2DPage/BottomBar/SliderProgress 0.97", "wait 3", "screen", "wait 4", "screen", "wait 8", "screen");
                List<string> s = PlayerRun.Screens(output);
                Assert.Contains("txtTip \"10秒后自动播放下一个\"", s[0]);
                Assert.Contains("txtTip \"6秒后自动播放下一个\"", s[1]);
                Assert.StartsWith("scene VRPlayer | view phone", s[2]);
                Assert.Contains("video " + First(run, "1002").sd_url, s[2]);
            }
        }
    }
}
