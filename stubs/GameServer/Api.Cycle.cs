// Stand-in for the game's server: the cycle event (api/cycles...), computed from the user state and the
// server-only table `cycles` (the events held, their periods and sets) with the cycle masters. Plain replacement.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace GameServer
{
    sealed partial class Api
    {
        partial void RouteCycle()
        {
            Route("GET", "api/cycles", c => new HpResponseCycles { cycles = MasterRows("cycles").Select(CycleData).ToList() });
            Route("POST", @"api/cycles/(\d+)/entry", c => CycleDetail(c.User, int.Parse(c.Match.Groups[1].Value), true));
            Route("GET", @"api/cycles/(\d+)", c => CycleDetail(c.User, int.Parse(c.Match.Groups[1].Value), false));
            Route("GET", @"api/cycles/(\d+)/rankings/(top|myself|border|friend)", c => CycleRanking(c.User, int.Parse(c.Match.Groups[1].Value), c.Match.Groups[2].Value));
            Route("POST", "api/cycles/rewards/ranking/accepting", c => CycleRankingRewards(c.User));
            Route("POST", "api/cycles/gratuities/receive", c => ReceiveGratuities(c.User));
            Route("GET", @"api/cycles/(\d+)/quests/current/", c => CycleWorkConfirm(c.User, int.Parse(c.Match.Groups[1].Value)));
            Route("POST", @"api/cycles/(\d+)/quests/current/starting", c => CycleQuestOpen(c.User, int.Parse(c.Match.Groups[1].Value), c.Read<HpRequestWorkStart>().questId) ?? StartQuest(c.User, c.Read<HpRequestWorkStart>(), "cycle"));
            Route("POST", @"api/cycles/(\d+)/quests/current/working", c => c.User.QuestKind == "cycle" ? WorkWeek(c.User, c.Read<HpRequestWorkUpdate>()) : Answer.Error(400, "CANCEL", "No event quest is running"));
            Route("POST", @"api/cycles/(\d+)/quests/current/ending", c => c.User.QuestKind == "cycle" ? FinishQuest(c.User, c.Read<HpRequestWorkEnd>()) : Answer.Error(400, "CANCEL", "No event quest is running"));
            Route("DELETE", @"api/cycles/(\d+)/quests/current/", c => { if (c.User.QuestKind == "cycle") EndQuest(c.User); return new HpResponseQuestResult(); });
        }

        /// <summary>The points other producers left the user go to his produce points.</summary>
        HpResponseReceiveGratuities ReceiveGratuities(User u)
        {
            var r = new HpResponseReceiveGratuities
            {
                pointQuantity = u.Gratuities.Sum(g => g.Points),
                senders = u.Gratuities.Select(g => (g, from: store.FindUser(g.From))).Select(x => new HpResponseReceiveGratuitiesSender
                {
                    userId = (int)x.g.From, name = x.from?.Name ?? "", level = x.from?.Level ?? 1, count = x.g.Points,
                }).ToArray(),
            };
            u.ProducePoint += r.pointQuantity;
            u.Gratuities.Clear();
            return r;
        }

        static HpResponseCycleData CycleData(System.Text.Json.JsonElement row)
        {
            var d = new HpResponseCycleData();
            JsonUtility.FromJsonOverwrite(row.GetRawText(), d);
            return d;
        }

        /// <summary>The event and the user's part in it; entering makes the user a participant (no points yet).</summary>
        object CycleDetail(User u, int cycleId, bool entry)
        {
            var row = MasterRows("cycles").FirstOrDefault(r => Int(r, "id") == cycleId);
            if (row.ValueKind == System.Text.Json.JsonValueKind.Undefined) return Answer.Error(400, "FORCE_RELOAD_SCREEN", "This event is not held.");
            if (entry && !u.CyclePoints.ContainsKey(cycleId)) u.CyclePoints[cycleId] = 0;
            var cycle = CycleData(row);
            var r = new HpResponseCycleDetail { cycle = cycle };
            r.user.cycle = CycleUser(u, cycle);
            return r;
        }

        /// <summary>The event quest the user is working (none: questId 0) and his part in the event.</summary>
        object CycleWorkConfirm(User u, int cycleId)
        {
            var row = MasterRows("cycles").FirstOrDefault(r => Int(r, "id") == cycleId);
            if (row.ValueKind == System.Text.Json.JsonValueKind.Undefined) return Answer.Error(400, "FORCE_RELOAD_SCREEN", "This event is not held.");
            bool mine = u.QuestKind == "cycle" && MainQuest(u.QuestId, "cycle") is System.Text.Json.JsonElement q && Int(q, "cycleId") == cycleId;
            var r = new HpResponseWorkConfirmCycle { questId = mine ? u.QuestId : 0, deckId = mine ? u.QuestDeckId : 0, isJustStarting = mine && u.QuestWeeksWorked == 0 };
            r.user.cycle = CycleUser(u, CycleData(row));
            return r;
        }

        /// <summary>An event quest starts only while its event is held, once the user entered it, his points reach the
        /// quest's requiringPoint and the quest before it (by priority) is cleared; null when it may.</summary>
        object CycleQuestOpen(User u, int cycleId, int questId)
        {
            var cycle = MasterRows("cycles").Select(CycleData).FirstOrDefault(d => d.id == cycleId);
            if (cycle == null || Now < cycle.startAt || Now >= cycle.endAt || !u.CyclePoints.ContainsKey(cycleId)) return Answer.Error(400, "FORCE_RELOAD_SCREEN", "This event is not held.");
            var quests = MasterRows("cycle_quests").Where(q => Int(q, "cycleId") == cycleId).OrderBy(q => Int(q, "priority")).ToList();
            int i = quests.FindIndex(q => Int(q, "id") == questId);
            if (i < 0 || Int(quests[i], "requiringPoint") > u.CyclePoints[cycleId] || (i > 0 && !u.CycleClearedQuestIds.Contains(Int(quests[i - 1], "id"))))
                return Answer.Error(400, "FORCE_RELOAD_SCREEN", "This episode is not open yet.");
            return null;
        }

        HpResponseCycleUserDataDetail CycleUser(User u, HpResponseCycleData cycle)
        {
            int points = u.CyclePoints.GetValueOrDefault(cycle.id);
            int exp = u.CycleExp.GetValueOrDefault(cycle.id);
            return new HpResponseCycleUserDataDetail
            {
                userId = u.Id,
                cycleId = cycle.id,
                totalPoint = points,
                exp = exp,
                level = CycleLevel(cycle.levelSetId, exp),
                ranking = points > 0 ? CycleRank(cycle.id, points) : 0,
                clearedQuestIds = new List<int>(u.CycleClearedQuestIds),
            };
        }

        /// <summary>The highest level of the event's level set whose exp the user has reached.</summary>
        static int CycleLevel(int setId, int exp) =>
            MasterRows("cycle_levels").Where(l => Int(l, "setId") == setId && Int(l, "exp") <= exp).Select(l => Int(l, "level")).DefaultIfEmpty(1).Max();

        /// <summary>The event's rankers (users holding points in it, by points): the top 100, ten either side of the
        /// user, the last ranker of each reward range, or the user and his friends.</summary>
        object CycleRanking(User u, int cycleId, string kind)
        {
            var rankers = store.State.Users.Where(o => o.CyclePoints.GetValueOrDefault(cycleId) > 0)
                .OrderByDescending(o => o.CyclePoints[cycleId]).ThenBy(o => o.Id).ToList();
            int mine = rankers.FindIndex(o => o.Id == u.Id);
            IEnumerable<User> shown = kind switch
            {
                "top" => rankers.Take(100),
                "myself" => mine < 0 ? Enumerable.Empty<User>() : rankers.Skip(System.Math.Max(0, mine - 10)).Take(21),
                "border" => MasterRows("cycle_ranking_ranges").Where(r => Int(r, "cycleId") == cycleId && Int(r, "endValue") > 0)
                    .Select(r => rankers.ElementAtOrDefault(Int(r, "endValue") - 1)).Where(o => o != null).Distinct(),
                _ => rankers.Where(o => o.Id == u.Id || u.Friends.Contains(o.Id)),
            };
            return new HpResponseEventRanking
            {
                rankers = shown.Select(o =>
                {
                    var cards = FriendDeck(o).cards;
                    return new HpResponseEventRanker
                    {
                        id = (int)o.Id, name = o.Name, level = o.Level,
                        configuredMedals = ConfiguredMedals(o).Select(m => new HpResponseMedal { id = m, num = Medals(o).GetValueOrDefault(m) }).ToArray(),
                        card = cards.Count > 2 ? cards[2] : cards.FirstOrDefault() ?? new HpResponseCard(),
                        competition = new HpResponseEventRank { totalPoint = o.CyclePoints[cycleId], ranking = CycleRank(cycleId, o.CyclePoints[cycleId]) },
                    };
                }).ToList(),
            };
        }

        /// <summary>Once the counting of a ranking event is over (collectingEndAt), the rewards of the range holding the
        /// user's final rank go to his present box, once an event.</summary>
        HpResponseEventRankingRewardCollect CycleRankingRewards(User u)
        {
            var r = new HpResponseEventRankingRewardCollect();
            foreach (var cycle in MasterRows("cycles").Select(CycleData).Where(d => d.isRanking && Now >= d.collectingEndAt))
            {
                int points = u.CyclePoints.GetValueOrDefault(cycle.id);
                if (points <= 0 || u.CycleRankingRewarded.Contains(cycle.id)) continue;
                u.CycleRankingRewarded.Add(cycle.id);
                int rank = CycleRank(cycle.id, points);
                var ranges = MasterRows("cycle_ranking_ranges").Where(g => Int(g, "cycleId") == cycle.id && Int(g, "startValue") <= rank && rank <= Int(g, "endValue")).Select(g => Int(g, "id")).ToList();
                foreach (var reward in MasterRows("cycle_ranking_range_rewards").Where(w => ranges.Contains(Int(w, "rangeId"))))
                {
                    var item = new HpResponseLiveEndingItem { itemType = reward.GetProperty("itemType").GetString(), itemId = Int(reward, "itemId"), level = Int(reward, "level"), quantity = Int(reward, "quantity") };
                    GivePresent(u, item.itemType, item.itemId, item.quantity, cycle.title + ": ranking reward (#" + rank + ")");
                    r.rewards.Add(item);
                }
            }
            return r;
        }

        /// <summary>1 + the number of users holding more points in the event.</summary>
        int CycleRank(int cycleId, int points) =>
            1 + store.State.Users.Count(o => o.CyclePoints.GetValueOrDefault(cycleId) > points);
    }
}
