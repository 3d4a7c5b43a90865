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

        [Fact]
        public void AMainStoryEpisodePlayedThroughItsChoiceShowsTheChosenLineAndIsMarkedRead()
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
            TapWhenShown("btnExpansionUI");
            TapWhenShown("btnAuto");
            WaitFor(() => CharagekiSelectorDefault.I != null, "the choice");
            Assert.Equal(new[] { "Sing first", "Dance first" }, CharagekiSelectorDefault.I.selectTexts.Select(t => t.text));
            Ui.Tap("BUTTON[1]");
            WaitFor(() => TextAt("Message") == "Then we dance first!", "the chosen branch's line");

            WaitForScreen("ScreenStoryFileGroup");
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
    }
}
