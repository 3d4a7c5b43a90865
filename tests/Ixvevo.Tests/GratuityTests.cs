using System;
using System.Linq;
using Host;
using UnityEngine;
using Xunit;
using static Ixvevo.Tests.Play;

namespace Ixvevo.Tests
{
    /// <summary>Gratuities of the cycle event: a second producer befriends the first and, on the festival's day, leaves him
    /// one and plays an episode's party live with him as a supporter, which leaves him another; the first receives both on
    /// arriving at My Page (the dialog names the sender; the produce points go to the present box), once; the sender gets
    /// the points the game's send dialog tells him for each.</summary>
    [Collection(GameTest.Collection)]
    public class GratuityTests : GameTest
    {
        static int GratuityPresents() =>
            ServerUser().GetProperty("Presents").EnumerateArray().Count(p => p.GetProperty("Message").GetString().StartsWith("Gratuities from"));

        /// <summary>The game's API call as its dialog sends it, waited for.</summary>
        static void Call<T>(HpAPIDef.eAPITYPE api, object request) where T : class
        {
            bool done = false;
            HpAPIManager.ReqAPI<T>(api, r => done = true, request);
            WaitFor(() => done, api.ToString());
        }

        [Fact]
        public void AFriendsGratuityAndTheOneHisPartyLiveLeftAreReceivedOnceOnMyPage()
        {
            ToMyPage();
            uint first = HpDef.GetUserID();
            string identifier = HpLocalDataManager.Get<string>("ClientId", string.Empty, "Auth");

            ToTitleAs(0, null);
            ToMyPage();
            uint second = HpDef.GetUserID();
            string secondIdentifier = HpLocalDataManager.Get<string>("ClientId", string.Empty, "Auth");
            string sender = ServerUser().GetProperty("Name").GetString();
            Call<HpResponseFriendDetail>(HpAPIDef.eAPITYPE.FRIEND_REQUEST, new HpRequestFriendRequest { friendId = first });
            ToTitleAs(first, identifier);
            ToMyPage();
            Call<HpResponseFriendDetail>(HpAPIDef.eAPITYPE.FRIEND_ACCEPT, new HpRequestFriendAccept { friendship_id = Math.Min(first, second) * 1000000UL + Math.Max(first, second) });

            ToTitleAs(second, secondIdentifier);
            OnCycleDay(CycleTests.FestivalDay, () =>
            {
                int senderPoints = ServerUser().GetProperty("ProducePoint").GetInt32();
                Call<HpResponseNull>(HpAPIDef.eAPITYPE.CYCLE_SEND_GRATUITIES, new HpRequestGratuities { cycleId = 1, receiverUserId = (int)first });
                var party = PlayCycleAutoLive("Cycle episode 1").partyLiveResult;
                Assert.Contains(party.supporters, s => s.id == first);
                Assert.Equal(senderPoints + 2 * HpDialogSendGratuity.GetAcquisitionPoint(), ServerUser().GetProperty("ProducePoint").GetInt32());
                CycleResultToTop();
            });

            ToTitleAs(first, identifier);
            int presents = GratuityPresents();
            ToMyPage();
            WaitFor(() => Ui.TryFind("Item-0/producerNameText") != null && Ui.InputOpen, "the gratuity dialog");
            Assert.Equal(sender, TextAt("Item-0/producerNameText"));
            Assert.Equal("x2", TextAt("Item-0/gratuityCountText"));
            Assert.Equal(" x" + 2 * int.Parse(HpMasterManager.GetMasterDataConst()["gratuities_quantity"].value), TextAt("DialogReceiveGratuity/receiveNumText"));
            Assert.Equal("1 producers left you gratuities. The produce points were sent to the present box.", TextAt("DialogReceiveGratuity/receiveText"));
            Assert.Equal(presents + 1, GratuityPresents());
            TapWhenShown("DialogReceiveGratuity/closeButton");
            WaitFor(() => Ui.TryFind("DialogReceiveGratuity") == null && Ui.InputOpen, "the dialog closed");

            HpUIManager.ReqScreen(HpDef.eSCREENPATHTYPE.MY_PAGE, HpLoadingManager.eLOADTYPE.SCREEN_SHORT);
            Engine.Step(30);
            ToMyPage();
            Engine.Step(120);
            Assert.Null(Ui.TryFind("DialogReceiveGratuity"));
            Assert.Equal(presents + 1, GratuityPresents());
        }
    }
}
