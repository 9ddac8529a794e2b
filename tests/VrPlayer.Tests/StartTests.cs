using System.IO;
using Xunit;

namespace VrPlayer.Tests
{
    public class StartTests
    {
        /// <summary>First use walks the guide to the home menu; a later start skips it and reopens the
        /// tab last chosen.</summary>
        [Fact]
        public void FirstUseGuideThenHomeMenuAndTabRestored()
        {
            using (PlayerRun run = new PlayerRun())
            {
                string output = run.Play("screen", "click FollowPage/BtnRecenter", "screen",
                    "click FollowPage/Guide1/BtnPlay", "click FollowPage/Guide2/BtnPlay", "wait 1",
                    "click HomeMenu/GridGroup/SpecialBtn", "wait 1", "screen",
                    "key escape", "wait 1");
                var screens = PlayerRun.Screens(output);
                Assert.Contains("  Guide\n", PlayerRun.Page(screens[0], "FollowPage"));
                Assert.DoesNotContain("HomeMenu", screens[0]);
                Assert.Contains("Guide1/BtnPlay [button]", screens[1]);
                Assert.Contains("GridGroup/SpecialBtn [on]", screens[2]);
                Assert.Contains("== BrandPage(Clone)", screens[2]);
                Assert.Contains("Start: back to the phone's portrait app", output);

                output = run.Play("wait 1", "screen");
                string again = PlayerRun.Last(output);
                Assert.DoesNotContain("Guide", again);
                Assert.Contains("GridGroup/HotBtn [on]", again);
            }
        }
    }
}
