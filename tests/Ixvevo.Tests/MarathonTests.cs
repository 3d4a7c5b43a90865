using System.IO;
using System.Linq;
using System.Text.Json;
using Host;
using Xunit;
using static Ixvevo.Tests.Play;

namespace Ixvevo.Tests
{
    /// <summary>The marathon event from My Page: produce → the open event's button enters it, and its top shows the
    /// event points, the rank and the next reward as the server keeps them; its ranking lists the user by his points
    /// among all users who entered.</summary>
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

        /// <summary>The points of every user who entered marathon 1, and the user's own.</summary>
        static (int[] all, int mine) EventPoints()
        {
            var users = JsonDocument.Parse(File.ReadAllText(Path.Combine(Boot.StateDir, "state.json"))).RootElement.GetProperty("Users").EnumerateArray();
            int[] all = users.Where(u => u.GetProperty("Marathons").TryGetProperty("1", out _))
                .Select(u => u.GetProperty("Marathons").GetProperty("1").GetProperty("Point").GetInt32()).ToArray();
            return (all, ServerUser().GetProperty("Marathons").GetProperty("1").GetProperty("Point").GetInt32());
        }

        [Fact]
        public void EnteringTheEventShowsThePointsAndRankTheServerKeeps()
        {
            ToEventTop();
            var (all, mine) = EventPoints();
            Assert.Equal(mine.ToString(), TextAt("ScreenMarathonEvent/currentTotalPointText"));
            Assert.Equal((1 + all.Count(p => p > mine)).ToString(), TextAt("ScreenMarathonEvent/currentRankText"));
            Assert.Equal((mine < 100 ? 100 - mine : mine < 500 ? 500 - mine : 2000 - mine).ToString(), TextAt("eventNextRewardUI/nextRewardPointText"));
        }

        [Fact]
        public void TheRankingListsTheUserByThePointsOfAllWhoEntered()
        {
            ToEventTop();
            var (all, mine) = EventPoints();
            string rank = "Rank " + (1 + all.Count(p => p > mine));
            string name = ServerUser().GetProperty("Name").GetString();

            TapWhenShown("ScreenMarathonEvent/rankingButton");
            WaitFor(() => Host.Ui.TryFind("Item-0/playerNameText") != null && Host.Ui.InputOpen, "the ranked users");
            string item = Enumerable.Range(0, all.Length).Select(i => "Item-" + i).First(i => TextAt(i + "/playerNameText") == name);
            Assert.Equal(mine.ToString(), TextAt(item + "/playerPointText"));
            Assert.Equal(rank, TextAt(item + "/playerRankText"));
            Assert.Equal(rank, TextAt("ScreenEventRewardList/userRankingText"));
        }
    }
}
