// Stand-in for the game's server: the card endpoints (detail, lesson, limit break, costume and live costume
// change), answered with the client's own response classes from the user state. Plain replacement.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace GameServer
{
    /// <summary>What a user's card has grown into: exp and level from lessons, limit breaks, the costumes worn; when it was
    /// obtained (Unix ms; 0: with the sign-up).</summary>
    sealed class CardGrowth
    {
        public int Exp, Level = 1, LimitBreaks, CostumeId, LiveCostumeId;
        public long ObtainedAt;
        public List<int> LiveCostumes = new List<int>();
        public List<LimitBreakLog> LimitBreakLogs = new List<LimitBreakLog>();
        public int VocalLessons, DanceLessons, VisualLessons;
        public bool Changed;
    }

    /// <summary>A limit break: the count before and after, when (Unix seconds, as the client shows it).</summary>
    sealed class LimitBreakLog { public int Before, After; public long At; }

    sealed partial class Api
    {
        partial void RouteCard()
        {
            Route("GET", @"api/user/cards/(\d+)", c => CardAnswer(c.User, UserCard(c)));
            Route("POST", @"api/user/cards/(\d+)/lesson", Lesson);
            Route("POST", @"api/user/cards/(\d+)/limit_break", LimitBreak);
            Route("PUT", @"api/user/cards/(\d+)/costumes/current", ChangeCostume);
            Route("PUT", @"api/user/cards/(\d+)/live_costumes/current", ChangeLiveCostume);
        }

        /// <summary>The master id of the user's card named in the path (user card ids are userId * 1000000 + master id).</summary>
        static int UserCard(Call c) => (int)(ulong.Parse(c.Match.Groups[1].Value) % 1000000UL);

        /// <summary>A card obtained (scout, trade, present) is held from now on the server's clock.</summary>
        static void AddCard(User u, int cardId)
        {
            u.Cards.Add(cardId);
            Growth(u, cardId).ObtainedAt = Server.Now * 1000;
        }

        /// <summary>When the card was obtained (Unix ms): a card held since the sign-up was obtained with it.</summary>
        static long ObtainedAt(User u, CardGrowth g) => g.ObtainedAt != 0 ? g.ObtainedAt : u.CreatedAt;

        static CardGrowth Growth(User u, int cardId)
        {
            if (!u.CardGrowth.TryGetValue(cardId, out var g)) u.CardGrowth[cardId] = g = new CardGrowth();
            return g;
        }

        // The card's level is the highest card_levels row of its rarity that its exp reaches, up to its level cap
        // (levelMax, raised by limitBreakingLevelUp for each limit break).
        static CardGrowth GainCardExp(User u, int cardId, int exp)
        {
            var g = Growth(u, cardId);
            var card = Masters.Row("cards", cardId);
            int cap = Masters.Int(card, "levelMax") + Masters.Int(card, "limitBreakingLevelUp") * g.LimitBreaks;
            g.Exp += exp;
            g.Level = Masters.Rows("card_levels").Where(l => Masters.Int(l, "rarity") == Masters.Int(card, "rarity") && Masters.Int(l, "exp") <= g.Exp)
                .Select(l => Masters.Int(l, "level")).DefaultIfEmpty(1).Max();
            g.Level = Math.Min(g.Level, Math.Max(cap, 1));
            return g;
        }

        object CardAnswer(User u, int cardId) =>
            u.Cards.Contains(cardId) ? new HpResponseCardDetail { card = Cards(u).First(x => x.cardId == cardId) } : Answer.Error(404, "", "No such card");

        // The points spent become the card's exp.
        object Lesson(Call c)
        {
            int cardId = UserCard(c);
            var r = c.Read<HpRequestDoLesson>();
            if (!c.User.Cards.Contains(cardId)) return Answer.Error(404, "", "No such card");
            if (r.producePoint <= 0 || r.producePoint > c.User.ProducePoint) return Answer.Error(400, "", "Not enough produce points");
            c.User.ProducePoint -= r.producePoint;
            var g = GainCardExp(c.User, cardId, r.producePoint);
            CountAction(c.User, LessonAction);
            return new HpResponseDoLesson
            {
                user =
                {
                    point = { pointId = (int)HpDef.ePOINT.PRODUCE_POINT, quantity = c.User.ProducePoint },
                    card = { id = c.User.Id * 1000000UL + (ulong)cardId, userId = c.User.Id, cardId = cardId, exp = g.Exp, level = g.Level, createdAt = (ulong)ObtainedAt(c.User, g) },
                },
            };
        }

        // Each break takes the items of the limit_breaking_conditions row of the card's rarity; the count is raised up to the card's maximum,
        // each step logged.
        object LimitBreak(Call c)
        {
            int cardId = UserCard(c);
            var r = c.Read<HpRequestUseLimitBreakItem>();
            if (!c.User.Cards.Contains(cardId)) return Answer.Error(404, "", "No such card");
            var g = Growth(c.User, cardId);
            var card = Masters.Row("cards", cardId);
            var condition = Masters.Rows("limit_breaking_conditions").First(l => Masters.Int(l, "rarity") == Masters.Int(card, "rarity"));
            int item = Masters.Int(condition, "itemId"), cost = Masters.Int(condition, "itemCount") * r.additionalLimitBreakingsCount;
            int held = c.User.Items.GetValueOrDefault(item);
            if (r.additionalLimitBreakingsCount <= 0 || cost > held || g.LimitBreaks + r.additionalLimitBreakingsCount > Masters.Int(card, "limitBreakingsMaxCount"))
                return Answer.Error(400, "", "Cannot limit break");
            c.User.Items[item] = held - cost;
            for (int k = 0; k < r.additionalLimitBreakingsCount; k++)
                g.LimitBreakLogs.Add(new LimitBreakLog { Before = g.LimitBreaks + k, After = g.LimitBreaks + k + 1, At = Now });
            g.LimitBreaks += r.additionalLimitBreakingsCount;
            return new HpResponseUseLimitBreakItem
            {
                user = new HpResponsenUseLimitBreakUser
                {
                    item = new HpResponseItemSub { id = c.User.Id * 1000000UL + (ulong)item, itemId = item, quantity = c.User.Items[item] },
                    card = Cards(c.User).First(x => x.cardId == cardId),
                },
            };
        }

        // The costume asked for is worn when it is one of the card's costumes (card_costumes rows of the card).
        object ChangeCostume(Call c)
        {
            int cardId = UserCard(c);
            var r = c.Read<HpRequestChangeCostume>();
            int costume = (int)(r.costumeId % 1000000UL);
            if (!c.User.Cards.Contains(cardId) || !CardCostumes(cardId).Contains(costume)) return Answer.Error(400, "", "No such costume");
            Growth(c.User, cardId).CostumeId = costume;
            return CardAnswer(c.User, cardId);
        }

        object ChangeLiveCostume(Call c)
        {
            int cardId = UserCard(c);
            var r = c.Read<HpRequestChangeLiveCostume>();
            int costume = (int)(r.liveCostumeId % 1000000UL);
            if (!c.User.Cards.Contains(cardId)) return Answer.Error(404, "", "No such card");
            if (costume != 0 && !HeldLiveCostumes(c.User, cardId).Contains(costume)) return Answer.Error(400, "", "No such live costume");
            Growth(c.User, cardId).LiveCostumeId = costume;
            return CardAnswer(c.User, cardId);
        }

        static List<int> CardCostumes(int cardId) =>
            Masters.Rows("card_costumes").Where(r => Masters.Int(r, "cardId") == cardId).Select(r => Masters.Int(r, "id")).ToList();

        /// <summary>The card's live costumes held: its first card_live_costumes row, and those its special lesson released.</summary>
        static List<int> HeldLiveCostumes(User u, int cardId) =>
            CardLiveCostumes(cardId).Take(1).Concat(u.CardGrowth.GetValueOrDefault(cardId)?.LiveCostumes ?? new List<int>()).ToList();

        static List<int> CardLiveCostumes(int cardId) =>
            Masters.Rows("card_live_costumes").Where(r => Masters.Int(r, "cardId") == cardId).Select(r => Masters.Int(r, "id")).ToList();
    }
}
