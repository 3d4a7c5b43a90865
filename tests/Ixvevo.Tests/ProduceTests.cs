using Xunit;
using static Ixvevo.Tests.Play;

namespace Ixvevo.Tests
{
    /// <summary>Produce from My Page: the main story, a chapter, a quest and its confirm screen.</summary>
    [Collection(GameTest.Collection)]
    public class ProduceTests : GameTest
    {

        [Fact]
        public void ChosenQuestShowsItsApCostOnTheConfirmScreen()
        {
            ToMyPage();
            TapWhenShown("btnPRODUCE");
            TapWhenShown("mainStoryButton");
            WaitFor(() => Host.Ui.TryFind("Item-1/imageSelected") != null && Host.Ui.InputOpen, "chapter 1 centred");
            Host.Ui.Tap("Item-1/buttonGoToNext");
            WaitFor(() => Host.Ui.TryFind("Item-1/textTitle") != null, "quest list");
            Assert.Equal("Street live", TextAt("Item-1/textTitle"));
            TapWhenShown("Item-1/button");
            WaitFor(() => Host.Ui.TryFind("ScreenConfirmPrepare(Clone)/textCost")?.GetComponent<UnityEngine.UI.Text>().text.Length > 0, "confirm screen");
            Assert.Equal("5", TextAt("ScreenConfirmPrepare(Clone)/textCost"));
        }
    }
}
