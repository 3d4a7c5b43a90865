// Stand-in for the game's server: the login bonuses (once a day by the server's clock: the next stamp of each
// open login bonus, its day's reward sent to the present box; a birthday bonus on a character's birthday) from the
// master tables login_bonuses and login_bonus_rewards, the open new-card promotions (promotions), My Page's banners
// (banners) and the announcement pages (announcements, server only). Plain replacement.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Text.RegularExpressions;

namespace GameServer
{
    sealed partial class Api
    {
        const int StampsPerCard = 7, StampsPerLine = 5;

        partial void RouteLoginBonus()
        {
            Route("PATCH", "api/user/login_bonuses", c => LoginBonuses(c.User));
            Route("GET", "api/promotions", c => Promotions());
            Route("GET", "announcements(?:/(campaigns|problems|[0-9]+))?", c => AnnouncementPage(c.Match));
        }

        /// <summary>The open promotions of new cards, each with its cards in the order they are shown.</summary>
        static HpResponsePromotions Promotions() => new HpResponsePromotions
        {
            promotions = MasterRows("promotions").Where(Open).OrderBy(r => Int(r, "id")).Select(r => new Promotions
            {
                id = Int(r, "id"), cardIds = r.GetProperty("cardIds").EnumerateArray().Select(c => c.GetInt32()).ToArray(),
            }).ToArray(),
        };

        /// <summary>My Page's open banners: the image under Sprite/ and the screen or dialog a tap opens.</summary>
        static List<HpResponseMyDeskBanner> Banners() => MasterRows("banners").Where(Open).OrderBy(r => Int(r, "id"))
            .Select(r => new HpResponseMyDeskBanner { imagePath = Text(r, "imagePath"), linkTo = Text(r, "linkTo") }).ToList();

        /// <summary>The announcement pages the game's web view loads: a tab's list of the started announcements
        /// (update, campaign or problem), newest first, each linking to its detail; a detail links back.</summary>
        static Answer AnnouncementPage(Match m)
        {
            string part = m.Groups[1].Value;
            var started = MasterRows("announcements").Where(r => Int(r, "startAt") <= Now).ToList();
            var html = new StringBuilder("<html><body>");
            if (int.TryParse(part, out int id))
            {
                var row = started.FirstOrDefault(r => Int(r, "id") == id);
                if (row.ValueKind != JsonValueKind.Object) return Answer.Error(404, "", "No announcement " + id);
                html.Append("<h1>").Append(WebUtility.HtmlEncode(Text(row, "title"))).Append("</h1><p>")
                    .Append(WebUtility.HtmlEncode(Text(row, "body"))).Append("</p><a href=\"back\">Back</a>");
            }
            else
            {
                string category = part == "campaigns" ? "campaign" : part == "problems" ? "problem" : "update";
                var rows = started.Where(r => Text(r, "category") == category).OrderByDescending(r => Int(r, "startAt")).ToList();
                html.Append("<ul>");
                foreach (var r in rows)
                    html.Append("<li><a href=\"announcements/").Append(Int(r, "id")).Append("\">")
                        .Append(DateTimeOffset.FromUnixTimeSeconds(Int(r, "startAt")).UtcDateTime.ToString("yyyy/MM/dd")).Append(' ')
                        .Append(WebUtility.HtmlEncode(Text(r, "title"))).Append("</a></li>");
                html.Append("</ul>");
                if (rows.Count == 0) html.Append("<p>No announcements.</p>");
            }
            html.Append("</body></html>");
            return new Answer { ContentType = "text/html; charset=utf-8", Body = Encoding.UTF8.GetBytes(html.ToString()) };
        }

        /// <summary>My Page's open recommendations (server only), each shown once by a device: its image under Sprite/, its button and link.</summary>
        static List<HpResponseRecommendation> Recommendations() => MasterRows("recommendations").Where(Open).OrderBy(r => Int(r, "id"))
            .Select(r => new HpResponseRecommendation
            {
                id = Int(r, "id"), imagePath = Text(r, "imagePath"), buttonType = Int(r, "buttonType"), buttonText = Text(r, "buttonText"),
                buttonImagePath = Text(r, "buttonImagePath"), linkTo = Text(r, "linkTo"),
            }).ToList();

        static string Text(JsonElement row, string name) => row.TryGetProperty(name, out var v) ? v.GetString() : string.Empty;

        static bool Open(JsonElement row) =>
            (Int(row, "startAt") == 0 || Int(row, "startAt") <= Now) && (Int(row, "endAt") == 0 || Now < Int(row, "endAt"));

        /// <summary>The day's rewards of a login bonus, day 1 first.</summary>
        static List<HpResponseLoginBonusItem> BonusDays(int bonusId) => MasterRows("login_bonus_rewards")
            .Where(r => Int(r, "loginBonusId") == bonusId).OrderBy(r => Int(r, "day"))
            .Select(r => new HpResponseLoginBonusItem { itemType = Text(r, "itemType"), itemId = Int(r, "itemId"), quantity = Int(r, "quantity") }).ToList();

        /// <summary>On the first call of a server day, each open bonus is stamped once and its reward given; later calls that day answer none.</summary>
        static HpResponseLoginBonus LoginBonuses(User u)
        {
            var answer = new HpResponseLoginBonus { user = new HpResponseLoginBonusUser
            {
                name = u.Name, level = u.Level, exp = u.Exp, ap = u.Ap, apMax = u.ApMax, lp = u.Lp, lpMax = u.LpMax,
                lastLoginedAt = u.LastLoginAt, stone = u.FreeStone + u.PaidStone, money = u.Money, producePoint = u.ProducePoint,
            } };
            long today = Now / 86400;
            if (u.LoginBonusDay == today) return answer;
            u.LoginBonusDay = today;
            var date = DateTimeOffset.FromUnixTimeSeconds(Now).UtcDateTime;
            foreach (var bonus in MasterRows("login_bonuses").Where(Open))
            {
                int id = Int(bonus, "id");
                string type = Text(bonus, "type");
                var profile = MasterRows("character_profiles").FirstOrDefault(p => Int(bonus, "characterId") == Int(p, "id"));
                if (type == "LoginBonus::Birthday" && (profile.ValueKind != JsonValueKind.Object || Text(profile, "birthday") != date.Month + "/" + date.Day)) continue;
                var days = BonusDays(id);
                if (days.Count == 0) continue;
                u.LoginBonusStamps.TryGetValue(id, out int stamps);
                if (type == "LoginBonus::Temporary")
                {
                    // A campaign's gifts: each day all the rows of that day (no stamp card, My Page lists them); it ends after its last day.
                    var gifts = MasterRows("login_bonus_rewards").Where(r => Int(r, "loginBonusId") == id && Int(r, "day") == stamps + 1)
                        .Select(r => new HpResponseLoginBonusItem { itemType = Text(r, "itemType"), itemId = Int(r, "itemId"), quantity = Int(r, "quantity") }).ToList();
                    if (gifts.Count == 0) continue;
                    u.LoginBonusStamps[id] = stamps + 1;
                    foreach (var gift in gifts) GivePresent(u, gift.itemType, gift.itemId, gift.quantity, Text(bonus, "title"));
                    answer.loginBonuses.Add(new HpResponseLoginBonuses
                    {
                        type = type, title = Text(bonus, "title"), description = Text(bonus, "description"),
                        startAt = Int(bonus, "startAt"), endAt = Int(bonus, "endAt"), receivedItems = gifts,
                    });
                    continue;
                }
                if (type == "LoginBonus::Event" && stamps >= days.Count) continue;
                u.LoginBonusStamps[id] = ++stamps;
                var got = days[(stamps - 1) % days.Count];
                GivePresent(u, got.itemType, got.itemId, got.quantity, Text(bonus, "title"));
                // A stamp card of seven cells (the normal bonus; the next card's cells too once the last is stamped),
                // an event bonus's list all its days.
                int perCard = type == "LoginBonus::Normal" ? StampsPerCard : days.Count;
                int card = (stamps - 1) / perCard;
                int cells = (stamps - 1) % perCard == perCard - 1 ? 2 * perCard : perCard;
                answer.loginBonuses.Add(new HpResponseLoginBonuses
                {
                    type = type, title = Text(bonus, "title"), description = Text(bonus, "description"), wordId = Int(bonus, "wordId"),
                    startAt = type == "LoginBonus::Birthday" ? today * 86400 : Int(bonus, "startAt"),
                    endAt = type == "LoginBonus::Birthday" ? (today + 1) * 86400 : Int(bonus, "endAt"), characterId = Int(bonus, "characterId"),
                    backgroundImagePath = Text(bonus, "backgroundImagePath"), cardImagePath = Text(bonus, "cardImagePath"),
                    characterImagePath = Text(bonus, "characterImagePath"), birthdayImagePath = Text(bonus, "birthdayImagePath"),
                    receivedItems = { got },
                    stampCard = new HpResponseLoginBonusStampCard
                    {
                        number = card + 1, cellsCountPerCard = perCard, cellsCountPerLine = StampsPerLine, currentStampNumber = (stamps - 1) % perCard + 1,
                        items = Enumerable.Range(card * perCard, cells).Select(d => days[d % days.Count]).ToList(),
                    },
                });
            }
            return answer;
        }
    }
}
