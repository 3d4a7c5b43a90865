// Stand-in for the game's server: the produce (main quest) endpoints and the quest missions a quest's clearing live
// clears, answered with the client's own response classes from the user state and the main-quest master data. Plain replacement.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

namespace GameServer
{
    /// <summary>One week of a running quest as the server reserved it at the start: how many of the four idols the
    /// player does not choose go to each work, each idol's feeling and the work it wishes for (work indexes in
    /// workType order), and whether the chosen idol's result is raised a grade.</summary>
    sealed class QuestWeek
    {
        public int WeekNum;
        public List<int> Assignments = new List<int>(), Feelings = new List<int>(), DesiredWorks = new List<int>();
        public bool IsUpgrade;
    }

    sealed partial class Api
    {
        const int QuestIdols = 5, QuestWorks = 4;
        static readonly Random QuestRandom = new Random();

        partial void RouteProduce()
        {
            Route("GET", "api/user/main/quests", c => new HpResponseMainQuests { quest = new HpResponseMainQuest { clearedIds = c.User.ClearedQuestIds.ToList(), clearedConditionMissionIds = c.User.ClearedConditionMissionIds.ToList() } });
            Route("GET", "api/main/quests/current/", c => new HpResponseWorkConfirmNormal { questId = c.User.QuestKind == "main" ? c.User.QuestId : 0, deckId = c.User.QuestDeckId, isJustStarting = c.User.QuestId != 0 && c.User.QuestWeeksWorked == 0 });
            Route("DELETE", "api/main/quests/current/", c => { EndQuest(c.User); return new HpResponseQuestResult(); });
            Route("POST", "api/main/quests/current/starting", c => StartQuest(c.User, c.Read<HpRequestWorkStart>()));
            Route("POST", "api/main/quests/current/working", c => WorkWeek(c.User, c.Read<HpRequestWorkUpdate>()));
            Route("POST", "api/main/quests/current/ending", c => FinishQuest(c.User, c.Read<HpRequestWorkEnd>()));
        }

        /// <summary>The missions of a main quest its clearing live clears (main_quest_condition_missions): a
        /// RequiringLiveSongDifficultyScore mission when the live was its song (and difficulty, if named) with at least
        /// its totalScore, any other kind by the clear itself. Each is cleared once; its reward items go to the present box, a
        /// song among them is released.</summary>
        static List<int> ClearConditionMissions(User u, JsonElement songDifficulty, int score)
        {
            var cleared = new List<int>();
            if (u.QuestKind != "main") return cleared;
            foreach (var m in MasterRows("main_quest_condition_missions").Where(m => Int(m, "questId") == u.QuestId && !u.ClearedConditionMissionIds.Contains(Int(m, "id"))))
            {
                if (Text(m, "type") == "Main::Quest::ConditionMission::RequiringLiveSongDifficultyScore")
                {
                    var want = JsonDocument.Parse(Text(m, "condition")).RootElement;
                    int Want(string key) => want.TryGetProperty(key, out var v) ? v.GetInt32() : -1;
                    if ((Want("songId") >= 0 && Want("songId") != Int(songDifficulty, "songId")) || (Want("difficulty") >= 0 && Want("difficulty") != Int(songDifficulty, "difficulty"))
                        || score < Want("totalScore")) continue;
                }
                cleared.Add(Int(m, "id"));
                u.ClearedConditionMissionIds.Add(Int(m, "id"));
                foreach (var item in MasterRows("main_quest_condition_mission_reward_items").Where(i => Int(i, "rewardSetId") == Int(m, "rewardSetId")))
                {
                    if (Text(item, "itemType") == "Song") { if (!u.Songs.Contains(Int(item, "itemId"))) u.Songs.Add(Int(item, "itemId")); }
                    else GivePresent(u, Text(item, "itemType"), Int(item, "itemId"), Int(item, "quantity"), "Mission: " + Text(m, "title"));
                }
            }
            return cleared;
        }

        static JsonElement? MainQuest(int id, string kind = "main") => MasterRows(kind + "_quests").Cast<JsonElement?>().FirstOrDefault(r => Int(r.Value, "id") == id);

        // The quest's works in workType order: the work indexes the client shows and sends.
        static List<JsonElement> QuestWorkRows(JsonElement quest, string kind) =>
            MasterRows(kind + "_quest_works").Where(w => Int(w, "workGroupId") == Int(quest, "workGroupId")).OrderBy(w => Int(w, "workType")).ToList();

        static int Draw(IList<int> weights)
        {
            int roll = QuestRandom.Next(Math.Max(weights.Sum(), 1));
            for (int i = 0; i < weights.Count; i++) if ((roll -= weights[i]) < 0) return i;
            return weights.Count - 1;
        }

        static float Float(JsonElement row, string name) => row.TryGetProperty(name, out var v) ? v.GetSingle() : 0f;

        // Starting takes the quest's AP and reserves every week: the works of the four idols the player does not choose,
        // drawn by the works' weights, each idol's feeling by the quest's feeling rates and wished-for work by the weights.
        // A start of the quest already begun and not yet worked (the client starting again after losing its copy) answers
        // the same weeks and takes nothing more.
        object StartQuest(User u, HpRequestWorkStart request, string kind = "main")
        {
            var quest = MainQuest(request.questId, kind);
            if (quest == null) return Answer.Error(400, "CANCEL", "Unknown quest");
            var deck = EventDecks(u).FirstOrDefault(d => d.Id == request.deckId && d.Kind == (kind == "main" ? "main" : "event"));
            if (deck == null || deck.Cards.Count(id => id != 0) < QuestIdols) return Answer.Error(400, "CANCEL", "The unit needs five idols");
            bool again = u.QuestKind == kind && u.QuestId == request.questId && u.QuestDeckId == request.deckId && u.QuestWeeksWorked == 0 && u.QuestWeeks.Count > 0;
            if (!again)
            {
                if (u.QuestId != 0) return Answer.Error(400, "CANCEL", "A quest is already running");
                int cost = Int(quest.Value, "ap");
                if (u.Ap < cost) return Answer.Error(400, "CANCEL", "Not enough stamina");
                u.Ap -= cost;
                var weights = QuestWorkRows(quest.Value, kind).Select(w => Int(w, "weight")).ToList();
                if (weights.Count < QuestWorks) return Answer.Error(400, "CANCEL", "The quest has too few works");
                var motivation = MasterRows(kind + "_quest_motivations").FirstOrDefault(r => Int(r, "id") == Int(quest.Value, "motivationId"));
                u.QuestId = request.questId;
                u.QuestKind = kind;
                u.QuestDeckId = request.deckId;
                u.QuestWeeksWorked = 0;
                u.QuestWeeks = ReserveWeeks(quest.Value, weights.Take(QuestWorks).ToList(), motivation);
                u.QuestMotivations = Enumerable.Repeat(0, QuestIdols).ToList();
                u.QuestTrustExp = Enumerable.Repeat(0, QuestIdols).ToList();
                u.QuestKizunaExp = new Dictionary<int, int>();
            }
            var r = new HpResponseWorkStart
            {
                reservedWeeks = u.QuestWeeks.Select(w => new HpResponseWorkStartReservedWeek
                {
                    weekNum = w.WeekNum, assignments = w.Assignments.ToList(), feelings = w.Feelings.ToList(), desiredWorkTypes = w.DesiredWorks.ToList(),
                    hasRewards = true, isUpgrade = w.IsUpgrade,
                }).ToList(),
            };
            r.user.ap = u.Ap; r.user.apMax = u.ApMax; r.user.apRestSec = ApRestSec(u);
            r.user.lp = u.Lp; r.user.lpMax = u.LpMax; r.user.lpRestSec = LpRestSec(u);
            return r;
        }

        // The quest's weeks as its start reserves them: the works of the four idols not chosen and each idol's wished-for
        // work drawn by the works' weights, each idol's feeling by the quest's rates, the chosen idol's upgrade by the
        // motivation row's rate.
        static List<QuestWeek> ReserveWeeks(JsonElement quest, List<int> weights, JsonElement motivation)
        {
            float special = Float(quest, "specialFeelingProbPercent"), good = Float(quest, "goodFeelingProbPercent");
            return Enumerable.Range(1, Int(quest, "weeksCount")).Select(week =>
            {
                var plan = new QuestWeek { WeekNum = week, Assignments = Enumerable.Repeat(0, QuestWorks).ToList() };
                for (int i = 0; i < QuestIdols - 1; i++) plan.Assignments[Draw(weights)]++;
                for (int i = 0; i < QuestIdols; i++)
                {
                    double roll = QuestRandom.NextDouble() * 100;
                    plan.Feelings.Add(roll < special ? (int)HpDef.eIDOL_FEELING.SPECIAL : roll < special + good ? (int)HpDef.eIDOL_FEELING.GOOD : (int)HpDef.eIDOL_FEELING.NORMAL);
                    plan.DesiredWorks.Add(Draw(weights));
                }
                plan.IsUpgrade = QuestRandom.NextDouble() * 100 < (motivation.ValueKind == JsonValueKind.Object ? Float(motivation, "upgradeProbPercent") : 0f);
                return plan;
            }).ToList();
        }

        // The assignment the client sends for a week, checked against the week reserved: the error, or null.
        static object AssignmentError(HpWorkPartAssignment sent, QuestWeek plan, int week)
        {
            if (plan == null) return Answer.Error(400, "CANCEL", "The quest's weeks are over");
            if (sent == null || sent.characterAssignedWorkTypes == null || sent.characterAssignedWorkTypes.Length != QuestIdols
                || sent.characterAssignedWorkTypes.Any(w => w < 0 || w >= QuestWorks) || sent.selectedCharacterIndex < 0 || sent.selectedCharacterIndex >= QuestIdols)
                return Answer.Error(400, "CANCEL", "No assignment for week " + week);
            var others = Enumerable.Range(0, QuestWorks).Select(w => sent.characterAssignedWorkTypes.Where((x, i) => i != sent.selectedCharacterIndex && x == w).Count()).ToList();
            return others.SequenceEqual(plan.Assignments) ? null : Answer.Error(400, "CANCEL", "The assignment is not the week's");
        }

        // An idol's motivation from a week's work (the motivation row's base point, her result's bonus, her group's bonus).
        static int WeekMotivation(JsonElement m, QuestWeek plan, HpWorkPartAssignment sent, int i, int work, int group)
        {
            bool selected = i == sent.selectedCharacterIndex;
            return Int(m, "basePoint") + Int(m, ResultBonus(plan.Feelings[i], selected, plan.DesiredWorks[i] == work, plan.IsUpgrade && selected))
                + Int(m, new[] { "", "onSolo", "onDuet", "onTrio", "onQuartet", "onQuintet" }[group]);
        }

        // A week's work: the client sends the assignments of the weeks so far; the server works the next week from its
        // own reservation and the quest's motivation row (as the client's HpWorkPartLogic reckons it): each idol gains
        // the base point, the bonus of its result (wished-for work met or not, by feeling) and the bonus of its group's
        // size; the chosen idol working alone gains the quest's trust, a pair with the chosen idol the quest's kizuna.
        object WorkWeek(User u, HpRequestWorkUpdate request)
        {
            var quest = u.QuestId == 0 ? null : MainQuest(u.QuestId, u.QuestKind);
            if (quest == null) return Answer.Error(400, "CANCEL", "No quest is running");
            int week = u.QuestWeeksWorked + 1;
            var plan = u.QuestWeeks.FirstOrDefault(w => w.WeekNum == week);
            var sent = request.assignments?.FirstOrDefault(a => a.weekNum == week);
            if (AssignmentError(sent, plan, week) is object error) return error;
            var m = MasterRows(u.QuestKind + "_quest_motivations").First(r => Int(r, "id") == Int(quest.Value, "motivationId"));
            var charas = QuestCharacters(u);
            for (int work = 0; work < QuestWorks; work++)
            {
                var idols = Enumerable.Range(0, QuestIdols).Where(i => sent.characterAssignedWorkTypes[i] == work).ToList();
                foreach (int i in idols) u.QuestMotivations[i] += WeekMotivation(m, plan, sent, i, work, idols.Count);
                if (idols.Count == 1 && idols[0] == sent.selectedCharacterIndex) u.QuestTrustExp[idols[0]] += Int(quest.Value, "acquireTrustExp");
                if (idols.Count == 2 && idols.Contains(sent.selectedCharacterIndex) && Friendship(charas[idols[0]], charas[idols[1]]) is int kizuna)
                    u.QuestKizunaExp[kizuna] = u.QuestKizunaExp.GetValueOrDefault(kizuna) + Int(quest.Value, "acquireFriendshipExp");
            }
            u.QuestWeeksWorked = week;
            var r = new HpResponseWorkUpdate();
            FillWorkResult(u, r);
            return r;
        }

        // The motivation row's column for an idol's result, as the client's HpWorkPartLogic.JudgeResultType names it.
        static string ResultBonus(int feeling, bool selected, bool matched, bool upgrade)
        {
            var f = (HpDef.eIDOL_FEELING)feeling;
            if ((selected || f == HpDef.eIDOL_FEELING.SPECIAL) && matched)
            {
                if (f == HpDef.eIDOL_FEELING.SPECIAL || (f == HpDef.eIDOL_FEELING.GOOD && upgrade)) return "onMatchedSpecialFeeling";
                return f == HpDef.eIDOL_FEELING.GOOD || upgrade ? "onMatchedGoodFeeling" : "onMatchedOnly";
            }
            if (upgrade) return "onMatchedOnly";
            return f == HpDef.eIDOL_FEELING.SPECIAL ? "onUnmatchedSpecialFeeling" : f == HpDef.eIDOL_FEELING.GOOD ? "onUnmatchedGoodFeeling" : "onUnmatchedOnly";
        }

        // The characters of the quest's unit, slot by slot.
        List<int> QuestCharacters(User u)
        {
            var deck = Decks(u).FirstOrDefault(d => d.Id == u.QuestDeckId);
            return Enumerable.Range(0, QuestIdols).Select(i => deck == null || i >= deck.Cards.Count ? 0
                : store.CardCharacter.GetValueOrDefault((int)(deck.Cards[i] % 1000000UL))).ToList();
        }

        static int? Friendship(int a, int b) => MasterRows("character_friendships")
            .Where(f => (Int(f, "character1Id") == a && Int(f, "character2Id") == b) || (Int(f, "character1Id") == b && Int(f, "character2Id") == a))
            .Select(f => (int?)Int(f, "id")).FirstOrDefault();

        void FillWorkResult(User u, HpResponseWorkResult r)
        {
            var charas = QuestCharacters(u);
            r.characters = Enumerable.Range(0, QuestIdols).Select(i => new HpResponseWorkResultCharacter
            {
                id = charas[i], motivation = u.QuestMotivations[i], trustExp = u.QuestTrustExp[i],
            }).ToList();
            r.characterFriendships = u.QuestKizunaExp.Select(k => new HpResponseWorkResultCharacterFriendship { id = k.Key, exp = k.Value }).ToList();
        }

        // The end of the weeks, as the live screen reports it: the quest's trust goes to its characters and its kizuna
        // to their friendships; the motivations stay for the quest's live.
        object FinishQuest(User u, HpRequestWorkEnd request)
        {
            var quest = u.QuestId == 0 ? null : MainQuest(u.QuestId, u.QuestKind);
            if (quest == null) return Answer.Error(400, "CANCEL", "No quest is running");
            if (u.QuestWeeksWorked < u.QuestWeeks.Count) return Answer.Error(400, "CANCEL", "The quest's weeks are not over");
            var r = new HpResponseWorkEnd();
            FillWorkResult(u, r);
            if (!u.QuestEnded)
            {
                var charas = QuestCharacters(u);
                for (int i = 0; i < QuestIdols; i++) u.TrustExp[charas[i]] = u.TrustExp.GetValueOrDefault(charas[i]) + u.QuestTrustExp[i];
                foreach (var k in u.QuestKizunaExp) u.FriendshipExp[k.Key] = u.FriendshipExp.GetValueOrDefault(k.Key) + k.Value;
                u.QuestEnded = true;
            }
            return r;
        }

        // Cancel (or the end of the quest's live): the quest and its weeks are dropped; AP spent stays spent.
        static void EndQuest(User u)
        {
            u.QuestId = 0;
            u.QuestDeckId = 0;
            u.QuestWeeksWorked = 0;
            u.QuestWeeks = new List<QuestWeek>();
            u.QuestMotivations = new List<int>();
            u.QuestTrustExp = new List<int>();
            u.QuestKizunaExp = new Dictionary<int, int>();
            u.QuestEnded = false;
            u.QuestKind = "main";
            u.LiveSongDifficultyId = 0;     // a live cut off is given up with its quest
            u.LiveDeckId = 0;
        }
    }
}
