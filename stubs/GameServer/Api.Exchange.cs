// Stand-in for the game's server: the exchange shop (its lists and their goods with the stock left for the user,
// one list's goods again, a trade), answered with the client's own response classes from the user state.
// Plain replacement.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

namespace GameServer
{
    /// <summary>How often a user has traded an exchange item in the item's reset period (Period: which day, week or month).</summary>
    sealed class ExchangeCount { public int Count; public long Period; }

    sealed partial class Api
    {
        partial void RouteExchange()
        {
            Route("GET", "api/exchange", c => Exchange(c.User));
            Route("PATCH", @"api/user/exchange/(-?\d+)/items", c => new HpResponseExchangeItems { exchangeItems = ExchangeItems(c.User, int.Parse(c.Match.Groups[1].Value)) });
            Route("POST", "api/user/exchange/trade", c => Trade(c.User, c.Read<HpRequestExchangeTrade>()));
        }

        // The categories (exchange_categories) with their lists (exchange_lists "categoryId") and each list's goods
        // (exchange_items "listId").
        static HpResponseExchange Exchange(User u) => new HpResponseExchange
        {
            categories = MasterRows("exchange_categories").Select(category => new HpResponseExchangeCategory
            {
                id = Int(category, "id"),
                lists = MasterRows("exchange_lists").Where(l => Int(l, "categoryId") == Int(category, "id"))
                    .Select(l => new HpResponseExchangeList { id = Int(l, "id"), items = ExchangeItems(u, Int(l, "id")) }).ToArray(),
            }).Where(category => category.lists.Length > 0).ToArray(),
        };

        // A good with a maxExchangeCount has what the user has not yet traded of it in this period left; -1 is no limit.
        static HpResponseExchangeItem[] ExchangeItems(User u, int listId) =>
            MasterRows("exchange_items").Where(i => Int(i, "listId") == listId)
                .Select(i => new HpResponseExchangeItem { id = Int(i, "id"), availableCount = Available(u, i) }).ToArray();

        static int Available(User u, JsonElement item)
        {
            int max = Int(item, "maxExchangeCount");
            if (max == 0) return -1;
            var traded = u.ExchangeTraded.GetValueOrDefault(Int(item, "id"));
            return max - (traded != null && traded.Period == ExchangePeriod(item) ? traded.Count : 0);
        }

        // The period the count of a good belongs to (countResetFrequency: 0 none, 1 daily, 2 weekly, 3 monthly), by the server's clock.
        static long ExchangePeriod(JsonElement item)
        {
            var now = DateTimeOffset.FromUnixTimeSeconds(Now);
            switch ((HpMasterExchangeItems.eRESETFREQUENCY)Int(item, "countResetFrequency"))
            {
                case HpMasterExchangeItems.eRESETFREQUENCY.Dialy: return Now / 86400;
                case HpMasterExchangeItems.eRESETFREQUENCY.Weekly: return (Now / 86400 + 3) / 7;
                case HpMasterExchangeItems.eRESETFREQUENCY.Monthly: return now.Year * 12 + now.Month;
                default: return 0;
            }
        }

        // The price (srcQuantity of the src item or point a trade) is taken for each of count trades and the goods
        // (distQuantity a trade) go into the present box (a memorial card is released at once); refused past the stock left or when the user holds too little.
        static object Trade(User u, HpRequestExchangeTrade r)
        {
            var item = MasterRows("exchange_items").FirstOrDefault(i => Int(i, "id") == r.exchangeItemId);
            if (item.ValueKind != JsonValueKind.Object || r.count <= 0) return Answer.Error(400, "FORCE_RELOAD_SCREEN", "This item cannot be exchanged.");
            int available = Available(u, item);
            if (available >= 0 && r.count > available) return Answer.Error(400, "FORCE_RELOAD_SCREEN", "This item has no stock left.");
            string srcType = item.GetProperty("srcItemType").GetString(), distType = item.GetProperty("distItemType").GetString();
            int srcId = Int(item, "srcItemId"), price = Int(item, "srcQuantity") * r.count;
            if (Held(u, srcType, srcId) < price) return Answer.Error(400, "FORCE_RELOAD_SCREEN", "You do not hold enough to exchange.");

            Take(u, srcType, srcId, price);
            int distId = Int(item, "distItemId"), quantity = Int(item, "distQuantity");
            if (distType == "MemorialCard") u.MemorialCards.TryAdd(distId, new string[0]);
            else for (int i = 0; i < (distType == "Card" ? r.count * quantity : 1); i++)
                GivePresent(u, distType, distId, distType == "Card" ? 1 : quantity * r.count, "From the exchange shop.");
            if (available >= 0)
            {
                var traded = u.ExchangeTraded.GetValueOrDefault(r.exchangeItemId);
                long period = ExchangePeriod(item);
                if (traded == null || traded.Period != period) u.ExchangeTraded[r.exchangeItemId] = traded = new ExchangeCount { Period = period };
                traded.Count += r.count;
            }
            return new HpResponseNull();
        }

        static void Take(User u, string type, int id, int quantity)
        {
            if (type != "Point") { u.Items[id] = u.Items.GetValueOrDefault(id) - quantity; return; }
            switch ((HpDef.ePOINT)id)
            {
                case HpDef.ePOINT.MONEY: u.Money -= quantity; break;
                case HpDef.ePOINT.PRODUCE_POINT: u.ProducePoint -= quantity; break;
                case HpDef.ePOINT.STONE:
                case HpDef.ePOINT.STONE_FREE: u.FreeStone -= quantity; break;
                case HpDef.ePOINT.STONE_PAID: u.PaidStone -= quantity; break;
            }
        }
    }
}
