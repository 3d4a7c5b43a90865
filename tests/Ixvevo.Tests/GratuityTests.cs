using System.Linq;
using Host;
using UnityEngine;
using Xunit;
using static Ixvevo.Tests.Play;

namespace Ixvevo.Tests
{
    /// <summary>Gratuities of the cycle event: a second producer, entered in the event, leaves two for the first, who
    /// receives it on arriving at My Page (the dialog names the sender; the produce points go to the present box), once;
    /// the sender gets the points the game's send dialog tells him.</summary>
    [Collection(GameTest.Collection)]
    public class GratuityTests : GameTest
    {
        static int GratuityPresents() =>
            ServerUser().GetProperty("Presents").EnumerateArray().Count(p => p.GetProperty("Message").GetString().StartsWith("Gratuities from"));

        [Fact]
        public void GratuitiesAnotherProducerLeftAreReceivedOnceOnMyPage()
        {
            ToMyPage();
            uint first = HpDef.GetUserID();
            string identifier = HpLocalDataManager.Get<string>("ClientId", string.Empty, "Auth");

            ToTitleAs(0, null);
            ToMyPage();
            string sender = ServerUser().GetProperty("Name").GetString();
            int senderPoints = ServerUser().GetProperty("ProducePoint").GetInt32();
            TapWhenShown("btnPRODUCE");
            TapWhenShown("subEventStoryButton");
            WaitForScreen("ScreenCycleEvent");
            int left = 0;
            for (int i = 0; i < 2; i++)
                HpAPIManager.ReqAPI<HpResponseNull>(HpAPIDef.eAPITYPE.CYCLE_SEND_GRATUITIES, r => left++,
                    new HpRequestGratuities { cycleId = 1, receiverUserId = (int)first });
            WaitFor(() => left == 2, "two gratuities left");
            Assert.Equal(senderPoints + 2 * HpDialogSendGratuity.GetAcquisitionPoint(), ServerUser().GetProperty("ProducePoint").GetInt32());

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
