using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using Host;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Xunit.Abstractions;

namespace Ixvevo.Tests
{
    /// <summary>The player's waiting and tapping, shared by the tests that start from Boot.</summary>
    public static class Play
    {
        public const long Tick = 4410;     // one chart tick at 60 BPM and 10 ticks a beat: 0.1 s at 44.1 kHz
        public const long Frame = 735;     // samples in one 1/60 s frame

        public static OmniRhythmModel Model => OmniRhythmManager.I.pTheModel;

        /// <summary>The Host's finger: pressed on the frame nearest the chart tick, released on the next.</summary>
        public static void TapAt(int tick)
        {
            Assert.True(Engine.RunUntil(() => Model.lNowSample + Frame >= tick * Tick - Frame / 2, 1200), "song time stands still");
            Input.SetTouches(new Touch { fingerId = 1, position = new Vector2(640, 300), phase = TouchPhase.Began });
            Engine.Step();
            Input.SetTouches(new Touch { fingerId = 1, position = new Vector2(640, 300), phase = TouchPhase.Ended });
            Engine.Step();
        }

        public static void WaitFor(Func<bool> done, string what) =>
            Assert.True(Engine.RunUntil(done, 6000), "not reached: " + what + "\n" + Ui.Describe());

        public static void TapWhenShown(string path)
        {
            WaitFor(() => Ui.TryFind(path) != null && Ui.InputOpen, path);
            Ui.Tap(path);
        }

        /// <summary>Taps the input at path once it is shown and types the text into its keyboard.</summary>
        public static void TypeWhenShown(string path, string text)
        {
            Engine.Step(10);
            WaitFor(() => Ui.TryFind(path) != null && Ui.InputOpen, path);
            Ui.Type(path, text);
            Engine.Step(2);
        }

        public static string TextAt(string path)
        {
            var go = Ui.TryFind(path);
            Assert.True(go != null, "not shown: " + path + "\n" + Ui.Describe());
            return go.GetComponent<Text>().text;
        }

        public static void WaitForScreen(string name) =>
            WaitFor(() => HpUIManager.GetCurrentScreen()?.name == name && Ui.InputOpen, name);

        /// <summary>After the title's server check: a first run chooses new data and agrees to the terms; a known user logs in.</summary>
        public static void PassTitle()
        {
            WaitFor(() => Ui.TryFind("DialogMessageWindowSM") != null || HpUIManager.GetCurrentScreen()?.name != "ScreenTitle", "sign-up or login");
            if (Ui.TryFind("DialogMessageWindowSM") == null) return;
            TapWhenShown("DialogMessageWindowSM/Buttons/Button(Clone)#1");
            TapWhenShown("DialogTermsOfServiceConsent/agreeBtn");
        }

        /// <summary>To My Page with its user name shown: from the title through sign-up or login, from any other
        /// screen as the header's My Page button goes there.</summary>
        public static void ToMyPage()
        {
            WaitFor(() => HpUIManager.I && HpUIManager.I.InternalIsIdle() && HpUIManager.GetCurrentScreen() != null, "a screen");
            if (HpUIManager.GetCurrentScreen().name == "ScreenTitle")
            {
                TapWhenShown("ScreenTitle/titleButton");
                PassTitle();
            }
            else if (HpUIManager.GetCurrentScreen().name != "ScreenMyPage")
                HpUIManager.ReqScreen(HpDef.eSCREENPATHTYPE.MY_PAGE);
            WaitFor(() => { PassLoginBonus(); return HpUIManager.GetCurrentScreen()?.name == "ScreenMyPage" && Ui.TryFind("textUserName") != null && Ui.InputOpen; }, "My Page");
        }

        /// <summary>The device forgets its user (userId 0: its Auth data emptied, a new user signs up) or takes that user's
        /// identifier, and goes back to the title.</summary>
        public static void ToTitleAs(uint userId, string identifier)
        {
            if (userId == 0) { HpLocalDataManager.DeleteAll("Auth"); HpLocalDataManager.Save("Auth"); }
            else HpDef.SaveUserId(userId, identifier);
            HpAPIDef.s_ACCESS_TOKEN = string.Empty;
            HpUIManager.ReqScreen(HpDef.eSCREENPATHTYPE.TITLE, HpLoadingManager.eLOADTYPE.SCREEN_SHORT);
            WaitForScreen("ScreenTitle");
        }

        /// <summary>The day's first arrival shows the login bonus: a player closes each reward and taps each stamp card on;
        /// on an idol's birthday he flicks her screen down and taps it on; new cards' and events' start promotions he skips.</summary>
        public static void PassLoginBonus()
        {
            if (HpUIManager.GetCurrentScreen()?.name == "ScreenNewCard" && Ui.InputOpen && Time.frameCount % 10 == 0)
            {
                Ui.Tap(Ui.TryFind("ScreenNewCard/skipAllButton") != null ? "ScreenNewCard/skipAllButton" : "ScreenNewCard/moveStateButton");
                return;
            }
            if (HpUIManager.GetCurrentScreen()?.name == "ScreenEventStartEffect" && Ui.InputOpen && Time.frameCount % 10 == 0)
            {
                Ui.Tap("ScreenEventStartEffect/skipBtn");
                return;
            }
            if (HpUIManager.GetCurrentScreen()?.name == "ScreenBirthdayLoginBonus" && Ui.InputOpen && Time.frameCount % 10 == 0)
            {
                Flick(new Vector2(540, 1200), new Vector2(540, 600));
                Ui.Tap("ScreenBirthdayLoginBonus/view/tapScreen");
                return;
            }
            if (HpUIManager.GetCurrentScreen()?.name != "ScreenLoginBonus" || !Ui.InputOpen || Time.frameCount % 10 != 0) return;
            var next = new[] { "DialogRewardSingle/closeButton", "Fixed/touchScreenButton", "Event/touchScreenButton" }.FirstOrDefault(p => Ui.TryFind(p) != null);
            if (next != null) Ui.Tap(next);
        }

        /// <summary>A finger goes down at from, stays a moment and is lifted at to (the release's frame has run).</summary>
        public static void Flick(Vector2 from, Vector2 to)
        {
            Input.SetTouches(new Touch { fingerId = 0, position = from, phase = TouchPhase.Began });
            Engine.Step();
            Engine.Step();
            Input.SetTouches(new Touch { fingerId = 0, position = to, phase = TouchPhase.Ended });
            Engine.Step();
        }

        /// <summary>On the story file: taps a story type, its own button while four types or fewer are open, else the grid's item
        /// showing its label (labelKey; back to the saiko, null: its image).</summary>
        public static void TapStoryType(string button, string labelKey)
        {
            HpStoryTypeSelectScrollItem Item() => UnityEngine.Object.FindObjectsOfType<HpStoryTypeSelectScrollItem>().FirstOrDefault(i => labelKey == null
                ? i.buttonImage.sprite == HpScreenStoryGroup.I.GetPooledSprite(HpStoryTypeSelect.c_B_SAIKO_BUTTON_PATH)
                : i.buttonText.text == HpLocalizeManager.GetMessage(labelKey).message);
            WaitFor(() => (Ui.TryFind(button) != null || Item() != null) && Ui.InputOpen, button);
            Ui.Tap(Item() is HpStoryTypeSelectScrollItem item ? item.transform.parent.name + "/" + item.name + "/button" : button);
        }

        /// <summary>From My Page: produce → main story → chapter 1 → Street live (5 AP), started from its confirm screen.</summary>
        public static void StartStreetLive()
        {
            TapWhenShown("btnPRODUCE");
            TapWhenShown("mainStoryButton");
            WaitFor(() => Ui.TryFind("Item-1/imageSelected") != null && Ui.InputOpen, "chapter 1 centred");
            Ui.Tap("Item-1/buttonGoToNext");
            WaitFor(() => Ui.TryFind("Item-1/textTitle") != null && Ui.InputOpen, "quest list");
            TapWhenShown("Item-1/button");
            WaitFor(() => Ui.TryFind("ScreenConfirmPrepare(Clone)/textCost")?.GetComponent<Text>().text == "5" && Ui.InputOpen, "confirm screen");
            TapWhenShown("buttonStartProduceByAP");
        }

        /// <summary>My Page's saiko live button opens the top (its rules shown on the first visit are closed).</summary>
        public static void OpenSaikoLiveTop()
        {
            TapWhenShown("afterStartingOutworkMenuButtons/btnSaikoLive");
            WaitFor(() => (Ui.TryFind("Top(Clone)/buttonLive") != null || Ui.TryFind("DialogImageDescription/buttonClose") != null) && Ui.InputOpen, "the saiko live top");
            if (Ui.TryFind("DialogImageDescription/buttonClose") != null) { Engine.Step(10); TapWhenShown("DialogImageDescription/buttonClose"); }
            Engine.Step(30);
        }

        /// <summary>The saiko live top's live button, the song's data downloaded first when asked.</summary>
        public static void TapSaikoLive()
        {
            TapWhenShown("Top(Clone)/buttonLive");
            Engine.Step(30);
            if (Ui.TryFind("DialogCommonAssetDownload/buttonOK") != null)
            {
                TapWhenShown("DialogCommonAssetDownload/buttonOK");
                WaitFor(() => Ui.TryFind("DialogCommonAssetDownload") == null && Ui.InputOpen, "the song downloaded");
                TapWhenShown("Top(Clone)/buttonLive");
            }
        }

        /// <summary>From My Page: the saiko live top's live button, the first guest and the deck select's live start; returns
        /// the key of the season's song difficulty running.</summary>
        public static string StartSaikoLive()
        {
            OpenSaikoLiveTop();
            TapSaikoLive();
            WaitFor(() => Ui.TryFind("Item-0/buttonProfile") != null && Ui.InputOpen, "the guests");
            Engine.Step(30);
            TapWhenShown("Item-0/buttonProfile");
            WaitFor(() => Ui.TryFind("DeckSelect(Clone)/textCurrentUnitName") != null && Ui.InputOpen, "the deck select");
            Engine.Step(30);
            TapWhenShown("DeckSelect(Clone)/buttonLiveStart");
            WaitFor(() => OmniRhythmManager.I != null && Model != null && Model.lNowSample > 0, "the song playing");
            var u = ServerUser();
            return u.GetProperty("SaikoLiveId").GetInt32() + "/" + u.GetProperty("SaikoLiveSongDifficultyId").GetInt32();
        }

        /// <summary>From the marathon's top: its event live (a song whose data is not on the device yet is downloaded first),
        /// the finger tapping at each chart tick, until the result.</summary>
        public static void PlayMarathonEventLive(params int[] ticks)
        {
            TapWhenShown("ScreenMarathonEvent/eventLiveButton");
            WaitForScreen("ScreenMarathonEventLiveTop");
            TapWhenShown("liveStartButton");
            WaitFor(() => Ui.TryFind("DialogCommonAssetDownload/textDescription")?.GetComponent<Text>().text.StartsWith("Download Song data") == true
                || OmniRhythmManager.I != null, "the download's size or the live");
            if (OmniRhythmManager.I == null)
            {
                TapWhenShown("DialogCommonAssetDownload/buttonOK");
                WaitFor(() => Ui.TryFind("DialogCommonAssetDownload") == null && Ui.InputOpen, "the download");
                Engine.Step(60);
                TapWhenShown("liveStartButton");
            }
            WaitFor(() => OmniRhythmManager.I != null && Model != null && Model.lNowSample > 0, "the song playing");
            foreach (int tick in ticks) TapAt(tick);
            WaitForScreen("ScreenRhythmResultGroup");
        }

        /// <summary>A quest's week from its idol select (a new episode story before it let play on by itself): the third idol
        /// takes the second work, the work is watched through to its result, whose next button (the quest type's) is pressed.</summary>
        public static void WorkOneWeek(HpDef.eQUEST_TYPE questType)
        {
            string next = "buttonsToNextScreen" + (int)questType, idol = "WorkSelectIdol(Clone)/idolList/Item-2/buttonSelectIdol";
            WaitFor(() => HpUIManager.GetCurrentScreen()?.name == "ScreenCharageki" || Ui.TryFind(idol) != null, "the episode's story or its week");
            if (HpUIManager.GetCurrentScreen().name == "ScreenCharageki") { TapWhenShown("btnExpansionUI"); TapWhenShown("btnAuto"); }
            TapWhenShown(idol);
            TapWhenShown("WorkSheet(Clone)#1/buttonMove");
            WaitFor(() =>
            {
                if (Ui.TryFind("WorkWorking(Clone)") != null) Flick(new Vector2(10, 10), new Vector2(10, 10));
                return Ui.TryFind(next)?.GetComponent<HpButtonEX>().enabled == true;
            }, "work result");
            TapWhenShown(next);
        }

        /// <summary>The player starts the game again on a cycle event's day (the title fetches the events held then), the
        /// clock two hours on (the AP has come back): My Page → produce → the event's button, then play; after, the clock
        /// is set back and the game started again.</summary>
        public static void OnCycleDay(long day, Action play)
        {
            ToMyPage();
            long shift = GameServer.Server.ClockShift;
            try
            {
                GameServer.Server.ClockShift = day - GameServer.Server.Clock();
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

        /// <summary>The cycle episode list's row showing that episode (the event top's produce button opens the list).</summary>
        public static string EpisodeRow(string title)
        {
            Func<int, string> name = i => Ui.TryFind("Item-" + i + "/contentTitleText")?.GetComponent<Text>().text;
            WaitFor(() => Enumerable.Range(0, 2).Any(i => name(i) == title) && Ui.InputOpen, title);
            return "Item-" + Enumerable.Range(0, 2).First(i => name(i) == title);
        }

        /// <summary>Taps the button at path each half second it takes taps until done (a page's button that opens once its counting ends),
        /// closing a level-up or a point reward shown on the way.</summary>
        public static void TapUntil(string path, Func<bool> done) => WaitFor(() =>
        {
            var close = new[] { "DialogProducerLvUp/closeButton", "DialogWorkGroupTrustLevelUp/btnClose", "DialogRewardSingle/closeButton", "ScreenEventLimitedAppealTime/skipButton" }.FirstOrDefault(p => Ui.TryFind(p) != null);
            if (close != null && Ui.InputOpen && Time.frameCount % 30 == 0) Ui.Tap(close);
            else if (Ui.TryFind(path)?.GetComponent<HpButton>()?.enabled == true && Ui.InputOpen && Time.frameCount % 30 == 0) Ui.Tap(path);
            return done();
        }, path);

        /// <summary>From the cycle top: the episode's unit confirmed and started, its week's work assigned.</summary>
        public static void StartCycleEpisode(string episode)
        {
            TapWhenShown("ScreenCycleEvent/eventProduceButton");
            TapWhenShown(EpisodeRow(episode) + "/buttonEX");
            WaitFor(() => Ui.TryFind("CycleConfirmPrepare(Clone)/unitNameText")?.GetComponent<Text>().text.Length > 0 && Ui.InputOpen, "the unit");
            TapWhenShown("startProduceButton");
            TapWhenShown("WorkSelectIdol(Clone)/idolList/Item-2/buttonSelectIdol");
            TapWhenShown("WorkSheet(Clone)#1/buttonMove");
        }

        /// <summary>From the cycle event's top: the episode's week of work → the party live's set list and song (downloaded
        /// first when not on the device; its difficulty button tapped when given) → the auto live's roulette, until the result shows; its answer is returned.</summary>
        public static HpResponseLiveEnding PlayCycleAutoLive(string episode, string difficulty = null)
        {
            StartCycleEpisode(episode);
            WaitFor(() =>
            {
                if (Ui.TryFind("WorkWorking(Clone)") != null) Flick(new Vector2(10, 10), new Vector2(10, 10));
                return Ui.TryFind("buttonsToNextScreen2") != null;
            }, "work result");
            return CycleAutoLiveFromWorkResult(difficulty);
        }

        /// <summary>From an episode's week result: the party live's set list and song → the auto live's roulette, until the result shows.</summary>
        public static HpResponseLiveEnding CycleAutoLiveFromWorkResult(string difficulty = null)
        {
            TapUntil("buttonsToNextScreen2", () => HpUIManager.GetCurrentScreen()?.name == "ScreenPartyLiveOpening");
            TapWhenShown("ScreenPartyLiveOpening/touchScreenButton");
            TapWhenShown("nextScreenButton");                   // the set list: the supporters and the user
            WaitFor(() => Ui.TryFind("SongList(Clone)/groupLeft/HpMusicSelect(Clone)/textMusicName")?.GetComponent<Text>().text.Length > 0 && Ui.InputOpen, "the songs");
            if (difficulty != null) TapWhenShown(difficulty);
            Func<bool> download = () => Ui.TryFind("DialogCommonAssetDownload/textDescription")?.GetComponent<Text>().text.StartsWith("Download Song data") == true;
            TapUntil("liveStartButton", () => download() || Ui.TryFind("autoLiveButton") != null);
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
            return HpScreenRhythmResultGroup.I.GetResponseLiveEnding();
        }

        /// <summary>From the party live's result: its pages tapped on (the party's page once it shows) back to the event's top.</summary>
        public static void CycleResultToTop(Action partyPage = null)
        {
            TapUntil("ScreenRhythmResult(Clone)#1/buttonOK", () => Ui.TryFind("ScreenRhythmResultParty(Clone)") != null);
            partyPage?.Invoke();
            TapUntil("ScreenRhythmResultParty(Clone)/okButton", () => Ui.TryFind("ScreenRhythmResultGetExp(Clone)") != null);
            TapUntil("ScreenRhythmResultGetExp(Clone)/buttonOK", () => Ui.TryFind("ScreenRhythmResultGetReward(Clone)") != null);
            TapUntil("ScreenRhythmResultGetReward(Clone)/buttonOK", () => HpUIManager.GetCurrentScreen()?.name == "ScreenCycleEvent" && Ui.InputOpen);
        }

        /// <summary>The signed-in user as the server stand-in keeps it in its state file.</summary>
        public static JsonElement ServerUser() =>
            JsonDocument.Parse(File.ReadAllText(Path.Combine(Boot.StateDir, "state.json"))).RootElement
                .GetProperty("Users").EnumerateArray().Single(u => u.GetProperty("Id").GetUInt32() == (uint)HpDef.GetUserID());
    }

    /// <summary>A test class of the running game. The game is booted once a run, as the Host does (its managers
    /// keep process-wide state), and the "Game" collection runs after every other test; each test starts from
    /// where the one before left the game. Every such class carries [Collection(GameTest.Collection)].</summary>
    public abstract class GameTest : IDisposable
    {
        public const string Collection = "Game";
        static bool s_Booted;

        protected GameTest()
        {
            if (s_Booted) return;
            Engine.Reset();
            Boot.Start(BootDevice.Shared.Root, BootDevice.Shared.Port);
            s_Booted = true;
        }

        public virtual void Dispose()
        {
            if (Boot.Server == null) Boot.Server = GameServer.Server.Start(Boot.Port, Boot.StateDir);
        }
    }

    /// <summary>Runs the "Game" collection last: the other tests reset the engine.</summary>
    public sealed class GameLast : ITestCollectionOrderer
    {
        public IEnumerable<ITestCollection> OrderTestCollections(IEnumerable<ITestCollection> collections) =>
            collections.OrderBy(c => c.DisplayName == GameTest.Collection ? 1 : 0).ThenBy(c => c.DisplayName, StringComparer.Ordinal);
    }
}
