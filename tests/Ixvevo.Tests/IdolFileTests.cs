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

        [Fact]
        public void AnIdolsFileShowsTheKizunaRateOfHerExpAndTheCardsHeldOfHer()
        {
            ToMyPage();
            TapWhenShown("afterStartingOutworkMenuButtons/btnMenu");
            WaitForScreen("ScreenMenu");
            TapWhenShown("idolFileBtn");
            WaitForScreen("ScreenIdolFileGroup");
            TapWhenShown("Item-0/thisButton");
            WaitFor(() => Ui.TryFind("nameText")?.GetComponent<UnityEngine.UI.Text>().text.EndsWith(">oi") == true, "Aoi's file");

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
    }
}
