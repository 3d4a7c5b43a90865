using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using Host;
using UnityEngine;
using Xunit;
using static Ixvevo.Tests.Play;

namespace Ixvevo.Tests
{
    /// <summary>The idol file: an idol's kizuna and album as the server keeps them.</summary>
    public class IdolFileTests : GameTest
    {
        public IdolFileTests(BootDevice device) : base(device) { }

        /// <summary>Opens the idol file as the Menu's idol file button does.</summary>
        static void OpenIdolFile()
        {
            HpUIManager.ReqScreen(HpDef.eSCREENPATHTYPE.IDOL_FILE, HpLoadingManager.eLOADTYPE.SCREEN_SHORT);
            WaitForScreen("ScreenIdolFileGroup");
        }

        [Fact]
        public void AnIdolsFileShowsHerKizunaFromTheServerAndTheCardsHeldOfHer()
        {
            ToMyPage();
            // Work and lives raise kizuna on the server: here Aoi and Beni's (friendship 1) reaches level 3.
            uint userId = (uint)HpDef.GetUserID();
            Boot.Stop();
            string file = Path.Combine(Boot.StateDir, "state.json");
            var state = JsonNode.Parse(File.ReadAllText(file));
            var user = state["Users"].AsArray().Single(u => (uint)u["Id"] == userId);
            user["FriendshipExp"] = new JsonObject { ["1"] = 300 };
            File.WriteAllText(file, state.ToJsonString());
            Boot.Server = GameServer.Server.Start(Boot.Port, Boot.StateDir);
            // The client reads the kizuna anew as its initial loading does.
            bool read = false;
            HpUserData.GetUserKizunas().RequestAPI(() => read = true);
            WaitFor(() => read, "kizuna read");

            OpenIdolFile();
            TapWhenShown("IdolFileSelectItem(Clone)/thisButton");
            // Aoi's two kizuna (with Beni at 3 of 5, with Kiri at 1 of 5): (2 + 0) / (4 + 4).
            WaitFor(() => Ui.TryFind("nameText")?.GetComponent<UnityEngine.UI.Text>().text.Contains("oi") == true, "Aoi's file");
            Assert.Equal("25%", TextAt("kizunaReleaseRateTexts0"));
            Assert.Equal("1", TextAt("cardAlbumReleaseNumTexts0"));
        }
    }
}
