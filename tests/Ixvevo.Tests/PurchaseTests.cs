/*
 * Tests the shop reached from the Menu against a test store whose purchases return whatever
 * receipt TestPurchaseReceipt builds, and fail while it is null. ToShop enables the store and
 * passes the birthday check, Receipt builds the store's nested receipt, and Dispose restores both
 * static store settings. Stone and present counts are compared with server snapshots taken before
 * each step.
 */
using System;
using System.Linq;
using System.Text.Json;
using Host;
using UnityEngine.Purchasing;
using Xunit;
using static Ixvevo.Tests.Play;

namespace Ixvevo.Tests
{
    /// <summary>The purchase shop from the menu: stones through the store (which pays only when this test's own call
    /// says so), item packs for stones.</summary>
    [Collection(GameTest.Collection)]
    public class PurchaseTests : GameTest
    {
        /// <summary>
        /// Counter shared by every receipt this class builds, so each orderId and TransactionID is
        /// distinct.
        /// </summary>
        static int orders;

        static string Shown(string path) => Ui.TryFind(path)?.GetComponent<UnityEngine.UI.Text>().text;

        static int Stones(JsonElement user, string kind) => user.GetProperty(kind).GetInt32();

        /// <summary>How many of an item wait in the user's present box.</summary>
        static int Sent(JsonElement user, int item) => user.GetProperty("Presents").EnumerateArray()
            .Where(p => p.GetProperty("ItemType").GetString() == "Item" && p.GetProperty("ItemId").GetInt32() == item).Sum(p => p.GetProperty("Quantity").GetInt32());

        /// <summary>The store's receipt of a purchase: its purchase data signed with the given signature (the store's
        /// own when none is given).</summary>
        static string Receipt(Product product, Func<string, string> sign)
        {
            // The purchase data is serialized first, because the signature is computed over this
            // exact string. The pre-increment numbers the first receipt 1.
            string purchase = JsonSerializer.Serialize(new
            {
                orderId = "GPA.test-" + Guid.NewGuid().ToString("N") + "-" + ++orders, packageName = "test.app", productId = product.definition.id,
                purchaseTime = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(), purchaseState = 0, purchaseToken = Guid.NewGuid().ToString("N"),
            });
            // The purchase JSON travels as a string inside the payload, which is itself a string
            // inside the outer receipt.
            string payload = JsonSerializer.Serialize(new { json = purchase, signature = sign(purchase) });
            // TransactionID reuses the counter value already taken by the orderId.
            return JsonSerializer.Serialize(new { Store = "GooglePlay", TransactionID = "test-" + orders, Payload = payload });
        }

        /// <summary>From My Page to the shop's stone products, the store there; a first visit gives the birthday.</summary>
        static void ToShop()
        {
            ToMyPage();
            // Lets the shop see a store. Purchases still fail until a receipt builder is set.
            UnityPurchasing.TestStoreAvailable = true;
            TapWhenShown("btnMenu");
            TapWhenShown("shopBtn");
            WaitFor(() => (Ui.TryFind("DialogPurchaseBirthdayInput") != null || Ui.TryFind("Cell-1/thisButton") != null) && Ui.InputOpen, "birthday or products");
            // The birthday dialog shows only while the server has no birthday kept. Otherwise the
            // products show directly.
            if (Ui.TryFind("DialogPurchaseBirthdayInput") != null)
            {
                TypeWhenShown("DialogPurchaseBirthdayInput/yearInputText", "1990");
                TypeWhenShown("DialogPurchaseBirthdayInput/monthInputText", "4");
                TypeWhenShown("DialogPurchaseBirthdayInput/dayInputText", "12");
                TapWhenShown("DialogPurchaseBirthdayInput/okButton");
                WaitFor(() => Ui.TryFind("DialogPurchaseAgeInputConfirm") != null && Ui.InputOpen, "the birthday to confirm");
                UnityEngine.Engine.Step(10);
                TapWhenShown("DialogPurchaseAgeInputConfirm/inputtingParent/okButton");
                // The typed birthday is expected as midnight UTC in Unix seconds.
                WaitFor(() => ServerUser().GetProperty("Birthday").GetInt64() == new DateTimeOffset(1990, 4, 12, 0, 0, 0, TimeSpan.Zero).ToUnixTimeSeconds(), "the birthday kept");
            }
            WaitFor(() => Shown("Cell-1/nameText")?.Length > 0 && Ui.InputOpen, "stone products");
        }

        /// <summary>
        /// Restores the static store settings so later tests in the collection start with no store
        /// and no receipt.
        /// </summary>
        public override void Dispose()
        {
            UnityPurchasing.TestStoreAvailable = false;
            UnityPurchasing.TestPurchaseReceipt = null;
            base.Dispose();
        }

        [Fact]
        public void StonesAreAddedOnlyForAPaidReceiptAndAPaidOnlyItemPackTakesThem()
        {
            ToShop();
            Assert.Equal("60 stones", TextAt("Cell-0/nameText"));
            var before = ServerUser();

            TapWhenShown("Cell-0/thisButton");
            // No receipt builder is set yet, so this purchase must fail and leave paid stones
            // unchanged.
            WaitFor(() => Shown("DialogMessageWindowSS/bodyText") == "The purchase was not completed: purchases are not available."
                && Ui.InputOpen, "the purchase failed");
            TapWhenShown("DialogMessageWindowSS/Buttons/Button(Clone)");
            Assert.Equal(Stones(before, "PaidStone"), Stones(ServerUser(), "PaidStone"));

            UnityPurchasing.TestPurchaseReceipt = p => Receipt(p, GameServer.PlayStore.Sign);
            TapWhenShown("Cell-0/thisButton");
            WaitFor(() => Shown("DialogPurchaseResult/mStarNumText")?.Length > 0 && Ui.InputOpen, "the purchase result");
            var paid = ServerUser();
            Assert.Equal(Stones(before, "PaidStone") + 60, Stones(paid, "PaidStone"));
            // The result dialog shows the total of free and paid stones, not only the 60 just
            // bought.
            Assert.Equal((Stones(paid, "FreeStone") + Stones(paid, "PaidStone")).ToString(), TextAt("DialogPurchaseResult/mStarNumText"));
            TapWhenShown("DialogPurchaseResult/okButton");

            TapWhenShown("switchPurchaseItemPackButton");
            TapWhenShown("Item-1/thisButton");
            WaitFor(() => Shown("DialogItemPurchaseConfirm/V_DESCRIPTION") == "Spend 60 paid stones on Limit Break Pack?" && Ui.InputOpen, "the pack's confirmation");
            TapWhenShown("DialogItemPurchaseConfirm/okBtn");
            WaitFor(() => Shown("DialogMessageWindowSS/bodyText") == "You bought Limit Break Pack." && Ui.InputOpen, "the pack bought");
            TapWhenShown("DialogMessageWindowSS/Buttons/Button(Clone)");
            var bought = ServerUser();
            // The pack takes 60 paid stones and no free ones. Its items go to the present box, one
            // of item 16000 and three of item 29000.
            Assert.Equal(Stones(paid, "PaidStone") - 60, Stones(bought, "PaidStone"));
            Assert.Equal(Stones(paid, "FreeStone"), Stones(bought, "FreeStone"));
            Assert.Equal(Sent(paid, 16000) + 1, Sent(bought, 16000));
            Assert.Equal(Sent(paid, 29000) + 3, Sent(bought, 29000));
            TapWhenShown("buttonBack");
            WaitForScreen("ScreenMenu");
        }

        /// <summary>A receipt whose purchase data the store did not sign is refused by the server and pays nothing.</summary>
        [Fact]
        public void AReceiptTheStoreDidNotSignPaysNothing()
        {
            ToShop();
            var before = ServerUser();
            // The signature is computed over the purchase data with purchaseState changed from 0
            // to 1, while the receipt carries state 0. The signature therefore does not match the
            // data the server checks.
            UnityPurchasing.TestPurchaseReceipt = p => Receipt(p, json => GameServer.PlayStore.Sign(json.Replace("\"purchaseState\":0", "\"purchaseState\":1")));
            TapWhenShown("Cell-1/thisButton");
            WaitFor(() => Shown("bodyText") == "The store's receipt could not be verified." && Ui.InputOpen, "the receipt refused");
            Assert.Equal(Stones(before, "PaidStone"), Stones(ServerUser(), "PaidStone"));
            Assert.Null(Ui.TryFind("DialogPurchaseResult"));
            TapWhenShown("DialogErrorMessageWindow/Buttons/Button(Clone)");
            TapWhenShown("buttonBack");
            WaitForScreen("ScreenMenu");
        }
    }
}
