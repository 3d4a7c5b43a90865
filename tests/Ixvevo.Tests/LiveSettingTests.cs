using Host;
using UnityEngine;
using Xunit;
using static Ixvevo.Tests.Play;

namespace Ixvevo.Tests
{
    /// <summary>The live settings opened from the menu, and the practice live they start.</summary>
    [Collection(GameTest.Collection)]
    public class LiveSettingTests : GameTest
    {
        /// <summary>Menu → live option → practice: the pause of the practice live asks its own exit confirm, whose retire
        /// leaves the live for the menu with the live settings open again.</summary>
        [Fact]
        public void APracticeLiveLeftThroughItsPauseGoesBackToTheMenusLiveSettings()
        {
            ToMyPage();
            TapWhenShown("afterStartingOutworkMenuButtons/btnMenu");
            WaitForScreen("ScreenMenu");
            TapWhenShown("liveOptionBtn");
            Engine.Step(30);                                // the dialog pops up
            TapWhenShown("DialogLiveSetting/buttonGotoPracticeLive");
            WaitFor(() => OmniRhythmManager.I != null && Model != null && Model.lNowSample > 0, "the practice song playing");
            TapWhenShown("OrRhythmView/pauseButton");
            Engine.Step(10);                                // the player reads the confirm
            TapWhenShown("DialogPauseLivePracticeExitConfirm/btnRetire");
            WaitForScreen("ScreenMenu");
            WaitFor(() => Ui.TryFind("DialogLiveSetting/buttonGotoPracticeLive") != null, "the live settings again");
            Assert.Null(OmniRhythmManager.I);
        }
    }
}
