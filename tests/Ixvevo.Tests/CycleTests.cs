using System.Text.Json;
using Host;
using Xunit;
using static Ixvevo.Tests.Play;

namespace Ixvevo.Tests
{
    /// <summary>The cycle event from My Page (produce → the event's button): its top screen from the server's event and the user's part, and its ranking.</summary>
    [Collection(GameTest.Collection)]
    public class CycleTests : GameTest
    {
        static int Points(JsonElement user) =>
            user.GetProperty("CyclePoints").TryGetProperty("1", out var n) ? n.GetInt32() : -1;

        /// <summary>The produce select offers the first open event by its start, here the marathon; the cycle top is
        /// opened as the produce select's event button opens it for a cycle.</summary>
        static void ToCycleTop()
        {
            ToMyPage();
            HpScreenCycleEvent.SetInputParam(1);
            HpUIManager.ReqScreen(HpDef.eSCREENPATHTYPE.CYCLE_TOP, HpLoadingManager.eLOADTYPE.SCREEN_SHORT);
            WaitForScreen("ScreenCycleEvent");
        }

        [Fact]
        public void TheEventTopEntersTheUserAndShowsHisPoints()
        {
            ToCycleTop();
            int points = Points(ServerUser());
            Assert.True(points >= 0, "entered");
            Assert.Equal(points.ToString(), TextAt("ScreenCycleEvent/currentTotalPointText"));
            Assert.Equal(points > 0 ? "1" : "-", TextAt("ScreenCycleEvent/currentRankText"));
            TapWhenShown("ScreenCycleEvent/rankingButton");
            WaitForScreen("ScreenEventRewardList");
            Assert.Equal(points + " pt", TextAt("ScreenEventRewardList/userPointNumText"));
            ToMyPage();
        }
    }
}
