/*
 * Drives the running game through its memorial card screens and checks each step against the
 * server's state file. ToCategory reaches a category's card list from whatever screen the game is
 * on. Released reports whether a card id has an entry in the user's MemorialCards. The first test
 * releases card 1 for 100 produce points. It then writes a comment with the Memorial Pen, after a
 * blank comment is refused, and reads the comment back from the card. The second test shows that
 * an unaffordable card offers no release button and changes nothing.
 */
using System.Linq;
using Host;
using UnityEngine.UI;
using Xunit;
using static Ixvevo.Tests.Play;

namespace Ixvevo.Tests
{
    /// <summary>Memorial cards from the Menu: one released for produce points and given a comment (a blank one refused), one the holdings don't cover.</summary>
    [Collection(GameTest.Collection)]
    public class MemorialTests : GameTest
    {
        /// <summary>The memorial card list of the category with that title.</summary>
        static void ToCategory(string title)
        {
            // Starting with ToMyPage lets this work from any screen an earlier test left open.
            ToMyPage();
            TapWhenShown("afterStartingOutworkMenuButtons/btnMenu");
            WaitForScreen("ScreenMenu");
            TapWhenShown("memorialCardBtn");
            WaitForScreen("ScreenMemorialCardGroup");
            string cell = null;
            // The match is captured in cell inside the lambda so it can be used after the wait.
            // Only the first two cells are searched, so a category in a later cell times out with
            // its title as the message.
            WaitFor(() => (cell = new[] { "Cell-0", "Cell-1" }.FirstOrDefault(c => Ui.TryFind(c + "/V_TITLE")?.GetComponent<Text>().text == title)) != null && Ui.InputOpen, title);
            TapWhenShown(cell + "/thisButton");
            // This waits for the first card's image as well as the grid, so the list is filled
            // before any Cell-0 path is tapped.
            WaitFor(() => Ui.TryFind("MemorialCardList(Clone)/scrollGrid") != null && Ui.TryFind("Cell-0/memorialCardImage") != null && Ui.InputOpen, "the card list");
        }

        /// <summary>
        /// The card id, written as a decimal string, is the key. A key being present counts as
        /// released, and its value is ignored. Each call rereads the state file through ServerUser.
        /// </summary>
        static bool Released(int id) => ServerUser().GetProperty("MemorialCards").TryGetProperty(id.ToString(), out _);

        /// <summary>First Live (the first card of Stage Memories) costs 100 produce points and takes two comment lines.</summary>
        [Fact]
        public void AMemorialCardReleasedFromTheListIsShownReleasedAndItsCommentComesBack()
        {
            ToCategory("Stage Memories");
            // This is the baseline balance. For example, with 1200 points the dialog must show
            // 1100 and the server must then hold 1100.
            int points = ServerUser().GetProperty("ProducePoint").GetInt32();
            // This is a precondition: a state where card 1 is already released fails here.
            Assert.False(Released(1));
            TapWhenShown("Cell-0/memorialLockObject/unlockMemorialButton");
            // The wait is for non-empty text, not just for the object, because the text is
            // compared next.
            WaitFor(() => Ui.TryFind("DialogReleaseMemorial/informationText")?.GetComponent<Text>().text.Length > 0 && Ui.InputOpen, "release dialog");
            Assert.Equal("Release this memorial card with 100 Produce points?", TextAt("DialogReleaseMemorial/informationText"));
            Assert.Equal((points - 100).ToString(), TextAt("DialogReleaseMemorial/currencyAfterUseText"));
            TapWhenShown("DialogReleaseMemorial/unlockButton");
            // Cell-0 losing its lock object is how the list shows the card released.
            WaitFor(() => Ui.TryFind("DialogReleaseMemorial") == null && Ui.TryFind("Cell-0/memorialLockObject") == null && Ui.InputOpen, "the card shown released");
            Assert.NotNull(Ui.TryFind("Cell-0/newIcon"));
            Assert.Equal(points - 100, ServerUser().GetProperty("ProducePoint").GetInt32());
            Assert.True(Released(1));

            // The Memorial Pen of the item list writes on First Live.
            ToMyPage();
            TapWhenShown("afterStartingOutworkMenuButtons/btnMenu");
            WaitForScreen("ScreenMenu");
            TapWhenShown("itemListBtn");
            WaitForScreen("ScreenItemList");
            string row = null;
            // Rows Item-0 to Item-19 are searched by displayed name, so the pen must be among the
            // first twenty rows.
            WaitFor(() => (row = Enumerable.Range(0, 20).Select(i => "Item-" + i).FirstOrDefault(r => Ui.TryFind(r + "/itemNameText")?.GetComponent<Text>().text == "Memorial Pen")) != null && Ui.InputOpen, "the pen");
            // A blank comment is refused and writes nothing.
            TapWhenShown(row + "/useButton");
            WaitFor(() => Ui.TryFind("DialogCommentMemorial/detail")?.GetComponent<Text>().text.Length > 0 && Ui.InputOpen, "comment dialog");
            // Nothing is typed before confirming, so the comment is blank.
            TapWhenShown("DialogCommentMemorial/confirmButton");
            TapWhenShown("DialogCommentMemorialConfirm/confirmButton");
            // The refusal is expected only after the second confirmation.
            WaitFor(() => Ui.TryFind("DialogErrorMessageWindow/bodyText")?.GetComponent<Text>().text.Length > 0 && Ui.InputOpen, "the refusal");
            Assert.Equal("This comment cannot be written.", TextAt("DialogErrorMessageWindow/bodyText"));
            // Card 1's entry is an array, and it must still be empty.
            Assert.Equal(0, ServerUser().GetProperty("MemorialCards").GetProperty("1").GetArrayLength());
            TapWhenShown("DialogErrorMessageWindow/Buttons/Button(Clone)");
            TapWhenShown("DialogCommentMemorialConfirm/closeButton");
            // The confirmation must be gone before the pen's use button is tapped again.
            WaitFor(() => Ui.TryFind("DialogCommentMemorialConfirm") == null && Ui.InputOpen, "the confirmation closed");

            TapWhenShown(row + "/useButton");
            WaitFor(() => Ui.TryFind("DialogCommentMemorial/detail")?.GetComponent<Text>().text.Length > 0 && Ui.InputOpen, "comment dialog");
            Ui.Type("DialogCommentMemorial/input1", "Thank you!");
            // Confirming waits until the typed text shows in the field's text child.
            WaitFor(() => TextAt("DialogCommentMemorial/input1/theText") == "Thank you!" && Ui.InputOpen, "the comment typed");
            TapWhenShown("DialogCommentMemorial/confirmButton");
            WaitFor(() => Ui.TryFind("DialogCommentMemorialConfirm/confirmButton") != null && Ui.InputOpen, "confirm dialog");
            TapWhenShown("DialogCommentMemorialConfirm/confirmButton");
            WaitFor(() => Ui.TryFind("DialogCommentMemorialSuccess/comment1")?.GetComponent<Text>().text == "Thank you!" && Ui.InputOpen, "the comment written");
            // Only one line was typed, so the success dialog has no second comment line.
            Assert.Null(Ui.TryFind("DialogCommentMemorialSuccess/comment2"));
            TapWhenShown("DialogCommentMemorialSuccess/closeButton");

            // Reopening the list from My Page checks that the comment persisted, not just that the
            // dialog showed it.
            ToCategory("Stage Memories");
            TapWhenShown("Cell-0/thisButton");
            // A non-empty producer name is taken as the card dialog being filled in.
            WaitFor(() => Ui.TryFind("DialogMemorialCard/producerName")?.GetComponent<Text>().text.Length > 0 && Ui.InputOpen, "the card with its comment");
            Assert.Equal("Thank you!", TextAt("DialogMemorialCard/comment"));
            TapWhenShown("DialogMemorialCard/closeButton");
            // Waiting for the close leaves the next test a screen with no dialog open.
            WaitFor(() => Ui.TryFind("DialogMemorialCard") == null && Ui.InputOpen, "the card closed");
        }

        /// <summary>First Anniversary costs 5000 produce points, more than a user holds: no release is offered and nothing is taken.</summary>
        [Fact]
        public void AMemorialCardTheHoldingsDoNotCoverIsNotOfferedForRelease()
        {
            // In this category, Cell-0 is card 3, which the last check relies on.
            ToCategory("Anniversary");
            int points = ServerUser().GetProperty("ProducePoint").GetInt32();
            TapWhenShown("Cell-0/memorialLockObject/unlockMemorialButton");
            // Here the shortage text is what shows that the dialog is ready.
            WaitFor(() => Ui.TryFind("DialogReleaseMemorial/currencyShortageText")?.GetComponent<Text>().text.Length > 0 && Ui.InputOpen, "release dialog");
            Assert.Equal("Not enough Produce points.", TextAt("DialogReleaseMemorial/currencyShortageText"));
            // With no unlock button, the dialog offers no way to release the card.
            Assert.Null(Ui.TryFind("DialogReleaseMemorial/unlockButton"));
            TapWhenShown("DialogReleaseMemorial/closeButton");
            WaitFor(() => Ui.TryFind("DialogReleaseMemorial") == null && Ui.InputOpen, "dialog closed");
            Assert.NotNull(Ui.TryFind("Cell-0/memorialLockObject"));
            // The balance equals the baseline read before the dialog, so nothing was taken.
            Assert.Equal(points, ServerUser().GetProperty("ProducePoint").GetInt32());
            Assert.False(Released(3));
        }
    }
}
