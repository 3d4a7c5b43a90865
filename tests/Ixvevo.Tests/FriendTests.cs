/*
 * Drives the game's UI with two users on one server. The first user's ID and ClientId are kept,
 * then the device's Auth data is emptied so that a second user signs up. The second user finds the
 * first by ID and sends a request. The device then signs back in as the first user, who accepts
 * the request from the requested tab. Every check compares the screens with the server's
 * state.json under Boot.StateDir. A second test searches an ID past the state's NextUserId and
 * expects the error dialog.
 */
using System.IO;
using System.Linq;
using System.Text.Json;
using Host;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Ixvevo.Tests.Play;

namespace Ixvevo.Tests
{
    /// <summary>Friends from the menu: a second user signs up on the same server, finds the first by his ID and sends a
    /// request, which the first accepts from his list.</summary>
    [Collection(GameTest.Collection)]
    public class FriendTests : GameTest
    {
        /// <summary>
        /// Parses the state file again on each call, so it reflects the server's latest writes;
        /// Single throws when no user, or more than one user, has that Id.
        /// </summary>
        static JsonElement StateUser(uint id) =>
            JsonDocument.Parse(File.ReadAllText(Path.Combine(Boot.StateDir, "state.json"))).RootElement
                .GetProperty("Users").EnumerateArray().Single(u => u.GetProperty("Id").GetUInt32() == id);

        /// <summary>
        /// The named property is an array of user IDs, so an empty list gives an empty array.
        /// </summary>
        static uint[] Ids(JsonElement user, string list) => user.GetProperty(list).EnumerateArray().Select(e => e.GetUInt32()).ToArray();

        /// <summary>The device forgets its user (its Auth data emptied) and goes back to the title; the engine's
        /// process-wide singletons rule out a second boot in one process.</summary>
        static void ToTitleAs(uint userId, string identifier)
        {
            // Zero means a fresh sign-up, and the identifier is then ignored; otherwise the ID and
            // identifier are stored for the device to sign in with.
            if (userId == 0) { HpLocalDataManager.DeleteAll("Auth"); HpLocalDataManager.Save("Auth"); }
            else HpDef.SaveUserId(userId, identifier);
            HpAPIDef.s_ACCESS_TOKEN = string.Empty;
            HpUIManager.ReqScreen(HpDef.eSCREENPATHTYPE.TITLE, HpLoadingManager.eLOADTYPE.SCREEN_SHORT);
            WaitForScreen("ScreenTitle");
        }

        static void ToFriendList()
        {
            TapWhenShown("afterStartingOutworkMenuButtons/btnMenu");
            TapWhenShown("ScreenMenu/friendBtn");
            WaitForScreen("ScreenFriendList");
        }

        /// <summary>
        /// The dialog's field is typed into only after 10 frames and once input is open, and two
        /// frames pass before the search tap.
        /// </summary>
        static void SearchId(string id)
        {
            TapWhenShown("buttonSearchByID");
            Engine.Step(10);
            WaitFor(() => Ui.TryFind("DialogFriendSearch/inputText") != null && Ui.InputOpen, "search dialog");
            Ui.Type("DialogFriendSearch/inputText", id);
            Engine.Step(2);
            TapWhenShown("DialogFriendSearch/buttonSearch");
        }

        /// <summary>A button of a dialog opening: its handlers are set when it starts.</summary>
        static void TapInDialog(string path)
        {
            Engine.Step(10);
            TapWhenShown(path);
        }

        /// <summary>The list item of the open tab showing that producer's name.</summary>
        static string ItemOf(string name)
        {
            // Scans rows Item-0 to Item-49 until one shows the name; a name in none of these 50
            // rows fails the wait, and with duplicate names the lowest index is returned.
            WaitFor(() => Enumerable.Range(0, 50).Any(i => Ui.TryFind("Item-" + i + "/textPlayerName")?.GetComponent<Text>().text == name) && Ui.InputOpen, name + " in the list");
            return "Item-" + Enumerable.Range(0, 50).First(i => Ui.TryFind("Item-" + i + "/textPlayerName")?.GetComponent<Text>().text == name);
        }

        [Fact]
        public void ARequestFromASecondUserAcceptedShowsInBothFriendLists()
        {
            ToMyPage();
            uint first = HpDef.GetUserID();
            // The first user's ClientId from the Auth store is kept so that ToTitleAs can sign him
            // back in after the second user is done.
            string identifier = HpLocalDataManager.Get<string>("ClientId", string.Empty, "Auth");
            // Counts the requests already pending for the first user; the menu badge is later
            // expected one higher, e.g. 2 pending before gives "3".
            int waiting = Ids(ServerUser(), "FriendRequestsReceived").Length;

            ToTitleAs(0, null);
            ToMyPage();
            uint second = HpDef.GetUserID();
            // A different ID shows that emptying Auth made the server create a new user rather
            // than sign the first user back in.
            Assert.NotEqual(first, second);
            ToFriendList();
            SearchId(first.ToString());
            WaitForScreen("ScreenProducer");
            Assert.Equal(StateUser(first).GetProperty("Name").GetString(), TextAt("ScreenProducer/txtUserName"));
            TapWhenShown("objOtherRoot/btnRequest");
            TapInDialog("DialogFriendRequest/okButton");
            TapInDialog("DialogMessageWindowSS/closeButton");
            WaitFor(() => Ui.TryFind("objRequestRoot/btnCancelRequest") != null && Ui.InputOpen, "the request pending");
            Assert.Contains(first, Ids(StateUser(second), "FriendRequestsSent"));

            ToTitleAs(first, identifier);
            ToMyPage();
            Assert.Equal(first, HpDef.GetUserID());
            TapWhenShown("afterStartingOutworkMenuButtons/btnMenu");
            WaitForScreen("ScreenMenu");
            Assert.Equal((waiting + 1).ToString(), TextAt("ScreenMenu/V_FRIEND_REQUESTED_NUM"));
            TapWhenShown("ScreenMenu/friendBtn");
            WaitForScreen("ScreenFriendList");
            TapWhenShown("tabRequested");
            string secondName = StateUser(second).GetProperty("Name").GetString();
            TapWhenShown(ItemOf(secondName) + "/buttonProfile");
            WaitForScreen("ScreenProducer");
            TapWhenShown("objApprovalRoot/btnApprovalOK");
            TapInDialog("DialogFriendRequest/okButton");
            WaitFor(() => Ui.TryFind("DialogMessageWindowSS/bodyText") != null && Ui.InputOpen, "the result");
            Assert.Equal(secondName + " is now your colleague.", TextAt("DialogMessageWindowSS/bodyText"));
            TapInDialog("DialogMessageWindowSS/closeButton");
            TapWhenShown("HpUIScreenTitle(Clone)/buttonBack");
            WaitForScreen("ScreenFriendList");
            WaitFor(() => Ui.InputOpen, "the list back");
            Assert.NotNull(Ui.TryFind("itemParent/Requested(Clone)"));
            TapWhenShown("tabFriend");
            ItemOf(secondName);

            // Read as the first user; friendCountText must begin with the friend count and a
            // slash, e.g. one friend gives "1/".
            var friends = Ids(ServerUser(), "Friends");
            Assert.Contains(second, friends);
            Assert.Contains(first, Ids(StateUser(second), "Friends"));
            Assert.StartsWith(friends.Length + "/", TextAt("friendCountText"));
        }

        /// <summary>An ID no producer has is refused by the server, and no profile opens.</summary>
        [Fact]
        public void SearchingAnUnknownIdShowsTheRefusal()
        {
            ToMyPage();
            ToFriendList();
            // The ID is 100 past the NextUserId that the state file keeps, which the test takes as
            // held by no producer.
            uint unknown = JsonDocument.Parse(File.ReadAllText(Path.Combine(Boot.StateDir, "state.json"))).RootElement.GetProperty("NextUserId").GetUInt32() + 100;
            SearchId(unknown.ToString());
            WaitFor(() => Ui.TryFind("DialogErrorMessageWindow/bodyText")?.GetComponent<Text>().text.Length > 0 && Ui.InputOpen, "the refusal");
            Assert.Equal("No producer has this ID.", TextAt("DialogErrorMessageWindow/bodyText"));
            TapInDialog("DialogErrorMessageWindow/Buttons/Button(Clone)");
            WaitFor(() => Ui.TryFind("DialogErrorMessageWindow") == null && Ui.InputOpen, "the refusal closed");
            Assert.Equal("ScreenFriendList", HpUIManager.GetCurrentScreen().name);
            // The search dialog may still be open behind the refusal; it is closed only if it is
            // present.
            if (Ui.TryFind("DialogFriendSearch/buttonClose") != null) TapWhenShown("DialogFriendSearch/buttonClose");
        }
    }
}
