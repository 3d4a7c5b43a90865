/*
 * Tests gasha draws from My Page against the user record the server returns. The first test taps a
 * course whose currency the user has none of, checks the not-enough dialog and the unchanged free
 * stones, then confirms a five-stone course. It advances the draw with TapUntil and checks the
 * single drawn card against the server's stones, cards and limit breaks. TapUntil taps whichever
 * listed button is present until its condition holds, so optional dialogs are passed as they come.
 * The second test switches the currency window between free and paid stones.
 */
using System;
using System.Linq;
using Host;
using UnityEngine;
using Xunit;
using static Ixvevo.Tests.Play;

namespace Ixvevo.Tests
{
    /// <summary>Gasha from My Page: a course refused when its kind of stones is short, then a course confirmed, drawn
    /// through its effect and shown on the result screen.</summary>
    [Collection(GameTest.Collection)]
    public class GashaTests : GameTest
    {
        /// <summary>The player taps the first of these buttons that is shown, every 20 frames, until done.</summary>
        static void TapUntil(Func<bool> done, string what, params string[] buttons) =>
            WaitFor(() =>
            {
                if (done()) return true;
                // Taps only on every 20th frame and only when input is open, so each tap has time
                // to act before the next; the first present button in argument order is taken,
                // which sets the priority.
                var shown = Time.frameCount % 20 == 0 && Ui.InputOpen ? buttons.FirstOrDefault(b => Ui.TryFind(b) != null) : null;
                if (shown != null) Ui.Tap(shown);
                return false;
            }, what);

        /// <summary>
        /// Gives zero when CardGrowth has no entry for the card.
        /// </summary>
        static int LimitBreaks(System.Text.Json.JsonElement user, int cardId) =>
            user.GetProperty("CardGrowth").TryGetProperty(cardId.ToString(), out var g) ? g.GetProperty("LimitBreaks").GetInt32() : 0;

        [Fact]
        public void PaidOnlyCourseIsRefusedAndOneDrawEndsOnTheResultWithTheCardTheServerGave()
        {
            ToMyPage();
            // Snapshot taken before drawing; stones, cards held and limit breaks are compared with
            // it afterwards.
            var before = ServerUser();
            int stones = before.GetProperty("FreeStone").GetInt32();
            TapWhenShown("btnMenuGASHA");
            WaitForScreen("ScreenGasha");

            TapWhenShown("Item-1/courseButtonParent/GashaCourseButtonM(Clone)/thisButton");
            WaitFor(() => Ui.TryFind("DialogGashaNotEnough/currentItemText") != null && TextAt("DialogGashaNotEnough/currentItemText") != "", "not-enough dialog");
            // Item-1's course is refused: the dialog shows 0 held, and closing it leaves FreeStone
            // unchanged.
            Assert.Equal("0", TextAt("DialogGashaNotEnough/currentItemText"));
            TapWhenShown("DialogGashaNotEnough/buttonClose");
            WaitFor(() => Ui.TryFind("DialogGashaNotEnough") == null && Ui.InputOpen, "not-enough dialog closed");
            Assert.Equal(stones, ServerUser().GetProperty("FreeStone").GetInt32());

            TapWhenShown("Item-0/courseButtonParent/GashaCourseButtonM(Clone)/thisButton");
            WaitFor(() => Ui.TryFind("DialogGashaConfirm/reducedItemText") != null && TextAt("DialogGashaConfirm/reducedItemText") != "", "confirm dialog");
            // Item-0 costs 5 free stones, and the dialog shows what remains, e.g. 30 stones shows
            // "25".
            Assert.Equal((stones - 5).ToString(), TextAt("DialogGashaConfirm/reducedItemText"));
            TapWhenShown("DialogGashaConfirm/buttonOK");
            WaitForScreen("ScreenGashaDrawing");
            TapUntil(() => HpUIManager.GetCurrentScreen()?.name == "ScreenGashaResult" && Ui.InputOpen, "result screen", "ScreenGashaDrawing/buttonToNext");

            const string item = "ScreenGashaResult/scrollRect/content/Group_0 <MAIN>/Item-0";
            WaitFor(() => Ui.TryFind(item + "/objFaceIconRoot/FaceIcon(Clone)") != null, "result list item");
            // No second item in the main group means that one card was drawn.
            Assert.Null(Ui.TryFind("ScreenGashaResult/scrollRect/content/Group_0 <MAIN>/Item-1"));
            var card = Ui.Find(item).GetComponent<HpScreenGashaResultListItem>().GetCardData().GetMasterCard();
            Assert.Equal(card.nickname, TextAt(item + "/objFaceIconRoot/FaceIcon(Clone)/textParent/FaceIconTextFull(Clone)/textCardName"));
            Assert.Contains((int)card.keyId, new[] { 101, 102, 103, 15001, 15002 });

            var user = ServerUser();
            // A card held before the draw gains one limit break, capped at limitBreakingsMaxCount:
            // e.g. 2 with a max of 4 becomes 3, and 4 stays 4. A new card has 0.
            bool owned = before.GetProperty("Cards").EnumerateArray().Any(c => c.GetInt32() == (int)card.keyId);
            Assert.Equal(stones - 5, user.GetProperty("FreeStone").GetInt32());
            Assert.Contains(user.GetProperty("Cards").EnumerateArray(), c => c.GetInt32() == (int)card.keyId);
            Assert.Equal(owned ? Math.Min(LimitBreaks(before, (int)card.keyId) + 1, card.limitBreakingsMaxCount) : 0, LimitBreaks(user, (int)card.keyId));

            // A limit break result, a review dialog or a limit break effect may appear after the
            // result; each is tapped through ahead of the back button until the gasha list is
            // open.
            TapUntil(() => HpUIManager.GetCurrentScreen()?.name == "ScreenGasha" && Ui.InputOpen, "back to the gasha list",
                "DialogLimitBreakResult/closeBtn", "DialogGashaReview/buttonClose", "LimitBreakEffect(Clone)/nextProcessButton",
                "ScreenGashaResult/header/HpUIScreenTitle(Clone)/buttonBack");
        }

        /// <summary>A paid-only gem course's currency window shows the paid stones the user holds, not the free ones.</summary>
        [Fact]
        public void PaidOnlyCurrencyWindowShowsThePaidStones()
        {
            ToMyPage();
            var user = ServerUser();
            TapWhenShown("btnMenuGASHA");
            WaitForScreen("ScreenGasha");
            WaitFor(() => Ui.TryFind("Item-0/courseButtonParent/GashaCourseButtonM(Clone)/thisButton") != null && Ui.InputOpen, "gasha list");
            // The currency window is searched for under the parent of the first course's button
            // holder.
            var window = Ui.Find("Item-0/courseButtonParent").transform.parent.GetComponentInChildren<HpScreenGashaCurrencyWindow>();
            Assert.Equal(user.GetProperty("FreeStone").GetInt32().ToString(), window.gemFreeText.text);
            window.SetCurrencyAsGem(true);
            Assert.Equal(user.GetProperty("PaidStone").GetInt32().ToString(), window.gemFreeText.text);
            // The two balances must differ, or the switch to paid stones could not be told apart.
            Assert.NotEqual(user.GetProperty("PaidStone").GetInt32(), user.GetProperty("FreeStone").GetInt32());
        }
    }
}
