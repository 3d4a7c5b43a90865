using System.Linq;
using Host;
using Xunit;
using static Ixvevo.Tests.Play;

namespace Ixvevo.Tests
{
    /// <summary>Gasha from My Page: a course refused when its kind of stones is short, then a course confirmed and drawn.</summary>
    public class GashaTests : GameTest
    {
        public GashaTests(BootDevice device) : base(device) { }

        [Fact]
        public void PaidOnlyCourseIsRefusedAndOneDrawTakesItsPriceAndGivesACardOfThatGasha()
        {
            ToMyPage();
            TapWhenShown("btnMenuGASHA");
            WaitForScreen("ScreenGasha");

            TapWhenShown("Item-1/courseButtonParent/GashaCourseButtonM(Clone)/thisButton");
            WaitFor(() => Ui.TryFind("DialogGashaNotEnough/currentItemText") != null && TextAt("DialogGashaNotEnough/currentItemText") != "", "not-enough dialog");
            Assert.Equal("0", TextAt("DialogGashaNotEnough/currentItemText"));
            TapWhenShown("DialogGashaNotEnough/buttonClose");
            WaitFor(() => Ui.TryFind("DialogGashaNotEnough") == null && Ui.InputOpen, "not-enough dialog closed");
            Assert.Equal(50, ServerUser().GetProperty("FreeStone").GetInt32());

            TapWhenShown("Item-0/courseButtonParent/GashaCourseButtonM(Clone)/thisButton");
            WaitFor(() => Ui.TryFind("DialogGashaConfirm/reducedItemText") != null && TextAt("DialogGashaConfirm/reducedItemText") != "", "confirm dialog");
            Assert.Equal("45", TextAt("DialogGashaConfirm/reducedItemText"));
            TapWhenShown("DialogGashaConfirm/buttonOK");
            WaitForScreen("ScreenGashaDrawing");

            var user = ServerUser();
            Assert.Equal(45, user.GetProperty("FreeStone").GetInt32());
            var cards = user.GetProperty("Cards").EnumerateArray().Select(c => c.GetInt32()).ToList();
            int repeats = user.GetProperty("LimitBreaks").EnumerateObject().Sum(p => p.Value.GetInt32());
            Assert.Equal(4, cards.Count + repeats);
            Assert.All(cards, c => Assert.Contains(c, new[] { 101, 102, 103, 15001, 15002 }));
        }
    }
}
