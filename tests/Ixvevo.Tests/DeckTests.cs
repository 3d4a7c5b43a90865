/*
 * Opens the main unit edit from My Page and puts Beni's card in unit 1's first slot. It then saves
 * and waits for the server to store the change. Finally it reopens the edit to check that the
 * saved members come back.
 */
using Host;
using UnityEngine;
using Xunit;
using static Ixvevo.Tests.Play;

namespace Ixvevo.Tests
{
    /// <summary>Deck edit from My Page: members swapped and saved come back from the server.</summary>
    [Collection(GameTest.Collection)]
    public class DeckTests : GameTest
    {
        const string Slot0 = "unitInertList/Item-0/FaceIconParent/FaceIcon(Clone)";
        const string Slot1 = "unitInertList/Item-0/FaceIconParent/FaceIcon(Clone)#1";
        const string Name = "/textParent/FaceIconTextMiddle(Clone)/textCharacterName";

        static void OpenMainUnits()
        {
            TapWhenShown("afterStartingOutworkMenuButtons/btnDeckEdit");
            // The description dialog may come first, so either it or the deck type button is
            // waited for, and the dialog is closed when present.
            WaitFor(() => (Ui.TryFind("DialogImageDescription") != null || Ui.TryFind("buttonNormalDeck") != null) && Ui.InputOpen, "deck type select");
            if (Ui.TryFind("DialogImageDescription") != null) Ui.Tap("DialogImageDescription/buttonClose");
            TapWhenShown("buttonNormalDeck");
            WaitFor(() => Ui.TryFind(Slot0 + Name) != null && Ui.InputOpen, "unit 1");
        }

        /// <summary>The list's face icon of Beni's card 102 (the list's order follows the cards the user holds).</summary>
        static string Beni()
        {
            // Scans the first 20 list items and returns the face button of the one holding card
            // 102, or null, so WaitFor keeps polling.
            for (int i = 0; i < 20; i++)
                if (Ui.TryFind("Item-" + i + "/FaceIconParent/FaceIcon(Clone)")?.GetComponent<HpFaceIcon>().GetUserCard()?.cardId == 102)
                    return "Item-" + i + "/FaceIconParent/FaceIcon(Clone)/ButtonFaceIcon";
            return null;
        }

        [Fact]
        public void MembersSwappedAndSavedComeBackOnTheNextOpen()
        {
            ToMyPage();
            OpenMainUnits();
            Assert.Equal("Aoi", TextAt(Slot0 + Name));

            TapWhenShown(Slot0 + "/ButtonFaceIcon");
            WaitFor(() => Beni() != null && Ui.InputOpen, "Beni's card in the list");
            Ui.Tap(Beni());
            Engine.Step();
            TapWhenShown("DialogIdolReplace/buttonDecide");
            TapWhenShown("buttonSave");
            WaitFor(() => ServerUser().GetProperty("Decks")[0].GetProperty("Cards")[0].GetUInt64() % 1000000 == 102, "unit 1 saved");

            TapWhenShown("HpUIScreenTitle(Clone)/buttonBack");
            WaitForScreen("ScreenMyPage");
            OpenMainUnits();
            Assert.Equal("Beni", TextAt(Slot0 + Name));
            // Aoi, who was in the first slot, is now expected in the second.
            Assert.Equal("Aoi", TextAt(Slot1 + Name));
        }
    }
}
