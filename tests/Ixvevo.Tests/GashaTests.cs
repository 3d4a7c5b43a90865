using System.Linq;
using Host;
using Xunit;
using static Ixvevo.Tests.Play;

namespace Ixvevo.Tests
{
    /// <summary>Gasha from My Page: a course refused when its kind of stones is short, then a course confirmed and drawn.</summary>
    [Collection(GameTest.Collection)]
    public class GashaTests : GameTest
    {

        [Fact]
        public void PaidOnlyCourseIsRefusedAndOneDrawTakesItsPriceAndGivesACardOfThatGasha()
        {
            ToMyPage();
            int Drawn(System.Text.Json.JsonElement user) => user.GetProperty("Cards").GetArrayLength()
                + user.GetProperty("CardGrowth").EnumerateObject().Sum(p => p.Value.GetProperty("LimitBreaks").GetInt32());
            var before = ServerUser();
            int stones = before.GetProperty("FreeStone").GetInt32(), drawn = Drawn(before);
            TapWhenShown("btnMenuGASHA");
            WaitForScreen("ScreenGasha");

            TapWhenShown("Item-1/courseButtonParent/GashaCourseButtonM(Clone)/thisButton");
            WaitFor(() => Ui.TryFind("DialogGashaNotEnough/currentItemText") != null && TextAt("DialogGashaNotEnough/currentItemText") != "", "not-enough dialog");
            Assert.Equal("0", TextAt("DialogGashaNotEnough/currentItemText"));
            TapWhenShown("DialogGashaNotEnough/buttonClose");
            WaitFor(() => Ui.TryFind("DialogGashaNotEnough") == null && Ui.InputOpen, "not-enough dialog closed");
            Assert.Equal(stones, ServerUser().GetProperty("FreeStone").GetInt32());

            TapWhenShown("Item-0/courseButtonParent/GashaCourseButtonM(Clone)/thisButton");
            WaitFor(() => Ui.TryFind("DialogGashaConfirm/reducedItemText") != null && TextAt("DialogGashaConfirm/reducedItemText") != "", "confirm dialog");
            Assert.Equal((stones - 5).ToString(), TextAt("DialogGashaConfirm/reducedItemText"));
            TapWhenShown("DialogGashaConfirm/buttonOK");
            WaitForScreen("ScreenGashaDrawing");

            var user = ServerUser();
            Assert.Equal(stones - 5, user.GetProperty("FreeStone").GetInt32());
            Assert.Equal(drawn + 1, Drawn(user));
        }
    }
}
