using System.IO;
using System.Linq;
using System.Text.Json;
using Host;
using UnityEngine;
using Xunit;
using static Ixvevo.Tests.Play;

namespace Ixvevo.Tests
{
    /// <summary>The marathon event from My Page: produce → the open event's button enters it, and its top shows the
    /// event points, the rank and the next reward as the server keeps them; its ranking lists the user by his points
    /// among all users who entered; an episode's quest and event stage add the points of the stage's rank.</summary>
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
            AssertRankingShowsTheUser();
        }

        /// <summary>Episode 1 (10 AP; the server's clock moved on until that much AP came back) worked one week; its event
        /// stage's voltage ranks by the quest's rankA/S/SS MinScore (1200, 1500, 1800) and adds the quest's 100 points and
        /// the rank's 0, 20, 50 or 100 to the event points the server keeps; the result counts them, the top and the ranking
        /// show them.</summary>
        [Fact]
        public void AnEventStagesResultAddsThePointsOfItsRankAndTheRankingShowsThem()
        {
            ToMyPage();
            int ap = ServerUser().GetProperty("Ap").GetInt32();
            if (ap < 10) GameServer.Server.ClockShift += (10 - ap) * 180 + 1;
            ToEventTop();
            int before = EventPoints().mine;
            TapWhenShown("ScreenMarathonEvent/eventProduceButton");
            WaitFor(() => Host.Ui.TryFind("Item-0/contentTitleText") != null && Host.Ui.InputOpen, "the episodes");
            string episode = Enumerable.Range(0, 2).Select(i => "Item-" + i).First(i => TextAt(i + "/contentTitleText") == "Opening Rehearsal");
            TapWhenShown(episode + "/buttonEX");
            WaitFor(() => Host.Ui.TryFind("unitNameText")?.GetComponent<UnityEngine.UI.Text>().text.Length > 0 && Host.Ui.InputOpen, "the event unit");
            TapWhenShown("startProduceButton");
            ToChallengePreparation();
            TapWhenShown("ScreenChallengeStagePreparation/buttonCancel");
            WaitFor(() => Host.Ui.TryFind("DialogChallengeStageCancelConfirm/V_TITLE")?.GetComponent<UnityEngine.UI.Text>().text.Length > 0 && Host.Ui.InputOpen, "the give-up dialog");
            TapWhenShown("DialogChallengeStageCancelConfirm/buttonOK");
            WaitFor(() => Host.Ui.TryFind("buttonsToNextScreen1")?.GetComponent<HpButtonEX>().enabled == true && Host.Ui.InputOpen, "the week's result");
            TapWhenShown("buttonsToNextScreen1");
            WaitFor(() =>
            {
                if (HpUIManager.GetCurrentScreen()?.name == "ScreenMarathonEventStage" && Host.Ui.InputOpen && UnityEngine.Time.frameCount % 10 == 0) Host.Ui.Tap("ScreenMarathonEventStage/buttonNext");
                return Host.Ui.TryFind("scoreResultUI/textVoltageScore") != null && Host.Ui.TryFind("touchEffect") != null && Host.Ui.InputOpen;
            }, "the stage's voltage counted");
            int voltage = int.Parse(TextAt("scoreResultUI/textVoltageScore"));
            int gained = 100 + (voltage >= 1800 ? 100 : voltage >= 1500 ? 50 : voltage >= 1200 ? 20 : 0);
            Assert.Equal(before + gained, EventPoints().mine);

            Host.Ui.Tap("nextButton");
            WaitFor(() =>
            {
                if (Host.Ui.TryFind("DialogRewardSingle/closeButton") != null && Host.Ui.InputOpen && UnityEngine.Time.frameCount % 10 == 0) Host.Ui.Tap("DialogRewardSingle/closeButton");
                return Host.Ui.TryFind("touchEffect") != null && Host.Ui.TryFind("DialogRewardSingle") == null && Host.Ui.InputOpen;
            }, "the points counted");
            Assert.Equal(gained.ToString(), TextAt("pointResultUI/textGetPoint"));
            Assert.Equal((before + gained).ToString(), TextAt("pointResultUI/textTotalPoint"));
            Host.Ui.Tap("nextButton");
            WaitFor(() =>
            {
                foreach (var page in new[] { "ScreenRhythmResultGetExp(Clone)", "ScreenRhythmResultGetReward(Clone)" })
                    if (Host.Ui.TryFind(page + "/buttonOK")?.GetComponent<HpButton>().enabled == true && Host.Ui.InputOpen && UnityEngine.Time.frameCount % 10 == 0) Host.Ui.Tap(page + "/buttonOK");
                return HpUIManager.GetCurrentScreen()?.name == "ScreenMarathonEvent" && Host.Ui.InputOpen;
            }, "the event top after the result");
            Assert.Equal((before + gained).ToString(), TextAt("ScreenMarathonEvent/currentTotalPointText"));
            AssertRankingShowsTheUser();
        }

        /// <summary>The top's event live plays a song of the live level with two notes hit by the finger; the result's score
        /// gives a point each 100 (the marathon's liveScorePerPoint), kept by the server and counted on the result's event
        /// page; the top and the ranking show them.</summary>
        [Fact]
        public void AnEventLivesScoreAddsItsPointsAndTheRankingShowsThem()
        {
            ToEventTop();
            int before = EventPoints().mine;
            PlayMarathonEventLive(30, 40);
            int score = int.Parse(TextAt("totalScoreValue"));
            Assert.Equal("2", TextAt("countPerfectValue"));
            Assert.Equal(before + score / 100, EventPoints().mine);

            const string page = "ScreenRhythmResult(Clone)#1";
            WaitFor(() =>
            {
                if (Host.Ui.TryFind(page + "/buttonSkip") != null && Host.Ui.InputOpen && UnityEngine.Time.frameCount % 10 == 0) Host.Ui.Tap(page + "/buttonSkip");
                return Host.Ui.TryFind(page + "/buttonSkip") == null && Host.Ui.TryFind(page + "/buttonOK") != null && Host.Ui.InputOpen;
            }, "the event points counted");
            Assert.Equal((score / 100).ToString(), TextAt("eventResultUi/getPointText"));
            Assert.Equal((before + score / 100).ToString(), TextAt("eventResultUi/totalPointText"));
            WaitFor(() =>
            {
                foreach (var ok in new[] { page + "/buttonOK", "ScreenRhythmResultGetExp(Clone)/buttonOK" })
                    if (Host.Ui.TryFind(ok)?.GetComponent<HpButton>().enabled == true && Host.Ui.InputOpen && UnityEngine.Time.frameCount % 10 == 0) Host.Ui.Tap(ok);
                return HpUIManager.GetCurrentScreen()?.name == "ScreenMarathonEvent" && Host.Ui.InputOpen;
            }, "the event top after the result");
            Assert.Equal((before + score / 100).ToString(), TextAt("ScreenMarathonEvent/currentTotalPointText"));
            AssertRankingShowsTheUser();
        }

        /// <summary>Episode 1's week draws its challenge stage (challengeProbPercent 100): its opening, then its preparation.</summary>
        static void ToChallengePreparation()
        {
            WaitFor(() => HpUIManager.GetCurrentScreen()?.name == "ScreenCharageki" || Host.Ui.TryFind("WorkSelectIdol(Clone)/idolList/Item-2/buttonSelectIdol") != null, "the episode's story or its week");
            if (HpUIManager.GetCurrentScreen().name == "ScreenCharageki") { TapWhenShown("btnExpansionUI"); TapWhenShown("btnAuto"); }
            TapWhenShown("WorkSelectIdol(Clone)/idolList/Item-2/buttonSelectIdol");
            TapWhenShown("WorkSheet(Clone)#1/buttonMove");
            WaitFor(() =>
            {
                if (Host.Ui.TryFind("WorkWorking(Clone)") != null) Flick(new Vector2(10, 10), new Vector2(10, 10));
                return HpUIManager.GetCurrentScreen()?.name == "ScreenMarathonStageOpening" && Host.Ui.InputOpen;
            }, "the challenge stage's opening");
            TapWhenShown("ScreenMarathonStageOpening/reqScreenButton");
            WaitFor(() => HpUIManager.GetCurrentScreen()?.name == "ScreenChallengeStagePreparation" && Host.Ui.TryFind("ApButton(Clone)/V_SELECT_ADDITIONAL")?.GetComponent<UnityEngine.UI.Text>().text.Length > 0 && Host.Ui.InputOpen, "the preparation");
            Engine.Step(30);
        }

        /// <summary>One appeal of the challenge stage with the plain boost (x1, its first play 5 AP less, so none taken): the
        /// stage is the marathon_challenge_stages row of the live level; the unit's appeal reaching its requiringScore clears it
        /// and adds its acquirePoint, raised by the percent of an appeal time running, to the points the server keeps, and the
        /// result counts them. The player then goes on through the result (appeal time, encore given up) to the week's end.</summary>
        [Fact]
        public void AChallengeStagesResultAddsThePointsItsRulesGive()
        {
            ToMyPage();
            int ap = ServerUser().GetProperty("Ap").GetInt32();
            if (ap < 20) GameServer.Server.ClockShift += (20 - ap) * 180 + 1;
            ToEventTop();
            TapWhenShown("ScreenMarathonEvent/eventProduceButton");
            WaitFor(() => Host.Ui.TryFind("Item-0/contentTitleText") != null && Host.Ui.InputOpen, "the episodes");
            string episode = Enumerable.Range(0, 2).Select(i => "Item-" + i).First(i => TextAt(i + "/contentTitleText") == "Opening Rehearsal");
            TapWhenShown(episode + "/buttonEX");
            WaitFor(() => Host.Ui.TryFind("unitNameText")?.GetComponent<UnityEngine.UI.Text>().text.Length > 0 && Host.Ui.InputOpen, "the event unit");
            TapWhenShown("startProduceButton");
            ToChallengePreparation();
            int level = int.Parse(TextAt("ScreenChallengeStagePreparation/liveNameTextObject").Split("Lv.")[1]);
            var rules = JsonDocument.Parse(File.ReadAllText(Path.Combine(System.AppContext.BaseDirectory, "GameServerData", "masters", "marathon_challenge_stages.json"))).RootElement
                .EnumerateArray().Single(r => r.GetProperty("stageType").GetInt32() == 0 && r.GetProperty("level").GetInt32() == level);
            Assert.Equal(rules.GetProperty("requiringScore").GetInt32() + " voltage to go", TextAt("ScreenChallengeStagePreparation/restVoltageText"));
            var entry = ServerUser().GetProperty("Marathons").GetProperty("1");
            int before = entry.GetProperty("Point").GetInt32(), apBefore = ServerUser().GetProperty("Ap").GetInt32();
            bool appealTime = entry.GetProperty("AppealEndAt").GetInt64() > GameServer.Server.Now + 5;
            int percent = appealTime ? entry.GetProperty("AppealPercent").GetInt32() : 0;
            TapWhenShown("ApButton(Clone)/thisButton");
            TapWhenShown("ScreenChallengeStagePreparation/buttonPlayNow");
            WaitFor(() => HpUIManager.GetCurrentScreen()?.name == "ScreenChallengeStage" && Host.Ui.TryFind("StageEffect(Clone)/totalAppeal")?.GetComponent<TMPro.TextMeshProUGUI>().text.Length > 0, "the stage's appeal");
            int appeal = int.Parse(Host.Ui.TryFind("StageEffect(Clone)/totalAppeal").GetComponent<TMPro.TextMeshProUGUI>().text);
            int point = rules.GetProperty("acquirePoint").GetInt32(), gained = appeal >= rules.GetProperty("requiringScore").GetInt32() ? point + point * percent / 100 : 0;
            Assert.Equal(before + gained, EventPoints().mine);
            Assert.Equal(apBefore, ServerUser().GetProperty("Ap").GetInt32());

            var next = new[] { "ScreenChallengeStage/buttonNext", "CompletionScorePage(Clone)/nextButton", "CompletionExpPage(Clone)/nextButton", "ContinuationPage(Clone)/nextButton",
                "DialogRewardSingle/closeButton", "ScreenMarathonAppealTime/skipButton", "ScreenEventStageOpening/reqScreenButton", "DialogChallengeStageCancelConfirm/buttonOK", "ScreenChallengeStagePreparation/buttonCancel" };
            string shown = null;
            WaitFor(() =>
            {
                if (Host.Ui.TryFind("CompletionExpPage(Clone)/V_ACQUISITION_POINT") != null) shown = TextAt("CompletionExpPage(Clone)/V_ACQUISITION_POINT");
                string tap = Host.Ui.InputOpen && UnityEngine.Time.frameCount % 10 == 0 ? next.FirstOrDefault(n => Host.Ui.TryFind(n)?.GetComponent<HpButton>()?.enabled == true) : null;
                if (tap != null) Host.Ui.Tap(tap);
                return Host.Ui.TryFind("buttonsToNextScreen1")?.GetComponent<HpButtonEX>().enabled == true && Host.Ui.InputOpen;
            }, "the week's result");
            if (gained > 0) Assert.Equal(point + " pt gained", shown);
            TapWhenShown("buttonsToNextScreen1");
            WaitForScreen("ScreenMarathonEventStage");
        }

        /// <summary>A start promotion whose cards include no pickup card plays its effect, and its skip goes on to My Page.</summary>
        [Fact]
        public void AStartPromotionWithNoPickupCardIsSkippedOnToMyPage()
        {
            ToMyPage();
            var promotion = new HpResponseEventPromotion
            {
                id = 99, logoImagePath = "Event/Marathon/01/logo.png", backgroundImagePath = "Event/Marathon/01/top.png",
                summaryImagePath = "Event/Marathon/01/story.png", appealImagePath = "Event/Marathon/01/episode.png",
                cards = new[] { new HpResponseEventPromotionCard { id = 102, priority = 1, isPickup = false } },
            };
            HpScreenEventStartEffect.SetInputParameter(new System.Collections.Generic.List<HpResponseEventPromotion> { promotion }, eEVENT_TYPE.MARATHON);
            HpUIManager.ReqScreen(HpDef.eSCREENPATHTYPE.MARATHON_START_PROMOTION);
            WaitForScreen("ScreenEventStartEffect");
            WaitFor(() =>
            {
                if (Time.frameCount % 10 == 0 && Host.Ui.InputOpen && Host.Ui.TryFind("ScreenEventStartEffect/skipBtn") != null)
                    Host.Ui.Tap("ScreenEventStartEffect/skipBtn");
                return HpUIManager.GetCurrentScreen()?.name == "ScreenMyPage" && Host.Ui.InputOpen;
            }, "My Page after the promotion");
        }

        /// <summary>The top's ranking button lists the user with his points and rank among all who entered.</summary>
        static void AssertRankingShowsTheUser()
        {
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
