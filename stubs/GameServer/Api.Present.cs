// Stand-in for the game's server: the present box (list, receive one or all), the use of an item and the
// recovery of AP and LP by stones, answered with the client's own response classes from the user state;
// AP and LP also come back with the server's clock. Plain replacement.
using System;
using System.Collections.Generic;
using System.Linq;

namespace GameServer
{
    /// <summary>A present in the user's box: what it gives, why, when it came, until when it can be taken (0: no limit).</summary>
    sealed class Present
    {
        public ulong Id;
        public string ItemType = "", Message = "";
        public int ItemId, Quantity;
        public long CreatedAt, LimitedAt, ReceivedAt;
    }

    sealed partial class Api
    {
        partial void RoutePresent()
        {
            Route("GET", "api/user/presents", c => PresentList(c.User));
            Route("PATCH", "api/user/presents/receive", c => ReceivePresents(c.User, c.Read<HpRequestReceivePresent>()));
            Route("PATCH", @"api/user/items/(\d+)", c => UseItem(c.User, ulong.Parse(c.Match.Groups[1].Value), c.Read<HpRequestUseItem>().quantity));
            Route("POST", "api/user/status/ap/recovering", c => RecoverByStones(c.User, true));
            Route("POST", "api/user/status/lp/recovering", c => RecoverByStones(c.User, false));
        }

        /// <summary>Puts a present into the user's box (what other jobs give as a reward goes here too).</summary>
        internal static void GivePresent(User u, string itemType, int itemId, int quantity, string message, long limitedAt = 0) =>
            u.Presents.Add(new Present { Id = u.NextPresentId++, ItemType = itemType, ItemId = itemId, Quantity = quantity, Message = message, CreatedAt = Now, LimitedAt = limitedAt });

        static bool Expired(Present p) => p.LimitedAt > 0 && p.LimitedAt < Now;

        static HpResponsePresent PresentAnswer(Present p) => new HpResponsePresent
        {
            id = p.Id, itemType = p.ItemType, itemId = p.ItemId, quantity = p.Quantity, message = p.Message,
            createdAt = p.CreatedAt, limitedAt = p.LimitedAt, receivedAt = p.ReceivedAt,
        };

        // Presents past their limit are gone from the box; the newest received come first in the history.
        static HpResponsePresentList PresentList(User u)
        {
            u.Presents.RemoveAll(Expired);
            return new HpResponsePresentList
            {
                presents = u.Presents.OrderBy(p => p.Id).Select(PresentAnswer).ToList(),
                receivedPresents = u.ReceivedPresents.OrderByDescending(p => p.ReceivedAt).ThenByDescending(p => p.Id).Select(PresentAnswer).ToList(),
            };
        }

        /// <summary>The most of a point or item a user may hold (points.json / items.json "possessionLimit"); cards have none.</summary>
        static int PossessionLimit(string type, int id)
        {
            string table = type == "Point" ? "points" : type == "Item" ? "items" : null;
            var row = table == null ? default : MasterRows(table).FirstOrDefault(r => Int(r, "id") == id);
            return row.ValueKind == System.Text.Json.JsonValueKind.Object ? Int(row, "possessionLimit") : int.MaxValue;
        }

        static int Held(User u, string type, int id)
        {
            if (type != "Point") return type == "Item" ? u.Items.GetValueOrDefault(id) : 0;
            switch ((HpDef.ePOINT)id)
            {
                case HpDef.ePOINT.MONEY: return u.Money;
                case HpDef.ePOINT.PRODUCE_POINT: return u.ProducePoint;
                case HpDef.ePOINT.STONE:
                case HpDef.ePOINT.STONE_FREE: return u.FreeStone;
                case HpDef.ePOINT.STONE_PAID: return u.PaidStone;
                default: return 0;
            }
        }

        // Each asked-for present in the box is given unless it has expired or would take a holding past its limit;
        // those stay out (an expired one is dropped) and the answer says why.
        object ReceivePresents(User u, HpRequestReceivePresent r)
        {
            var answer = new HpResponseReceivePresent();
            var refused = new List<ulong>();
            var refusedUnlimited = new List<ulong>();
            var cards = new List<int>();
            var items = new List<int>();
            foreach (ulong id in r.presentIds.Concat(r.presentUnlimitIds).Distinct())
            {
                var p = u.Presents.FirstOrDefault(x => x.Id == id);
                if (p == null) continue;
                bool expired = Expired(p), full = !expired && Held(u, p.ItemType, p.ItemId) + p.Quantity > PossessionLimit(p.ItemType, p.ItemId);
                if (expired || full)
                {
                    (p.LimitedAt > 0 ? refused : refusedUnlimited).Add(p.Id);
                    answer.notReceivedPresents.overReceivableTermFlag |= expired;
                    answer.notReceivedPresents.overPossessionLimitFlag |= full;
                    if (expired) u.Presents.Remove(p);
                    continue;
                }
                GiveReward(u, p.ItemType, p.ItemId, p.Quantity);
                if (p.ItemType == "Card") cards.Add(p.ItemId);
                if (p.ItemType == "Item") items.Add(p.ItemId);
                p.ReceivedAt = Now;
                u.Presents.Remove(p);
                u.ReceivedPresents.Add(p);
                answer.receivedItems.Add(new HpResponseReceivedItem { itemId = p.ItemId, itemType = p.ItemType, quantity = p.Quantity });
            }
            answer.notReceivedPresents.presentIds = refused.ToArray();
            answer.notReceivedPresents.presentUnlimitIds = refusedUnlimited.ToArray();
            var user = answer.user;
            user.stoneFree = u.FreeStone; user.stonePaid = u.PaidStone; user.stone = u.FreeStone + u.PaidStone;
            user.money = u.Money; user.producePoint = u.ProducePoint;
            user.characters = FanCharacters(u, Characters(u)).ToArray();
            user.cards = Cards(u).Where(x => cards.Contains(x.cardId)).ToList();
            user.items = items.Distinct().Select(i => new HpResponseItemSub { id = (ulong)u.Id * 1000000UL + (ulong)i, itemId = i, quantity = u.Items[i] }).ToList();
            return answer;
        }

        /// <summary>Gives what a present carries: points and items added, a card held (a repeat one limit-broken up to its maximum).</summary>
        static void GiveReward(User u, string type, int id, int quantity)
        {
            if (type != "Card") { Give(u, type, id, quantity); return; }
            if (!u.Cards.Contains(id)) { u.Cards.Add(id); return; }
            var g = Growth(u, id);
            g.LimitBreaks = Math.Min(g.LimitBreaks + quantity, Int(Masters.Row("cards", id), "limitBreakingsMaxCount"));
        }

        // A recovery item (items.json type "Item::ApRecovery" / "Item::LpRecovery") adds its value, or the maximum when 0.
        object UseItem(User u, ulong userItemId, int quantity)
        {
            int itemId = (int)(userItemId % 1000000UL);
            var row = MasterRows("items").FirstOrDefault(i => Int(i, "id") == itemId);
            string type = row.ValueKind == System.Text.Json.JsonValueKind.Object ? row.GetProperty("type").GetString() : "";
            bool ap = type.Contains(HpDialogStaminaLpRecovery.s_RECOVERY_AP_MASTER_ITEM_TYPE), lp = type.Contains(HpDialogStaminaLpRecovery.s_RECOVERY_LP_MASTER_ITEM_TYPE);
            if (quantity <= 0 || u.Items.GetValueOrDefault(itemId) < quantity) return Answer.Error(400, "", "You do not hold that many of this item.");
            if (!ap && !lp) return Answer.Error(400, "", "This item cannot be used here.");
            u.Items[itemId] -= quantity;
            int value = Int(row, "value");
            if (ap) u.Ap += quantity * (value == 0 ? u.ApMax : value);
            else u.Lp += quantity * (value == 0 ? u.LpMax : value);
            return new HpResponseUseItem
            {
                items = { new HpResponseItemSub { id = (ulong)u.Id * 1000000UL + (ulong)itemId, itemId = itemId, quantity = u.Items[itemId] } },
                user = Stamina(u, new HpResponseStatusPoints()),
            };
        }

        const int LpRecoveredByStones = 3;

        // Stones (free ones first) for AP filled by its maximum, or LP by 3; the price is the const of the master data.
        object RecoverByStones(User u, bool ap)
        {
            string key = ap ? "ap_recovering_stone_quantity" : "lp_recovering_stone_quantity";
            int price = int.Parse(MasterRows("consts").First(r => r.GetProperty("key").GetString() == key).GetProperty("value").GetString());
            if (u.FreeStone + u.PaidStone < price) return Answer.Error(400, "", "Not enough stones.");
            int free = Math.Min(u.FreeStone, price);
            u.FreeStone -= free;
            u.PaidStone -= price - free;
            if (ap) u.Ap += u.ApMax;
            else u.Lp += LpRecoveredByStones;
            var user = Stamina(u, new HpResponseRecoveryUserData());
            user.stoneFree = u.FreeStone; user.stonePaid = u.PaidStone; user.stone = u.FreeStone + u.PaidStone;
            return new HpResponseRecovery { user = user };
        }

        static T Stamina<T>(User u, T s) where T : HpResponseStatusPoints
        {
            s.ap = u.Ap; s.apMax = u.ApMax; s.apRestSec = ApRestSec(u);
            s.lp = u.Lp; s.lpMax = u.LpMax; s.lpRestSec = LpRestSec(u);
            return s;
        }

        static double ApRestSec(User u) => u.Ap < u.ApMax ? Now - u.ApCountedAt : 0;

        static double LpRestSec(User u) => u.Lp < u.LpMax ? Now - u.LpCountedAt : 0;

        /// <summary>Before each call: a point of AP comes back each HpDef.c_AP_RECOVERY_SEC, of LP each c_LP_RECOVERY_SEC,
        /// up to the maximum, counted from the time the last point came (or the user was last seen full).</summary>
        static void RegainStamina(User u)
        {
            u.Ap = Regain(u.Ap, u.ApMax, ref u.ApCountedAt, (long)HpDef.c_AP_RECOVERY_SEC);
            u.Lp = Regain(u.Lp, u.LpMax, ref u.LpCountedAt, (long)HpDef.c_LP_RECOVERY_SEC);
        }

        static int Regain(int value, int max, ref long countedAt, long seconds)
        {
            if (value >= max || countedAt == 0 || countedAt > Now) { countedAt = Now; return value; }
            long points = (Now - countedAt) / seconds;
            if (value + points >= max) { countedAt = Now; return max; }
            countedAt += points * seconds;
            return value + (int)points;
        }
    }
}
