/*
 * Sends idols out on outworks and collects them through the UI, checking the server's Outworks,
 * Money and Ap. StartOutwork starts one outwork in a given row from My Page. WaitOut then moves
 * the server clock past its end and checks that the balloon and the row's "Done" show. One test
 * collects a finished outwork for 300 money, which empties the list. The other shows that an early
 * finish short of AP is refused, and that collecting on time leaves AP unchanged.
 */
using System.Text.Json;
using Host;
using Xunit;
using static Ixvevo.Tests.Play;

namespace Ixvevo.Tests
{
    /// <summary>Outwork: idols sent out from My Page's outwork screen, waited out on the server's clock and collected.</summary>
    [Collection(GameTest.Collection)]
    public class OutworkTests : GameTest
    {
        /// <summary>
        /// Each call rereads the server's state file.
        /// </summary>
        static JsonElement Outworks() => ServerUser().GetProperty("Outworks");

        /// <summary>From My Page: the outwork in the list's row sent out with the first idol, back on the outwork screen.</summary>
        static void StartOutwork(int row, string title)
        {
            ToMyPage();
            TapWhenShown("afterStartingOutworkMenuButtons/btnOutwork");
            WaitForScreen("ScreenOutworkGroup");
            Assert.Equal(title, TextAt("outworkList/Item-" + row + "/title"));
            TapWhenShown("outworkList/Item-" + row + "/prepareBtn");
            TapWhenShown("Item-0/faceIconParent/FaceIcon(Clone)/ButtonFaceIcon");
            TapWhenShown("buttonDeside");
            WaitForScreen("ScreenOutworkStart");
            // Exactly one outwork must exist, so every test collects the outwork it starts.
            Assert.Single(Outworks().EnumerateArray());
            TapWhenShown("ScreenOutworkStart/tapScreen");
            WaitForScreen("ScreenOutworkGroup");
        }

        /// <summary>The server's clock moved past the outwork's end: My Page's balloon tells it, the outwork screen opened again shows it done.</summary>
        static void WaitOut(int minutes, int row)
        {
            // The extra second puts the clock strictly past the end. For example, 30 minutes adds
            // 1801 s.
            GameServer.Server.ClockShift += minutes * 60 + 1;
            ToMyPage();
            // The balloon is checked right after ToMyPage, without a wait.
            Assert.NotNull(Ui.TryFind("afterStartingOutworkMenuButtons/isCompleteOutworkBaloon"));
            TapWhenShown("afterStartingOutworkMenuButtons/btnOutwork");
            WaitForScreen("ScreenOutworkGroup");
            Assert.Equal("Done", TextAt("outworkList/Item-" + row + "/timeToCompletion"));
        }

        [Fact]
        public void AnOutworkCollectedAfterItsTimeAddsItsRewardOnTheServerAndFreesTheSlot()
        {
            ToMyPage();
            // Money is read before starting, so the reward is checked as a difference.
            int money = ServerUser().GetProperty("Money").GetInt32();
            StartOutwork(0, "Mall greeting");
            WaitOut(1, 0);

            TapWhenShown("outworkList/Item-0/completeBtn");
            WaitForScreen("ScreenOutworkCompletion");
            Assert.Equal(" x300", TextAt("Items1/quantityText"));
            Assert.Equal(money + 300, ServerUser().GetProperty("Money").GetInt32());
            // Collecting removes the outwork, which frees the slot for the next test.
            Assert.Empty(Outworks().EnumerateArray());
        }

        [Fact]
        public void FinishingEarlyShortOfTheApItsRestCostsIsRefusedAndTakesNothing()
        {
            StartOutwork(1, "Radio guest");
            int ap = ServerUser().GetProperty("Ap").GetInt32();

            TapWhenShown("outworkList/Item-1/shorteningBtn");
            WaitFor(() => Ui.TryFind("DialogCustomStaminaLpRecovery/insufficientText")?.GetComponent<UnityEngine.UI.Text>().text.Length > 0, "the not-enough AP dialog");
            // The expected shortfall treats 45 AP as the amount needed. For example, 20 AP gives
            // "AP is 25 short."; only the start of the text is compared.
            Assert.StartsWith("AP is " + (45 - ap) + " short.", TextAt("DialogCustomStaminaLpRecovery/insufficientText"));
            TapWhenShown("DialogCustomStaminaLpRecovery/closeButton");
            Assert.Single(Outworks().EnumerateArray());
            // The refused finish leaves the outwork running and the AP as it was.
            Assert.Equal(ap, ServerUser().GetProperty("Ap").GetInt32());

            WaitOut(30, 1);
            TapWhenShown("outworkList/Item-1/completeBtn");
            WaitForScreen("ScreenOutworkCompletion");
            Assert.Empty(Outworks().EnumerateArray());
            // Collecting after the time has passed takes no AP.
            Assert.Equal(ap, ServerUser().GetProperty("Ap").GetInt32());
        }
    }
}
