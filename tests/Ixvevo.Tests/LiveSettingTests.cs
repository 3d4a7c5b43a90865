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

        /// <summary>Live settings written to JSON and read back come back as they were: the effect switch, the timing and
        /// the note sound.</summary>
        [Fact]
        public void LiveSettingsWrittenToJsonReadBackAsTheyWere()
        {
            var chosen = new HpLocalDataLiveSetting { isEffectEnabled = false, noteLatency = -120, noteSoundType = OrDef.eNOTE_SOUND_TYPE.SOUND_B };
            var read = new HpLocalDataLiveSetting();
            OmniJsonUtility.FromJson(OmniJsonUtility.ToJson(chosen), read);
            Assert.Equal((false, -120, OrDef.eNOTE_SOUND_TYPE.SOUND_B), (read.isEffectEnabled, read.noteLatency, read.noteSoundType));
        }
    }
}
