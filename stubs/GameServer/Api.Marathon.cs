// Stand-in for the game's server: the marathon event (the open marathons of the server-only table marathons, the
// entry and the event's top: the user's event points, level and rank among all users who entered), from the master
// tables marathons, marathon_levels and marathon_points. Plain replacement.
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

namespace GameServer
{
    sealed partial class Api
    {
        partial void RouteMarathon()
        {
            Route("GET", "api/marathons", c => new HpResponseMarathons { marathons = MasterRows("marathons").Where(MarathonAccessible).Select(MarathonData).ToList() });
            Route("POST", "api/marathons/([0-9]+)/entry", c => MarathonEntry(c.User, int.Parse(c.Match.Groups[1].Value)));
            Route("GET", "api/marathons/([0-9]+)", c => MarathonDetail(c.User, int.Parse(c.Match.Groups[1].Value)));
            Route("GET", "api/marathons/([0-9]+)/quests/current/", c => MarathonCurrentQuest(c.User, int.Parse(c.Match.Groups[1].Value)));
        }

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
        public List<int> ClearedQuests = new List<int>();
    }
}
