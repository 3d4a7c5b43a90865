using System.Linq;
using Host;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Ixvevo.Tests.Play;

namespace Ixvevo.Tests
{
    /// <summary>Idols and cards: the idol list, a card's detail and its lesson.</summary>
    public class CardTests : GameTest
    {
        public CardTests(BootDevice device) : base(device) { }

        /// <summary>The level text of the idol list item showing the card.</summary>
        static string ListedLevel(int cardId) => Object.FindObjectsOfType<HpScreenIdolListItem>()
            .Single(i => i.GetUserCard()?.cardId == cardId).GetComponentsInChildren<Text>().Single(t => t.name == "textLevel").text;

        [Fact]
        public void ALessonFromTheCardDetailRaisesTheLevelByTheCardLevelsAndTheListShowsIt()
        {
            ToMyPage();
            TapWhenShown("afterStartingOutworkMenuButtons/btnIdolList");
            WaitForScreen("ScreenIdolList");
            WaitFor(() => Ui.TryFind("Item-0/faceIconParent/FaceIcon(Clone)") != null, "list items");
            int cardId = Ui.Find("Item-0").GetComponent<HpScreenIdolListItem>().GetUserCard().cardId;
            TapWhenShown("Item-0/faceIconParent/FaceIcon(Clone)/buttonFaceIcon");
            WaitForScreen("ScreenCardDetail");
            Assert.StartsWith("1/", TextAt("charaLevelText"));

            TapWhenShown("ScreenCardDetail/lessonButton");
            WaitForScreen("ScreenLessonTop");
            if (Ui.TryFind("DialogImageDescription") != null) TapWhenShown("DialogImageDescription/buttonClose");
            TapWhenShown("ScreenLessonTop/buttonLevelUp");
            Assert.Equal("50", TextAt("textUseProducePoint"));
            TapWhenShown("ScreenLessonTop/buttonLessonStart");
            WaitFor(() => TextAt("textCurrentProducePoint") == "250" && Ui.TryFind("ScreenLessonTop/buttonAnimationSkip") == null && Ui.InputOpen, "lesson done");

            var card = ServerUser().GetProperty("CardGrowth").GetProperty(cardId.ToString());
            Assert.Equal(50, card.GetProperty("Exp").GetInt32());
            Assert.Equal(2, card.GetProperty("Level").GetInt32());
            Assert.Equal(250, ServerUser().GetProperty("ProducePoint").GetInt32());

            TapWhenShown("ScreenLessonTop/headerParent/HpUIScreenTitle(Clone)/buttonBack");
            WaitForScreen("ScreenCardDetail");
            Assert.StartsWith("2/", TextAt("charaLevelText"));
            TapWhenShown("ScreenCardDetail/HpUIScreenTitle(Clone)/buttonBack");
            WaitForScreen("ScreenIdolList");
            WaitFor(() => Ui.TryFind("Item-2/faceIconParent/FaceIcon(Clone)") != null, "list items");
            Assert.Equal("2/40", ListedLevel(cardId));
        }
    }
}
