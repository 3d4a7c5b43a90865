using System.Linq;
using Host;
using Xunit;
using static Ixvevo.Tests.Play;

namespace Ixvevo.Tests
{
    /// <summary>The idol file from the Menu: an idol's kizuna and album as the server keeps them.</summary>
    [Collection(GameTest.Collection)]
    public class IdolFileTests : GameTest
    {
        /// <summary>The level the exp reaches in the kizuna levels.</summary>
        static int Level(int exp) => HpMasterManager.GetMasterDataCharacterFriendshipLevels().Values.Where(l => l.exp <= exp).Select(l => l.level).DefaultIfEmpty(1).Max();

        /// <summary>From My Page through the Menu to the file of the idol at that place of the footer list.</summary>
        static void OpenFileOf(int item, string nameEnd)
        {
            ToMyPage();
            TapWhenShown("afterStartingOutworkMenuButtons/btnMenu");
            WaitForScreen("ScreenMenu");
            TapWhenShown("idolFileBtn");
            WaitForScreen("ScreenIdolFileGroup");
            TapWhenShown("Item-" + item + "/thisButton");
            WaitFor(() => Ui.TryFind("nameText")?.GetComponent<UnityEngine.UI.Text>().text.EndsWith(nameEnd) == true && Ui.InputOpen, nameEnd + "'s file");
        }

        [Fact]
        public void AnIdolsFileShowsTheKizunaRateOfHerExpAndTheCardsHeldOfHer()
        {
            OpenFileOf(0, ">oi");

            // Her kizuna with each partner, at the level its exp on the server reaches; the cards she has there that the album lists.
            var user = ServerUser();
            var kizunas = HpMasterManager.GetMasterDataCharacterFriendships().Values.Where(k => k.character1Id == 1 || k.character2Id == 1).ToList();
            int maxLevel = HpMasterManager.GetMasterDataCharacterFriendshipLevels().Values.Max(l => l.level);
            int reached = kizunas.Sum(k => Level(user.GetProperty("FriendshipExp").TryGetProperty(k.keyId.ToString(), out var exp) ? exp.GetInt32() : 0) - 1);
            var album = HpMasterManager.GetMasterData<HpMasterAlbumCards>().Values.Select(a => a.cardId).ToList();
            int cards = user.GetProperty("Cards").EnumerateArray().Select(c => c.GetInt32()).Distinct()
                .Count(c => HpMasterManager.GetMasterData<HpMasterCard>()[c].characterId == 1 && album.Contains(c));
            Assert.Equal(reached * 100 / (kizunas.Count * (maxLevel - 1)) + "%", TextAt("kizunaReleaseRateTexts0"));
            Assert.Equal(cards.ToString(), TextAt("cardAlbumReleaseNumTexts0"));
        }

        [Fact]
        public void TheVoicesOfAnIdolWithNoCardInTheAlbumStayClosed()
        {
            OpenFileOf(3, ">ai");
            Assert.Equal("0", TextAt("cardAlbumReleaseNumTexts0"));
            TapWhenShown("idolDetailView/idolDetailButton");
            TapWhenShown("idolDetailView/voiceListButton");
            WaitFor(() => Ui.TryFind("DialogMessageWindowSS/bodyText")?.GetComponent<UnityEngine.UI.Text>().text.Length > 0 && Ui.InputOpen, "the message");
            Assert.Equal("Voices of Dai open with a card of Dai.", TextAt("DialogMessageWindowSS/bodyText"));
            TapWhenShown("DialogMessageWindowSS/closeButton");
            WaitFor(() => Ui.TryFind("DialogMessageWindowSS") == null && Ui.InputOpen, "the message closed");
            Assert.Equal("ScreenIdolFileGroup", HpUIManager.GetCurrentScreen().name);
        }
    }
}
