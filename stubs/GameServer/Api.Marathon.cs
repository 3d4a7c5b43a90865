// Stand-in for the game's server: the marathon event (the open marathons of the server-only table marathons, the
// entry and the event's top: the user's event points, level and rank among all users who entered), from the master
// tables marathons, marathon_levels and marathon_points; the start promotions on My Page (marathon_promotions). Plain replacement.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

namespace GameServer
{
    sealed partial class Api
    {
        partial void RouteMarathon()
        {
            Route("GET", "api/marathons/promotions", c => MarathonPromotions());
            Route("POST", "api/marathons/rewards/ranking/accepting", c => MarathonRankingRewards(c.User));
            Route("GET", "api/marathons", c => new HpResponseMarathons { marathons = MasterRows("marathons").Where(MarathonAccessible).Select(MarathonData).ToList() });
            Route("POST", "api/marathons/([0-9]+)/entry", c => MarathonEntry(c.User, int.Parse(c.Match.Groups[1].Value)));
            Route("GET", "api/marathons/([0-9]+)", c => MarathonDetail(c.User, int.Parse(c.Match.Groups[1].Value)));
            Route("GET", "api/marathons/([0-9]+)/quests/current/", c => MarathonCurrentQuest(c.User, int.Parse(c.Match.Groups[1].Value)));
            Route("GET", "api/marathons/([0-9]+)/rankings/(top|myself|border|friend)", c => MarathonRanking(c.User, int.Parse(c.Match.Groups[1].Value), c.Match.Groups[2].Value));
        }

        /// <summary>The start promotions (server-only table marathon_promotions) of the marathons being held (from their
        /// start until their end), each with its cards in priority order.</summary>
        static HpResponseMarathonPromotions MarathonPromotions() => new HpResponseMarathonPromotions
        {
            marathonPromotions = MasterRows("marathon_promotions")
                .Where(p => MasterRows("marathons").Any(m => Int(m, "id") == Int(p, "marathonId") && Long(m, "startAt") <= Now && Now < Long(m, "endAt")))
                .Select(p => new HpResponseEventPromotion
                {
                    id = Int(p, "id"), logoImagePath = Text(p, "logoImagePath"), backgroundImagePath = Text(p, "backgroundImagePath"),
                    summaryImagePath = Text(p, "summaryImagePath"), appealImagePath = Text(p, "appealImagePath"),
                    cards = p.GetProperty("cards").EnumerateArray().OrderBy(c => Int(c, "priority")).Select(c => new HpResponseEventPromotionCard
                    {
                        id = Int(c, "id"), priority = Int(c, "priority"), isPickup = c.GetProperty("isPickup").GetBoolean(), labelImagePath = Text(c, "labelImagePath"),
                    }).ToArray(),
                }).ToArray(),
        };

        /// <summary>A marathon is shown from its start until its results close (openCloseEndAt).</summary>
        static bool MarathonAccessible(JsonElement row) => Long(row, "startAt") <= Now && Now < Long(row, "openCloseEndAt");

        static long Long(JsonElement row, string name) => row.TryGetProperty(name, out var v) ? v.GetInt64() : 0;

        static HpResponseMarathonData MarathonData(JsonElement r) => new HpResponseMarathonData
        {
            id = Int(r, "id"), title = Text(r, "title"), startAt = Long(r, "startAt"), endAt = Long(r, "endAt"),
            collectingEndAt = Long(r, "collectingEndAt"), openCloseEndAt = Long(r, "openCloseEndAt"),
            storyPath = Text(r, "storyPath"), topImagePath = Text(r, "topImagePath"), episodeImagePath = Text(r, "episodeImagePath"),
            isRanking = r.TryGetProperty("isRanking", out var ranking) && ranking.GetBoolean(),
            levelSetId = Int(r, "levelSetId"), characterWordSetId = Int(r, "characterWordSetId"), boostSetId = Int(r, "boostSetId"),
            focusCardLevelSetId = Int(r, "focusCardLevelSetId"), performanceCoefficientSetId = Int(r, "performanceCoefficientSetId"),
            hasLinkToMission = r.TryGetProperty("hasLinkToMission", out var mission) && mission.GetBoolean(),
        };

        static JsonElement? MarathonRow(int id)
        {
            var row = MasterRows("marathons").FirstOrDefault(r => Int(r, "id") == id);
            return row.ValueKind == JsonValueKind.Object && MarathonAccessible(row) ? row : (JsonElement?)null;
        }

        /// <summary>The first entry keeps the user in the event at level 1 with no points; a later one changes nothing.
        /// Entering is refused once the event has ended.</summary>
        object MarathonEntry(User u, int id)
        {
            if (MarathonRow(id) is not JsonElement row) return Answer.Error(400, "FORCE_RELOAD_SCREEN", "No marathon " + id);
            if (!u.Marathons.ContainsKey(id))
            {
                if (Now >= Long(row, "endAt")) return Answer.Error(400, "FORCE_RELOAD_SCREEN", "The marathon has ended");
                u.Marathons[id] = new MarathonEntry { Level = 1 };
            }
            return MarathonDetail(u, id);
        }

        object MarathonDetail(User u, int id)
        {
            if (MarathonRow(id) is not JsonElement row) return Answer.Error(400, "FORCE_RELOAD_SCREEN", "No marathon " + id);
            var entry = u.Marathons.GetValueOrDefault(id) ?? new MarathonEntry { Level = 1 };
            var r = new HpResponseMarathonDetail { marathon = MarathonData(row) };
            var m = r.user.marathon;
            m.userId = u.Id; m.marathonId = id; m.totalPoint = entry.Point; m.exp = entry.Exp; m.level = entry.Level;
            m.ranking = MarathonRank(u, id);
            m.clearedQuestIds = entry.ClearedQuests.ToList();
            m.isRuleExplanation = false;
            m.appealTime = null;
            return r;
        }

        /// <summary>The event quest the user is working in the marathon (none: 0) and his part in it.</summary>
        object MarathonCurrentQuest(User u, int id)
        {
            if (MarathonDetail(u, id) is not HpResponseMarathonDetail detail) return Answer.Error(400, "FORCE_RELOAD_SCREEN", "No marathon " + id);
            var entry = u.Marathons.GetValueOrDefault(id);
            return new HpResponseWorkConfirmMarathon
            {
                questId = entry?.QuestId ?? 0, deckId = entry?.QuestDeckId ?? 0, isJustStarting = entry != null && entry.QuestId != 0 && entry.QuestWeeksWorked == 0,
                user = detail.user,
            };
        }

        /// <summary>Once the results of a marathon the user entered are out (collectingEndAt), the rewards of the ranking
        /// range his rank falls in (marathon_ranking_range_rewards) go to his present box, once a marathon.</summary>
        HpResponseEventRankingRewardCollect MarathonRankingRewards(User u)
        {
            var r = new HpResponseEventRankingRewardCollect();
            foreach (var m in MasterRows("marathons").Where(m => Long(m, "collectingEndAt") <= Now))
            {
                int id = Int(m, "id");
                if (!u.Marathons.TryGetValue(id, out var entry) || entry.RankingRewarded) continue;
                entry.RankingRewarded = true;
                int rank = MarathonRank(u, id);
                var ranges = MasterRows("marathon_ranking_ranges").Where(g => Int(g, "marathonId") == id && Int(g, "startValue") <= rank && rank <= Int(g, "endValue")).Select(g => Int(g, "id")).ToList();
                foreach (var reward in MasterRows("marathon_ranking_range_rewards").Where(w => ranges.Contains(Int(w, "rangeId"))))
                {
                    GivePresent(u, Text(reward, "itemType"), Int(reward, "itemId"), Int(reward, "quantity"), Text(m, "title") + ": rank " + rank);
                    r.rewards.Add(new HpResponseLiveEndingItem { itemType = Text(reward, "itemType"), itemId = Int(reward, "itemId"), level = Int(reward, "level"), quantity = Int(reward, "quantity") });
                }
            }
            return r;
        }

        const int RankingTopCount = 100, RankingAround = 10;

        /// <summary>A ranking of the users who entered the marathon, best first: the top places; the places around the
        /// user's own (none before he entered); the last place of each ranking reward range that is taken
        /// (marathon_ranking_ranges); the user and his friends.</summary>
        object MarathonRanking(User u, int id, string kind)
        {
            if (MarathonRow(id) == null) return Answer.Error(400, "FORCE_RELOAD_SCREEN", "No marathon " + id);
            var ranked = store.State.Users.Where(o => o.Marathons.ContainsKey(id)).OrderByDescending(o => o.Marathons[id].Point).ThenBy(o => o.Id)
                .Select(o => (user: o, rank: MarathonRank(o, id))).ToList();
            var shown = kind switch
            {
                "top" => ranked.Take(RankingTopCount).ToList(),
                "myself" => ranked.FindIndex(r => r.user.Id == u.Id) is int i && i >= 0
                    ? ranked.Skip(Math.Max(0, i - RankingAround)).Take(2 * RankingAround + 1).ToList() : ranked.Take(0).ToList(),
                "border" => MasterRows("marathon_ranking_ranges").Where(r => Int(r, "marathonId") == id).OrderBy(r => Int(r, "startValue"))
                    .Select(r => ranked.LastOrDefault(x => x.rank <= Int(r, "endValue") && x.rank >= Int(r, "startValue")))
                    .Where(x => x.user != null).Distinct().ToList(),
                _ => ranked.Where(r => r.user.Id == u.Id || u.Friends.Contains(r.user.Id)).ToList(),
            };
            return new HpResponseEventRanking
            {
                rankers = shown.Select(r =>
                {
                    var deck = FriendDeck(r.user);
                    return new HpResponseEventRanker
                    {
                        id = (int)r.user.Id, name = r.user.Name, level = r.user.Level,
                        configuredMedals = ConfiguredMedals(r.user).Select(m => new HpResponseMedal { id = m, num = Medals(r.user).GetValueOrDefault(m) }).ToArray(),
                        card = deck.cards.Count > 2 ? deck.cards[2] : new HpResponseCard(),
                        competition = new HpResponseEventRank { totalPoint = r.user.Marathons[id].Point, ranking = r.rank },
                    };
                }).ToList(),
            };
        }

        /// <summary>The user's place among all users who entered, by event points (ties share a place); 0 before entering.</summary>
        int MarathonRank(User u, int id)
        {
            if (!u.Marathons.TryGetValue(id, out var mine)) return 0;
            return 1 + store.State.Users.Count(o => o.Marathons.TryGetValue(id, out var e) && e.Point > mine.Point);
        }
    }

    /// <summary>One user's part in one marathon.</summary>
    sealed class MarathonEntry
    {
        public int Point, Exp, Level, QuestId, QuestWeeksWorked;
        public ulong QuestDeckId;
        public bool RankingRewarded;
        public List<int> ClearedQuests = new List<int>();
    }
}
