using System.IO;
using System.Linq;
using System.Text.Json;
using Host;
using UnityEngine;
using Xunit;
using static Ixvevo.Tests.Play;

namespace Ixvevo.Tests
{
    /// <summary>The saiko live from My Page: the top's song, a guest from the server's list, the unit of the deck select,
    /// the live played with the finger and its result, the season's high score kept by the server and shown on the top and
    /// in the ranking.</summary>
    [Collection(GameTest.Collection)]
    public class SaikoLiveTests : GameTest
    {
        static OmniRhythmModel Model => OmniRhythmManager.I.pTheModel;

        static JsonElement[] Users() =>
            JsonDocument.Parse(File.ReadAllText(Path.Combine(Boot.StateDir, "state.json"))).RootElement.GetProperty("Users").EnumerateArray().ToArray();

        static int HighScore(string key) => ServerUser().GetProperty("SaikoHighScores").TryGetProperty(key, out var s) ? s.GetInt32() : 0;

        /// <summary>The guests are the server's other producers: a second device signs one up when there is none, and the
        /// first user logs in again.</summary>
        static void EnsureAnotherProducer()
        {
            if (Users().Length > 1) return;
            uint first = HpDef.GetUserID();
            string identifier = HpLocalDataManager.Get<string>("ClientId", string.Empty, "Auth");
            HpLocalDataManager.DeleteAll("Auth"); HpLocalDataManager.Save("Auth");
            HpAPIDef.s_ACCESS_TOKEN = string.Empty;
            HpUIManager.ReqScreen(HpDef.eSCREENPATHTYPE.TITLE, HpLoadingManager.eLOADTYPE.SCREEN_SHORT);
            WaitForScreen("ScreenTitle");
            ToMyPage();
            HpDef.SaveUserId(first, identifier);
            HpAPIDef.s_ACCESS_TOKEN = string.Empty;
            HpUIManager.ReqScreen(HpDef.eSCREENPATHTYPE.TITLE, HpLoadingManager.eLOADTYPE.SCREEN_SHORT);
            WaitForScreen("ScreenTitle");
            ToMyPage();
            Assert.Equal(first, HpDef.GetUserID());
        }

        /// <summary>The top shows the high score of its song; its high score button opens that song's ranking, whose row
        /// of the user (framed) shows his high score.</summary>
        static void AssertTopAndRankingShow(int high)
        {
            OpenSaikoLiveTop();
            Assert.Equal(high.ToString(), TextAt("Top(Clone)/musicSeletParent/HpMusicSelect(Clone)/textHiScore"));
            TapWhenShown("Top(Clone)/buttonHiScore");
            WaitForScreen("ScreenHiScoreRanking");
            WaitFor(() => Ui.TryFind("myRankFrame") != null, "the user's row in the ranking");
            var mine = Ui.TryFind("myRankFrame");
            Assert.Equal(high.ToString(), mine.transform.parent.Find("textScore").GetComponent<UnityEngine.UI.Text>().text);
        }

        const long Tick = 4410;     // one chart tick at 60 BPM and 10 ticks a beat: 0.1 s at 44.1 kHz
        const long Frame = 735;     // samples in one 1/60 s frame

        /// <summary>The Host's finger taps the lane at the given chart ticks (both songs have notes at 30 and 60), and
        /// the song runs on to its result.</summary>
        static void PlayWithTheFinger(params int[] ticks)
        {
            foreach (int tick in ticks)
            {
                Assert.True(Engine.RunUntil(() => Model.lNowSample + Frame >= tick * Tick - Frame / 2, 1200), "song time stands still");
                Input.SetTouches(new Touch { fingerId = 1, position = new Vector2(640, 300), phase = TouchPhase.Began });
                Engine.Step();
                Input.SetTouches(new Touch { fingerId = 1, position = new Vector2(640, 300), phase = TouchPhase.Ended });
                Engine.Step();
            }
            WaitForScreen("ScreenRhythmResultGroup");
        }

        [Fact]
        public void ASaikoLivesResultRaisesTheHighScoreTheRankingListsItAndALowerSecondScoreLeavesIt()
        {
            ToMyPage();
            EnsureAnotherProducer();
            int lp = ServerUser().GetProperty("Lp").GetInt32(), money = ServerUser().GetProperty("Money").GetInt32();

            string key = StartSaikoLive();
            Assert.Equal(lp - 1, ServerUser().GetProperty("Lp").GetInt32());          // the live's LP taken
            int best = HighScore(key);
            PlayWithTheFinger(30, 60);
            int score = int.Parse(TextAt("totalScoreValue"));
            Assert.True(score > 0, "the finger hit no note: " + TextAt("countMissValue") + " missed, " + TextAt("countPerfectValue") + " perfect, " + TextAt("musicName"));
            Assert.Equal(System.Math.Max(best, score), HighScore(key));
            Assert.True(ServerUser().GetProperty("Money").GetInt32() > money);          // the grade's reward
            Assert.Equal(0, ServerUser().GetProperty("SaikoLiveSongDifficultyId").GetInt32());
            ToMyPage();
            AssertTopAndRankingShow(System.Math.Max(best, score));

            ToMyPage();
            StartSaikoLive();
            PlayWithTheFinger();                                                   // no note hit: score 0
            Assert.Equal("0", TextAt("totalScoreValue"));
            Assert.Equal(System.Math.Max(best, score), HighScore(key));
            ToMyPage();
            AssertTopAndRankingShow(System.Math.Max(best, score));
            ToMyPage();
        }

        /// <summary>The top's MV button and live button open the MV's unit select; the MV plays the song without judging,
        /// takes no LP and ends on the top again, its MV still chosen (the Debut button chooses the live again).</summary>
        [Fact]
        public void AnMvPlaysTheSongWithoutTakingLpAndEndsOnTheTop()
        {
            ToMyPage();
            int lp = ServerUser().GetProperty("Lp").GetInt32();
            OpenSaikoLiveTop();
            TapWhenShown("PlayTypeButtonsWithMV(Clone)/MV/button");
            Engine.Step(10);
            Assert.Equal(" -", TextAt("Top(Clone)/musicSeletParent/HpMusicSelect(Clone)/textHiScore"));
            TapSaikoLive();
            TapWhenShown("DeckSelectForMV(Clone)/buttonMVStart");
            WaitFor(() => OmniRhythmManager.I != null && Model != null && Model.lNowSample > 0, "the MV playing");
            Assert.True(OmniRhythmManager.I.bMovieMode);
            WaitFor(() => HpUIManager.GetCurrentScreen()?.name == "ScreenSaikoLiveGroup" && Ui.TryFind("Top(Clone)/buttonLive") != null && Ui.InputOpen, "the top after the MV");
            Assert.Equal(lp, ServerUser().GetProperty("Lp").GetInt32());
            TapWhenShown("PlayTypeButtonsWithMV(Clone)/Debut/button");
            Engine.Step(10);
            ToMyPage();
        }

        /// <summary>The top's Pro button chooses the song's Pro difficulty: the live plays its chart and the result shows PRO
        /// (the Debut button chooses the live again).</summary>
        [Fact]
        public void TheProButtonPlaysTheSongsProChart()
        {
            ToMyPage();
            EnsureAnotherProducer();
            OpenSaikoLiveTop();
            TapWhenShown("PlayTypeButtonsWithMV(Clone)/Pro/button");
            Engine.Step(10);
            ToMyPage();
            string key = StartSaikoLive();
            PlayWithTheFinger(30, 60);
            Assert.Equal("PRO", TextAt("musicDifficulty"));
            Assert.EndsWith("03", key);
            Assert.True(int.Parse(TextAt("totalScoreValue")) > 0);
            ToMyPage();
            OpenSaikoLiveTop();
            TapWhenShown("PlayTypeButtonsWithMV(Clone)/Debut/button");
            Engine.Step(10);
            ToMyPage();
        }

        /// <summary>Menu → story file → back to the saiko lists the open voice dramas; the first opened shows its actors,
        /// plays its cue sheet once downloaded, and the server keeps it heard, so the list no longer marks it new.</summary>
        [Fact]
        public void AVoiceDramaOfBackToTheSaikoPlaysAndIsNoLongerNew()
        {
            ToMyPage();
            TapWhenShown("afterStartingOutworkMenuButtons/btnMenu");
            WaitForScreen("ScreenMenu");
            TapWhenShown("storyBtn");
            WaitForScreen("ScreenStoryFileGroup");
            Engine.Step(30);
            TapStoryType("backToSaikoButton", null);
            WaitFor(() => Ui.TryFind("Cell-0/reqDialogButton") != null && Ui.InputOpen, "the voice dramas");
            Engine.Step(30);
            TapWhenShown("Cell-0/reqDialogButton");
            WaitFor(() => Ui.TryFind("DialogBackToTheSaiko/V_ACTORS")?.GetComponent<UnityEngine.UI.Text>().text == "Aoi, Beni" && Ui.InputOpen, "the voice drama's actors");
            Assert.Contains(1, ServerUser().GetProperty("VoiceDramasPlayed").EnumerateArray().Select(e => e.GetInt32()));
            TapWhenShown("DialogBackToTheSaiko/downloadButton");
            WaitFor(() => Ui.TryFind("DialogBackToTheSaiko/V_PLAYBACK_TIME")?.GetComponent<UnityEngine.UI.Text>().text.EndsWith("/00:05") == true && Ui.InputOpen, "the voice drama playing");
            TapWhenShown("DialogBackToTheSaiko/closeButton");
            WaitFor(() => Ui.TryFind("DialogBackToTheSaiko") == null && Ui.InputOpen, "the dialog closed");
            Assert.Null(Ui.TryFind("Cell-0/newIcon"));
            ToMyPage();
        }
    }
}
