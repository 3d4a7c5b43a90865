// Stand-in for the game's server: missions and beginner missions (the daily, weekly and regular mission lists with
// the progress counted from what the user did, the rewards of the cleared ones given to the present box, the beginner
// sheets and their cells), answered with the client's own response classes from the user state and the mission master
// tables (data/masters/missions, mission_schedules, mission_reward_items, beginner_missions, beginner_mission_cells,
// beginner_mission_reward_items). Plain replacement.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

namespace GameServer
{
    /// <summary>How often the user did one kind of action: in all, on the day and in the week that began at the given times.</summary>
    sealed class ActionCount { public int Total, Day, Week; public long DayStart, WeekStart; }

    sealed partial class Api
    {
        // The kinds of action a mission counts (its type is "Mission::" and the kind).
        internal const string LessonAction = "Lesson", GashaDrawAction = "GashaDraw", LiveClearAction = "LiveClear", OutworkAction = "OutworkReceive";

        partial void RouteMission()
        {
            Route("PATCH", "api/user/missions", c => UserMissions(c.User));
            Route("PATCH", "api/user/missions/rewards", c => MissionRewards(c.User));
            Route("PATCH", "api/my_desk/missions", c => MyDeskMissions(c.User));
            Route("PUT", "api/user/beginner_missions", c => BeginnerMissions(c.User));
            Route("PUT", "api/user/beginner_missions/current", c => new HpResponseBeginnerMissionCurrent { receivableRewardsCount = BeginnerReceivable(c.User) });
        }

        /// <summary>Counts an action of the user (the handlers of the other areas call this when it is done).</summary>
        internal static void CountAction(User u, string kind, int times = 1)
        {
            if (!u.ActionCounts.TryGetValue(kind, out var n)) u.ActionCounts[kind] = n = new ActionCount();
            if (n.DayStart != DayStart) { n.DayStart = DayStart; n.Day = 0; }
            if (n.WeekStart != WeekStart) { n.WeekStart = WeekStart; n.Week = 0; }
            n.Total += times; n.Day += times; n.Week += times;
        }

        // A day begins at 0:00 of the server's clock (UTC), a week on Monday.
        static long DayStart => Now - (Now % 86400);
        static long WeekStart => DayStart - ((int)DateTimeOffset.FromUnixTimeSeconds(DayStart).DayOfWeek + 6) % 7 * 86400L;

        static string Str(JsonElement row, string name) => row.TryGetProperty(name, out var v) ? v.GetString() ?? "" : "";

        /// <summary>The count a mission or cell asks for: its condition is {"count": n}.</summary>
        static int Target(JsonElement row)
        {
            using var condition = JsonDocument.Parse(Str(row, "condition") is var s && s.Length > 0 ? s : "{}");
            return Math.Max(1, Int(condition.RootElement, "count"));
        }

        static string Kind(JsonElement row) => Str(row, "type").Replace("Mission::", "");

        /// <summary>The user's count of the action over the period: "daily" this day, "weekly" this week, else in all.</summary>
        static int Progress(User u, string kind, string period)
        {
            if (!u.ActionCounts.TryGetValue(kind, out var n)) return 0;
            return period == "daily" ? (n.DayStart == DayStart ? n.Day : 0) : period == "weekly" ? (n.WeekStart == WeekStart ? n.Week : 0) : n.Total;
        }

        /// <summary>A mission open now, with its schedule's kind ("daily", "weekly", "regular", "event") and period.</summary>
        sealed class OpenMission { public JsonElement Row; public string Period; public long StartAt, EndAt; public int Count, Target; }

        static List<OpenMission> OpenMissions(User u)
        {
            var open = new List<OpenMission>();
            foreach (var row in MasterRows("missions").OrderByDescending(r => Int(r, "priority")).ThenBy(r => Int(r, "id")))
            {
                var schedule = Masters.Row("mission_schedules", Int(row, "scheduleId"));
                string period = Str(schedule, "type");
                long start = period == "daily" ? DayStart : period == "weekly" ? WeekStart : Masters.Int(schedule, "startAt");
                long end = period == "daily" ? DayStart + 86400 : period == "weekly" ? WeekStart + 7 * 86400 : Masters.Int(schedule, "endAt");
                if (Now < start || (end > 0 && Now >= end)) continue;
                open.Add(new OpenMission { Row = row, Period = period, StartAt = start, EndAt = end, Count = Progress(u, Kind(row), period), Target = Target(row) });
            }
            return open;
        }

        static HpResponseUserMissions UserMissions(User u)
        {
            var r = new HpResponseUserMissions
            {
                dailyMissions = new List<HpResponseUserMission>(), weeklyMissions = new List<HpResponseUserMission>(),
                regularMissions = new List<HpResponseUserMission>(), eventMissions = new List<HpResponseUserMission>(),
            };
            foreach (var m in OpenMissions(u))
            {
                var list = m.Period == "daily" ? r.dailyMissions : m.Period == "weekly" ? r.weeklyMissions : m.Period == "event" ? r.eventMissions : r.regularMissions;
                list.Add(new HpResponseUserMission
                {
                    id = Int(m.Row, "id"), isCleared = m.Count >= m.Target, startAt = m.StartAt, endAt = m.EndAt,
                    currentCount = Math.Min(m.Count, m.Target), maxCount = m.Target, details = new HpResponseMissionDetails(),
                });
            }
            return r;
        }

        /// <summary>The open missions cleared whose reward was not given in their period yet: their mission_reward_items go
        /// to the present box, and they are reported (once) for the achieve dialog.</summary>
        static HpResponseClearedMissions MissionRewards(User u)
        {
            var r = new HpResponseClearedMissions { clearedMissions = new List<HpResponseClearedMission>() };
            foreach (var m in OpenMissions(u).Where(m => m.Count >= m.Target))
            {
                int id = Int(m.Row, "id");
                if (u.MissionsRewarded.TryGetValue(id, out long given) && given == m.StartAt) continue;
                u.MissionsRewarded[id] = m.StartAt;
                foreach (var item in MasterRows("mission_reward_items").Where(i => Int(i, "rewardSetId") == Int(m.Row, "rewardSetId")))
                    GivePresent(u, Str(item, "itemType"), Int(item, "itemId"), Int(item, "quantity"), "Mission reward: " + Str(m.Row, "title"));
                r.clearedMissions.Add(new HpResponseClearedMission { id = id });
            }
            return r;
        }

        static HpResponseMyDeskMissions MyDeskMissions(User u)
        {
            var open = OpenMissions(u);
            long Latest(string period) => open.Where(m => m.Period == period).Select(m => m.StartAt).DefaultIfEmpty(0).Max();
            return new HpResponseMyDeskMissions
            {
                dailyLatestStartAt = Latest("daily"), weeklyLatestStartAt = Latest("weekly"), regularLatestStartAt = Latest("regular"), eventLatestStartAt = Latest("event"),
            };
        }

        static List<JsonElement> BeginnerSheets() => MasterRows("beginner_missions").OrderBy(s => Int(s, "num")).ToList();

        static List<JsonElement> BeginnerCells(JsonElement sheet) =>
            MasterRows("beginner_mission_cells").Where(c => Int(c, "beginnerMissionId") == Int(sheet, "id")).OrderBy(c => Int(c, "num")).ToList();

        static bool CellCleared(User u, JsonElement cell) => Progress(u, Kind(cell), "total") >= Target(cell);

        /// <summary>The cells of the open sheets (each after one whose cells are all given) that are cleared and not given
        /// yet; -1 once every sheet is given (the beginner missions are over).</summary>
        static int BeginnerReceivable(User u)
        {
            var sheets = BeginnerSheets();
            if (sheets.Count == 0 || sheets.All(s => u.BeginnerSheetsRewarded.Contains(Int(s, "id")))) return -1;
            int count = 0;
            foreach (var sheet in sheets)
            {
                var cells = BeginnerCells(sheet);
                count += cells.Count(c => !u.BeginnerCellsRewarded.Contains(Int(c, "id")) && CellCleared(u, c));
                if (!cells.All(c => u.BeginnerCellsRewarded.Contains(Int(c, "id")) || CellCleared(u, c))) break;
            }
            return count;
        }

        /// <summary>The beginner sheets: in each open sheet the cells newly cleared have their reward given to the present
        /// box (and a sheet so completed its own), and are told apart from those given before. The sheet shown is the first
        /// with new cells, else the first not complete.</summary>
        static HpResponseBeginnerMission BeginnerMissions(User u)
        {
            var r = new HpResponseBeginnerMission();
            var sheets = new List<HpBeginnerMission>();
            bool open = true;
            foreach (var sheet in BeginnerSheets())
            {
                var cells = BeginnerCells(sheet);
                var already = cells.Select(c => Int(c, "id")).Where(u.BeginnerCellsRewarded.Contains).ToArray();
                var fresh = new List<int>();
                if (open)
                    foreach (var cell in cells.Where(c => !already.Contains(Int(c, "id")) && CellCleared(u, c)))
                    {
                        fresh.Add(Int(cell, "id"));
                        u.BeginnerCellsRewarded.Add(Int(cell, "id"));
                        GiveBeginnerRewards(u, Int(cell, "rewardSetId"), "Beginner mission: " + Str(cell, "title"));
                    }
                bool complete = already.Length + fresh.Count >= cells.Count;
                if (open && complete && !u.BeginnerSheetsRewarded.Contains(Int(sheet, "id")))
                {
                    u.BeginnerSheetsRewarded.Add(Int(sheet, "id"));
                    GiveBeginnerRewards(u, Int(sheet, "rewardSetId"), "Beginner missions: sheet " + Int(sheet, "num") + " complete");
                }
                open = open && complete;
                sheets.Add(new HpBeginnerMission { id = Int(sheet, "id"), num = Int(sheet, "num"), alreadyClearedCellIds = already, newlyClearedCellIds = fresh.ToArray() });
            }
            r.beginnerMissions = sheets.ToArray();
            var shown = sheets.FirstOrDefault(s => s.newlyClearedCellIds.Length > 0)
                ?? sheets.FirstOrDefault(s => s.alreadyClearedCellIds.Length < BeginnerCells(Masters.Row("beginner_missions", s.id)).Count) ?? sheets.LastOrDefault();
            r.defaultBeginnerMissionId = shown?.id ?? 0;
            return r;
        }

        static void GiveBeginnerRewards(User u, int rewardSetId, string message)
        {
            foreach (var item in MasterRows("beginner_mission_reward_items").Where(i => Int(i, "rewardSetId") == rewardSetId))
                GivePresent(u, Str(item, "itemType"), Int(item, "itemId"), Int(item, "quantity"), message);
        }
    }
}
