/*
 * Drives the player through scripted input against a server loaded from catalogue data and checks
 * the captured screens against that same catalogue, so the expected names are read from the data
 * rather than written into the tests. Most tests open a PlayerRun through PastGuide and pass Play
 * a sequence of commands such as wait, point, click, key and screen. PlayerRun.Screens splits the
 * output into captures in script order, and PlayerRun.Page narrows a capture to one page. The
 * paging test instead writes an enlarged catalogue to a temporary file and starts its own
 * StandInServer on it. AssertTiles checks a fixed row of tile slots: the names in order, then
 * empty slots.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using VrPlayer.Server;
using Xunit;

namespace VrPlayer.Tests
{
    public class BrowseTests
    {
        /// <summary>Hot tab: the first 7 recommendations; an entry opens its details, whose play button
        /// starts the player scene; HistoryBtn and CollectBtn open their lists.</summary>
        [Fact]
        public void HotTabShowsRecommendationsDetailsAndPlays()
        {
            using (PlayerRun run = PlayerRun.PastGuide())
            {
                // The sets are resolved in the order of the catalogue's "unity-index"
                // recommendation, so rec[i] is what HotItem i is expected to show.
                List<VideoSet> rec = run.Server.Catalogue.recommend["unity-index"].sets.Select(run.Server.Catalogue.FindSet).ToList();
                // The six screen commands give s[0] to s[5]: the hot tab after pointing at item 0,
                // the hot tab after pointing at item 6, the history list, the favourites list, the
                // details of item 0, and the scene after play.
                string output = run.Play("wait 2", "point HotPage/HotItem0", "screen", "point HotPage/HotItem6", "screen",
                    "click HotPage/HistoryBtn", "wait 1", "screen", "key escape", "wait 1",
                    "click HotPage/CollectBtn", "wait 1", "screen", "key escape", "wait 1",
                    "click HotPage/HotItem0/Image/BtnEntry", "wait 1", "screen", "click DetailsPage/BtnPlay", "wait 2", "screen");
                List<string> s = PlayerRun.Screens(output);
                string hot = PlayerRun.Page(s[0], "HotPage");
                Assert.Contains("HotItem0/Image/TxtName \"" + rec[0].name + "\"", hot);
                Assert.Contains("HotItem6/Img [image", hot);
                // Items 0 to 6 exist and item 7 does not, which pins the tab to exactly 7 entries.
                Assert.DoesNotContain("HotItem7", hot);
                // The name of item 6 is checked on the capture taken after pointing at it, not on
                // the first capture.
                Assert.Contains("HotItem6/Image/TxtName \"" + rec[6].name + "\"", s[1]);
                Assert.Contains("Title/Text \"观 看 历 史\"", s[2]);
                Assert.Contains("Title/Text \"我 的 收 藏\"", s[3]);
                string details = PlayerRun.Page(s[4], "DetailsPage");
                Assert.Contains("TxtTitle \"" + rec[0].name + "\"", details);
                Assert.Contains("TxtInfo \"" + rec[0].desc + "\"", details);
                Assert.StartsWith("scene VRPlayer", s[5]);
                // The player is expected to load the hd_url of the set's first video.
                Assert.Contains("video " + rec[0].videos[0].hd_url, s[5]);
            }
        }

        /// <summary>Channel tab: VR recommendations; AllBtn lists the channels, the first channel's
        /// sub-channels and the first sub-channel's sets; another sub-channel lists its own, and so
        /// does a channel with one sub-channel; BtnBack returns to the recommendations, and so does the
        /// tab after a subject opened from the channel view; Escape then leaves.</summary>
        [Fact]
        public void ChannelTabListsChannelsSubChannelsAndSets()
        {
            using (PlayerRun run = PlayerRun.PastGuide())
            {
                Catalogue cat = run.Server.Catalogue;
                // Six captures: the VR recommendations, the channel view of the first channel, its
                // sub-channel toggle 6, channel toggle 10, the view after BtnBack, and the tab
                // reopened after the subject detour.
                string output = run.Play("wait 2", "click HomeMenu/GridGroup/ChannelBtn", "wait 1",
                    "point PanormaPage/PanoramaPage/PanHotGroup/PanHotItem0", "screen",
                    "click PanormaPage/PanoramaPage/PanHotGroup/AllBtn", "wait 1", "screen",
                    "click PanormaPage/PanoramaPage/ChildGroup/ChildToggle6", "wait 1", "screen",
                    "click PanormaPage/PanoramaPage/ToggleGroup/Toggle10", "wait 1", "screen",
                    "click PanormaPage/PanoramaPage/BtnBack", "wait 1", "screen",
                    "click PanormaPage/PanoramaPage/PanHotGroup/AllBtn", "wait 1", "click HomeMenu/GridGroupSmall/SubjectBtn", "wait 1",
                    "click SubjectPage/SubjectPanel/GridGroup/SubjectItem1/BtnEntry", "wait 1", "click HomeMenu/GridGroup/ChannelBtn", "wait 1", "screen",
                    "key escape", "wait 1");
                List<string> s = PlayerRun.Screens(output);
                Assert.Contains("PanHotItem0/Image/TxtName \"" + cat.FindSet(cat.recommend["unity-vr"].sets[0]).name + "\"", s[0]);
                Channel first = cat.vr_channels[0], last = cat.vr_channels.Last();
                Assert.Contains("ToggleGroup/Toggle0 [on]", s[1]);
                // Channel toggles show the name with a literal backslash and n after its first
                // character, so a name "ABC" is expected as "A\nBC" in the capture.
                Assert.Contains("ToggleGroup/Toggle0/Text \"" + first.name.Insert(1, "\\n") + "\"", s[1]);
                Assert.Contains("ToggleGroup/Toggle10/Text \"" + last.name.Insert(1, "\\n") + "\"", s[1]);
                Assert.Contains("ChildGroup/ChildToggle0/Text \"" + first.children[0].name + "\"", s[1]);
                // The test expects the second sub-channel in toggle slot 6, not slot 1, and the
                // script clicks ChildToggle6 to reach it.
                Assert.Contains("ChildGroup/ChildToggle6/Text \"" + first.children[1].name + "\"", s[1]);
                AssertTiles(s[1], "ChannelItem", "TxtName", Names(cat.SetsUnder(first.children[0].id).Take(8)), 8);
                AssertTiles(s[2], "ChannelItem", "TxtName", Names(cat.SetsUnder(first.children[1].id)), 8);
                // A channel with one sub-channel shows it alone, not the last one of the channel before.
                Assert.Contains("ChildGroup/ChildToggle0/Text \"" + last.children[0].name + "\"", s[3]);
                Assert.DoesNotContain("ChildToggle6", s[3]);
                AssertTiles(s[3], "ChannelItem", "TxtName", Names(cat.SetsUnder(last.children[0].id)), 8);
                // After BtnBack and after the subject detour, the recommendations (AllBtn and no
                // channel tiles) are expected rather than the channel list.
                Assert.Contains("PanHotGroup/AllBtn [button]", s[4]);
                Assert.DoesNotContain("ChannelItem", s[4]);
                Assert.Contains("PanHotGroup/AllBtn [button]", s[5]);
                Assert.DoesNotContain("ChannelItem", s[5]);
                // No screen follows the final Escape, so leaving is checked on the whole output by
                // this printed line.
                Assert.Contains("Start: back to the phone's portrait app", output);
            }
        }

        /// <summary>Latest tab: AllBtn lists the 3D channels and the first one's sets; another channel
        /// lists its own; Escape returns to the 3D recommendations, and so does the tab after a subject
        /// opened from the channel view.</summary>
        [Fact]
        public void LatestTabLists3DChannelsAndSets()
        {
            using (PlayerRun run = PlayerRun.PastGuide())
            {
                Catalogue cat = run.Server.Catalogue;
                // Four captures: the first 3D channel, channel toggle 1, the view after Escape,
                // and the tab reopened after the subject detour.
                string output = run.Play("wait 2", "click HomeMenu/GridGroup/LatestBtn", "wait 1",
                    "click ThreeDPage/PanoramaPage/PanHotGroup/AllBtn", "wait 1", "screen",
                    "click ThreeDPage/PanoramaPage/Toggle3DGroup/Toggle1", "wait 1", "screen", "key escape", "wait 1", "screen",
                    "click ThreeDPage/PanoramaPage/PanHotGroup/AllBtn", "wait 1", "click HomeMenu/GridGroupSmall/SubjectBtn", "wait 1",
                    "click SubjectPage/SubjectPanel/GridGroup/SubjectItem1/BtnEntry", "wait 1", "click HomeMenu/GridGroup/LatestBtn", "wait 1", "screen");
                List<string> s = PlayerRun.Screens(output);
                // Every 3D channel is expected in toggle slot i, in catalogue order.
                for (int i = 0; i < cat.threed_channels.Count; i++)
                {
                    Assert.Contains("Toggle3DGroup/Toggle" + i + "/Text \"" + cat.threed_channels[i].name + "\"", s[0]);
                }
                AssertTiles(s[0], "ChannelItem", "TxtName", Names(cat.SetsUnder(cat.threed_channels[0].id)), 8);
                AssertTiles(s[1], "ChannelItem", "TxtName", Names(cat.SetsUnder(cat.threed_channels[1].id)), 8);
                Assert.Contains("PanHotGroup/AllBtn [button]", s[2]);
                Assert.DoesNotContain("ChannelItem", s[2]);
                Assert.Contains("PanHotGroup/AllBtn [button]", s[3]);
                Assert.DoesNotContain("ChannelItem", s[3]);
            }
        }

        /// <summary>Special tab: the first 8 brands, a brand opens SpecialPage with its sets; Subject tab:
        /// the first 12 subjects, a subject opens SubjectListPage with its sets. Escape goes back.</summary>
        [Theory]
        [InlineData("SpecialBtn", "BrandPage", "SpecialPanel/GridGroup/SpecialItem", "TxtSpeName", 8)]
        [InlineData("SubjectBtn", "SubjectPage", "SubjectPanel/GridGroup/SubjectItem", "TitleTxt", 12)]
        public void SpecialAndSubjectTabsListEntriesAndAnEntrysSets(string tab, string page, string item, string text, int perPage)
        {
            using (PlayerRun run = PlayerRun.PastGuide())
            {
                Catalogue cat = run.Server.Catalogue;
                // Each entry pairs a title with its set ids, taken from brands or from subjects
                // depending on the tab under test.
                List<(string title, List<string> sets)> entries = tab == "SpecialBtn"
                    ? cat.brands.Select(b => (b.title, b.sets)).ToList()
                    : cat.subjects.Select(x => (x.title, x.sets)).ToList();
                // Three captures: the tab's entry grid, the set list of entry 1 (the second
                // entry), and the screen after Escape.
                List<string> s = PlayerRun.Screens(run.Play("wait 2", "click HomeMenu/GridGroup/" + tab, "wait 1", "screen",
                    "click " + page + "/" + item + "1/BtnEntry", "wait 1", "screen", "key escape", "wait 1", "screen"));
                // The tile prefix is the last path segment of item, so
                // "SpecialPanel/GridGroup/SpecialItem" gives "SpecialItem".
                AssertTiles(s[0], item.Substring(item.LastIndexOf('/') + 1), text, entries.Take(perPage).Select(e => e.title).ToList(), perPage);
                string list = PlayerRun.Page(s[1], "PanoramaPage");
                Assert.Contains("Title/Text \"" + entries[1].title + "\"", list);
                AssertTiles(list, "ChannelItem", "TxtName", Names(entries[1].sets.Select(cat.FindSet)), 8);
                // After Escape the tab's own page is expected again, shown by its "(Clone)"
                // heading.
                Assert.Contains("== " + page + "(Clone)", s[2]);
            }
        }

        /// <summary>Paging: a sub-channel of 90 sets has 12 pages; the right arrow shows pages 11-12,
        /// the last page holds the remaining 2, the left arrow returns to pages 1-10. The brands' last
        /// page (paged by the program) holds the one brand left. A 3D channel resumed on its page 2
        /// opens another channel on page 1.</summary>
        [Fact]
        public void PagingLastPageAndPageGroupArrows()
        {
            // The catalogue is loaded straight from the test output folder so it can be enlarged
            // before any server reads it.
            Catalogue cat = Catalogue.Load(Path.Combine(AppContext.BaseDirectory, "catalogue.json"));
            VideoSet model = cat.SetsUnder("11")[0];
            for (int i = 0; i < 90; i++)
            {
                // A JSON round trip makes an independent copy of the model set, so editing the
                // copy leaves the model untouched.
                VideoSet extra = JsonConvert.DeserializeObject<VideoSet>(JsonConvert.SerializeObject(model));
                // Copies 0 to 79 keep the model's channel, which falls under "11"; copies 80 to 89
                // move to channel "51". Ids run 9000 to 9089 and names extra0 to extra89.
                extra.channel = i < 80 ? extra.channel : "51";
                extra.id = (9000 + i).ToString();
                extra.name = "extra" + i;
                cat.videosets.Add(extra);
            }
            // A unique name keeps parallel runs from sharing the file.
            string path = Path.Combine(Path.GetTempPath(), "vrplayer-paging-" + Guid.NewGuid().ToString("N") + ".json");
            File.WriteAllText(path, JsonConvert.SerializeObject(cat));
            using (StandInServer server = StandInServer.Start(cataloguePath: path))
            using (PlayerRun run = new PlayerRun(PlayerRun.SignedIn, server))
            {
                // Deleting here is possible because Start has already read the catalogue before
                // returning.
                File.Delete(path);
                // This run is built directly rather than through PastGuide, so the FirstUseFlag
                // prefs are written before Play starts.
                File.WriteAllText(Path.Combine(run.Data, "PlayerPrefs.json"), "{\"FirstUseFlag\":1}");
                const string Group = "PanormaPage/PanoramaPage/PageGroup1/";
                // Six captures: page 1, the page group after the right arrow, page 12, the group
                // after the left arrow, the brands' page 2, and 3D channel toggle 1 after channel
                // 0 was left on its page 2.
                string output = run.Play("wait 2", "click HomeMenu/GridGroup/ChannelBtn", "wait 1",
                    "click PanormaPage/PanoramaPage/PanHotGroup/AllBtn", "wait 1", "screen",
                    "click " + Group + "BtnRight/Btn", "wait 1", "screen", "click " + Group + "TogglePageBtn1", "wait 1", "screen",
                    "click " + Group + "BtnLeft/Btn", "wait 1", "screen",
                    "click HomeMenu/GridGroupSmall/SpecialBtn", "wait 1", "click BrandPage/SpecialPanel/PageGroup1/TogglePageBtn1", "wait 1", "screen",
                    "click HomeMenu/GridGroup/LatestBtn", "wait 1", "click ThreeDPage/PanoramaPage/PanHotGroup/AllBtn", "wait 1",
                    "click ThreeDPage/PanoramaPage/PageGroup1/TogglePageBtn1", "wait 1", "click HomeMenu/GridGroupSmall/HotBtn", "wait 1",
                    "click HomeMenu/GridGroup/LatestBtn", "wait 1", "click ThreeDPage/PanoramaPage/Toggle3DGroup/Toggle1", "wait 1", "screen");
                List<string> s = PlayerRun.Screens(output);
                // Expected names come from the catalogue the server loaded from the file, in the
                // order SetsUnder gives them.
                List<string> sets = Names(server.Catalogue.SetsUnder("11"));
                // The first page group shows pages 1 to 10, so button 9 reads "10" and the left
                // arrow starts disabled.
                Assert.Contains("TogglePageBtn9/Text \"10\"", s[0]);
                Assert.Contains("BtnLeft/Btn [button disabled]", s[0]);
                Assert.Contains("BtnRight/Btn [button]", s[0]);
                Assert.Contains("TogglePageBtn0/Text \"11\"", s[1]);
                Assert.Contains("TogglePageBtn1/Text \"12\"", s[1]);
                Assert.DoesNotContain("TogglePageBtn2", s[1]);
                Assert.Contains("BtnLeft/Btn [button]", s[1]);
                Assert.Contains("BtnRight/Btn [button disabled]", s[1]);
                // With 8 tiles a page, page 11 starts at index 80 and page 12 at 88, so for 90
                // sets the last page holds the remaining 2.
                AssertTiles(s[1], "ChannelItem", "TxtName", sets.Skip(80).Take(8).ToList(), 8);
                AssertTiles(s[2], "ChannelItem", "TxtName", sets.Skip(88).ToList(), 8);
                Assert.Contains("TogglePageBtn0/Text \"1\"", s[3]);
                AssertTiles(s[3], "ChannelItem", "TxtName", sets.Take(8).ToList(), 8);
                // The brands' page 2 starts at brand 8; AssertTiles also requires the slots after
                // the remaining brands to be empty.
                AssertTiles(s[4], "SpecialItem", "TxtSpeName", cat.brands.Skip(8).Select(b => b.title).ToList(), 8);
                // Switching to another 3D channel is expected to reset the page toggle to page 1.
                Assert.Contains("TogglePageBtn0 [on]", s[5]);
                AssertTiles(s[5], "ChannelItem", "TxtName", Names(server.Catalogue.SetsUnder(cat.threed_channels[1].id)), 8);
            }
        }

        /// <summary>A failing request takes the program's error path, a dialog with the error: the
        /// server down at the start and on a tab, and an error reply for an unknown set.</summary>
        [Fact]
        public void FailingRequestShowsDialog()
        {
            using (PlayerRun run = PlayerRun.PastGuide())
            {
                // The favourites file is written before Play, so the list holds one entry for set
                // id "9999". Opening it is expected to bring up the 404 dialog while staying in
                // the MainUI scene.
                File.WriteAllText(run.PhoneFile("favourites.json"), "[{\"id\":\"9999\",\"videoId\":\"9999\",\"videoName\":\"gone\"}]");
                string output = run.Play("wait 2", "click HotPage/CollectBtn", "wait 1",
                    "click PanoramaPage/PanoramaPage/GridGroup/ChannelItem0/BtnEntry", "wait 2", "screen");
                string screen = PlayerRun.Last(output);
                Assert.StartsWith("scene MainUI", screen);
                Assert.Contains("Dailog/Content \"404 Not Found\"", PlayerRun.Page(screen, "CommonTipPage"));

                // From here on the player's requests cannot reach a server, which gives the
                // connect-failure dialog.
                run.Server.Dispose();
                // The first capture shows the dialog at start; the second is taken after
                // dismissing it with SingleOkBtn and opening the subject tab, which is expected to
                // fail in the same way.
                output = run.Play("wait 2", "screen", "click CommonTipPage/Dailog/SingleOkBtn",
                    "click HomeMenu/GridGroup/SubjectBtn", "wait 2", "screen");
                List<string> s = PlayerRun.Screens(output);
                Assert.Contains("Dailog/Content \"Cannot connect to destination host\"", PlayerRun.Page(s[0], "CommonTipPage"));
                Assert.Contains("== SubjectPage(Clone)", s[1]);
                Assert.Contains("Dailog/Content \"Cannot connect to destination host\"", PlayerRun.Page(s[1], "CommonTipPage"));
                // The failures must go through the dialog path, with no exception text anywhere in
                // the output.
                Assert.DoesNotContain("Exception", output);
            }
        }

        static List<string> Names(IEnumerable<VideoSet> sets)
        {
            return sets.Select(x => x.name).ToList();
        }

        /// <summary>The tiles tile0..tile(slots-1) show the names in order, and the rest show no text.</summary>
        static void AssertTiles(string screen, string tile, string text, IList<string> names, int slots)
        {
            // For example, with 2 names and 8 slots, tiles 0 and 1 must show those names and tiles
            // 2 to 7 must have no text line at all. The slash after the index keeps
            // "ChannelItem1/" from matching "ChannelItem10/".
            for (int i = 0; i < slots; i++)
            {
                string line = tile + i + "/" + text + " \"";
                if (i < names.Count)
                {
                    Assert.Contains(line + names[i] + "\"", screen);
                }
                else
                {
                    // Only the line prefix up to the opening quote is searched, so any text at all
                    // in an unused slot fails the test.
                    Assert.DoesNotContain(line, screen);
                }
            }
        }
    }
}
