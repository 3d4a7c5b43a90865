/*
 * Drives the game's screens through fixed taps and waits, then checks what they show against the
 * user record ServerUser returns from the server. Each test reads that record before acting, so
 * its assertions are differences from a starting state. Held turns any reward kind into one held
 * count.
 */
using System.Linq;
using System.Text.Json;
using Host;
using Xunit;
using static Ixvevo.Tests.Play;

namespace Ixvevo.Tests
{
    /// <summary>Presents from My Page's box: what is received is held by the user as the server keeps it.</summary>
    [Collection(GameTest.Collection)]
    public class PresentTests : GameTest
    {
        /// <summary>
        /// UI path of My Page's present badge. Its text is the number of presents waiting, and it
        /// disappears once the box is empty.
        /// </summary>
        const string Badge = "newPresentIconParent/Badge(Clone)/V_BADGE_TEXT";

        /// <summary>
        /// Points read Money for the money enum id and FreeStone for any other id. Cards count the
        /// Cards entries equal to id, so [3,5,3] with id 3 gives 2. Anything else reads Items keyed
        /// by the id as a string, or 0 when that key is absent.
        /// </summary>
        static int Held(JsonElement user, string type, int id) =>
            type == "Point" ? user.GetProperty(id == (int)HpDef.ePOINT.MONEY ? "Money" : "FreeStone").GetInt32()
            : type == "Card" ? user.GetProperty("Cards").EnumerateArray().Count(c => c.GetInt32() == id)
            : user.GetProperty("Items").TryGetProperty(id.ToString(), out var n) ? n.GetInt32() : 0;

        [Fact]
        public void PresentsReceivedFromTheBoxAreHeldAndTheBoxEmpties()
        {
            ToMyPage();
            var before = ServerUser();
            var presents = before.GetProperty("Presents").EnumerateArray()
                .Select(p => (type: p.GetProperty("ItemType").GetString(), id: p.GetProperty("ItemId").GetInt32(), quantity: p.GetProperty("Quantity").GetInt32())).ToList();
            // Three or more presents leave at least two for the collect-all after one is received
            // singly.
            Assert.True(presents.Count >= 3, "the new user's presents");
            Assert.Equal(presents.Count.ToString(), TextAt(Badge));

            TapWhenShown("btnPresent");
            TapWhenShown("Item-0/receiveButton");
            TapWhenShown("DialogPresentBoxSingleReceived/closeButton");
            // The badge is read only once the box's list is shown again with open input.
            WaitFor(() => Ui.TryFind("DialogPresentBox") != null && Ui.TryFind("Item-0/receiveButton") != null && Ui.InputOpen, "the box again");
            Assert.Equal((presents.Count - 1).ToString(), TextAt(Badge));
            var first = presents[0];
            // Row Item-0 is taken to be presents[0]. A card adds one entry whatever its quantity,
            // and other kinds add their quantity.
            Assert.Equal(Held(before, first.type, first.id) + (first.type == "Card" ? 1 : first.quantity), Held(ServerUser(), first.type, first.id));

            TapWhenShown("DialogPresentBox/receiveCollectButton");
            TapWhenShown("DialogPresentBoxMultiReceived/closeButton");
            WaitFor(() => Ui.TryFind("DialogPresentBoxMultiReceived") == null && Ui.TryFind(Badge) == null && Ui.InputOpen, "the box emptied");
            var after = ServerUser();
            Assert.Equal(0, after.GetProperty("Presents").GetArrayLength());
            // Grouping sums presents of the same kind and id. For example, two of item 5 with
            // quantities 2 and 3 must raise its count by 5.
            foreach (var p in presents.GroupBy(p => (p.type, p.id)))
                Assert.Equal(Held(before, p.Key.type, p.Key.id) + p.Sum(x => x.type == "Card" ? 1 : x.quantity), Held(after, p.Key.type, p.Key.id));
        }

        /// <summary>Hall concert costs more AP than a user holds at most, so its start offers the recovery.</summary>
        [Fact]
        public void StaminaShortForAQuestIsRecoveredWithAnItemTheServerTakes()
        {
            ToMyPage();
            var before = ServerUser();
            int ap = before.GetProperty("Ap").GetInt32(), drinks = Held(before, "Item", 29000);
            TapWhenShown("btnPRODUCE");
            TapWhenShown("mainStoryButton");
            WaitFor(() => Ui.TryFind("Item-1/imageSelected") != null && Ui.InputOpen, "chapter 1 centred");
            Ui.Tap("Item-1/buttonGoToNext");
            WaitFor(() => Ui.TryFind("Item-0/textTitle")?.GetComponent<UnityEngine.UI.Text>().text == "Hall concert", "quest list");
            TapWhenShown("Item-0/button");
            WaitFor(() => Ui.TryFind("ScreenConfirmPrepare(Clone)/textCost")?.GetComponent<UnityEngine.UI.Text>().text == "30" && Ui.InputOpen, "confirm screen");
            TapWhenShown("buttonStartProduceByAP");
            WaitFor(() => Ui.TryFind("DialogStaminaLpRecovery/titleText")?.GetComponent<UnityEngine.UI.Text>().text.Length > 0 && Ui.InputOpen, "recovery offered");
            TapWhenShown("DialogStaminaLpRecovery/useItemButton");
            WaitFor(() => Ui.TryFind("Item-0/itemNameText") != null && Ui.InputOpen, "recovery items");
            Assert.Equal("Stamina Drink", TextAt("Item-0/itemNameText"));
            TapWhenShown("Item-0/selectButton");
            WaitFor(() => Ui.TryFind("DialogConfirmUseRecoveryItem/confirmUseText")?.GetComponent<UnityEngine.UI.Text>().text.Length > 0 && Ui.InputOpen, "use confirmed");
            TapWhenShown("DialogConfirmUseRecoveryItem/useButton");
            WaitFor(() => Ui.TryFind("DialogStaminaLpRecoveryComplete/afterValueText") != null && Ui.InputOpen, "recovery complete");
            var after = ServerUser();
            Assert.Equal(int.Parse(TextAt("DialogStaminaLpRecoveryComplete/beforeValueText")) + 5, int.Parse(TextAt("DialogStaminaLpRecoveryComplete/afterValueText")));
            // Server AP may rise by 5 or 6 over the value read at the start, one more than the
            // dialog's 5.
            Assert.InRange(after.GetProperty("Ap").GetInt32() - ap, 5, 6);
            Assert.Equal(drinks - 1, Held(after, "Item", 29000));
            TapWhenShown("DialogStaminaLpRecoveryComplete/okButton");
            WaitFor(() => Ui.TryFind("DialogStaminaLpRecoveryComplete") == null && Ui.InputOpen, "dialog closed");
        }

        /// <summary>A support ticket's name the server refuses (blank) opens the name input again; the ticket stays held.</summary>
        [Fact]
        public void ARefusedSupportProducerNameOpensTheNameInputAgainAndKeepsTheTicket()
        {
            ToMyPage();
            int tickets = Held(ServerUser(), "Item", 17000);
            TapWhenShown("afterStartingOutworkMenuButtons/btnMenu");
            WaitForScreen("ScreenMenu");
            TapWhenShown("itemListBtn");
            WaitForScreen("ScreenItemList");
            string row = null;
            // Scans rows Item-0 to Item-19 for the one named Support Ticket. The assignment inside
            // the lambda keeps the matched path, and the wait continues while no row matches.
            WaitFor(() => (row = Enumerable.Range(0, 20).Select(i => "Item-" + i).FirstOrDefault(r => Ui.TryFind(r + "/itemNameText")?.GetComponent<UnityEngine.UI.Text>().text == "Support Ticket")) != null && Ui.InputOpen, "the ticket");
            TapWhenShown(row + "/useButton");
            TypeWhenShown("DialogInputSupportProducerName/inputProducerNameField/buttonArea", "   ");
            TapWhenShown("DialogInputSupportProducerName/confirmButton");
            TapWhenShown("DialogConfirmSupportProducerName/confirmButton");
            WaitFor(() => Ui.TryFind("DialogConfirmSupportProducerName") == null && Ui.TryFind("DialogInputSupportProducerName") != null && Ui.InputOpen, "the name input again");
            // The refused name leaves item 17000's count as it was read before the ticket was
            // used.
            Assert.Equal(tickets, Held(ServerUser(), "Item", 17000));
        }
    }
}
