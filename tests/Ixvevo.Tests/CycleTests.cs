using System;
using System.Linq;
using System.Text.Json;
using Host;
using UnityEngine;
using Xunit;
using static Ixvevo.Tests.Play;

namespace Ixvevo.Tests
{
    /// <summary>The cycle event from My Page (produce → the event's button): its top screen from the server's event and the user's part, and its ranking;
    /// an episode's work, its party live played by the auto live, and the points it adds.</summary>
    [Collection(GameTest.Collection)]
    public class CycleTests : GameTest
    {
        /// <summary>2025-11-10: the autumn event (cycle 2) is held, no marathon is (the game holds one event at a time).</summary>
        const long AutumnDay = 1762732800;

        static int Points(JsonElement user, int cycleId = 1) =>
            user.GetProperty("CyclePoints").TryGetProperty(cycleId.ToString(), out var n) ? n.GetInt32() : -1;

        /// <summary>The produce select offers the first open event by its start, here the marathon; the cycle top is
        /// opened as the produce select's event button opens it for a cycle.</summary>
        static void ToCycleTop()
        {
            ToMyPage();
            HpScreenCycleEvent.SetInputParam(1);
            HpUIManager.ReqScreen(HpDef.eSCREENPATHTYPE.CYCLE_TOP, HpLoadingManager.eLOADTYPE.SCREEN_SHORT);
            WaitForScreen("ScreenCycleEvent");
        }

        /// <summary>The player starts the game again on the autumn event's day (the title fetches the events held then), the
        /// clock two hours on (the AP has come back): My Page → produce → the event's button, then play; after, the clock
        /// is set back and the game started again.</summary>
        static void OnAutumnDay(Action play)
        {
            ToMyPage();
            long shift = GameServer.Server.ClockShift;
            try
            {
                GameServer.Server.ClockShift = AutumnDay - DateTimeOffset.UtcNow.ToUnixTimeSeconds();
                HpUIManager.ReqScreen(HpDef.eSCREENPATHTYPE.TITLE, HpLoadingManager.eLOADTYPE.SCREEN_SHORT);
                WaitForScreen("ScreenTitle");
                ToMyPage();
                GameServer.Server.ClockShift += 2 * 3600;
                TapWhenShown("btnPRODUCE");
                TapWhenShown("eventStoryButton");
                WaitForScreen("ScreenCycleEvent");
                play();
            }
            finally
            {
                GameServer.Server.ClockShift = shift;
                HpUIManager.ReqScreen(HpDef.eSCREENPATHTYPE.TITLE, HpLoadingManager.eLOADTYPE.SCREEN_SHORT);
                WaitForScreen("ScreenTitle");
                ToMyPage();
            }
        }

        /// <summary>The episode list's row showing that episode (the event top's produce button opens the list).</summary>
        static string EpisodeRow(string title)
        {
            Func<int, string> name = i => Ui.TryFind("Item-" + i + "/contentTitleText")?.GetComponent<UnityEngine.UI.Text>().text;
            WaitFor(() => Enumerable.Range(0, 2).Any(i => name(i) == title) && Ui.InputOpen, title);
            return "Item-" + Enumerable.Range(0, 2).First(i => name(i) == title);
        }

        /// <summary>Taps the button at path each half second it takes taps until done (a page's button that opens once its counting ends),
        /// closing a level-up or a point reward shown on the way.</summary>
        static void TapUntil(string path, Func<bool> done) => WaitFor(() =>
        {
            var close = new[] { "DialogProducerLvUp/closeButton", "DialogRewardSingle/closeButton" }.FirstOrDefault(p => Ui.TryFind(p) != null);
            if (close != null && Ui.InputOpen && Time.frameCount % 30 == 0) Ui.Tap(close);
            else if (Ui.TryFind(path)?.GetComponent<HpButton>()?.enabled == true && Ui.InputOpen && Time.frameCount % 30 == 0) Ui.Tap(path);
            return done();
        }, path);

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

        /// <summary>On the autumn event's day (the clock two hours on, so the AP has come back): produce → the event →
        /// its first episode's week of work → the party live's set list and song → the auto live's roulette. The
        /// server adds the episode's base point of the party's rank to the user's points, the top shows them and the
        /// ranking lists him with them.</summary>
        /// <summary>The list's newest episode first: the second, short of its requiringPoint, is locked and tells the points
        /// left; the first shows its AP.</summary>
        [Fact]
        public void AnEpisodeShortOfItsPointsStaysLockedAndTellsThePointsLeft() => OnAutumnDay(() =>
        {
            int points = Math.Max(0, Points(ServerUser(), 2));
            TapWhenShown("ScreenCycleEvent/eventProduceButton");
            string second = EpisodeRow("Autumn episode 2");
            Assert.Equal("Item-0", second);
            Assert.True(points < 150, "one auto live a run gives less than episode 2's 150 points: " + points);
            Assert.Equal("Episode 2: " + (150 - points) + " more points", TextAt(second + "/unlockConditionText"));
            Assert.False(Ui.Find(second + "/buttonEX").GetComponent<HpButtonEX>().enabled);
            Assert.Equal("10", TextAt(EpisodeRow("Autumn episode 1") + "/costText"));
        });

        /// <summary>On the autumn event's day: its first episode's week of work → the party live's set list and song → the
        /// auto live's roulette. The server adds the episode's base point of the party's rank to the user's points, the
        /// top shows them and the ranking lists him with them.</summary>
        [Fact]
        public void AnAutoLiveAddsTheEpisodesPointsOfThePartysRankAndTheRankingShowsThem() => OnAutumnDay(() =>
        {
            int before = Math.Max(0, Points(ServerUser(), 2));
            TapWhenShown("ScreenCycleEvent/eventProduceButton");
            string row = EpisodeRow("Autumn episode 1");
            TapWhenShown(row + "/buttonEX");
            WaitFor(() => Ui.TryFind("CycleConfirmPrepare(Clone)/unitNameText")?.GetComponent<UnityEngine.UI.Text>().text.Length > 0 && Ui.InputOpen, "the unit");
            TapWhenShown("startProduceButton");
            TapWhenShown("WorkSelectIdol(Clone)/idolList/Item-2/buttonSelectIdol");
            TapWhenShown("WorkSheet(Clone)#1/buttonMove");
            WaitFor(() =>
            {
                if (Ui.TryFind("WorkWorking(Clone)") != null) Flick(new Vector2(10, 10), new Vector2(10, 10));
                return Ui.TryFind("buttonsToNextScreen2") != null;
            }, "work result");
            TapUntil("buttonsToNextScreen2", () => HpUIManager.GetCurrentScreen()?.name == "ScreenPartyLiveOpening");
            TapWhenShown("ScreenPartyLiveOpening/touchScreenButton");
            TapWhenShown("nextScreenButton");                   // the set list: the bands and the user
            WaitFor(() => Ui.TryFind("SongList(Clone)/groupLeft/HpMusicSelect(Clone)/textMusicName")?.GetComponent<UnityEngine.UI.Text>().text.Length > 0 && Ui.InputOpen, "the songs");
            Func<bool> download = () => Ui.TryFind("DialogCommonAssetDownload/textDescription")?.GetComponent<UnityEngine.UI.Text>().text.StartsWith("Download Song data") == true;
            TapUntil("liveStartButton", () => download() || Ui.TryFind("autoLiveButton") != null);    // a song not on the device is downloaded first
            if (download())
            {
                TapWhenShown("DialogCommonAssetDownload/buttonOK");
                WaitFor(() => Ui.TryFind("DialogCommonAssetDownload") == null && Ui.InputOpen, "the download");
                TapUntil("liveStartButton", () => Ui.TryFind("autoLiveButton") != null);
            }
            TapUntil("autoLiveButton", () => HpUIManager.GetCurrentScreen()?.name != "ScreenCycleLiveTopGroup");
            WaitForScreen("ScreenCycleAutoLive");
            TapUntil("ScreenCycleAutoLive/moveNextButton", () => Ui.TryFind("instructionTextObject") == null);          // the roulette stopped
            TapUntil("ScreenCycleAutoLive/moveNextButton", () => HpUIManager.GetCurrentScreen()?.name == "ScreenRhythmResultGroup");
            WaitFor(() => HpScreenRhythmResultGroup.I?.GetResponseLiveEnding() != null && Ui.TryFind("ScreenRhythmResult(Clone)#1/buttonOK") != null, "the result");

            var party = HpScreenRhythmResultGroup.I.GetResponseLiveEnding().partyLiveResult;
            var quest = HpMasterManager.GetMasterData<HpMasterCycleQuest>().Values.Single(q => q.name == "Autumn episode 1");
            int points = new[] { 0, quest.acquireRankBBasePoint, quest.acquireRankABasePoint, quest.acquireRankSBasePoint, quest.acquireRankSsBasePoint }[Math.Max(1, party.totalRank)];
            Assert.Equal(party.user.score + party.supporters.Sum(s => s.score), party.totalScore);
            Assert.Equal(before + points, Points(ServerUser(), 2));
            WaitFor(() => TextAt("ScreenRhythmResult(Clone)#1/totalScoreValue") == party.user.score.ToString(), "the unit's score counted up");

            TapUntil("ScreenRhythmResult(Clone)#1/buttonOK", () => Ui.TryFind("ScreenRhythmResultParty(Clone)") != null);
            WaitFor(() => TextAt("ScreenRhythmResultParty(Clone)/totalPointText") == (before + points).ToString(), "the points counted up");
            TapUntil("ScreenRhythmResultParty(Clone)/okButton", () => Ui.TryFind("ScreenRhythmResultGetExp(Clone)") != null);
            TapUntil("ScreenRhythmResultGetExp(Clone)/buttonOK", () => Ui.TryFind("ScreenRhythmResultGetReward(Clone)") != null);
            TapUntil("ScreenRhythmResultGetReward(Clone)/buttonOK", () => HpUIManager.GetCurrentScreen()?.name == "ScreenCycleEvent" && Ui.InputOpen);
            Assert.Equal((before + points).ToString(), TextAt("ScreenCycleEvent/currentTotalPointText"));
            TapWhenShown("ScreenCycleEvent/rankingButton");
            WaitForScreen("ScreenEventRewardList");
            Assert.Equal((before + points) + " pt", TextAt("ScreenEventRewardList/userPointNumText"));
        });
    }
}
