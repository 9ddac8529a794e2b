/*
 * Runs the player program end to end through PlayerRun, typing commands into it and checking the
 * screens it prints. Each test gets a fresh data folder, and PastGuide first writes the first-use
 * flag so the program starts at the home menu. Screens come back in the order of the "screen"
 * commands, so each index matches one of those commands. A test can redirect HTTP by setting
 * HttpBase before Play, which copies it into the program's environment at start.
 */
using System.Net;
using System.Net.Sockets;
using Xunit;

namespace VrPlayer.Tests
{
    public class StartTests
    {
        /// <summary>First use walks the guide to the home menu, after which Escape on a details page only
        /// closes it; Escape on the menu leaves for the portrait app; MainUI started again (here after a
        /// video) reopens the tab last chosen, and a new run skips the guide.</summary>
        [Fact]
        public void FirstUseGuideThenHomeMenuAndLaterStarts()
        {
            using (PlayerRun run = new PlayerRun())
            {
                // Four "screen" commands give four screens: before recentering, on the guide,
                // after Escape on a details page, and after coming back from the 2D player. The
                // final Escape leaves the menu, which is checked against the whole output rather
                // than a screen.
                string output = run.Play("screen", "click FollowPage/BtnRecenter", "screen",
                    "click FollowPage/Guide1/BtnPlay", "click FollowPage/Guide2/BtnPlay", "wait 1",
                    "click HotPage/HotItem0/Image/BtnEntry", "wait 1", "key escape", "wait 1", "screen",
                    "click HomeMenu/GridGroup/SpecialBtn", "wait 1",
                    "click BrandPage/SpecialPanel/GridGroup/SpecialItem0/SpecialListItem/BtnEntry", "wait 2",
                    "click Player2DPage/TopBar/BtnBack", "wait 2", "screen", "key escape", "wait 1");
                var screens = PlayerRun.Screens(output);
                Assert.Contains("  Guide\n", PlayerRun.Page(screens[0], "FollowPage"));
                Assert.DoesNotContain("HomeMenu", screens[0]);
                Assert.Contains("Guide1/BtnPlay [button]", screens[1]);
                Assert.StartsWith("scene MainUI", screens[2]);
                Assert.DoesNotContain("DetailsPage", screens[2]);
                Assert.Contains("== HotPage(Clone)", screens[2]);
                Assert.StartsWith("scene MainUI", screens[3]);
                Assert.Contains("GridGroup/SpecialBtn [on]", screens[3]);
                Assert.Contains("== BrandPage(Clone)", screens[3]);
                Assert.Contains("Start: back to the phone's portrait app", output);

                // The second Play reuses the same data folder, so what the first run saved is read
                // at start and the guide is skipped.
                string again = PlayerRun.Last(run.Play("wait 1", "screen"));
                Assert.DoesNotContain("Guide", again);
                Assert.Contains("GridGroup/HotBtn [on]", again);
                Assert.Contains("== HotPage(Clone)", again);
            }
        }

        /// <summary>Each tab of either bar opens its page and switches both bars to it.</summary>
        [Fact]
        public void TabsOpenTheirPagesInBothBars()
        {
            using (PlayerRun run = PlayerRun.PastGuide())
            {
                // These are parallel arrays: index i pairs a tab with its page and with
                // screens[i].
                string[] tabs = { "LatestBtn", "SpecialBtn", "ChannelBtn", "MyBtn", "SubjectBtn", "HotBtn" };
                string[] pages = { "ThreeDPage", "BrandPage", "PanormaPage", "MyPage", "SubjectPage", "HotPage" };
                var commands = new System.Collections.Generic.List<string> { "wait 1" };
                foreach (string tab in tabs) commands.AddRange(new[] { "click HomeMenu/GridGroup/" + tab, "wait 1", "screen" });
                // HallBtn is clicked in the wide bar but checked as on in the small bar, so this
                // one click covers both bars; it makes screens[6], the seventh screen.
                commands.AddRange(new[] { "click HomeMenu/GridGroup/HallBtn", "wait 1", "screen" });
                var screens = PlayerRun.Screens(run.Play(commands.ToArray()));
                for (int i = 0; i < tabs.Length; i++)
                {
                    Assert.Contains("GridGroup/" + tabs[i] + " [on]", screens[i]);
                    Assert.Contains("== " + pages[i], screens[i]);
                }
                Assert.Contains("GridGroupSmall/HallBtn [on]", screens[6]);
                Assert.Contains("== CinemaHallPage(Clone)", screens[6]);
            }
        }

        /// <summary>While a request hangs the loading page shows; a request that fails shows the common
        /// dialog with the error.</summary>
        [Fact]
        public void LoadingPageWhileWaitingAndDialogOnFailure()
        {
            // Port 0 lets the OS pick a free port. The listener never accepts or answers, so
            // requests to it hang and the loading page stays up.
            TcpListener silent = new TcpListener(IPAddress.Loopback, 0);
            silent.Start();
            try
            {
                using (PlayerRun run = PlayerRun.PastGuide())
                {
                    run.HttpBase = "http://127.0.0.1:" + ((IPEndPoint)silent.LocalEndpoint).Port;
                    Assert.Contains("== LoadingPage(Clone)", PlayerRun.Last(run.Play("wait 1", "screen")));

                    // Once stopped, nothing listens on that port, so the next run's connection is
                    // refused and the error dialog appears.
                    silent.Stop();
                    string screen = PlayerRun.Last(run.Play("wait 1", "screen"));
                    Assert.Contains("Dailog/Content \"Cannot connect to destination host\"", PlayerRun.Page(screen, "CommonTipPage"));
                }
            }
            finally
            {
                // Runs even when an assertion throws, so the listener's port is not left open.
                silent.Stop();
            }
        }
    }
}
