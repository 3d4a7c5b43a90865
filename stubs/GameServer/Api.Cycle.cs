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
            Route("POST", "api/cycles/gratuities/receive", c => ReceiveGratuities(c.User));
            Route("GET", @"api/cycles/(\d+)/quests/current/", c => CycleWorkConfirm(c.User, int.Parse(c.Match.Groups[1].Value)));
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
            var r = new HpResponseWorkConfirmCycle { questId = u.CycleQuestId, deckId = u.QuestDeckId };
            r.user.cycle = CycleUser(u, CycleData(row));
            return r;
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

        /// <summary>1 + the number of users holding more points in the event.</summary>
        int CycleRank(int cycleId, int points) =>
            1 + store.State.Users.Count(o => o.CyclePoints.GetValueOrDefault(cycleId) > points);
    }
}
