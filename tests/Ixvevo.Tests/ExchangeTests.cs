/*
 * Drives the exchange screen from My Page through the Menu and checks both its texts and the
 * server's user record. The first test trades trade coins for stones. It reads the held coins and
 * the present count from the server, opens the Coin Shop list and confirms the trade dialog. It
 * then expects 3 fewer coins, one fewer stones in stock and one new present of 20 free stones. The
 * second test picks a Memo Exchange good that costs more memos than are held, and expects an
 * error, no exchange button and an unchanged memo count.
 */
using System.Linq;
using System.Text.Json;
using Host;
using Xunit;
using static Ixvevo.Tests.Play;

namespace Ixvevo.Tests
{
    /// <summary>The exchange shop from the Menu: a good traded for trade coins, a good the held items don't cover.</summary>
    [Collection(GameTest.Collection)]
    public class ExchangeTests : GameTest
    {
        /// <summary>
        /// Item ids as keys of the server user's Items object; Held looks them up by their decimal
        /// string.
        /// </summary>
        const int TradeCoin = 1001, VocalMemoS = 10000;

        /// <summary>
        /// An id missing from Items counts as 0 held, so a never-held item reads as zero rather
        /// than throwing.
        /// </summary>
        static int Held(JsonElement user, int itemId) =>
            user.GetProperty("Items").TryGetProperty(itemId.ToString(), out var n) ? n.GetInt32() : 0;

        /// <summary>The shown row (a list or a good) whose text at field is title.</summary>
        static string Row(string field, string title)
        {
            string row = null;
            // Only the first eight rows, Item-0 to Item-7, are searched for one whose text at
            // field equals title. WaitFor repeats the search until a row matches and input is
            // open, so a row outside those eight times out. The assignment inside the lambda
            // leaves the matching row's name in row for the return.
            WaitFor(() => (row = Enumerable.Range(0, 8).Select(i => "Item-" + i)
                .FirstOrDefault(r => Ui.TryFind(r + "/" + field)?.GetComponent<UnityEngine.UI.Text>().text == title)) != null && Ui.InputOpen, title);
            return row;
        }

        static void ToExchange()
        {
            ToMyPage();
            TapWhenShown("afterStartingOutworkMenuButtons/btnMenu");
            WaitForScreen("ScreenMenu");
            TapWhenShown("exchangeButton");
            WaitForScreen("ScreenExchange");
        }

        [Fact]
        public void StonesTradedForCoinsTakeThePriceGiveTheStonesAndLowerTheStock()
        {
            ToExchange();
            var before = ServerUser();
            // The present count is taken before the trade so the trade's present can be told apart
            // as the one added.
            int coins = Held(before, TradeCoin), presents = before.GetProperty("Presents").GetArrayLength();
            Assert.Equal(coins.ToString(), TextAt("coinsView/tradeCoinText"));
            // Coin Shop is a list row, not a good; tapping it shows its goods, and the Stones row
            // is looked up among those.
            TapWhenShown(Row("itemTitleText", "Coin Shop") + "/thisButton");
            string row = Row("titileText", "Stones");
            // The stock text reads like "5 left"; only its first word is parsed, and after the
            // trade "4 left" is expected.
            int left = int.Parse(TextAt(row + "/exchangeableCountText").Split(' ')[0]);

            TapWhenShown(row + "/exchangeButton");
            // Waits until the dialog has filled in its after-trade count, since that text stays
            // empty until the dialog is set up.
            WaitFor(() => Ui.TryFind("DialogExchange/thisView/srcItemCountToText")?.GetComponent<UnityEngine.UI.Text>().text.Length > 0 && Ui.InputOpen, "exchange dialog");
            Assert.Equal(coins.ToString(), TextAt("DialogExchange/thisView/srcItemCountFromText"));
            // The stones cost 3 coins, so with 10 held the dialog shows 10 going to 7.
            Assert.Equal((coins - 3).ToString(), TextAt("DialogExchange/thisView/srcItemCountToText"));
            TapWhenShown("DialogExchange/thisView/exchangeButton");
            WaitFor(() => Ui.TryFind("DialogSingleItemReceived/itemText") != null && Ui.InputOpen, "received dialog");
            Assert.Equal("Stones x20", TextAt("DialogSingleItemReceived/itemText"));
            TapWhenShown("DialogSingleItemReceived/closeButton");

            // Rows are searched afresh after the received dialog closes rather than reusing row,
            // because the list may show the good at another row.
            WaitFor(() => Enumerable.Range(0, 8).Any(i => Ui.TryFind("Item-" + i + "/titileText")?.GetComponent<UnityEngine.UI.Text>().text == "Stones"
                && Ui.TryFind("Item-" + i + "/exchangeableCountText")?.GetComponent<UnityEngine.UI.Text>().text == (left - 1) + " left") && Ui.InputOpen, "the stock lowered");
            Assert.Equal((coins - 3).ToString(), TextAt("coinsView/tradeCoinText"));
            var after = ServerUser();
            Assert.Equal(coins - 3, Held(after, TradeCoin));
            // The last present is taken as the one the trade added; the tuple compares its type,
            // id and quantity in one assert.
            var present = after.GetProperty("Presents").EnumerateArray().Last();
            Assert.Equal(presents + 1, after.GetProperty("Presents").GetArrayLength());
            Assert.Equal(("Point", (int)HpDef.ePOINT.STONE_FREE, 20),
                (present.GetProperty("ItemType").GetString(), present.GetProperty("ItemId").GetInt32(), present.GetProperty("Quantity").GetInt32()));
        }

        /// <summary>Memo Exchange shows its one list at once; its Platinum Memo costs 5 Vocal Memo S, more than a user holds.</summary>
        [Fact]
        public void AGoodTheHeldItemsDoNotCoverIsNotOfferedAndNothingIsTaken()
        {
            ToExchange();
            int memos = Held(ServerUser(), VocalMemoS);
            Assert.Equal("Memo Exchange", TextAt("categoryButton(Clone)#1/buttonTexts0"));
            TapWhenShown("categoryButton(Clone)#1/thisButton");
            TapWhenShown(Row("titileText", "Platinum Memo") + "/exchangeButton");
            WaitFor(() => Ui.TryFind("DialogExchange/thisView/errorLogText")?.GetComponent<UnityEngine.UI.Text>().text.Length > 0 && Ui.InputOpen, "exchange dialog");
            Assert.Equal("Not enough to trade.", TextAt("DialogExchange/thisView/errorLogText"));
            Assert.Equal(memos.ToString(), TextAt("DialogExchange/thisView/notExchangeSecItemCountText"));
            // When the held memos don't cover the price, the dialog offers no exchange button at
            // all.
            Assert.Null(Ui.TryFind("DialogExchange/thisView/exchangeButton"));
            TapWhenShown("DialogExchange/thisView/closeButton");
            WaitFor(() => Ui.TryFind("DialogExchange") == null && Ui.InputOpen, "dialog closed");
            // The server's memo count is read again to show that closing the dialog took nothing.
            Assert.Equal(memos, Held(ServerUser(), VocalMemoS));
        }
    }
}
