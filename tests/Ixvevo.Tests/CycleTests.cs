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

        static void ToCycleTop()
        {
            ToMyPage();
            TapWhenShown("btnPRODUCE");
            WaitForScreen("ScreenProduceSelectGroup");
            TapWhenShown("ScreenProduceSelect(Clone)#1/eventStoryButton");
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

        [Fact]
        public void AnEpisodeShortOfItsPointsStaysLockedAndTellsThePointsLeft()
        {
            ToCycleTop();
            int points = Points(ServerUser());
            TapWhenShown("ScreenCycleEvent/eventProduceButton");
            WaitForScreen("ScreenCycleEpisodeSelectGroup");
            WaitFor(() => TextAt("Item-0/contentTitleText") == "Cycle episode 2", "the newest episode on top");
            Assert.Equal("Episode 2: " + (150 - points) + " more points", TextAt("Item-0/unlockConditionText"));
            Assert.False(Ui.Find("Item-0/buttonEX").GetComponent<HpButtonEX>().enabled);
            Assert.Equal("10", TextAt("Item-1/costText"));
            ToMyPage();
        }
    }
}
