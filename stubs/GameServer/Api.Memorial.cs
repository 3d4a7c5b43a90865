// Stand-in for the game's server: the memorial cards (the ones the user has released with their comments, a
// release paid with the card's currency, a comment written on a released card), answered with the client's own
// response classes from the master tables and the user state. Plain replacement.
using System;
using System.Linq;
using System.Text.Json;

namespace GameServer
{
    sealed partial class Api
    {
        partial void RouteMemorial()
        {
            Route("GET", "api/user/memorial_cards", c => MemorialCards(c.User));
            Route("POST", "api/user/memorial_cards", c => ReleaseMemorialCard(c.User, c.Read<HpRequestReleaseMemorialCard>()));
            Route("PUT", @"api/user/memorial_cards/(\d+)", c => CommentMemorialCard(c.User, int.Parse(c.Match.Groups[1].Value), c.Read<HpRequestMemorialComment>()));
        }

        // The released cards by master id, each with the comment lines kept for it.
        static HpResponseMemorialCards MemorialCards(User u) => new HpResponseMemorialCards
        {
            memorialCards = u.MemorialCards.OrderBy(m => m.Key)
                .Select(m => new HpResponseMemorialCard { id = m.Key, comments = m.Value, released = true }).ToArray(),
        };

        static JsonElement MemorialCardRow(int id) => MasterRows("memorial_cards").FirstOrDefault(r => Int(r, "id") == id);

        // A card open for release (its startAt passed, startAt 0 never) is released once: its requiredQuantity of
        // its currency (an item or a point) is taken, and the holding left comes back for the client to show.
        static object ReleaseMemorialCard(User u, HpRequestReleaseMemorialCard r)
        {
            var row = MemorialCardRow(r.memorialCardId);
            if (row.ValueKind != JsonValueKind.Object || u.MemorialCards.ContainsKey(r.memorialCardId))
                return Answer.Error(400, "FORCE_RELOAD_SCREEN", "This memorial card cannot be released.");
            long startAt = row.GetProperty("startAt").GetInt64();
            if (startAt == 0 || startAt > Now) return Answer.Error(400, "FORCE_RELOAD_SCREEN", "This memorial card is not open yet.");
            string type = row.GetProperty("currencyType").GetString();
            int currency = Int(row, "currencyId"), cost = Int(row, "requiredQuantity");
            if (Held(u, type, currency) < cost) return Answer.Error(400, "FORCE_RELOAD_SCREEN", "You do not hold enough to release this memorial card.");

            Take(u, type, currency, cost);
            u.MemorialCards[r.memorialCardId] = new string[0];
            var user = new HpResponseReleaseMemorialCardUser
            {
                memorialCard = new HpResponseUserMemorialCard { id = (int)u.Id * 1000 + r.memorialCardId, memorialCardId = r.memorialCardId, comments = new string[0] },
                item = new HpResponseItemSub(),
                point = new HpResponsePoint(0, 0),
            };
            if (type == "Point") user.point = new HpResponsePoint(currency, Held(u, type, currency));
            else user.item = new HpResponseItemSub { id = (ulong)u.Id * 1000000UL + (ulong)currency, itemId = currency, quantity = Held(u, type, currency) };
            return new HpResponseReleaseMemorialCard { user = user };
        }

        // The comment on a released card: at most its commentCount lines of at most commentLength letters, not all
        // blank; it is kept and comes back with the cards.
        static object CommentMemorialCard(User u, int id, HpRequestMemorialComment r)
        {
            var row = MemorialCardRow(id);
            var lines = r.comments ?? new string[0];
            if (row.ValueKind != JsonValueKind.Object || !u.MemorialCards.ContainsKey(id))
                return Answer.Error(400, "CANCEL", "This memorial card is not released.");
            int count = Int(row, "commentCount"), length = row.TryGetProperty("commentLength", out _) ? Int(row, "commentLength") : 10;
            if (lines.All(string.IsNullOrWhiteSpace) || lines.Skip(count).Any(l => !string.IsNullOrEmpty(l)) || lines.Any(l => (l ?? "").Length > length))
                return Answer.Error(400, "CANCEL", "This comment cannot be written.");
            u.MemorialCards[id] = lines.Take(count).Where(l => !string.IsNullOrEmpty(l)).ToArray();
            return new HpResponseNull();
        }
    }
}
