using UnityEngine;
using Xunit;
using static Ixvevo.Tests.Play;

namespace Ixvevo.Tests
{
    /// <summary>Produce from My Page: the main story, a chapter, a quest and its confirm screen; the quest's weeks of work.</summary>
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

        /// <summary>Street live's one week: its AP is taken at the start, the third idol works the second work, and the work
        /// result shows her motivation as the server kept it; the back key's work menu then cancels the quest, its AP
        /// staying spent.</summary>
        [Fact]
        public void AWeeksWorkShowsTheMotivationTheServerKept()
        {
            ToMyPage();
            int ap = ServerUser().GetProperty("Ap").GetInt32();
            StartStreetLive();
            TapWhenShown("WorkSelectIdol(Clone)/idolList/Item-2/buttonSelectIdol");
            Assert.Equal(ap - 5, ServerUser().GetProperty("Ap").GetInt32());
            Assert.Equal(1, ServerUser().GetProperty("QuestId").GetInt32());
            TapWhenShown("WorkSheet(Clone)#1/buttonMove");

            const string gauge = "WorkResult(Clone)/idolList/Item-2/gameObjectMotivationGaugeParent/MotivationGauge(Clone)/textCurrentPer";
            WaitFor(() =>
            {
                if (Host.Ui.TryFind("WorkWorking(Clone)") != null) Touch();
                return Host.Ui.TryFind(gauge) != null;
            }, "work result");
            var user = ServerUser();
            Assert.Equal(1, user.GetProperty("QuestWeeksWorked").GetInt32());
            int kept = user.GetProperty("QuestMotivations")[2].GetInt32();
            Assert.True(kept >= 10, "the week's base point raises her motivation: " + kept);
            WaitFor(() => Host.Ui.TryFind(gauge).GetComponent<TMPro.TMP_Text>().text == kept + "<size=18>%</size>", "her motivation " + kept);

            BackKey();
            TapWhenShown("DialogWorkGroupMenu/buttonCancelProduce");
            TapWhenShown("DialogMessageWindowSS/Buttons/Button(Clone)#1");
            WaitForScreen("ScreenMyPage");
            Assert.Equal(0, ServerUser().GetProperty("QuestId").GetInt32());
            Assert.Equal(ap - 5, ServerUser().GetProperty("Ap").GetInt32());
        }

        /// <summary>An item a quest session gets whose id no category holds is kept in the catch-all category, and
        /// added again to the total there.</summary>
        [Fact]
        public void AnItemOfNoCategoryIsKeptInTheCatchAllCategory()
        {
            ToMyPage();
            HpProducePartManager.StartProduceMain(0, 1, new System.Collections.Generic.List<int>());
            try
            {
                var session = HpProducePartManager.CurrentQuest();
                Assert.Equal(2, session.AddItem(new HpUserItem(0, 1001, 2, 0)));
                Assert.Equal(5, session.AddItem(new HpUserItem(0, 1001, 3, 0)));
                var category = Assert.Single(session.ClonedGotItemCategoryList());
                Assert.Equal(HpItemCategory.c_NIL_CATEGORY_NAME, category.name);
                Assert.Equal(5, category.categoryItems.GetItemQuantity(1001));
            }
            finally
            {
                HpProducePartManager.EndProduce();
            }
        }

        static void Touch()
        {
            Input.SetMouse(new Vector3(10, 10, 0), 0, true);
            Engine.Step();
            Input.SetMouse(new Vector3(10, 10, 0), 0, false);
        }

        static void BackKey()
        {
            WaitFor(() => Host.Ui.InputOpen, "input open");
            Input.SetKey(KeyCode.Escape, true);
            Engine.Step();
            Input.SetKey(KeyCode.Escape, false);
            Engine.Step();
        }
    }
}
