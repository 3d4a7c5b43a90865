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
        const string Badge = "newPresentIconParent/Badge(Clone)/V_BADGE_TEXT";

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
            Assert.True(presents.Count >= 3, "the new user's presents");
            Assert.Equal(presents.Count.ToString(), TextAt(Badge));

            TapWhenShown("btnPresent");
            TapWhenShown("Item-0/receiveButton");
            TapWhenShown("DialogPresentBoxSingleReceived/closeButton");
            WaitFor(() => Ui.TryFind("DialogPresentBox") != null && Ui.TryFind("Item-0/receiveButton") != null && Ui.InputOpen, "the box again");
            Assert.Equal((presents.Count - 1).ToString(), TextAt(Badge));
            var first = presents[0];
            Assert.Equal(Held(before, first.type, first.id) + (first.type == "Card" ? 1 : first.quantity), Held(ServerUser(), first.type, first.id));

            TapWhenShown("DialogPresentBox/receiveCollectButton");
            TapWhenShown("DialogPresentBoxMultiReceived/closeButton");
            WaitFor(() => Ui.TryFind("DialogPresentBoxMultiReceived") == null && Ui.TryFind(Badge) == null && Ui.InputOpen, "the box emptied");
            var after = ServerUser();
            Assert.Equal(0, after.GetProperty("Presents").GetArrayLength());
            foreach (var p in presents.Skip(1).GroupBy(p => (p.type, p.id)))
                Assert.Equal(Held(before, p.Key.type, p.Key.id) + p.Sum(x => x.type == "Card" ? 1 : x.quantity), Held(after, p.Key.type, p.Key.id));
        }
    }
}
