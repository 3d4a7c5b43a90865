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

        /// <summary>Taps the button once the story file's list has switched in (its back button works again).</summary>
        static void TapWhenSwitched(string path)
        {
            WaitFor(() => Ui.TryFind("HpUIScreenTitle(Clone)/buttonBack")?.GetComponent<HpButton>().enabled == true, "the list switched in");
            Engine.Step(5);
            TapWhenShown(path);
        }

        /// <summary>The episode item of the list that shows this title.</summary>
        static HpStoryEpisodeSelectListScrollItem Episode(string title) =>
            Object.FindObjectsOfType<HpStoryEpisodeSelectListScrollItem>().LastOrDefault(e => e.titleText.text == title);

        [Fact]
        public void AMainStoryEpisodePlayedThroughItsChoiceShowsTheChosenLineAndIsMarkedRead()
        {
            OpenStoryFile();
            TapWhenSwitched("normalStoryButton");
            TapWhenSwitched("buttonSelectChapter");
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
            TapWhenSwitched("specialStoryButton");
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
    }
}
