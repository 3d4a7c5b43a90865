using System.Linq;
using Host;
using UnityEngine;
using Xunit;
using static Ixvevo.Tests.Play;

namespace Ixvevo.Tests
{
    /// <summary>The idol file: an idol's kizuna and album as the server keeps them.</summary>
    [Collection(GameTest.Collection)]
    public class IdolFileTests : GameTest
    {

        /// <summary>Opens the idol file as the Menu's idol file button does.</summary>
        static void OpenIdolFile()
        {
            HpUIManager.ReqScreen(HpDef.eSCREENPATHTYPE.IDOL_FILE, HpLoadingManager.eLOADTYPE.SCREEN_SHORT);
            WaitForScreen("ScreenIdolFileGroup");
        }

        [Fact]
        public void AnIdolsFileShowsHerKizunaRateAndTheCardsHeldOfHer()
        {
            ToMyPage();
            OpenIdolFile();
            TapWhenShown("IdolFileSelectItem(Clone)/thisButton");
            // A new user's kizuna are all at level 1; she holds one card of Aoi.
            WaitFor(() => Ui.TryFind("nameText")?.GetComponent<UnityEngine.UI.Text>().text.Contains("oi") == true, "Aoi's file");
            Assert.Equal("0%", TextAt("kizunaReleaseRateTexts0"));
            Assert.Equal("1", TextAt("cardAlbumReleaseNumTexts0"));
        }
    }
}
