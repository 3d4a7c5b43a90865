using System.Linq;
using Host;
using Ixvevo;
using UnityEngine;
using Xunit;
using static Ixvevo.Tests.Play;

namespace Ixvevo.Tests
{
    /// <summary>The story file from the Menu: an episode played in the Charageki to its end, and its read mark kept by the server.</summary>
    [Collection(GameTest.Collection)]
    public class StoryTests : GameTest
    {
        const int StoryKey = 20000;

        static bool Read(int dramaId) => ServerUser().GetProperty("ReadDramas").EnumerateArray().Any(d => d.GetInt32() == dramaId);

        static bool Released(int dramaId) => ServerUser().GetProperty("ReleasedDramas").EnumerateArray().Any(d => d.GetInt32() == dramaId);

        static int Held(int itemId) => ServerUser().GetProperty("Items").TryGetProperty(itemId.ToString(), out var n) ? n.GetInt32() : 0;

        /// <summary>From My Page through the Menu to the story file's type select.</summary>
        static void OpenStoryFile()
        {
            ToMyPage();
            TapWhenShown("afterStartingOutworkMenuButtons/btnMenu");
            WaitForScreen("ScreenMenu");
            TapWhenShown("storyBtn");
            WaitForScreen("ScreenStoryFileGroup");
        }

        /// <summary>Taps once the story file's list has switched in (its back button works again).</summary>
        static void TapWhenSwitched(System.Action tap)
        {
            WaitFor(() => Ui.TryFind("HpUIScreenTitle(Clone)/buttonBack")?.GetComponent<HpButton>().enabled == true, "the list switched in");
            Engine.Step(5);
            tap();
        }

        /// <summary>The episode item of the list that shows this title.</summary>
        static HpStoryEpisodeSelectListScrollItem Episode(string title) =>
            Object.FindObjectsOfType<HpStoryEpisodeSelectListScrollItem>().LastOrDefault(e => e.titleText.text == title);

        /// <summary>A finger's touch at that screen point: down on one frame, lifted on the next.</summary>
        static void Touch(Vector2 at)
        {
            Flick(at, at);
            Engine.Step(30);
        }

        /// <summary>The episode read by touches alone: a touch where no button lies reads each line on, the choice is the
        /// button under the finger; the story ends back on the episode list with no error logged, marked read.</summary>
        [Fact]
        public void AMainStoryEpisodeReadByTouchesShowsTheChosenLineAndIsMarkedRead()
        {
            OpenStoryFile();
            TapWhenSwitched(() => TapStoryType("normalStoryButton", "story/normal_story"));
            TapWhenSwitched(() => TapWhenShown("buttonSelectChapter"));
            WaitFor(() => Episode("The Audition") != null && Ui.InputOpen, "the episode list");
            Assert.Equal(!Read(14001), Episode("The Audition").newImageIcon.activeSelf);
            TapWhenShown(Episode("The Audition").thisItem.name + "/thisButton");

            WaitForScreen("ScreenCharageki");
            WaitFor(() => Ui.TryFind("Message")?.GetComponent<UnityEngine.UI.Text>().text == "Today is the audition.", "the first line");
            Assert.Equal("Aoi", TextAt("Name"));
            var errors = new System.Collections.Generic.List<string>();
            Application.LogCallback onLog = (text, stack, type) => { if (type is LogType.Error or LogType.Exception) errors.Add(text); };
            Application.logMessageReceived += onLog;
            try
            {
                var away = new Vector2(100, 100);
                Touch(away);
                WaitFor(() => TextAt("Message") == "Are you ready?", "the second line");
                Touch(away);
                WaitFor(() => CharagekiSelectorDefault.I != null && CharagekiSelectorDefault.I.selectButtons.Count == 2, "the choice");
                Assert.Equal(new[] { "Sing first", "Dance first" }, CharagekiSelectorDefault.I.selectTexts.Select(t => t.text));
                Touch(RectTransformUtility.WorldToScreenPoint(null, CharagekiSelectorDefault.I.selectButtons[1].transform.position));
                WaitFor(() => TextAt("Message") == "Then we dance first!", "the chosen branch's line");
                Touch(away);
                WaitFor(() => TextAt("Message") == "Let's go.", "the last line");
                Touch(away);
                WaitForScreen("ScreenStoryFileGroup");
            }
            finally { Application.logMessageReceived -= onLog; }
            Assert.Empty(errors);
            Assert.True(Read(14001));
            WaitFor(() => Episode("The Audition") != null && Ui.InputOpen, "the episode list again");
            Assert.False(Episode("The Audition").newImageIcon.activeSelf);
        }

        [Fact]
        public void ALockedSpecialStoryWithTooFewKeysStaysLockedAndKeepsTheKeys()
        {
            OpenStoryFile();
            TapWhenSwitched(() => TapStoryType("specialStoryButton", "story/extra_story"));
            WaitForScreen("ScreenSpecialStorySelect");
            var drama = HpMasterManager.GetMasterDramas()[14006];
            int held = Held(StoryKey);
            Assert.True(held < drama.requiringItemCount, "the new user's keys and the first reads' rewards stay below the cost");

            TapWhenShown("disableObject/unlockButton");
            WaitFor(() => Ui.TryFind("DialogReleaseStory/textShotage") != null && Ui.InputOpen, "the release dialog");
            Assert.Equal("Not enough Story Key.", TextAt("DialogReleaseStory/textShotage"));
            Assert.Null(Ui.TryFind("DialogReleaseStory/buttonOK"));
            TapWhenShown("DialogReleaseStory/buttonClose");
            WaitFor(() => Ui.TryFind("DialogReleaseStory") == null && Ui.InputOpen, "the dialog closed");

            Assert.False(Released(14006));
            Assert.Equal(held, Held(StoryKey));
        }

        /// <summary>The marathon top's event story button lists the events held; the open marathon's episodes show the stories
        /// its points released (read in the Charageki, the read mark kept) and the next one locked with its condition, whose
        /// tap opens nothing.</summary>
        [Fact]
        public void TheOpenMarathonsEventStoryIsReadFromItsTopAndALockedOneIsRefused()
        {
            ToMyPage();
            TapWhenShown("btnPRODUCE");
            WaitForScreen("ScreenProduceSelectGroup");
            TapWhenShown("eventStoryButton");
            WaitForScreen("ScreenMarathonEvent");
            int points = ServerUser().GetProperty("Marathons").GetProperty("1").GetProperty("Point").GetInt32();
            var quests = HpMasterManager.GetMasterData<HpMasterMarathonQuest>().Values.Where(q => q.marathonId == 1).ToDictionary(q => (int)q.keyId);
            var stories = HpMasterManager.GetMasterDramas().Values.Where(d => d.eventType == "Marathon::Quest" && quests.ContainsKey(d.eventId)).ToList();
            var open = stories.Where(d => quests[d.eventId].requiringPoint <= points).ToList();
            var locked = stories.Except(open).OrderBy(d => quests[d.eventId].requiringPoint).FirstOrDefault();
            Assert.True(open.Count > 0 && locked != null, "the first episode's story is open from the entry, the last's points are not reached");

            TapWhenShown("ScreenMarathonEvent/eventStoryButton");
            WaitForScreen("ScreenEventStorySelect");
            var banner = Object.FindObjectsOfType<HpScreenEventStorySelectItem>().Single(b => b.imageBanner.sprite == HpScreenEventStorySelect.I.GetPooledSprite("Event/Marathon/01/top.png"));
            Assert.Equal(open.Count * 100 / stories.Count + "%", banner.textPercentage.text);
            TapWhenShown(banner.transform.parent.name + "/" + banner.name + "/button");
            WaitForScreen("ScreenEventStoryEpisodeSelect");
            var items = Object.FindObjectsOfType<HpScreenEventStoryEpisodeSelectItem>();
            var lockedItem = items.Single(i => i.disableObject.activeSelf);
            Assert.Equal(locked.releaseConditionText, lockedItem.textUnlockCondition.text);
            Assert.Equal(open.Select(d => d.title).OrderBy(t => t), items.Where(i => !i.disableObject.activeSelf).Select(i => i.textTitle.text).OrderBy(t => t));

            Ui.Tap(lockedItem.name + "/episodeButton");
            Engine.Step(60);
            Assert.Equal("ScreenEventStoryEpisodeSelect", HpUIManager.GetCurrentScreen().name);
            Assert.False(Read((int)locked.keyId));

            var first = open.OrderBy(d => quests[d.eventId].requiringPoint).First();
            var item = items.Single(i => i.textTitle.text == first.title);
            Assert.Equal(!Read((int)first.keyId), item.newImageIcon.activeSelf);
            TapWhenShown(item.name + "/episodeButton");
            WaitForScreen("ScreenCharageki");
            WaitFor(() => CharagekiManager.GetBacklog().FirstOrDefault()?.text == "Aoi: The snow is falling on the stage.", "the story's first line");
            TapWhenShown("btnExpansionUI");
            TapWhenShown("btnAuto");
            WaitForScreen("ScreenEventStoryEpisodeSelect");
            Assert.True(Read((int)first.keyId));
            WaitFor(() => Object.FindObjectsOfType<HpScreenEventStoryEpisodeSelectItem>().Any(i => i.textTitle.text == first.title && !i.newImageIcon.activeSelf), "the story no longer new");
        }

        /// <summary>My Page's idol touched: once her greeting has sounded, the finger on her balloon plays her words' voice
        /// again; in the full view a touch on her closes the balloons and the next brings them back, with no error logged.</summary>
        [Fact]
        public void TouchingMyPagesIdolPlaysHerWordsAgainAndSwitchesTheView()
        {
            ToMyPage();
            HpAudioSource voice() => HpAudioManager.I.sourceVOICE;
            WaitFor(() => voice().IsPlayingVoice(), "her greeting");
            WaitFor(() => !voice().IsPlayingVoice() && HpScreenMyPage.I.GetItem().IsEndAllCutinAnimation(), "her greeting's end");
            var word = HpScreenMyPage.I.GetCutinDataList()[HpScreenMyPage.I.charaInertList.GetCurrentItemIndex()].mainCutData.characterWord;
            var serif = HpScreenMyPage.I.GetItem().serifWindow;
            var errors = new System.Collections.Generic.List<string>();
            Application.LogCallback onLog = (text, stack, type) => { if (type is LogType.Error or LogType.Exception) errors.Add(text); };
            Application.logMessageReceived += onLog;
            try
            {
                Touch(RectTransformUtility.WorldToScreenPoint(null, serif.btnPlayVoice.transform.position));
                Assert.True(voice().IsPlayingVoice());
                Assert.Equal(word.cueName, voice().cueName);

                Ui.Tap("ScreenMyPage/btnEXPAND");
                Engine.Step(60);
                var idol = new Vector2(300, 200);
                Touch(idol);
                Assert.Equal(0f, serif.transform.localScale.x);
                Touch(idol);
                WaitFor(() => serif.transform.localScale.x == 1f, "her balloon back");
            }
            finally { Application.logMessageReceived -= onLog; }
            Assert.Empty(errors);
        }

        const int Aoi = 1, AoisFirstMemory = 20001, AoisSecondMemory = 20002;

        static int Trust(int character) => ServerUser().GetProperty("TrustExp").TryGetProperty(character.ToString(), out var t) ? t.GetInt32() : 0;

        /// <summary>The dramas the server has released to the user, as the story file asks for them.</summary>
        static System.Collections.Generic.List<int> ReleasedDramas()
        {
            System.Collections.Generic.List<int> ids = null;
            HpAPIManager.ReqAPI<HpResponseUserDramas>(HpAPIDef.eAPITYPE.USER_DRAMAS, r => ids = r.dramaIds, new HpRequestGeneric());
            WaitFor(() => ids != null, "the user's dramas");
            return ids;
        }

        /// <summary>Street live's week with Aoi chosen and sent to a work no other idol has (as the work sheets show it), so she
        /// works alone and gains the quest's trust; true when the work result opened the trust level-up dialog (closed then).
        /// The quest's end (the live top) hands the trust to her, and the work menu then cancels the quest.</summary>
        static bool WorkStreetLiveWithAoiAlone()
        {
            StartStreetLive();
            const string aoi = "WorkSelectIdol(Clone)/idolList/Item-0/buttonSelectIdol";
            WaitFor(() =>
            {
                if (HpUIManager.GetCurrentScreen()?.name == "ScreenCharageki" && Ui.InputOpen && Time.frameCount % 20 == 0)
                {
                    var choice = CharagekiSelectorDefault.I?.selectButtons.FirstOrDefault();
                    Touch(choice != null ? RectTransformUtility.WorldToScreenPoint(null, choice.transform.position) : new Vector2(100, 100));
                }
                return Ui.TryFind(aoi) != null && Ui.InputOpen;
            }, "the idols of the week");
            Ui.Tap(aoi);
            int free = ServerUser().GetProperty("QuestWeeks")[0].GetProperty("Assignments").EnumerateArray().Select(a => a.GetInt32()).ToList().IndexOf(0);
            TapWhenShown("WorkSheet(Clone)" + (free > 0 ? "#" + free : "") + "/buttonMove");     // none free: she works with others
            bool levelUp = false;
            WaitFor(() =>
            {
                if (Ui.TryFind("WorkWorking(Clone)") != null) Flick(new Vector2(10, 10), new Vector2(10, 10));
                if (Ui.TryFind("DialogWorkGroupTrustLevelUp/btnClose") != null && Ui.InputOpen && Object.FindObjectsOfType<HpDialogReleasedStoryItem>().Length > 0)
                {
                    levelUp = true;
                    Assert.Equal(new[] { "Aoi" }, Object.FindObjectsOfType<HpDialogReleasedStoryItem>().Select(i => i.GetComponentsInChildren<UnityEngine.UI.Text>().Single(t => t.name == "textCharacterName").text));
                    Ui.Tap("DialogWorkGroupTrustLevelUp/btnClose");
                }
                return Ui.TryFind("buttonsToNextScreen0")?.GetComponent<HpButtonEX>().enabled == true && Ui.InputOpen;
            }, "the work result");
            TapWhenShown("buttonsToNextScreen0");
            WaitForScreen("ScreenLiveTop");
            TapWhenShown("ScreenLiveTop/btnMenu");
            TapUntil("DialogWorkGroupMenu/buttonCancelProduce", () => Ui.TryFind("DialogMessageWindowSS/Buttons/Button(Clone)#1") != null);
            TapWhenShown("DialogMessageWindowSS/Buttons/Button(Clone)#1");
            WaitForScreen("ScreenMyPage");
            return levelUp;
        }

        /// <summary>Aoi's memories stay locked while her trust is below their levels (character_trust_levels: 100 for level 2);
        /// the Street live weeks she works alone raise it, the work result that takes it to level 2 opens the trust level-up
        /// dialog naming her, and from the quest's end her level-2 memory is released, the level-3 one not. The player
        /// starts the game again before each quest, an hour later (the AP has come back), and once more after the last.</summary>
        [Fact]
        public void AnIdolsMemoryIsReleasedOnceHerTrustReachesItsLevel()
        {
            ToMyPage();
            Assert.True(Trust(Aoi) < 100, "Aoi's first memory is still to come");
            long shift = GameServer.Server.ClockShift;
            bool levelUp = false;
            try
            {
                for (int quest = 0; quest < 10 && Trust(Aoi) < 100; quest++)
                {
                    Assert.DoesNotContain(AoisFirstMemory, ReleasedDramas());
                    GameServer.Server.ClockShift += 3600;
                    HpUIManager.ReqScreen(HpDef.eSCREENPATHTYPE.TITLE, HpLoadingManager.eLOADTYPE.SCREEN_SHORT);
                    WaitForScreen("ScreenTitle");
                    ToMyPage();
                    int before = Trust(Aoi);
                    bool shown = WorkStreetLiveWithAoiAlone();
                    Assert.Equal(before < 100 && Trust(Aoi) >= 100, shown);
                    levelUp |= shown;
                }
                GameServer.Server.ClockShift += 3600;     // the AP back to full before the clock is set back
                HpUIManager.ReqScreen(HpDef.eSCREENPATHTYPE.TITLE, HpLoadingManager.eLOADTYPE.SCREEN_SHORT);
                WaitForScreen("ScreenTitle");
                ToMyPage();
            }
            finally { GameServer.Server.ClockShift = shift; }
            Assert.True(levelUp);
            var released = ReleasedDramas();
            Assert.Contains(AoisFirstMemory, released);
            Assert.DoesNotContain(AoisSecondMemory, released);
        }
    }
}
