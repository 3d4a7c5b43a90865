/*
 * Drives the game's screens from My Page through the idol list and a card's detail to that card's
 * special lesson screen, then compares the server's saved user state with what the screens show.
 * Held and Lessons take snapshots of the server's item counts and the card's lesson counters
 * before a lesson, so each test can check how they changed afterwards. One test reads the next
 * vocal menu row's raise and memo costs from the lesson screen, runs the lesson, and expects the
 * counter, the memos and the shown vocal value to move by exactly those amounts. The other test
 * picks a visual row whose memos fall short and expects the start to be refused with nothing
 * changed. Both tests end back on My Page.
 */
using System.Linq;
using Host;
using UnityEngine;
using Xunit;
using static Ixvevo.Tests.Play;

namespace Ixvevo.Tests
{
    /// <summary>The special lesson of a card, opened from its detail: the lesson board's menu row takes its memos and raises the card.</summary>
    [Collection(GameTest.Collection)]
    public class SpecialLessonTests : GameTest
    {
        const string VocalButton = "SpLessonButtonVocal(Clone)";
        const string VisualButton = "SpLessonButtonVisual(Clone)";
        const string Confirm = "DialogSpecialLessonStartConfirm/";

        /// <summary>
        /// The item id is used as a text key, and an item the user has never held has no key, so it
        /// counts as 0.
        /// </summary>
        static int Held(int itemId) => ServerUser().GetProperty("Items").TryGetProperty(itemId.ToString(), out var n) ? n.GetInt32() : 0;

        /// <summary>
        /// A card with no CardGrowth entry has had no lessons, so any field of it reads 0.
        /// </summary>
        static int Lessons(int cardId, string field) =>
            ServerUser().GetProperty("CardGrowth").TryGetProperty(cardId.ToString(), out var card) ? card.GetProperty(field).GetInt32() : 0;

        /// <summary>From My Page through the idol list and the card's detail to its special lesson screen.</summary>
        static void OpenSpecialLesson(int cardId)
        {
            ToMyPage();
            TapWhenShown("afterStartingOutworkMenuButtons/btnIdolList");
            WaitForScreen("ScreenIdolList");
            // The tap path below goes through FaceIcon(Clone), so the wait lasts until the card's
            // list item has its face icon; if several items hold the card, the last one found is
            // tapped.
            WaitFor(() => Object.FindObjectsOfType<HpScreenIdolListItem>().Any(i => i.GetUserCard()?.cardId == cardId && i.GetComponentInChildren<HpFaceIcon>() != null), "the card in the list");
            var item = Object.FindObjectsOfType<HpScreenIdolListItem>().Last(i => i.GetUserCard()?.cardId == cardId);
            TapWhenShown(item.name + "/faceIconParent/FaceIcon(Clone)/ButtonFaceIcon");
            WaitForScreen("ScreenCardDetail");
            TapWhenShown("ScreenCardDetail/specialLessonButton");
            WaitForScreen("ScreenSpecialLesson");
            // The description dialog is closed only if it appears, and the wait after it also
            // covers the case where it never shows.
            if (Ui.TryFind("DialogImageDescription") != null) TapWhenShown("DialogImageDescription/buttonClose");
            WaitFor(() => Ui.TryFind("DialogImageDescription") == null && Ui.InputOpen, "the lesson screen");
        }

        static void BackToMyPage()
        {
            TapWhenShown("ScreenSpecialLesson/systemUiParent/HpUIScreenTitle(Clone)/buttonBack");
            WaitForScreen("ScreenCardDetail");
            ToMyPage();
        }

        [Fact]
        public void AVocalLessonTakesTheMenuRowsMemosAndRaisesTheCardsVocalByItsValue()
        {
            const int card = 101;
            OpenSpecialLesson(card);
            var lesson = HpScreenSpecialLesson.I;
            // The count of lessons already taken is also the index of the next menu row: after 2
            // vocal lessons, row [2] supplies the raise and its memo costs.
            int taken = lesson.GetTotalLessonedCount(HpDef.eSP_LESSON_TYPE.VOCAL);
            int raise = lesson.FindLessonMenuList(HpDef.eSP_LESSON_TYPE.VOCAL)[taken].additionalValue;
            var costs = lesson.GetMenuCondList(HpDef.eSP_LESSON_TYPE.VOCAL, taken);
            var held = costs.ToDictionary(k => k.itemId, k => Held(k.itemId));
            int vocal = int.Parse(TextAt("scheduleBook/cardVocalText"));
            Assert.Equal(taken, Lessons(card, "VocalLessons"));

            TapWhenShown("lessonButtonParentUpper/" + VocalButton);
            WaitFor(() => Ui.TryFind(Confirm + "lessonButtonParentUpper/" + VocalButton) != null && Ui.InputOpen, "the start confirm");
            // The confirm shows the value after the lesson and the raise, so vocal 300 with raise
            // 20 reads "320 (+20)".
            Assert.Equal(vocal + raise + " (+" + raise + ")", TextAt(Confirm + "afterVocalLessonsValueText"));
            Ui.Tap(Confirm + "lessonButtonParentUpper/" + VocalButton);
            WaitFor(() => Ui.TryFind("ScreenSpecialLesson/lessonEndUi") != null && Ui.InputOpen, "the lesson's end");
            Assert.Equal((vocal + raise).ToString(), TextAt("lessonEndUi/lessonAfterParamText"));
            // Skipping jumps from the lesson's end straight to the present dialog, which has to be
            // closed before the screen takes input again.
            Ui.Tap("ScreenSpecialLesson/lessonSkipButton");
            WaitFor(() => Ui.TryFind("DialogSpecialLessonPresent") != null && Ui.TryFind("Item-0/itemNameText") != null && Ui.InputOpen, "the present dialog");
            Ui.Tap("DialogSpecialLessonPresent/closeButton");
            WaitFor(() => Ui.TryFind("DialogSpecialLessonPresent") == null && Ui.InputOpen, "the present dialog closed");

            Assert.Equal(taken + 1, Lessons(card, "VocalLessons"));
            // Each memo drops by its row's quantity; for example, 5 held with a cost of 3 leaves
            // 2.
            foreach (var k in costs) Assert.Equal(held[k.itemId] - k.quantity, Held(k.itemId));
            Assert.Equal((vocal + raise).ToString(), TextAt("scheduleBook/cardVocalText"));
            TapWhenShown("ScreenSpecialLesson/systemUiParent/HpUIScreenTitle(Clone)/buttonBack");
            WaitForScreen("ScreenCardDetail");
            // The card detail screen must show the raised value too, not only the lesson screen.
            Assert.Equal((vocal + raise).ToString(), TextAt("charaVocalText"));
            ToMyPage();
        }

        [Fact]
        public void ALessonWhoseMemosAreShortDoesNotStartAndTakesNothing()
        {
            const int card = 102;
            OpenSpecialLesson(card);
            var costs = HpScreenSpecialLesson.I.GetMenuCondList(HpDef.eSP_LESSON_TYPE.VISUAL, HpScreenSpecialLesson.I.GetTotalLessonedCount(HpDef.eSP_LESSON_TYPE.VISUAL));
            // This is the precondition of the test: at least one memo is short, otherwise the
            // start below would run a real lesson.
            Assert.Contains(costs, k => k.quantity > Held(k.itemId));
            var held = costs.ToDictionary(k => k.itemId, k => Held(k.itemId));
            int lessons = Lessons(card, "VisualLessons");

            TapWhenShown("lessonButtonParentLower/" + VisualButton);
            WaitFor(() => Ui.TryFind(Confirm + "lessonButtonParentLower/" + VisualButton) != null && Ui.InputOpen, "the start confirm");
            Assert.Equal("Not enough memos.", TextAt(Confirm + "memoTableDescriptionText"));
            // The start is tapped anyway; sixty frames later the confirm must still be open, with
            // no lesson begun.
            Ui.Tap(Confirm + "lessonButtonParentLower/" + VisualButton);
            Engine.Step(60);
            Assert.NotNull(Ui.TryFind("DialogSpecialLessonStartConfirm"));
            TapWhenShown(Confirm + "closeButton");
            WaitFor(() => Ui.TryFind("DialogSpecialLessonStartConfirm") == null && Ui.InputOpen, "the confirm closed");

            // Neither the lesson counter nor any memo count has changed.
            Assert.Equal(lessons, Lessons(card, "VisualLessons"));
            foreach (var k in costs) Assert.Equal(held[k.itemId], Held(k.itemId));
            BackToMyPage();
        }
    }
}
