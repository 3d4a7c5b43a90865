using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using UnityEngine;
using Ixvevo;
using Xunit;
using static Ixvevo.Tests.Play;

namespace Ixvevo.Tests
{
    /// <summary>The live of a main quest, started as LIVE_TOP's LIVE button starts it, played with the Host's finger and
    /// ended on the result screen with what the server kept.</summary>
    [Collection(GameTest.Collection)]
    public class LiveTests : GameTest
    {
        /// <summary>What LIVE_TOP's LIVE button hands the result screen and the starter for a song of the quest's deck.</summary>
        static void StartLive(int songId)
        {
            var deck = HpUserData.GetUserDecks().mainQuestDecks.First();
            HpScreenRhythmResultGroup.SetLiveParameters(new HpRhythmResultLiveParams { liveType = HpDef.eLIVE_TYPE.STANDARD, selectedSongSet = new HpSongSet(songId), deck = deck });
            HpOmniLiveStarter.StartOmniLive(new HpStandardOmniLiveStarter(new HpScreenOmniLiveParam
            {
                eLiveDifficulty = OrDef.eDIFFICULTY.DEBUT, pCurrentSong = HpMasterManager.GetMasterDataSong()[songId], eLiveType = HpDef.eLIVE_TYPE.STANDARD,
                pMotivationDict = deck.GetCards().ToDictionary(c => c.cardId, c => 50f),
            }));
        }

        /// <summary>A result page's OK, tapped once its counting is over (its skip button gone) and the button takes taps.</summary>
        static void TapOk(string page)
        {
            WaitFor(() => Host.Ui.TryFind(page + "/buttonSkip") == null && Host.Ui.TryFind(page + "/buttonOK")?.GetComponent<HpButton>().enabled == true, page + " counted");
            TapWhenShown(page + "/buttonOK");
        }

        /// <summary>The producer's level-up dialog, when the rewards' exp raised his level, the player closes.</summary>
        static void CloseLevelUp()
        {
            Engine.Step(10);
            WaitFor(() =>
            {
                if (Host.Ui.TryFind("DialogProducerLvUp/closeButton") != null && Host.Ui.InputOpen && Time.frameCount % 10 == 0) Host.Ui.Tap("DialogProducerLvUp/closeButton");
                return Host.Ui.TryFind("DialogProducerLvUp") == null && Host.Ui.InputOpen;
            }, "the level-up dialog closed");
            Engine.Step(10);        // what its close leads to opens before the next screen is asked for
        }

        [Fact]
        public void ThreeNotesHitByTheFingerAroundAPauseAndThreeMissedEndOnTheResultWithTheScoreTheServerRewarded()
        {
            ToMyPage();
            int money = ServerUser().GetProperty("Money").GetInt32(), exp = ServerUser().GetProperty("Exp").GetInt32();
            StartLive(1);
            WaitFor(() => OmniRhythmManager.I != null && Model != null && Model.lNowSample > 0, "the song playing");
            Assert.Equal(101, ServerUser().GetProperty("LiveSongDifficultyId").GetInt32());      // song 1's DEBUT, running on the server
            TapAt(30);                                      // the chart's first note
            TapWhenShown("OrRhythmView/pauseButton");       // paused between notes: the song stands still
            long paused = Model.lNowSample;
            Engine.Step(60);                                // the player reads the menu
            Assert.Equal(paused, Model.lNowSample);
            TapWhenShown("DialogPauseLive/btnClose");
            foreach (int tick in new[] { 40, 50 }) TapAt(tick);     // the next two; 60, 70, 80 pass
            WaitForScreen("ScreenRhythmResultGroup");
            // Base score 1000 a perfect, no chain bonus below 10: 3000, rank S of song 1 (live_rank_rewards: 800 money).
            Assert.Equal("3000", TextAt("totalScoreValue"));
            Assert.Equal("3", TextAt("countMaxChainValue"));
            Assert.Equal("3", TextAt("countPerfectValue"));
            Assert.Equal("3", TextAt("countMissValue"));
            Assert.True(ServerUser().GetProperty("BestScores").GetProperty("101").GetInt32() >= 3000);
            Assert.Equal(money + 800, ServerUser().GetProperty("Money").GetInt32());
            Assert.Equal(0, ServerUser().GetProperty("LiveSongDifficultyId").GetInt32());
            // On through the idols' exp to the rewards: the rank S row's money, the exp on the server.
            TapOk("ScreenRhythmResult(Clone)#1");
            TapOk("ScreenRhythmResultGetExp(Clone)");
            WaitFor(() => Host.Ui.TryFind("ScreenRhythmResultGetReward(Clone)/buttonSkip") == null && Host.Ui.TryFind("ScreenRhythmResultGetReward(Clone)/buttonOK") != null, "the rewards counted");
            CloseLevelUp();
            Assert.Equal("×800", TextAt("RewardThumbnail(Clone)/changedThumbnail/ItemThumbnail(Clone)/ItemQuantityText(Clone)/txtQuantity"));
            Assert.Equal(exp + 80, ServerUser().GetProperty("Exp").GetInt32());
        }

        [Fact]
        public void ALiveRetiredFromThePauseMenuGoesBackToMyPageWithNoResultSent()
        {
            ToMyPage();
            int money = ServerUser().GetProperty("Money").GetInt32(), exp = ServerUser().GetProperty("Exp").GetInt32();
            StartLive(2);
            WaitFor(() => OmniRhythmManager.I != null && Model != null && Model.lNowSample > 0, "the song playing");
            TapAt(30);
            TapWhenShown("OrRhythmView/pauseButton");
            Engine.Step(10);                                // the player reads the menu
            TapWhenShown("DialogPauseLive/btnRetire");
            Engine.Step(10);
            TapWhenShown("DialogPauseLiveExitConfirmNew/btnRetire");
            WaitForScreen("ScreenMyPage");
            Assert.Equal((money, exp), (ServerUser().GetProperty("Money").GetInt32(), ServerUser().GetProperty("Exp").GetInt32()));
            Assert.False(ServerUser().GetProperty("BestScores").TryGetProperty("201", out _));
        }

        /// <summary>Street live's week worked from My Page; the work result's next button opens LIVE_TOP.</summary>
        static void StreetLiveWeekToLiveTop()
        {
            StartStreetLive();
            const string idol = "WorkSelectIdol(Clone)/idolList/Item-2/buttonSelectIdol";
            WaitFor(() => HpUIManager.GetCurrentScreen()?.name == "ScreenCharageki" || Host.Ui.TryFind(idol) != null, "the quest's story or its week");
            if (HpUIManager.GetCurrentScreen().name == "ScreenCharageki")
            {
                // The quest's opening story the player lets play on by itself.
                TapWhenShown("btnExpansionUI");
                TapWhenShown("btnAuto");
            }
            WaitFor(() =>
            {
                if (CharagekiSelectorDefault.I != null && Host.Ui.TryFind("BUTTON[0]") != null && Time.frameCount % 10 == 0) Host.Ui.Tap("BUTTON[0]");
                return Host.Ui.TryFind(idol) != null && Host.Ui.InputOpen;
            }, "the idols of the week");
            Host.Ui.Tap(idol);
            TapWhenShown("WorkSheet(Clone)#1/buttonMove");
            WaitFor(() =>
            {
                if (Host.Ui.TryFind("WorkWorking(Clone)") != null) Flick(new Vector2(10, 10), new Vector2(10, 10));
                return Host.Ui.TryFind("buttonsToNextScreen0")?.GetComponent<HpButtonEX>().enabled == true;
            }, "work result");
            TapWhenShown("buttonsToNextScreen0");
            WaitForScreen("ScreenLiveTop");
        }

        /// <summary>LIVE_TOP's LIVE button, a song whose data is not on the device yet downloaded first, until the song plays.</summary>
        static void LiveFromLiveTop()
        {
            TapWhenShown("btnLIVE");
            WaitFor(() => Host.Ui.TryFind("DialogCommonAssetDownload/textDescription")?.GetComponent<UnityEngine.UI.Text>().text.StartsWith("Download Song data") == true
                || OmniRhythmManager.I != null, "the download's size or the live");
            if (OmniRhythmManager.I == null)
            {
                TapWhenShown("DialogCommonAssetDownload/buttonOK");
                WaitFor(() => Host.Ui.TryFind("DialogCommonAssetDownload") == null && Host.Ui.InputOpen, "the download");
                TapWhenShown("btnLIVE");
            }
            WaitFor(() => OmniRhythmManager.I != null && Model != null && Model.lNowSample > 0, "the song playing");
        }

        /// <summary>Street live's week worked, the work result's next button opens LIVE_TOP with the server's songs; the song's
        /// Regular chart picked, its LIVE button starts the live, played to the result with no error logged; the quest is over
        /// on the server.</summary>
        [Fact]
        public void TheQuestsWorkResultLeadsThroughLiveTopToTheLiveAndItsResult()
        {
            ToMyPage();
            StreetLiveWeekToLiveTop();
            Assert.Equal("First Song", TextAt("textMusicName"));
            var errors = new List<string>();
            Application.LogCallback onLog = (text, stack, type) => { if (type is LogType.Error or LogType.Exception) errors.Add(text); };
            Application.logMessageReceived += onLog;
            TapWhenShown("buttonRegular");
            Assert.Equal("6", TextAt("textMusicDifficulty"));     // song 1's Regular level
            LiveFromLiveTop();
            Assert.Equal(102, ServerUser().GetProperty("LiveSongDifficultyId").GetInt32());
            for (int tick = 30; tick <= 65; tick += 5) TapAt(tick);
            WaitForScreen("ScreenRhythmResultGroup");
            Application.logMessageReceived -= onLog;
            Assert.Empty(errors);
            // All eight notes of the Regular chart perfect, one unbroken chain: 8000, rank SS.
            Assert.Equal("REGULAR", TextAt("musicDifficulty"));
            Assert.Equal("8000", TextAt("totalScoreValue"));
            Assert.Equal("8", TextAt("countMaxChainValue"));
            Assert.Equal("0", TextAt("countMissValue"));
            var user = ServerUser();
            Assert.True(user.GetProperty("BestScores").GetProperty("102").GetInt32() >= 8000);
            Assert.Equal(0, user.GetProperty("QuestId").GetInt32());
            Assert.Contains(1, user.GetProperty("ClearedQuestIds").EnumerateArray().Select(e => e.GetInt32()));
            ResultPagesToProduceSelect();
        }

        /// <summary>On through a quest live's result pages; their last OK leaves for the produce select (or the quest's closing story).</summary>
        static void ResultPagesToProduceSelect() => WaitFor(() =>
        {
            foreach (var page in new[] { "ScreenRhythmResult(Clone)#1", "ScreenRhythmResultGetExp(Clone)", "ScreenRhythmResultGetReward(Clone)", "ScreenRhythmResultMission(Clone)" })
                if (Host.Ui.TryFind("DialogProducerLvUp/closeButton") != null && Host.Ui.InputOpen && Time.frameCount % 10 == 0) Host.Ui.Tap("DialogProducerLvUp/closeButton");
                else if (Host.Ui.TryFind(page + "/buttonSkip") == null && Host.Ui.TryFind(page + "/buttonOK")?.GetComponent<HpButton>().enabled == true
                    && Host.Ui.InputOpen && Time.frameCount % 10 == 0) Host.Ui.Tap(page + "/buttonOK");
            return HpUIManager.GetCurrentScreen()?.name is "ScreenProduceSelectGroup" or "ScreenCharageki" && Host.Ui.InputOpen;
        }, "the produce select after the result");

        /// <summary>The song cut off (the device back at the title while it plays, as an app started again comes to it), then
        /// My Page's first arrival.</summary>
        static void CutOffToMyPage()
        {
            WaitFor(() =>
            {
                HpUIManager.ReqScreen(HpDef.eSCREENPATHTYPE.TITLE, HpLoadingManager.eLOADTYPE.SCREEN_SHORT);
                return HpUIManager.GetCurrentScreen()?.name == "ScreenTitle";
            }, "the title, the song cut off");
            ToMyPage();
        }

        /// <summary>A quest's live cut off (the device back at the title while the song plays, as an app started again comes to
        /// it): My Page's first arrival offers it again; restart plays it to its result, which clears the quest and gives the
        /// quest's card exp to each card of the unit.</summary>
        [Fact]
        public void ALiveCutOffIsOfferedAgainFromMyPageAndPlayedToItsResult()
        {
            ToMyPage();
            StreetLiveWeekToLiveTop();
            TapWhenShown("buttonDebut");
            LiveFromLiveTop();
            var user = ServerUser();
            var unit = user.GetProperty("Decks").EnumerateArray().First(d => d.GetProperty("Id").GetUInt64() == user.GetProperty("QuestDeckId").GetUInt64())
                .GetProperty("Cards").EnumerateArray().Select(c => (c.GetUInt64() % 1000000).ToString()).Where(id => id != "0").ToArray();
            int CardExp(JsonElement u, string id) => u.GetProperty("CardGrowth").TryGetProperty(id, out var g) ? g.GetProperty("Exp").GetInt32() : 0;
            var exp = unit.Select(id => CardExp(user, id)).ToArray();
            CutOffToMyPage();
            Assert.Equal("Resume the live", TextAt("DialogLiveResume/titleText"));
            TapWhenShown("DialogLiveResume/Buttons/Button(Clone)#1");      // Restart
            WaitFor(() => OmniRhythmManager.I != null && Model != null && Model.lNowSample > 0, "the song playing again");
            Assert.Equal(101, ServerUser().GetProperty("LiveSongDifficultyId").GetInt32());
            for (int tick = 30; tick <= 80; tick += 10) TapAt(tick);
            WaitForScreen("ScreenRhythmResultGroup");
            Assert.Equal("6000", TextAt("totalScoreValue"));
            user = ServerUser();
            Assert.Equal(0, user.GetProperty("QuestId").GetInt32());
            Assert.Equal(0, user.GetProperty("LiveSongDifficultyId").GetInt32());
            Assert.Contains(1, user.GetProperty("ClearedQuestIds").EnumerateArray().Select(e => e.GetInt32()));
            Assert.Equal(exp.Select(e => e + 10), unit.Select(id => CardExp(user, id)));     // Street live's acquireCardExp
            ResultPagesToProduceSelect();
        }

        /// <summary>A saiko live cut off as the quest's is: My Page's first arrival offers it again (the server's resume answer
        /// carries the running saiko live, its unit and guest); restart plays it to its result without taking the LP again,
        /// and the result keeps the season's high score.</summary>
        [Fact]
        public void ASaikoLiveCutOffIsOfferedAgainFromMyPageAndPlayedToItsResult()
        {
            ToMyPage();
            string key = StartSaikoLive();
            CutOffToMyPage();
            Assert.Equal("Resume the saiko live", TextAt("DialogLiveResume/titleText"));
            int lp = ServerUser().GetProperty("Lp").GetInt32();
            TapWhenShown("DialogLiveResume/Buttons/Button(Clone)#1");      // Restart
            WaitFor(() => OmniRhythmManager.I != null && Model != null && Model.lNowSample > 0, "the song playing again");
            var user = ServerUser();
            Assert.Equal(key, user.GetProperty("SaikoLiveId").GetInt32() + "/" + user.GetProperty("SaikoLiveSongDifficultyId").GetInt32());
            Assert.Equal(lp, user.GetProperty("Lp").GetInt32());             // paid at its first start
            foreach (int tick in new[] { 30, 60 }) TapAt(tick);
            WaitForScreen("ScreenRhythmResultGroup");
            int score = int.Parse(TextAt("totalScoreValue"));
            Assert.True(score > 0, "the finger hit no note");
            user = ServerUser();
            Assert.Equal(0, user.GetProperty("SaikoLiveSongDifficultyId").GetInt32());
            Assert.True(user.GetProperty("SaikoHighScores").GetProperty(key).GetInt32() >= score);
            ToMyPage();
        }
    }
}
