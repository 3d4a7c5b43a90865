using Xunit;
using static Ixvevo.Tests.Play;

namespace Ixvevo.Tests
{
    /// <summary>The marathon event from My Page: produce → the open event's button enters it, and its top shows the
    /// event points, the rank and the next reward as the server keeps them.</summary>
    [Collection(GameTest.Collection)]
    public class MarathonTests : GameTest
    {
        static void ToEventTop()
        {
            ToMyPage();
            TapWhenShown("btnPRODUCE");
            WaitForScreen("ScreenProduceSelectGroup");
            Assert.Equal("Event period", TextAt("termLabelText"));
            TapWhenShown("eventStoryButton");
            WaitForScreen("ScreenMarathonEvent");
        }

        [Fact]
        public void EnteringTheEventShowsThePointsAndRankTheServerKeeps()
        {
            ToEventTop();
            var entry = ServerUser().GetProperty("Marathons").GetProperty("1");
            int points = entry.GetProperty("Point").GetInt32();
            Assert.Equal(points.ToString(), TextAt("ScreenMarathonEvent/currentTotalPointText"));
            Assert.Equal("1", TextAt("ScreenMarathonEvent/currentRankText"));
            Assert.Equal((points < 100 ? 100 - points : points < 500 ? 500 - points : 2000 - points).ToString(), TextAt("eventNextRewardUI/nextRewardPointText"));
        }
    }
}
