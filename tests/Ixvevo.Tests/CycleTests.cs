using System;
using System.Linq;
using System.Text.Json;
using Host;
using UnityEngine.UI;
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

        /// <summary>2025-12-10: the festival (cycle 1) is held, before marathon 1 starts; its results are open from 12-26 on.</summary>
        public const long FestivalDay = 1765324800;

        static int Points(JsonElement user, int cycleId = 1) =>
            user.GetProperty("CyclePoints").TryGetProperty(cycleId.ToString(), out var n) ? n.GetInt32() : -1;

        /// <summary>The rank the top shows for those points: 1 + the users holding more in the event.</summary>
        static int Rank(int cycleId, int points) =>
            1 + JsonDocument.Parse(System.IO.File.ReadAllText(System.IO.Path.Combine(Boot.StateDir, "state.json"))).RootElement
                .GetProperty("Users").EnumerateArray().Count(u => Points(u, cycleId) > points);

        /// <summary>Today the festival's results are open: produce → the sub event's button opens its top with the user's
        /// points and rank, no episodes, and its ranking.</summary>
        [Fact]
        public void TheEventTopEntersTheUserAndShowsHisPoints()
        {
            ToMyPage();
            TapWhenShown("btnPRODUCE");
            TapWhenShown("subEventStoryButton");
            WaitForScreen("ScreenCycleEvent");
            int points = Points(ServerUser());
            Assert.True(points >= 0, "entered");
            Assert.Equal(points.ToString(), TextAt("ScreenCycleEvent/currentTotalPointText"));
            Assert.Equal(points > 0 ? Rank(1, points).ToString() : "-", TextAt("ScreenCycleEvent/currentRankText"));
            Assert.Null(Ui.TryFind("ScreenCycleEvent/eventProduceButton"));
            TapWhenShown("ScreenCycleEvent/rankingButton");
            WaitForScreen("ScreenEventRewardList");
            Assert.Equal(points + " pt", TextAt("ScreenEventRewardList/userPointNumText"));
            ToMyPage();
        }

        /// <summary>The list's newest episode first: the second, short of its requiringPoint, is locked and tells the points
        /// left; the first shows its AP.</summary>
        [Fact]
        public void AnEpisodeShortOfItsPointsStaysLockedAndTellsThePointsLeft() => OnCycleDay(AutumnDay, () =>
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
        public void AnAutoLiveAddsTheEpisodesPointsOfThePartysRankAndTheRankingShowsThem() => OnCycleDay(AutumnDay, () =>
        {
            int before = Math.Max(0, Points(ServerUser(), 2));
            var party = PlayCycleAutoLive("Autumn episode 1").partyLiveResult;
            var quest = HpMasterManager.GetMasterData<HpMasterCycleQuest>().Values.Single(q => q.name == "Autumn episode 1");
            int points = new[] { 0, quest.acquireRankBBasePoint, quest.acquireRankABasePoint, quest.acquireRankSBasePoint, quest.acquireRankSsBasePoint }[Math.Max(1, party.totalRank)];
            Assert.Equal(party.user.score + party.supporters.Sum(s => s.score), party.totalScore);
            Assert.Equal(before + points, Points(ServerUser(), 2));
            WaitFor(() => TextAt("ScreenRhythmResult(Clone)#1/totalScoreValue") == party.user.score.ToString(), "the unit's score counted up");

            CycleResultToTop(() => WaitFor(() => TextAt("ScreenRhythmResultParty(Clone)/totalPointText") == (before + points).ToString(), "the points counted up"));
            Assert.Equal((before + points).ToString(), TextAt("ScreenCycleEvent/currentTotalPointText"));
            TapWhenShown("ScreenCycleEvent/rankingButton");
            WaitForScreen("ScreenEventRewardList");
            Assert.Equal((before + points) + " pt", TextAt("ScreenEventRewardList/userPointNumText"));
        });

        /// <summary>On the festival's day, its first episode's party live on the song's Regular chart (the event's roulettes of
        /// that difficulty): the auto live ends on its result and the server adds the episode's base point of the party's rank
        /// (raised by a running appeal time's percent).
        /// Back at the top, a minute of frames is a minute of the server's clock too: the time the client counts until the AP
        /// is full is the server's.</summary>
        [Fact]
        public void ARegularAutoLiveEndsOnItsResultWithTheRanksPoints() => OnCycleDay(FestivalDay, () =>
        {
            int before = Math.Max(0, Points(ServerUser()));
            var party = PlayCycleAutoLive("Cycle episode 1", "buttonRegular").partyLiveResult;
            Assert.Equal("REGULAR", TextAt("ScreenRhythmResult(Clone)#1/musicDifficulty"));
            var quest = HpMasterManager.GetMasterData<HpMasterCycleQuest>().Values.Single(q => q.name == "Cycle episode 1");
            int points = new[] { 0, quest.acquireRankBBasePoint, quest.acquireRankABasePoint, quest.acquireRankSBasePoint, quest.acquireRankSsBasePoint }[Math.Max(1, party.totalRank)];
            Assert.Equal(before + points * (100 + party.appealTimeAdditionalPercent) / 100, Points(ServerUser()));
            CycleResultToTop();

            Engine.Step(3600);
            var client = HpUserData.GetUserDataCommon();
            double rest = client.GetApRestSec();
            var server = ServerUser();
            int ap = server.GetProperty("Ap").GetInt32(), apMax = server.GetProperty("ApMax").GetInt32();
            Assert.True(ap < apMax, "the episode took AP");
            long serverToFull = (apMax - ap) * 180L - (GameServer.Server.Now - server.GetProperty("ApCountedAt").GetInt64());
            double clientToFull = (client.apMax - client.ap - 1) * 180d + 180d - rest;
            // The client's clock restarts from the server's time when it reads an answer, a few frames after the server stamped it.
            Assert.InRange(clientToFull, serverToFull - 10, serverToFull + 10);
        });

        /// <summary>On the festival's day, its second episode (challengeProbPercent 100; opened by one auto live of the first
        /// when short of its points): its week opens the challenge stage of the event level (cycle_challenge_stages); one
        /// appeal with the plain boost (its first play 5 AP less, so none taken) reaching its requiringScore adds its
        /// acquirePoint, raised by the percent of an appeal time running, to the points the server keeps.</summary>
        [Fact]
        public void ACycleChallengeStagesResultAddsThePointsItsRulesGive() => OnCycleDay(FestivalDay, () =>
        {
            if (Points(ServerUser()) < 40 || !ServerUser().GetProperty("CycleClearedQuestIds").EnumerateArray().Any(q => q.GetInt32() == 1001))
            {
                PlayCycleAutoLive("Cycle episode 1");
                CycleResultToTop();
                GameServer.Server.ClockShift += 3600;       // the AP back, read anew from the title
                HpUIManager.ReqScreen(HpDef.eSCREENPATHTYPE.TITLE, HpLoadingManager.eLOADTYPE.SCREEN_SHORT);
                WaitForScreen("ScreenTitle");
                ToMyPage();
                TapWhenShown("btnPRODUCE");
                TapWhenShown("eventStoryButton");
                WaitForScreen("ScreenCycleEvent");
            }
            StartCycleEpisode("Cycle episode 2");
            WaitFor(() =>
            {
                if (Ui.TryFind("WorkWorking(Clone)") != null) Flick(new Vector2(10, 10), new Vector2(10, 10));
                return HpUIManager.GetCurrentScreen()?.name == "ScreenEventStageOpening" && Ui.InputOpen;
            }, "the challenge stage's opening");
            TapWhenShown("ScreenEventStageOpening/reqScreenButton");
            WaitFor(() => HpUIManager.GetCurrentScreen()?.name == "ScreenChallengeStagePreparation" && Ui.TryFind("ApButton(Clone)/V_SELECT_ADDITIONAL")?.GetComponent<Text>().text.Length > 0 && Ui.InputOpen, "the preparation");
            Engine.Step(30);
            int level = int.Parse(TextAt("ScreenChallengeStagePreparation/liveNameTextObject").Split("Lv.")[1]);
            var rules = JsonDocument.Parse(System.IO.File.ReadAllText(System.IO.Path.Combine(AppContext.BaseDirectory, "GameServerData", "masters", "cycle_challenge_stages.json"))).RootElement
                .EnumerateArray().Where(r => r.GetProperty("cycleId").GetInt32() == 1 && r.GetProperty("stageType").GetInt32() == 0 && r.GetProperty("level").GetInt32() <= level)
                .OrderBy(r => r.GetProperty("level").GetInt32()).Last();
            Assert.Equal(rules.GetProperty("requiringScore").GetInt32() + " voltage to go", TextAt("ScreenChallengeStagePreparation/restVoltageText"));
            var stages = ServerUser().GetProperty("CycleStages").GetProperty("1");
            int before = Points(ServerUser()), apBefore = ServerUser().GetProperty("Ap").GetInt32();
            bool appealTime = stages.GetProperty("AppealEndAt").GetInt64() > GameServer.Server.Now + 5;
            int percent = appealTime ? stages.GetProperty("AppealPercent").GetInt32() : 0;
            TapWhenShown("ApButton(Clone)/thisButton");
            TapWhenShown("ScreenChallengeStagePreparation/buttonPlayNow");
            WaitFor(() => HpUIManager.GetCurrentScreen()?.name == "ScreenChallengeStage" && Ui.TryFind("StageEffect(Clone)/totalAppeal")?.GetComponent<TMPro.TextMeshProUGUI>().text.Length > 0, "the stage's appeal");
            int appeal = int.Parse(Ui.TryFind("StageEffect(Clone)/totalAppeal").GetComponent<TMPro.TextMeshProUGUI>().text);
            int point = rules.GetProperty("acquirePoint").GetInt32(), gained = appeal >= rules.GetProperty("requiringScore").GetInt32() ? point + point * percent / 100 : 0;
            Assert.Equal(before + gained, Points(ServerUser()));
            Assert.Equal(apBefore, ServerUser().GetProperty("Ap").GetInt32());

            var next = new[] { "DialogRewardSingle/closeButton", "ScreenChallengeStage/buttonNext", "CompletionScorePage(Clone)/nextButton", "CompletionExpPage(Clone)/nextButton", "ContinuationPage(Clone)/nextButton",
                "ScreenEventLimitedAppealTime/skipButton", "ScreenEventStageOpening/reqScreenButton", "DialogChallengeStageCancelConfirm/buttonOK", "ScreenChallengeStagePreparation/buttonCancel" };
            WaitFor(() =>
            {
                string tap = Ui.InputOpen && Time.frameCount % 10 == 0 ? next.FirstOrDefault(n => Ui.TryFind(n) is GameObject g && g.GetComponent<HpButton>()?.enabled != false) : null;
                if (tap != null) Ui.Tap(tap);
                return Ui.TryFind("buttonsToNextScreen2") != null;
            }, "the week's result");
            CycleAutoLiveFromWorkResult();
            CycleResultToTop();
        });
    }
}
