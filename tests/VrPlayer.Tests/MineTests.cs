/*
 * Exercises the My tab, the watch history and the favourites by writing the phone's stored lists
 * into a run before it plays, then driving the app through a scripted command list. Each test
 * starts from PlayerRun.PastGuide(). It may seed downloads.json, history.json or local video
 * files, and passes commands to run.Play. Each "screen" command adds one dump to the output.
 * PlayerRun.Screens splits those dumps in command order, so screens[0] is the first "screen". Some
 * tests also read the phone files back to check what the app saved.
 */
using System.IO;
using System.Linq;
using Xunit;

namespace VrPlayer.Tests
{
    /// <summary>The My tab, the watch history and the favourites, on the phone's stored lists.</summary>
    public class MineTests
    {
        /// <summary>
        /// Used as the url of every seeded download. In DownloadedUrlPlaysFromTheLocalFile, this
        /// record's localurl is what plays when the video is opened.
        /// </summary>
        const string Hd5001 = "https://cdn.vrplayer.example/media/v5001-hd.mp4";

        /// <summary>Downloads of the portrait app in the phone's CacheModel shape (state values in the record).</summary>
        static void Downloads(PlayerRun run, params string[] records)
        {
            // Joins the records into one JSON array, so passing no records writes "[]".
            File.WriteAllText(run.PhoneFile("downloads.json"), "[" + string.Join(",", records) + "]");
        }

        /// <summary>
        /// Values are spliced in as they stand, with no escaping. Each record carries the state
        /// codes (WAITING 0, DOWNLOADING 1, PAUSE 2, FINISH 4), so state "1" reads as downloading
        /// and "4" as finished. The speed is always "1MB/s", which is why a record with pecent "40"
        /// shows TxtState "40%  1MB/s".
        /// </summary>
        static string Download(string set, string vid, string title, string url, string local, string state, string pecent)
        {
            return "{\"id\":\"" + set + "\",\"vid\":\"" + vid + "\",\"title\":\"" + title + "\",\"url\":\"" + url
                + "\",\"localurl\":\"" + local + "\",\"curState\":\"" + state + "\",\"pecent\":\"" + pecent
                + "\",\"speed\":\"1MB/s\",\"DOWNLOADING\":\"1\",\"PAUSE\":\"2\",\"FINISH\":\"4\",\"WAITING\":\"0\"}";
        }

        /// <summary>
        /// Creates the folder under run.Data if needed and returns the full path. Tests match this
        /// path against the "video" line of a screen.
        /// </summary>
        static string LocalFile(PlayerRun run, string folder, string name)
        {
            string dir = Path.Combine(run.Data, folder);
            Directory.CreateDirectory(dir);
            string file = Path.Combine(dir, name);
            // The content is 64 zero bytes; the tests only list the file and open it by path.
            File.WriteAllBytes(file, new byte[64]);
            return file;
        }

        /// <summary>The My tab lists the downloads and reopens on the page last chosen; a local video plays in the chosen mode.</summary>
        [Fact]
        public void MyTabListsDownloadsAndPlaysALocalVideoInTheChosenMode()
        {
            using (PlayerRun run = PlayerRun.PastGuide())
            {
                // Seeds 17 records: the named title, then D1 to D16. At 8 a page, index 16 (D16)
                // is the first item of the third page. That page is TogglePageBtn2, so screens[1]
                // shows D16 at CacheItem0.
                Downloads(run, new[] { Download("1001", "5001", "雪山日出 第1集", Hd5001, "", "1", "40") }
                    .Concat(Enumerable.Range(1, 16).Select(i => Download("1001", "5001", "D" + i, Hd5001, "", "1", "40"))).ToArray());
                string video = LocalFile(run, "videos", "Beach.mp4");
                // Picks page 2, leaves for HotPage and comes back, so the second dump checks that
                // the chosen page is remembered. Toggle3 picks the fourth play mode, whose label
                // the last dump shows as "左右180".
                string output = run.Play("click HomeMenu/GridGroup/MyBtn", "wait 1", "screen",
                    "click MyPage/CachePage/Page/PageGroup1/TogglePageBtn2", "click HomeMenu/GridGroup/HotBtn", "wait 1",
                    "click HomeMenu/GridGroup/MyBtn", "wait 1", "screen",
                    "click MyPage/TitleBtns/NativeTitleBtn", "wait 1", "screen",
                    "click MyPage/NativePage/Page/GridGroup/CacheItem0/BtnPlay", "wait 1",
                    "click SelectTypePage/PlayModeDailog/ToggleGrid/Toggle3", "click SelectTypePage/PlayModeDailog/OkBtn",
                    "wait 2", "screen");
                var screens = PlayerRun.Screens(output);
                Assert.Contains("CacheItem0/TxtTitle \"雪山日出 第1集\"", screens[0]);
                Assert.Contains("CacheItem0/TxtState \"40%  1MB/s\"", screens[0]);
                Assert.Contains("PageGroup1/TogglePageBtn2 [on]", screens[1]);
                Assert.Contains("CacheItem0/TxtTitle \"D16\"", screens[1]);
                Assert.Contains("NativePage/Page/GridGroup/CacheItem0/TxtTitle \"Beach\"", screens[2]);
                Assert.Contains("scene VRPlayer", screens[3]);
                // The trailing space ends the match at the end of the path.
                Assert.Contains("video " + video + " ", screens[3]);
                Assert.Contains("DropdownVideoType/Label \"左右180\"", screens[3]);
            }
        }

        /// <summary>A played video shows in the history from HotPage; its item plays it again; back closes.</summary>
        [Fact]
        public void HistoryListsAPlayedVideoAndPlaysIt()
        {
            using (PlayerRun run = PlayerRun.PastGuide())
            {
                // Plays HotItem5 and backs out, which creates the only history entry. The history
                // is then opened twice: once to close it with back, and once to play the entry.
                string output = run.Play("wait 1", "click HotPage/HotItem5/Image/BtnPlay", "wait 2", "click Player2DPage/TopBar/BtnBack", "wait 1",
                    "click HotPage/HistoryBtn", "wait 1", "screen", "click PanoramaPage/PanoramaPage/BtnBack", "screen",
                    "click HotPage/HistoryBtn", "wait 1", "click PanoramaPage/PanoramaPage/GridGroup/ChannelItem0/BtnEntry", "wait 2", "screen");
                var screens = PlayerRun.Screens(output);
                string history = PlayerRun.Page(screens[0], "PanoramaPage");
                Assert.Contains("Title/Text \"观 看 历 史\"", history);
                Assert.Contains("ChannelItem0/TxtName \"海底珊瑚\"", history);
                // With one played video there is no second entry.
                Assert.DoesNotContain("ChannelItem1/BtnEntry", history);
                // After the history's back button, HotPage is shown again.
                Assert.Contains("HistoryBtn [button]", PlayerRun.Page(screens[1], "HotPage"));
                // The history entry replays the video at its SD URL.
                Assert.Contains("video https://cdn.vrplayer.example/media/v5003-sd.mp4 ", screens[2]);
            }
        }

        /// <summary>The "up next" page's btnCollect adds the video set to the favourites shown from HotPage.</summary>
        [Fact]
        public void FavouriteAddedOnUpNextPageShowsInFavourites()
        {
            using (PlayerRun run = PlayerRun.PastGuide())
            {
                // Sliding to 0.99 and waiting reaches the end of the video, which opens the
                // up-next page.
                string output = run.Play("wait 1", "click HotPage/HotItem0/Image/BtnPlay", "wait 2",
                    "slide Player2DPage/BottomBar/SliderProgress 0.99", "wait 2", "screen",
                    "click Recommend2DPage/buttonBar/btnCollect", "screen", "click Recommend2DPage/buttonBar/btnBack", "wait 1",
                    "click HotPage/CollectBtn", "wait 1", "screen");
                var screens = PlayerRun.Screens(output);
                Assert.Contains("buttonBar/btnCollect [off]", PlayerRun.Page(screens[0], "Recommend2DPage"));
                Assert.Contains("buttonBar/btnCollect [on]", PlayerRun.Page(screens[1], "Recommend2DPage"));
                string favourites = PlayerRun.Page(screens[2], "PanoramaPage");
                Assert.Contains("Title/Text \"我 的 收 藏\"", favourites);
                Assert.Contains("ChannelItem0/TxtName \"雪山日出 第1集\"", favourites);
                // The app writes favourites.json with spaces after colons, and stores the video
                // set's id (1001), not the video's.
                Assert.Contains("\"id\": \"1001\"", File.ReadAllText(run.PhoneFile("favourites.json")));
            }
        }

        /// <summary>History as the phone keeps it (newest first), 8 a page: page 2 holds the rest.</summary>
        [Fact]
        public void HistoryKeepsThePhoneOrderEightAPage()
        {
            using (PlayerRun run = PlayerRun.PastGuide())
            {
                // Ten records with updateTime running from 100 down to 91, so the file's order is
                // also newest first. H0 to H7 fill page 1, and H8 and H9 fill page 2.
                string records = string.Join(",", Enumerable.Range(0, 10).Select(i =>
                    "{\"id\":\"" + (1001 + i) + "\",\"videoId\":\"" + (5001 + i) + "\",\"videoName\":\"H" + i + "\",\"updateTime\":" + (100 - i) + "}"));
                File.WriteAllText(run.PhoneFile("history.json"), "[" + records + "]");
                string output = run.Play("click HotPage/HistoryBtn", "wait 1", "screen",
                    "click PanoramaPage/PanoramaPage/PageGroup1/TogglePageBtn1", "wait 1", "screen");
                var screens = PlayerRun.Screens(output);
                Assert.Contains("ChannelItem0/TxtName \"H0\"", screens[0]);
                Assert.Contains("ChannelItem7/TxtName \"H7\"", screens[0]);
                // Ten entries need only two pages, so there is no third page button.
                Assert.DoesNotContain("TogglePageBtn2", screens[0]);
                Assert.Contains("ChannelItem0/TxtName \"H8\"", screens[1]);
                Assert.Contains("ChannelItem1/TxtName \"H9\"", screens[1]);
                Assert.DoesNotContain("ChannelItem2/BtnEntry", screens[1]);
            }
        }

        /// <summary>A favourite, kept across a restart, shows as on and is removed on the up-next page.</summary>
        [Fact]
        public void FavouriteAddedThenRemoved()
        {
            using (PlayerRun run = PlayerRun.PastGuide())
            {
                // Plays the first hot item to its end. It is shared by two Play calls on the same
                // run: the first adds the favourite, and the second checks that it is still on
                // after the restart.
                string[] toEnd = { "click HotPage/HotItem0/Image/BtnPlay", "wait 2", "slide Player2DPage/BottomBar/SliderProgress 0.99", "wait 2" };
                run.Play(toEnd.Concat(new[] { "click Recommend2DPage/buttonBar/btnCollect" }).ToArray());
                string output = run.Play(toEnd.Concat(new[] { "screen", "click Recommend2DPage/buttonBar/btnCollect", "screen",
                    "click Recommend2DPage/buttonBar/btnBack", "wait 1", "click HotPage/CollectBtn", "wait 1", "screen" }).ToArray());
                var screens = PlayerRun.Screens(output);
                Assert.Contains("buttonBar/btnCollect [on]", screens[0]);
                Assert.Contains("buttonBar/btnCollect [off]", screens[1]);
                Assert.DoesNotContain("ChannelItem0/BtnEntry", screens[2]);
                // Removing the only favourite rewrites the file as an empty array.
                Assert.Equal("[]", File.ReadAllText(run.PhoneFile("favourites.json")));
            }
        }

        /// <summary>A finished download of the chosen URL plays from its local file; the cache tab's play does the same.</summary>
        [Fact]
        public void DownloadedUrlPlaysFromTheLocalFile()
        {
            using (PlayerRun run = PlayerRun.PastGuide())
            {
                // The file sits in the downloads folder under the name the HD URL ends with.
                string local = LocalFile(run, "downloads", "v5001-hd.mp4");
                // curState "4" is FINISH in the record's codes, and the progress is 100.
                Downloads(run, Download("1001", "5001", "雪山日出 第1集", Hd5001, local, "4", "100"));
                string output = run.Play("wait 1", "click HotPage/HotItem0/Image/BtnPlay", "wait 2", "screen", "click Player2DPage/TopBar/BtnBack", "wait 1",
                    "click HomeMenu/GridGroup/MyBtn", "wait 1", "screen", "click MyPage/CachePage/Page/GridGroup/CacheItem0/BtnPlay", "wait 2", "screen");
                var screens = PlayerRun.Screens(output);
                Assert.Contains("video " + local + " ", screens[0]);
                // For a finished record, the cache tab shows "已下载" in place of percent and speed.
                Assert.Contains("CacheItem0/TxtState \"已下载\"", screens[1]);
                Assert.Contains("video " + local + " ", screens[2]);
            }
        }

        /// <summary>Nothing stored: each list shows empty tiles and no page buttons, with no error.</summary>
        [Fact]
        public void EmptyListsShowEmpty()
        {
            using (PlayerRun run = PlayerRun.PastGuide())
            {
                // Escape closes each list before the next is opened. Favourites are reached from
                // ThreeDPage, the My tab opens on its cache page, and the native page is then
                // chosen.
                string output = run.Play("click HotPage/HistoryBtn", "wait 1", "screen", "key escape",
                    "click HomeMenu/GridGroup/LatestBtn", "wait 1", "click ThreeDPage/PanoramaPage/PanHotGroup/CollectBtn", "wait 1", "screen", "key escape",
                    "click HomeMenu/GridGroup/MyBtn", "wait 1", "screen", "click MyPage/TitleBtns/NativeTitleBtn", "wait 1", "screen");
                var screens = PlayerRun.Screens(output);
                Assert.Contains("\"观 看 历 史\"", screens[0]);
                Assert.Contains("\"我 的 收 藏\"", screens[1]);
                Assert.Contains("TitleBtns/CacheTitleBtn [on]", screens[2]);
                Assert.Contains("TitleBtns/NativeTitleBtn [on]", screens[3]);
                // No list may show a tile title, an entry button or a page button.
                foreach (string screen in screens)
                {
                    Assert.DoesNotContain("TogglePageBtn0", screen);
                    Assert.DoesNotContain("TxtName \"", screen);
                    Assert.DoesNotContain("TxtTitle \"", screen);
                    Assert.DoesNotContain("BtnEntry", screen);
                }
                // Checks the whole output, not only the dumps, for any exception or error text.
                Assert.DoesNotContain("Exception", output);
                Assert.DoesNotContain("Error", output);
            }
        }
    }
}
