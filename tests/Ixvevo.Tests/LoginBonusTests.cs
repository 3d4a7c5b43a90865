using System.Linq;
using System.Text.Json;
using Host;
using Xunit;
using static Ixvevo.Tests.Play;

namespace Ixvevo.Tests
{
    /// <summary>Login bonus: the day's first arrival at My Page stamps the daily card and sends its reward to the present box.</summary>
    [Collection(GameTest.Collection)]
    public class LoginBonusTests : GameTest
    {
        static int Stamps() => ServerUser().GetProperty("LoginBonusStamps").TryGetProperty("1", out var n) ? n.GetInt32() : 0;

        static JsonElement[] Presents() => ServerUser().GetProperty("Presents").EnumerateArray().ToArray();

        [Fact]
        public void TheDaysFirstArrivalShowsTheNextStampAndGivesItsRewardTheSecondGivesNone()
        {
            ToMyPage();
            int stamps = Stamps();
            GameServer.Server.ClockShift += 24 * 3600;
            HpUIManager.ReqScreen(HpDef.eSCREENPATHTYPE.MY_PAGE);
            WaitFor(() => Ui.TryFind("DialogRewardSingle/V_REWARD_NAME")?.GetComponent<UnityEngine.UI.Text>().text.Length > 0 && Ui.InputOpen, "the day's reward");
            Assert.Equal(stamps + 1, Stamps());
            var got = Presents().Last(p => p.GetProperty("Message").GetString() == "Daily login bonus");
            Assert.Equal(HpDef.GetItemName(got.GetProperty("ItemId").GetInt32(), got.GetProperty("ItemType").GetString()) + " x" + got.GetProperty("Quantity").GetInt32(),
                TextAt("DialogRewardSingle/V_REWARD_NAME"));
            Assert.Equal("Card " + (stamps / 7 + 1), TextAt("StampCard(Clone)/sheetNumText"));

            ToMyPage();
            int presents = Presents().Length;
            bool shown = false;
            HpUIManager.ReqScreen(HpDef.eSCREENPATHTYPE.MY_PAGE);
            WaitFor(() => (shown |= HpUIManager.GetCurrentScreen()?.name == "ScreenLoginBonus") || HpUIManager.GetCurrentScreen()?.name == "ScreenMyPage" && Ui.TryFind("textUserName") != null && Ui.InputOpen, "My Page again");
            Assert.False(shown);
            Assert.Equal(stamps + 1, Stamps());
            Assert.Equal(presents, Presents().Length);
        }
    }
}
