using System;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;
using Host;
using UnityEngine;
using Xunit;
using static Ixvevo.Tests.Play;

namespace Ixvevo.Tests
{
    /// <summary>After an event's results are out, its top opens the award ceremony once: the awards the server keeps
    /// for the event whose points the user reached, his final points and rank; a tap goes on to the event top.</summary>
    [Collection(GameTest.Collection)]
    public class EventAwardTests : GameTest
    {
        static JsonElement[] Table(string name) =>
            JsonDocument.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "GameServerData", "masters", name + ".json"))).RootElement.EnumerateArray().ToArray();

        static JsonNode State() => JsonNode.Parse(File.ReadAllText(Path.Combine(Boot.StateDir, "state.json")));

        static JsonNode Me(JsonNode state) => state["Users"].AsArray().Single(u => (uint)u["Id"] == (uint)HpDef.GetUserID());

        /// <summary>The object holding a user's points in event 1 (path Marathons/1/Point or CyclePoints/1) and their key.</summary>
        static (JsonNode at, string key) Points(JsonNode user, string path) =>
            (path.Split('/').SkipLast(1).Aggregate(user, (n, k) => n?[k]), path.Split('/')[^1]);

        /// <summary>Moves the server's clock just past event 1's collectingEndAt while the action runs, then back.</summary>
        static void AfterResults(string table, Action act)
        {
            long shift = GameServer.Server.ClockShift;
            long resultsAt = Table(table).First(r => r.GetProperty("id").GetInt32() == 1).GetProperty("collectingEndAt").GetInt64();
            GameServer.Server.ClockShift = resultsAt + 60 - GameServer.Server.Clock();
            try { act(); }
            finally { GameServer.Server.ClockShift = shift; }
        }

        /// <summary>The ceremony shows the words of each award of the event whose requiringPoint the points reach, the
        /// points and the rank; a tap while it plays is let pass, after its skip a tap opens the event top, which plays it
        /// no more.</summary>
        static void CeremonyShows(string awardTable, string idField, int points, int rank, string top)
        {
            WaitForScreen("ScreenEventAwards");
            var reached = Table(awardTable).Where(a => a.GetProperty(idField).GetInt32() == 1 && a.GetProperty("requiringPoint").GetInt32() <= points)
                .OrderBy(a => a.GetProperty("priority").GetInt32()).Select(a => a.GetProperty("words").GetString()).ToArray();
            var shown = Enumerable.Range(0, 5).Select(i => "effectCharacters" + i)
                .Select(c => Ui.TryFind(c + "/leftSerif/serifText") ?? Ui.TryFind(c + "/rightSerif/serifText"))
                .Where(t => t != null && t.GetComponent<UnityEngine.UI.Text>().text.Length > 0).Select(t => t.GetComponent<UnityEngine.UI.Text>().text).ToArray();
            Assert.Equal(reached, shown);
            Assert.Equal(points.ToString(), Ui.Find("totalPointTexts0").GetComponent<TMPro.TextMeshProUGUI>().text);
            if (rank <= 3) Assert.NotNull(Ui.TryFind("topRankEffects" + rank));
            else Assert.Equal(rank.ToString(), Ui.Find("otherRankTexts0").GetComponent<TMPro.TextMeshProUGUI>().text);
            Flick(new Vector2(500, 300), new Vector2(500, 300));
            Engine.Step(120);
            Assert.True(HpUIManager.GetCurrentScreen().name == "ScreenEventAwards" && Ui.InputOpen, "the ceremony plays on");
            Ui.Tap("skipButton");
            Engine.Step(2);
            Flick(new Vector2(500, 300), new Vector2(500, 300));
            WaitForScreen(top);
        }

        static int Rank(string path, int points) =>
            1 + State()["Users"].AsArray().Count(u => Points(u, path) is var (at, key) && at?[key] != null && (int)at[key] > points);

        /// <summary>The user earns points in the marathon's event live; after the results its top shows the awards of the
        /// points the server keeps, which give nothing (the point rewards were given with the points).</summary>
        [Fact]
        public void AfterTheResultsTheMarathonTopShowsTheAwardsOfTheFinalPointsOnce()
        {
            ToMyPage();
            TapWhenShown("btnPRODUCE");
            TapWhenShown("eventStoryButton");
            PlayMarathonEventLive(30, 40);
            int points = (int)Me(State())["Marathons"]["1"]["Point"];
            Assert.True(points > 0, "the event live's points");
            ToMyPage();
            int presents = ServerUser().GetProperty("Presents").GetArrayLength();
            AfterResults("marathons", () =>
            {
                TapWhenShown("btnPRODUCE");
                WaitFor(() => Ui.TryFind("termLabelText")?.GetComponent<UnityEngine.UI.Text>().text == "Results" && Ui.InputOpen, "the event's results");
                TapWhenShown("eventStoryButton");
                CeremonyShows("marathon_awards", "marathonId", points, Rank("Marathons/1/Point", points), "ScreenMarathonEvent");
                Assert.Equal(points.ToString(), TextAt("ScreenMarathonEvent/currentTotalPointText"));
                Assert.Equal(presents, ServerUser().GetProperty("Presents").GetArrayLength());
            });
            ToMyPage();
        }

        /// <summary>The user earns points in the festival (cycle 1) by an episode's auto live on its day; today, its results
        /// open, produce → the sub event's button plays the awards of its own table for his points.</summary>
        [Fact]
        public void AfterTheResultsTheCycleTopShowsTheAwardsOfItsOwnTable()
        {
            OnCycleDay(CycleTests.FestivalDay, () => { PlayCycleAutoLive("Cycle episode 1"); CycleResultToTop(); });
            int points = (int)Me(State())["CyclePoints"]["1"];
            Assert.True(points > 0, "the auto live's points");
            TapWhenShown("btnPRODUCE");
            TapWhenShown("subEventStoryButton");
            CeremonyShows("cycle_awards", "cycleId", points, Rank("CyclePoints/1", points), "ScreenCycleEvent");
            ToMyPage();
        }
    }
}
