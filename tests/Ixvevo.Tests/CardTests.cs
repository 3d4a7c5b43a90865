/*
 * Walks the idol screens from My Page and compares what they show with the server's user record
 * and the master data. The lesson test reads a card's level, experience and produce points and
 * works out the lesson's cost from the card-level table. It then checks the server, the detail and
 * the list after the lesson. The sort tests read the list's character order and the album's names
 * before and after a sort dialog. The detail test opens one card of every held character. Helpers
 * turn screen objects into ordered arrays so whole lists can be compared.
 */
using System.Linq;
using Host;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Ixvevo.Tests.Play;

namespace Ixvevo.Tests
{
    /// <summary>Idols and cards: the idol list, a card's detail and its lesson.</summary>
    [Collection(GameTest.Collection)]
    public class CardTests : GameTest
    {
        /// <summary>
        /// Reads one field of the card's CardGrowth entry on the server; a card with no entry
        /// counts as level 1 with 0 for any other field, so an untouched card gives Level 1 and Exp
        /// 0.
        /// </summary>
        static int Growth(int cardId, string field) =>
            ServerUser().GetProperty("CardGrowth").TryGetProperty(cardId.ToString(), out var card) ? card.GetProperty(field).GetInt32() : field == "Level" ? 1 : 0;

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
            TapWhenShown("Item-0/faceIconParent/FaceIcon(Clone)/ButtonFaceIcon");
            WaitForScreen("ScreenCardDetail");
            int level = Growth(cardId, "Level"), exp = Growth(cardId, "Exp"), points = ServerUser().GetProperty("ProducePoint").GetInt32();
            Assert.StartsWith(level + "/", TextAt("charaLevelText"));

            TapWhenShown("ScreenCardDetail/lessonButton");
            WaitForScreen("ScreenLessonTop");
            // The description dialog appears only sometimes, so it is closed only when found.
            if (Ui.TryFind("DialogImageDescription") != null) TapWhenShown("DialogImageDescription/buttonClose");
            TapWhenShown("ScreenLessonTop/buttonLevelUp");
            int rarity = HpDef.GetMasterCardByCardID(cardId).rarity;
            // The cost is the experience the next level needs for this rarity minus what the card
            // has: at level 3 with 40 exp and a level-4 row of 100 it is 60, and the points should
            // fall by 60.
            int cost = HpMasterManager.GetMasterData<HpMasterCardLevel>().Values.Single(l => l.rarity == rarity && l.level == level + 1).exp - exp;
            Assert.Equal(cost.ToString(), TextAt("textUseProducePoint"));
            TapWhenShown("ScreenLessonTop/buttonLessonStart");
            // The lesson counts as finished only when the points text shows the new total, the
            // skip button is gone and input is open again.
            WaitFor(() => TextAt("textCurrentProducePoint") == (points - cost).ToString() && Ui.TryFind("ScreenLessonTop/buttonAnimationSkip") == null && Ui.InputOpen, "lesson done");

            Assert.Equal(exp + cost, Growth(cardId, "Exp"));
            Assert.Equal(level + 1, Growth(cardId, "Level"));
            Assert.Equal(points - cost, ServerUser().GetProperty("ProducePoint").GetInt32());

            TapWhenShown("ScreenLessonTop/headerParent/HpUIScreenTitle(Clone)/buttonBack");
            WaitForScreen("ScreenCardDetail");
            Assert.StartsWith(level + 1 + "/", TextAt("charaLevelText"));
            TapWhenShown("ScreenCardDetail/HpUIScreenTitle(Clone)/buttonBack");
            WaitForScreen("ScreenIdolList");
            // Waits for a third item's icon so the list is filled again before ListedLevel looks
            // for the card; its Single throws if no item or several items hold it.
            WaitFor(() => Ui.TryFind("Item-2/faceIconParent/FaceIcon(Clone)") != null, "list items");
            Assert.StartsWith(level + 1 + "/", ListedLevel(cardId));
        }
            /// <summary>
            /// Items are ordered by name length and then name, so Item-2 (6 characters) comes
            /// before Item-10 (7 characters); items without a card are left out.
            /// </summary>
            static int[] ListedCharacters() => Object.FindObjectsOfType<HpScreenIdolListItem>().Where(i => i.GetUserCard() != null)
            .OrderBy(i => i.name.Length).ThenBy(i => i.name).Select(i => HpDef.GetMasterCardByCardID(i.GetUserCard().cardId).characterId).ToArray();

        /// <summary>The sort dialog's idol order reorders the list by the idols' IDs, highest first; its reset brings the rarity order back.</summary>
        [Fact]
        public void TheSortDialogsIdolOrderListsTheIdolsByTheirIdsAndItsResetUndoesIt()
        {
            ToMyPage();
            TapWhenShown("afterStartingOutworkMenuButtons/btnIdolList");
            WaitForScreen("ScreenIdolList");
            WaitFor(() => Ui.TryFind("Item-0/faceIconParent/FaceIcon(Clone)") != null, "list items");
            var before = ListedCharacters();
            TapWhenShown("ScreenIdolList/buttonSort");
            WaitFor(() => Ui.TryFind("DialogIdolListSort/buttonDecide") != null && Ui.InputOpen, "the sort dialog");
            // Two frames pass after the dialog is found and before its buttons are tapped.
            Engine.Step(2);
            TapWhenShown("DialogIdolListSort/buttonSortIdolID");
            TapWhenShown("DialogIdolListSort/buttonDecide");
            WaitFor(() => Ui.TryFind("DialogIdolListSort") == null && Ui.InputOpen, "the sorted list");
            // The new order must be the earlier one sorted by character ID, highest first.
            Assert.Equal(before.OrderByDescending(c => c), ListedCharacters());

            TapWhenShown("ScreenIdolList/buttonSort");
            WaitFor(() => Ui.TryFind("DialogIdolListSort/buttonDecide") != null && Ui.InputOpen, "the sort dialog");
            Engine.Step(2);
            TapWhenShown("DialogIdolListSort/buttonReset");
            TapWhenShown("DialogIdolListSort/buttonDecide");
            WaitFor(() => Ui.TryFind("DialogIdolListSort") == null && Ui.InputOpen, "the list again");
            Assert.Equal(before, ListedCharacters());
        }

        /// <summary>Each idol's card from the idol list opens its detail with the level the server keeps and the parameters at that level.</summary>
        [Fact]
        public void EveryIdolsCardDetailOpensWithItsLevelAndParameters()
        {
            ToMyPage();
            TapWhenShown("afterStartingOutworkMenuButtons/btnIdolList");
            WaitForScreen("ScreenIdolList");
            WaitFor(() => Ui.TryFind("Item-0/faceIconParent/FaceIcon(Clone)") != null, "list items");
            // Distinct keeps one entry per character; character 3 must be among them.
            var idols = ListedCharacters().Distinct().ToList();
            Assert.Contains(3, idols);
            foreach (int idol in idols)
            {
                // The item is looked up anew after each return to the list, taking the first whose
                // card is of this character.
                var item = Object.FindObjectsOfType<HpScreenIdolListItem>().First(i => i.GetUserCard() != null && HpDef.GetMasterCardByCardID(i.GetUserCard().cardId).characterId == idol);
                var card = item.GetUserCard();
                TapWhenShown(item.name + "/faceIconParent/FaceIcon(Clone)/ButtonFaceIcon");
                WaitForScreen("ScreenCardDetail");
                int level = Growth(card.cardId, "Level");
                // The level text must be the server's level over the card's own maximum.
                Assert.Equal(level + "/" + card.CalculateMaxLevel(), TextAt("charaLevelText"));
                // Both sides are compared as tuple text, so a failure shows vocal, dance and
                // visual together.
                Assert.Equal((card.CalculateVocal(level), card.CalculateDance(level), card.CalculateVisual(level)).ToString(),
                    (int.Parse(TextAt("charaVocalText")), int.Parse(TextAt("charaDanceText")), int.Parse(TextAt("charaVisualText"))).ToString());
                TapWhenShown("ScreenCardDetail/HpUIScreenTitle(Clone)/buttonBack");
                WaitForScreen("ScreenIdolList");
                WaitFor(() => Ui.TryFind("Item-0/faceIconParent/FaceIcon(Clone)") != null && Ui.InputOpen, "list items");
            }
        }

        /// <summary>
        /// Active name texts are ordered by their item's name length and name, then by their place
        /// under their parent, so Item-1's rows come in order before Item-10's.
        /// </summary>
        static string[] AlbumNames() => Object.FindObjectsOfType<Text>().Where(t => t.name == "characterNameText" && t.gameObject.activeInHierarchy)
            .OrderBy(t => t.transform.parent.parent.name.Length).ThenBy(t => t.transform.parent.parent.name).ThenBy(t => t.transform.parent.GetSiblingIndex()).Select(t => t.text).ToArray();

        /// <summary>
        /// Opens the album sort dialog and picks the obtained-date sort with the given order
        /// button. It returns only when the dialog is gone, the label reads Obtained and exactly
        /// four names are non-empty.
        /// </summary>
        static void SortAlbumByObtained(string order)
        {
            TapWhenShown("sortButton");
            WaitFor(() => Ui.TryFind("DialogAlbumSort/buttonDecide") != null && Ui.InputOpen, "the sort dialog");
            Engine.Step(2);
            TapWhenShown("DialogAlbumSort/buttonSortDate");
            TapWhenShown("DialogAlbumSort/" + order);
            TapWhenShown("DialogAlbumSort/buttonDecide");
            WaitFor(() => Ui.TryFind("DialogAlbumSort") == null && Ui.InputOpen && TextAt("sortKindText") == "Obtained" && AlbumNames().Count(n => n != "") == 4, "the sorted album");
        }

        /// <summary>A new user's card from the present box is obtained after the sign-up's: the album sorted by "Obtained" lists it
        /// last going up and first going down.</summary>
        [Fact]
        public void TheAlbumSortedByObtainedOrdersTheCardsByWhenTheyWereObtained()
        {
            ToMyPage();
            // The first user's ID and client identifier are read before switching users, so the
            // last step can sign back in as that user for later tests.
            uint first = HpDef.GetUserID();
            string identifier = HpLocalDataManager.Get<string>("ClientId", string.Empty, "Auth");
            ToTitleAs(0, null);
            ToMyPage();
            TapWhenShown("btnPresent");
            WaitFor(() => Ui.TryFind("Item-0/receiveButton") != null && Ui.InputOpen, "the present box");
            TapWhenShown("DialogPresentBox/receiveCollectButton");
            TapWhenShown("DialogPresentBoxMultiReceived/closeButton");
            WaitFor(() => ServerUser().GetProperty("Cards").EnumerateArray().Any(c => c.GetInt32() == 15001) && Ui.TryFind("DialogPresentBoxMultiReceived") == null && Ui.InputOpen, "the card received");
            HpUIManager.ReqScreen(HpDef.eSCREENPATHTYPE.MY_PAGE);
            ToMyPage();
            TapWhenShown("afterStartingOutworkMenuButtons/btnMenu");
            WaitForScreen("ScreenMenu");
            TapWhenShown("idolFileBtn");
            WaitForScreen("ScreenIdolFileGroup");
            TapWhenShown("Item-0/thisButton");
            WaitFor(() => Ui.TryFind("nameText")?.GetComponent<Text>().text.EndsWith(">oi") == true && Ui.InputOpen, "Aoi's file");
            TapWhenShown("cardAlbumButton");
            WaitForScreen("ScreenAlbum");

            // Going up, the sign-up's two cards come first and the present's two after; going
            // down, the pairs swap while each pair keeps its own order.
            SortAlbumByObtained("buttonOrderAsc");
            Assert.Equal(new[] { "【debut】", "【debut】+", "【smile】", "【smile】+" }, AlbumNames());
            SortAlbumByObtained("buttonOrderDesc");
            Assert.Equal(new[] { "【smile】", "【smile】+", "【debut】", "【debut】+" }, AlbumNames());
            ToTitleAs(first, identifier);
        }
    }
}
