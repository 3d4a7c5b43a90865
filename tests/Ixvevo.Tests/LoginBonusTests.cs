/*
 * These tests drive the game's UI through the hosted engine against a local game server, then read
 * the server's saved user to check what each step changed. Stamps and Presents re-read that user
 * on every call, so a value taken before an action can be compared with one taken after. Most
 * checks move the server clock with ClockShift so that the next My Page request counts as a new
 * day. Every test starts from ToMyPage.
 */
using System;
using System.Linq;
using System.Net.Http;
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
        /// <summary>
        /// The stamps object is keyed by the bonus id as a string, and a missing key means no stamp
        /// yet, so the result is 0. The default 1 is the daily card; the tests read 3 for the
        /// birthday bonus.
        /// </summary>
        static int Stamps(int bonus = 1) => ServerUser().GetProperty("LoginBonusStamps").TryGetProperty(bonus.ToString(), out var n) ? n.GetInt32() : 0;

        static JsonElement[] Presents() => ServerUser().GetProperty("Presents").EnumerateArray().ToArray();

        [Fact]
        public void TheDaysFirstArrivalShowsTheNextStampAndGivesItsRewardTheSecondGivesNone()
        {
            ToMyPage();
            int stamps = Stamps(), birthdays = Stamps(3);
            // Adding a full day of seconds makes the next My Page request the day's first arrival.
            // The shift adds to whatever earlier shifts left behind.
            GameServer.Server.ClockShift += 24 * 3600;
            HpUIManager.ReqScreen(HpDef.eSCREENPATHTYPE.MY_PAGE);
            // The wait ends only when the reward name is filled in and input is open, so the
            // server has already stamped the card before the counts are read.
            WaitFor(() => Ui.TryFind("DialogRewardSingle/V_REWARD_NAME")?.GetComponent<UnityEngine.UI.Text>().text.Length > 0 && Ui.InputOpen, "the day's reward");
            Assert.Equal(stamps + 1, Stamps());
            // The box can hold rewards from earlier days with the same message, so the last match
            // is taken as today's.
            var got = Presents().Last(p => p.GetProperty("Message").GetString() == "Daily login bonus");
            Assert.Equal(HpDef.GetItemName(got.GetProperty("ItemId").GetInt32(), got.GetProperty("ItemType").GetString()) + " x" + got.GetProperty("Quantity").GetInt32(),
                TextAt("DialogRewardSingle/V_REWARD_NAME"));
            // A card holds seven stamps, and the integer division picks the card the new stamp
            // lands on. With 6 stamps before, 6/7+1 = 1 gives "Card 1"; with 7 before, it gives
            // "Card 2".
            Assert.Equal("Card " + (stamps / 7 + 1), TextAt("StampCard(Clone)/sheetNumText"));
            // The birthday bonus comes on her birthday only.
            var day = DateTimeOffset.FromUnixTimeSeconds(GameServer.Server.Now);
            // The birthday count must stay unchanged unless the shifted clock happens to land on
            // character 1's birthday.
            if (day.Month != 4 || day.Day != 12) Assert.Equal(birthdays, Stamps(3));

            ToMyPage();
            int presents = Presents().Length;
            bool shown = false;
            HpUIManager.ReqScreen(HpDef.eSCREENPATHTYPE.MY_PAGE);
            // The |= latch records a login bonus screen that appears on any frame, even if it is
            // gone before My Page settles. Once latched, the wait ends at once and the assertion
            // below fails.
            WaitFor(() => (shown |= HpUIManager.GetCurrentScreen()?.name == "ScreenLoginBonus") || HpUIManager.GetCurrentScreen()?.name == "ScreenMyPage" && Ui.TryFind("textUserName") != null && Ui.InputOpen, "My Page again");
            Assert.False(shown);
            Assert.Equal(stamps + 1, Stamps());
            Assert.Equal(presents, Presents().Length);
        }

        /// <summary>The page the server answers to a web view's address, with the headers the game gave the view.</summary>
        static string Page(WebViewObject view)
        {
            // Page sends a blocking GET with the view's own custom headers. The headers are added
            // without validation, so they go out exactly as the game set them. A non-success
            // status fails the test and names the URL and the status code.
            using var http = new HttpClient();
            var request = new HttpRequestMessage(HttpMethod.Get, view.Url);
            foreach (var h in view.CustomHeaders) request.Headers.TryAddWithoutValidation(h.Key, h.Value);
            var response = http.Send(request);
            Assert.True(response.IsSuccessStatusCode, view.Url + ": " + response.StatusCode);
            return response.Content.ReadAsStringAsync().Result;
        }

        [Fact]
        public void MailOpensTheAnnouncementsWhoseTabsLoadTheServersPages()
        {
            ToMyPage();
            TapWhenShown("ScreenMyPage/btnMail");
            WebViewObject list() => Ui.TryFind("DialogAnnouncements/announcementList/webViewObject")?.GetComponent<WebViewObject>();
            // The expected web view addresses are this base, picked by the current server type,
            // plus a path.
            string server = HpAPIDef.s_SERVER[(int)HpAPIManager.GetServerType()];
            WaitFor(() => list()?.Url != null && list().Visibility && Ui.InputOpen, "the announcement list");
            Assert.Equal(server + "announcements", list().Url);
            Assert.Contains("Version 1.1 is out", Page(list()));

            TapWhenShown("DialogAnnouncements/eventTabBtn");
            Assert.Equal(server + "announcements/campaigns", list().Url);
            Assert.Contains("Spring login bonus", Page(list()));
            // This proves the tab loaded a different page, not the list page with extra content.
            Assert.DoesNotContain("Version 1.1 is out", Page(list()));

            TapWhenShown("DialogAnnouncements/closeBtn");
            WaitFor(() => Ui.TryFind("DialogAnnouncements") == null && Ui.InputOpen, "the announcements closed");
        }

        /// <summary>The banner My Page shows: the one its highlighted dot stands for.</summary>
        static int ShownBanner()
        {
            var banner = UnityEngine.Object.FindObjectOfType<HpGlobalMenuBanner>();
            // The dot whose sprite equals currentPageImage marks the banner on show, and its index
            // is returned. The result is -1 when there is no banner object or when no dot matches.
            return banner == null ? -1 : banner.bannerPageList.GetListItems().FindIndex(d => d.GetComponent<UnityEngine.UI.Image>().sprite == banner.currentPageImage);
        }

        [Fact]
        public void BannersTurnByAndATapOpensTheScreenTheShownOneNames()
        {
            ToMyPage();
            // The same tap on Item-0 opens different screens, so each wait first pins down which
            // banner is on show. Index 0 opens the scout screen and index 2 opens an announcement.
            WaitFor(() => Ui.TryFind("Group_-1/Item-0") != null && ShownBanner() == 0 && Ui.InputOpen, "the scout banner");
            Assert.Equal(3, UnityEngine.Object.FindObjectOfType<HpGlobalMenuBanner>().bannerPageList.GetListItems().Count);
            Ui.Tap("Group_-1/Item-0");
            WaitForScreen("ScreenGasha");

            ToMyPage();
            WaitFor(() => Ui.TryFind("Group_-1/Item-0") != null && ShownBanner() == 2 && Ui.InputOpen, "the announcement banner");
            Ui.Tap("Group_-1/Item-0");
            WebViewObject detail() => Ui.TryFind("DialogAnnouncements/detailAnnouncement/webViewObject")?.GetComponent<WebViewObject>();
            WaitFor(() => detail()?.Url != null && detail().Visibility && Ui.InputOpen, "the announcement's page");
            Assert.Equal(HpAPIDef.s_SERVER[(int)HpAPIManager.GetServerType()] + "announcements/3", detail().Url);
            Assert.Contains("Log in each day for seven days of gifts.", Page(detail()));
            // An announcement opened from a banner shows its detail page without the list's event
            // tab.
            Assert.Null(Ui.TryFind("DialogAnnouncements/eventTabBtn"));
            TapWhenShown("DialogAnnouncements/closeBtn");
            WaitFor(() => Ui.TryFind("DialogAnnouncements") == null && Ui.InputOpen, "the announcements closed");
        }

        [Fact]
        public void OnAnIdolsBirthdayHerScreenFollowsTheStampsAndGivesHerBonus()
        {
            ToMyPage();
            int stamps = Stamps(3);
            // The server's clock to the next 12 April (character 1's birthday), a day after the last arrival.
            var now = DateTimeOffset.FromUnixTimeSeconds(GameServer.Server.Now);
            // The target is noon UTC on the birthday. If today is on or past that date, the next
            // year's birthday is used, so the clock only ever moves forward.
            var birthday = new DateTimeOffset(now.Year, 4, 12, 12, 0, 0, TimeSpan.Zero);
            if (birthday.Date <= now.Date) birthday = birthday.AddYears(1);
            GameServer.Server.ClockShift += (long)(birthday - now).TotalSeconds;
            HpUIManager.ReqScreen(HpDef.eSCREENPATHTYPE.MY_PAGE);
            WaitFor(() =>
            {
                // The jump also starts a new day, so the daily login bonus screen comes first and
                // is passed on whichever frame it is current.
                if (HpUIManager.GetCurrentScreen()?.name == "ScreenLoginBonus") PassLoginBonus();
                return HpUIManager.GetCurrentScreen()?.name == "ScreenBirthdayLoginBonus" && Ui.InputOpen;
            }, "the birthday screen");
            Assert.Equal("4.12", TextAt("anim(Clone)/calenderTexts0"));
            Assert.Equal("Aoi", TextAt("anim(Clone)/characterNameText"));
            Assert.Equal("50", TextAt("anim(Clone)/rewardQuantity"));
            Assert.Equal(stamps + 1, Stamps(3));
            Assert.Contains(Presents(), p => p.GetProperty("Message").GetString() == "Aoi's birthday");

            // A tap without the flick leaves her screen; the flick plays it on and the next tap goes to My Page.
            Ui.Tap("ScreenBirthdayLoginBonus/view/tapScreen");
            // After 30 frames with no flick the birthday screen must still be current.
            UnityEngine.Engine.Step(30);
            Assert.Equal("ScreenBirthdayLoginBonus", HpUIManager.GetCurrentScreen().name);
            ToMyPage();
        }

        [Fact]
        public void OpenPromotionsShowTheirNewCardsOnceAndSkipToMyPage()
        {
            ToMyPage();
            // A reinstalled game has seen no promotion yet.
            HpLocalDataManager.SaveUserClass(new HpNewCardEffectDataStore(), "VIEWED_PROMOTION_DATA_KEY");
            HpUIManager.ReqScreen(HpDef.eSCREENPATHTYPE.MY_PAGE);
            WaitFor(() => Ui.TryFind("characterAnotherName") != null && Ui.InputOpen, "the first new card");
            Assert.Equal("ScreenNewCard", HpUIManager.GetCurrentScreen().name);
            Assert.Equal("【debut】", TextAt("characterAnotherName"));
            Assert.Equal("Let's sing together!", TextAt("firstScoutText"));
            // A tap plays the card to its end and the next comes on.
            Ui.Tap("ScreenNewCard/moveStateButton");
            WaitFor(() => Ui.TryFind("characterAnotherName")?.GetComponent<UnityEngine.UI.Text>().text == "【star】", "the second new card");
            // Skipping goes to the second promotion, then to My Page; the ended third is never shown.
            TapWhenShown("ScreenNewCard/skipAllButton");
            WaitFor(() => Ui.TryFind("characterAnotherName")?.GetComponent<UnityEngine.UI.Text>().text == "【debut】" && Ui.InputOpen, "the second promotion");
            TapWhenShown("ScreenNewCard/skipAllButton");
            WaitForScreen("ScreenMyPage");
            // Only set ids 1 and 2 are recorded as viewed; the ended set 3 never shows, so it
            // stays unrecorded.
            Assert.True(HpScreenNewCard.IsViewedSetId(1) && HpScreenNewCard.IsViewedSetId(2));
            Assert.False(HpScreenNewCard.IsViewedSetId(3));

            bool shown = false;
            HpUIManager.ReqScreen(HpDef.eSCREENPATHTYPE.MY_PAGE);
            // The same latch as in the login bonus test catches a new card screen that flashes by
            // before My Page.
            WaitFor(() => (shown |= HpUIManager.GetCurrentScreen()?.name == "ScreenNewCard") || HpUIManager.GetCurrentScreen()?.name == "ScreenMyPage" && Ui.TryFind("textUserName") != null && Ui.InputOpen, "My Page again");
            Assert.False(shown);
        }
    }
}
