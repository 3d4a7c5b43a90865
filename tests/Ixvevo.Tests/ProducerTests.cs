/*
 * Checks the producer profile reached from the Menu. Two tests open the name dialog through
 * OpenNameEdit and type through TypeName, then compare the screen with the name the server holds.
 * A third checks that the medal screen's back button returns to whichever screen opened it.
 */
using Host;
using UnityEngine;
using Xunit;
using static Ixvevo.Tests.Play;

namespace Ixvevo.Tests
{
    /// <summary>The producer profile from the Menu: the name the player types is the one the server keeps.</summary>
    [Collection(GameTest.Collection)]
    public class ProducerTests : GameTest
    {
        /// <summary>
        /// Path from My Page through the Menu to the producer screen's name edit button. Each step
        /// waits for its target before tapping.
        /// </summary>
        static void OpenNameEdit()
        {
            ToMyPage();
            TapWhenShown("afterStartingOutworkMenuButtons/btnMenu");
            WaitForScreen("ScreenMenu");
            TapWhenShown("profileBtn");
            WaitForScreen("ScreenProducer");
            TapWhenShown("btnUserNameEdit");
        }

        /// <summary>
        /// Gives the dialog ten frames before waiting for its field and open input. The two frames
        /// after typing let the field take the text before any tap.
        /// </summary>
        static void TypeName(string name)
        {
            Engine.Step(10);
            WaitFor(() => Ui.TryFind("DialogProducerUserNameEdit/inputField") != null && Ui.InputOpen, "the name dialog");
            Ui.Type("DialogProducerUserNameEdit/inputField", name);
            Engine.Step(2);
        }

        [Fact]
        public void ANameTypedOnTheProducerScreenIsSavedAndShownInMyPagesHeader()
        {
            OpenNameEdit();
            // Picks whichever of two names the server does not hold now, so a successful save is
            // always a visible change.
            string name = ServerUser().GetProperty("Name").GetString() == "Aoi P" ? "Rin P" : "Aoi P";
            TypeName(name);
            TapWhenShown("DialogProducerUserNameEdit/okBtn");
            TapWhenShown("DialogMessageWindowSS/closeButton");
            WaitFor(() => Ui.TryFind("DialogMessageWindowSS") == null && Ui.InputOpen, "the message closed");
            Assert.Equal(name, TextAt("ScreenProducer/txtUserName"));
            Assert.Equal(name, ServerUser().GetProperty("Name").GetString());

            ToMyPage();
            // The new name must also reach My Page's header, not only the producer screen.
            Assert.Equal(name, TextAt("HpUIScreenHeader(Clone)/textUserName"));
        }

        [Fact]
        public void ABlankNameIsRefusedInTheDialogAndTheNameStays()
        {
            OpenNameEdit();
            string name = ServerUser().GetProperty("Name").GetString();
            TypeName("   ");
            TapWhenShown("DialogProducerUserNameEdit/okBtn");
            WaitFor(() => Ui.TryFind("DialogProducerUserNameEdit/txtError") != null && Ui.InputOpen, "the error in the dialog");
            Assert.Equal("Enter a producer name", TextAt("DialogProducerUserNameEdit/txtError"));
            Assert.Equal(name, ServerUser().GetProperty("Name").GetString());
            TapWhenShown("DialogProducerUserNameEdit/closeBtn");
            WaitFor(() => Ui.TryFind("DialogProducerUserNameEdit") == null && Ui.InputOpen, "the dialog closed");
            Assert.Equal(name, TextAt("ScreenProducer/txtUserName"));
        }

        [Fact]
        public void TheMedalsOpenedFromTheMenuGoBackToTheMenuAfterAVisitFromTheProfile()
        {
            ToMyPage();
            TapWhenShown("afterStartingOutworkMenuButtons/btnMenu");
            TapWhenShown("profileBtn");
            WaitForScreen("ScreenProducer");
            // Taps the first medal if one is set, otherwise the first empty slot; either opens the
            // medal setting screen.
            TapWhenShown(Ui.TryFind("ScreenProducer/medals/medal0") != null ? "medals/medal0" : "medals/empty0");
            WaitForScreen("ScreenMedalSetting");
            TapWhenShown("ScreenMedalSetting/HpUIScreenTitle(Clone)/buttonBack");
            WaitForScreen("ScreenProducer");
            TapWhenShown("ScreenProducer/HpUIScreenTitle(Clone)/buttonBack");
            WaitForScreen("ScreenMenu");

            TapWhenShown("medalBtn");
            WaitForScreen("ScreenMedalSetting");
            TapWhenShown("ScreenMedalSetting/HpUIScreenTitle(Clone)/buttonBack");
            WaitForScreen("ScreenMenu");
        }
    }
}
