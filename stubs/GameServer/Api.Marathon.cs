// Stand-in for the game's server: the marathon event (the open marathons of the server-only table marathons, the
// entry and the event's top: the user's event points, level and rank among all users who entered), from the master
// tables marathons, marathon_levels and marathon_points; the start promotions on My Page (marathon_promotions); the
// event quest (marathon_quests, _works, _motivations), its event stage and the event live (marathon_requiring_songs)
// that earn the points; the quest's challenge and encore stages (server-only marathon_challenge_stages, marathon_boosts)
// and the appeal time they elect. Plain replacement.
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
            Route("DELETE", "api/marathons/([0-9]+)/quests/current/", c => { EndMarathonQuest(c.User.Marathons.GetValueOrDefault(int.Parse(c.Match.Groups[1].Value))); return new HpResponseQuestResult(); });
            Route("POST", "api/marathons/([0-9]+)/quests/current/starting", c => StartMarathonQuest(c.User, int.Parse(c.Match.Groups[1].Value), c.Read<HpRequestWorkStart>()));
            Route("POST", "api/marathons/([0-9]+)/quests/current/working", c => WorkMarathonWeek(c.User, int.Parse(c.Match.Groups[1].Value), c.Read<HpRequestWorkUpdate>()));
            Route("POST", "api/marathons/([0-9]+)/quests/current/ending", c => FinishMarathonQuest(c.User, int.Parse(c.Match.Groups[1].Value)));
            Route("PATCH", "api/marathons/([0-9]+)/quests/current/stages/event", c => MarathonEventStage(c.User, int.Parse(c.Match.Groups[1].Value)));
            Route("POST", "api/marathons/([0-9]+)/live/starting", c => MarathonLiveStarting(c.User, int.Parse(c.Match.Groups[1].Value), c.Read<HpRequestMarathonEventLiveStarting>()));
            Route("POST", "api/marathons/([0-9]+)/live/ending", c => MarathonLiveEnding(c.User, int.Parse(c.Match.Groups[1].Value), c.Read<HpRequestLiveEnding>().liveResult));
            Route("DELETE", "api/marathons/([0-9]+)/live", c => { if (c.User.Marathons.GetValueOrDefault(int.Parse(c.Match.Groups[1].Value)) is MarathonEntry e) e.LiveSongDifficultyId = 0; return new HpResponseNull(); });
            Route("POST", "api/marathons/([0-9]+)/quests/current/stages/challenge", c => OpenChallengeStage(c.User, int.Parse(c.Match.Groups[1].Value), c.Read<HpRequestChallengeStageStart>()));
            Route("PATCH", "api/marathons/([0-9]+)/quests/current/stages/(challenge|encore)", c => PlayChallengeStage(c.User, int.Parse(c.Match.Groups[1].Value), c.Match.Groups[2].Value == "encore", c.Read<HpRequestChallengeStagePatchPerformance>()));
            Route("DELETE", "api/marathons/([0-9]+)/quests/current/stages/(challenge|encore)", c => { if (c.User.Marathons.GetValueOrDefault(int.Parse(c.Match.Groups[1].Value)) is MarathonEntry e) (c.Match.Groups[2].Value == "encore" ? e.Encore : e.Challenge).Given = false; return new HpResponseNull(); });
            Route("PATCH", "api/marathons/([0-9]+)/quests/current/appeal_time", c => { if (c.User.Marathons.GetValueOrDefault(int.Parse(c.Match.Groups[1].Value)) is MarathonEntry e) e.AppealExtended = false; return MarathonDetail(c.User, int.Parse(c.Match.Groups[1].Value)); });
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
            storyPath = Text(r, "storyPath"), topImagePath = Text(r, "topImagePath"), episodeImagePath = Text(r, "episodeImagePath"), eventImagePath = Text(r, "eventImagePath"),
            challengeImagePath = Text(r, "challengeImagePath"), encoreImagePath = Text(r, "encoreImagePath"),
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
            m.appealTime = entry.AppealEndAt > Now ? AppealTime(entry) : null;
            m.challenge = entry.Challenge.Info(Now); m.encore = entry.Encore.Info(Now);
            m.eventLive.levelId = MarathonLiveLevelId(row, entry);
            m.pointRewards = MasterRows("marathon_points").Where(p => Int(p, "marathonId") == id && Int(p, "requiringPoint") <= entry.Point)
                .Select(p => new HpResponseEventPointReward { pointId = Int(p, "id") }).ToList();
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

        static JsonElement? MarathonQuest(int marathonId, int questId) => MasterRows("marathon_quests").Cast<JsonElement?>()
            .FirstOrDefault(q => Int(q.Value, "id") == questId && Int(q.Value, "marathonId") == marathonId);

        static List<JsonElement> MarathonQuestWorks(JsonElement quest) =>
            MasterRows("marathon_quest_works").Where(w => Int(w, "workGroupId") == Int(quest, "workGroupId")).OrderBy(w => Int(w, "workType")).ToList();

        // Starting an event quest takes its AP and reserves its weeks as a main quest's start does, with an event unit. A start of the quest begun and not yet worked answers the same weeks.
        object StartMarathonQuest(User u, int id, HpRequestWorkStart request)
        {
            if (MarathonRow(id) is not JsonElement row || !u.Marathons.TryGetValue(id, out var e)) return Answer.Error(400, "FORCE_RELOAD_SCREEN", "Not entered in marathon " + id);
            if (Now >= Long(row, "endAt")) return Answer.Error(400, "FORCE_RELOAD_SCREEN", "The marathon has ended");
            if (MarathonQuest(id, request.questId) is not JsonElement quest) return Answer.Error(400, "CANCEL", "Unknown quest");
            if (Int(quest, "requiringPoint") > e.Point) return Answer.Error(400, "FORCE_RELOAD_SCREEN", "The episode is not open yet");
            var deck = EventDecks(u).FirstOrDefault(d => d.Id == request.deckId && d.Kind == "event");
            if (deck == null || deck.Cards.Count(c => c != 0) < QuestIdols) return Answer.Error(400, "CANCEL", "The unit needs five idols");
            if (!(e.QuestId == request.questId && e.QuestDeckId == request.deckId && e.QuestWeeksWorked == 0 && e.Weeks.Count > 0))
            {
                if (e.QuestId != 0) return Answer.Error(400, "CANCEL", "A quest is already running");
                if (u.Ap < Int(quest, "ap")) return Answer.Error(400, "CANCEL", "Not enough stamina");
                var weights = MarathonQuestWorks(quest).Select(w => Int(w, "weight")).Take(QuestWorks).ToList();
                if (weights.Count < QuestWorks) return Answer.Error(400, "CANCEL", "The quest has too few works");
                u.Ap -= Int(quest, "ap");
                var motivation = MasterRows("marathon_quest_motivations").FirstOrDefault(r => Int(r, "id") == Int(quest, "motivationId"));
                e.QuestId = request.questId; e.QuestDeckId = request.deckId; e.QuestWeeksWorked = 0; e.QuestEnded = false;
                e.Motivations = Enumerable.Repeat(0, QuestIdols).ToList();
                e.Weeks = ReserveWeeks(quest, weights, motivation);
                e.ChallengeWeeks = e.Weeks.Where(w => QuestRandom.NextDouble() * 100 < Float(quest, "challengeProbPercent")).Select(w => w.WeekNum).ToList();
                e.Challenge = new ChallengeStage(); e.Encore = new ChallengeStage();
            }
            var r = new HpResponseWorkStart
            {
                reservedWeeks = e.Weeks.Select(w => new HpResponseWorkStartReservedWeek
                {
                    weekNum = w.WeekNum, assignments = w.Assignments.ToList(), feelings = w.Feelings.ToList(), desiredWorkTypes = w.DesiredWorks.ToList(), hasRewards = true, isUpgrade = w.IsUpgrade,
                    hasChallenge = e.ChallengeWeeks.Contains(w.WeekNum),
                }).ToList(),
            };
            r.user.ap = u.Ap; r.user.apMax = u.ApMax; r.user.apRestSec = ApRestSec(u);
            r.user.lp = u.Lp; r.user.lpMax = u.LpMax; r.user.lpRestSec = LpRestSec(u);
            return r;
        }

        // A week of the event quest: the assignment sent is checked against the week reserved, and each idol gains the
        // motivation of the quest's marathon_quest_motivations row (base point, result and group bonuses).
        object WorkMarathonWeek(User u, int id, HpRequestWorkUpdate request)
        {
            var e = u.Marathons.GetValueOrDefault(id);
            if (e == null || e.QuestId == 0 || MarathonQuest(id, e.QuestId) is not JsonElement quest) return Answer.Error(400, "CANCEL", "No quest is running");
            int week = e.QuestWeeksWorked + 1;
            var plan = e.Weeks.FirstOrDefault(w => w.WeekNum == week);
            var sent = request.assignments?.FirstOrDefault(a => a.weekNum == week);
            if (AssignmentError(sent, plan, week) is object error) return error;
            var m = MasterRows("marathon_quest_motivations").First(r => Int(r, "id") == Int(quest, "motivationId"));
            for (int work = 0; work < QuestWorks; work++)
            {
                var idols = Enumerable.Range(0, QuestIdols).Where(i => sent.characterAssignedWorkTypes[i] == work).ToList();
                foreach (int i in idols) e.Motivations[i] += WeekMotivation(m, plan, sent, i, work, idols.Count);
            }
            e.QuestWeeksWorked = week;
            var r = new HpResponseWorkUpdate();
            FillMarathonWorkResult(u, e, r);
            return r;
        }

        void FillMarathonWorkResult(User u, MarathonEntry e, HpResponseWorkResult r)
        {
            var deck = EventDecks(u).FirstOrDefault(d => d.Id == e.QuestDeckId);
            r.characters = Enumerable.Range(0, QuestIdols).Select(i => new HpResponseWorkResultCharacter
            {
                id = deck == null ? 0 : store.CardCharacter.GetValueOrDefault((int)(deck.Cards[i] % 1000000UL)), motivation = e.Motivations[i],
            }).ToList();
        }

        // The end of the weeks (the event stage's call): the motivations stay for the event stage.
        object FinishMarathonQuest(User u, int id)
        {
            var e = u.Marathons.GetValueOrDefault(id);
            if (e == null || e.QuestId == 0) return Answer.Error(400, "CANCEL", "No quest is running");
            if (e.QuestWeeksWorked < e.Weeks.Count) return Answer.Error(400, "CANCEL", "The quest's weeks are not over");
            e.QuestEnded = true;
            var r = new HpResponseWorkEnd();
            FillMarathonWorkResult(u, e, r);
            return r;
        }

        static void EndMarathonQuest(MarathonEntry e)
        {
            if (e == null) return;
            e.QuestId = 0; e.QuestDeckId = 0; e.QuestWeeksWorked = 0; e.QuestEnded = false;
            e.Weeks = new List<QuestWeek>(); e.Motivations = new List<int>();
            e.ChallengeWeeks = new List<int>(); e.Challenge = new ChallengeStage(); e.Encore = new ChallengeStage();
        }

        /// <summary>A card's vocal, dance and visual at its level, from its master row's minimum to maximum.</summary>
        static int CardParam(JsonElement card, int level)
        {
            int max = Math.Max(1, Int(card, "levelMax") - 1);
            return new[] { "vocal", "dance", "visual" }.Sum(p => Int(card, p + "Min") + (Int(card, p + "Max") - Int(card, p + "Min")) * (Math.Min(level, max + 1) - 1) / max);
        }

        // The event stage after the quest's weeks: each idol of the unit scores its card's parameters at its level, raised
        // by its motivation (percent) and by the event's performance coefficient of its rarity for event stages; the total
        // score's rank (the quest's rankA/S/SS MinScore) adds its acquireRank*BasePoint to the quest's acquireBasePoint, The points and the quest's acquireMarathonExp (the live level by marathon_levels)
        // are kept, the quest is cleared and ends, and each marathon_points row passed gives its rewards to the present box.
        object MarathonEventStage(User u, int id)
        {
            if (MarathonRow(id) is not JsonElement row) return Answer.Error(400, "FORCE_RELOAD_SCREEN", "No marathon " + id);
            var e = u.Marathons.GetValueOrDefault(id);
            if (e == null || e.QuestId == 0 || !e.QuestEnded || MarathonQuest(id, e.QuestId) is not JsonElement quest) return Answer.Error(400, "CANCEL", "No quest is waiting for its stage");
            var deck = EventDecks(u).First(d => d.Id == e.QuestDeckId);
            var r = new HpResponseMarathonEventStageResult();
            for (int i = 0; i < QuestIdols; i++)
            {
                var card = Masters.Row("cards", (int)(deck.Cards[i] % 1000000UL));
                var coefficient = MasterRows("marathon_performance_coefficients").FirstOrDefault(c => Int(c, "setId") == Int(row, "performanceCoefficientSetId")
                    && Int(c, "targetType") == (int)HpDef.eEVENT_STAGE_TYPE.EVENT_STAGE && Int(c, "rarity") == Int(card, "rarity"));
                float k = coefficient.ValueKind == JsonValueKind.Object ? Float(coefficient, "coefficient") : 1f;
                int score = (int)Math.Ceiling(CardParam(card, Growth(u, Int(card, "id")).Level) * k * (100 + e.Motivations[i]) / 100f);
                r.result.scores.Add(new HpResponseEventStageScore { userCardId = (long)deck.Cards[i], cardScore = score });
                r.result.totalScore += score;
            }
            int total = r.result.totalScore;
            string rank = total >= Int(quest, "rankSsMinScore") ? "Ss" : total >= Int(quest, "rankSMinScore") ? "S" : total >= Int(quest, "rankAMinScore") ? "A" : "B";
            r.result.basePoint = Int(quest, "acquireBasePoint") + Int(quest, "acquireRank" + rank + "BasePoint");
            int before = e.Point, liveLevelBefore = MarathonLiveLevelId(row, e);
            r.result.extraPoint = e.AppealEndAt > Now ? r.result.basePoint * e.AppealPercent / 100 : 0;
            e.Point += r.result.basePoint + r.result.extraPoint;
            GainMarathonExp(row, e, Int(quest, "acquireMarathonExp"));
            if (!e.ClearedQuests.Contains(e.QuestId)) e.ClearedQuests.Add(e.QuestId);
            EndMarathonQuest(e);
            GivePointRewards(u, row, before, e.Point, r);
            r.user.marathon = ((HpResponseMarathonDetail)MarathonDetail(u, id)).user.marathon;
            if (r.user.marathon.eventLive.levelId == liveLevelBefore) r.user.marathon.eventLive.levelId = -1;   // only a live level newly opened
            r.user.marathon.appealTime = null;   // a result carries only an appeal time it elects
            r.user.exp = u.Exp; r.user.level = u.Level;
            r.user.ap = u.Ap; r.user.apMax = u.ApMax; r.user.apRestSec = ApRestSec(u);
            r.user.lp = u.Lp; r.user.lpMax = u.LpMax; r.user.lpRestSec = LpRestSec(u);
            r.user.cards = DeckOf(u, deck).cards;
            r.user.characters = Characters(u).Where(ch => r.user.cards.Any(card => store.CardCharacter.GetValueOrDefault(card.cardId) == ch.characterId)).ToList();
            return r;
        }

        /// <summary>The row of {event}_challenge_stages (server only) of the stage type for the user's live level: the one
        /// of the highest level not above it.</summary>
        static JsonElement? ChallengeStageRow(int id, HpDef.eEVENT_STAGE_TYPE type, int level, string kind = "marathon") => MasterRows(kind + "_challenge_stages")
            .Where(r => Int(r, kind + "Id") == id && Int(r, "stageType") == (int)type && Int(r, "level") <= level)
            .OrderByDescending(r => Int(r, "level")).Cast<JsonElement?>().FirstOrDefault();

        static ChallengeStage GiveChallengeStage(JsonElement row) => new ChallengeStage
        {
            Given = true, RowId = Int(row, "id"), Level = Int(row, "level"), RequiringScore = Int(row, "requiringScore"),
            FirstTimeApDecrement = Int(row, "firstTimeApDecrement"), EndAt = Now + Int(row, "limitSeconds"), AcquireExp = Int(row, "acquireExp"),
        };

        // A worked week the quest's start drew a challenge for (the quest's challengeProbPercent) opens the challenge stage
        // of the user's live level, for its limitSeconds; its encore is not given yet.
        object OpenChallengeStage(User u, int id, HpRequestChallengeStageStart request)
        {
            var e = u.Marathons.GetValueOrDefault(id);
            if (MarathonRow(id) == null || e == null || e.QuestId == 0) return Answer.Error(400, "CANCEL", "No quest is running");
            if (!e.ChallengeWeeks.Contains(request.weekNum) || request.weekNum > e.QuestWeeksWorked) return Answer.Error(400, "CANCEL", "No challenge in week " + request.weekNum);
            if (ChallengeStageRow(id, HpDef.eEVENT_STAGE_TYPE.CHALLENGE_STAGE, e.Level) is not JsonElement stage) return Answer.Error(400, "CANCEL", "No challenge stage");
            e.ChallengeWeeks.Remove(request.weekNum);
            e.Challenge = GiveChallengeStage(stage);
            e.Encore = new ChallengeStage();
            var r = new HpResponseMarathonChallengeStage { user = { marathon = ((HpResponseMarathonDetail)MarathonDetail(u, id)).user.marathon } };
            SetStatusPoints(u, r.user);
            return r;
        }

        void SetStatusPoints(User u, HpResponseStatusPoints p)
        {
            p.ap = u.Ap; p.apMax = u.ApMax; p.apRestSec = ApRestSec(u); p.lp = u.Lp; p.lpMax = u.LpMax; p.lpRestSec = LpRestSec(u);
        }

        // A play of the challenge (or encore) stage with a boost of the marathon's boostSetId (marathon_boosts of the stage
        // type) takes the boost's AP (less the stage's firstTimeApDecrement on the first play). The unit's appeal is each
        // card's vocal, dance and visual at its level, plus, for the member chosen to perform, her parameters again raised
        // by her motivation and the rarity's performance coefficient for the stage type, all times the boost's
        // coefficient; it adds to the stage's score. Reaching the requiringScore clears the stage: its acquirePoint (and
        // the running appeal time's percent of it) and acquireExp are kept, a cleared challenge gives the encore by its
        // encoreProbPercent, and the appeal time is drawn by appealTimeProbPercent (begun, or lengthened and raised).
        object PlayChallengeStage(User u, int id, bool encore, HpRequestChallengeStagePatchPerformance request)
        {
            if (MarathonRow(id) is not JsonElement row) return Answer.Error(400, "FORCE_RELOAD_SCREEN", "No marathon " + id);
            var e = u.Marathons.GetValueOrDefault(id);
            var stage = encore ? e?.Encore : e?.Challenge;
            var type = encore ? HpDef.eEVENT_STAGE_TYPE.ENCORE_STAGE : HpDef.eEVENT_STAGE_TYPE.CHALLENGE_STAGE;
            if (stage == null || stage.Info(Now).status != 0) return Answer.Error(400, "CANCEL", "The stage is not open");
            var boost = MasterRows("marathon_boosts").FirstOrDefault(b => Int(b, "id") == request.boostId && Int(b, "setId") == Int(row, "boostSetId") && Int(b, "targetType") == (int)type);
            if (boost.ValueKind != JsonValueKind.Object) return Answer.Error(400, "CANCEL", "No such boost");
            int ap = Math.Max(0, Int(boost, "ap") - (stage.PlaysCount == 0 ? stage.FirstTimeApDecrement : 0));
            if (u.Ap < ap) return Answer.Error(400, "CANCEL", "Not enough stamina");
            var deck = EventDecks(u).First(d => d.Id == e.QuestDeckId);
            u.Ap -= ap;
            var r = new HpResponseChallengeStageResult();
            r.result.boost = new HpResponseEventStageBoost { id = request.boostId, coefficient = Float(boost, "coefficient") };
            r.result.totalScore = StageScore(u, deck, e.Motivations, request.userCardId, "marathon", Int(row, "performanceCoefficientSetId"), type, stage, r.result, Float(boost, "coefficient"));
            stage.TotalScore += r.result.totalScore;
            stage.PlaysCount++;
            HpResponseEventAppealTime elected = null;
            if (stage.TotalScore >= stage.RequiringScore)
            {
                var rules = MasterRows("marathon_challenge_stages").First(s => Int(s, "id") == stage.RowId);
                stage.Cleared = true;
                r.result.basePoint = Int(rules, "acquirePoint");
                r.result.extraPoint = e.AppealEndAt > Now ? r.result.basePoint * e.AppealPercent / 100 : 0;
                int before = e.Point;
                e.Point += r.result.basePoint + r.result.extraPoint;
                GainMarathonExp(row, e, Int(rules, "acquireExp"));
                GivePointRewards(u, row, before, e.Point, null);
                if (!encore && QuestRandom.NextDouble() * 100 < Float(rules, "encoreProbPercent") && ChallengeStageRow(id, HpDef.eEVENT_STAGE_TYPE.ENCORE_STAGE, e.Level) is JsonElement next)
                    e.Encore = GiveChallengeStage(next);
                if (ElectAppealTime(e, rules)) { elected = AppealTime(e); elected.additionalPercent = Int(rules, "appealTimeAdditionalPercent"); elected.durationSeconds = Int(rules, "appealTimeSeconds"); }
            }
            r.user.marathon = ((HpResponseMarathonDetail)MarathonDetail(u, id)).user.marathon;
            r.user.marathon.appealTime = elected;
            SetStatusPoints(u, r.user);
            return r;
        }

        /// <summary>A cleared stage draws the appeal time by its appealTimeProbPercent: a running one is extended (its
        /// percent added, its end put off), else one starts now; its lives are the row's appealTimeLiveCount.</summary>
        static bool ElectAppealTime(MarathonEntry e, JsonElement rules)
        {
            if (QuestRandom.NextDouble() * 100 >= Float(rules, "appealTimeProbPercent")) return false;
            e.AppealExtended = e.AppealEndAt > Now;
            e.AppealPercent = (e.AppealExtended ? e.AppealPercent : 0) + Int(rules, "appealTimeAdditionalPercent");
            e.AppealEndAt = (e.AppealExtended ? e.AppealEndAt : Now) + Int(rules, "appealTimeSeconds");
            e.AppealLiveCount = Int(rules, "appealTimeLiveCount");
            return true;
        }

        /// <summary>A stage play's appeal (its scores kept in the result): each card's vocal, dance and visual at its level,
        /// plus, for the member chosen to perform, her parameters again raised by her motivation and the rarity's
        /// coefficient of the event's {event}_performance_coefficients for the stage type, all times the boost's coefficient.</summary>
        int StageScore(User u, SavedDeck deck, List<int> motivations, ulong userCardId, string kind, int coefficientSetId, HpDef.eEVENT_STAGE_TYPE type, ChallengeStage stage, HpResponseEventStageResultInfo result, float boost)
        {
            int appeal = 0;
            for (int i = 0; i < QuestIdols; i++)
            {
                var card = Masters.Row("cards", (int)(deck.Cards[i] % 1000000UL));
                var score = new HpResponseEventStageScore { userCardId = (long)deck.Cards[i], cardScore = CardParam(card, Growth(u, Int(card, "id")).Level) };
                if (userCardId != 0 && userCardId == deck.Cards[i])
                {
                    var coefficient = MasterRows(kind + "_performance_coefficients").FirstOrDefault(c => Int(c, "setId") == coefficientSetId
                        && Int(c, "targetType") == (int)type && Int(c, "rarity") == Int(card, "rarity"));
                    float k = coefficient.ValueKind == JsonValueKind.Object ? Float(coefficient, "coefficient") : 1f;
                    var performance = new HpResponseEventStageScore { userCardId = (long)deck.Cards[i], performanceCardScore = (int)Math.Ceiling(score.cardScore * (1 + motivations[i] / 100f) * k) };
                    stage.PerformanceUserCardId = deck.Cards[i];
                    appeal += performance.performanceCardScore;
                    result.scores.Add(performance);
                }
                appeal += score.cardScore;
                result.scores.Insert(i, score);
            }
            return (int)Math.Ceiling(appeal * boost);
        }

        HpResponseEventAppealTime AppealTime(MarathonEntry e) => new HpResponseEventAppealTime
        {
            isExtended = e.AppealExtended, totalAdditionalPercent = e.AppealPercent, endAt = e.AppealEndAt,
            additionalPercent = e.AppealPercent, durationSeconds = (int)Math.Max(0, e.AppealEndAt - Now),
        };

        /// <summary>The event live opens at the live levels that have songs (marathon_requiring_songs): the marathon_levels
        /// row of the highest such level the user has reached; -1 before.</summary>
        static int MarathonLiveLevelId(JsonElement row, MarathonEntry e) => MasterRows("marathon_levels")
            .Where(l => Int(l, "setId") == Int(row, "levelSetId") && Int(l, "level") <= e.Level
                && MasterRows("marathon_requiring_songs").Any(s => Int(s, "marathonId") == Int(row, "id") && Int(s, "level") == Int(l, "level")))
            .OrderByDescending(l => Int(l, "level")).Select(l => Int(l, "id")).FirstOrDefault(-1);

        // The event live: a song of the user's live level (the highest reached that has marathon_requiring_songs) played with
        // an event unit.
        object MarathonLiveStarting(User u, int id, HpRequestMarathonEventLiveStarting request)
        {
            if (MarathonRow(id) is not JsonElement row || !u.Marathons.TryGetValue(id, out var e) || Now >= Long(row, "endAt")) return Answer.Error(400, "FORCE_RELOAD_SCREEN", "The marathon is not open");
            var difficulty = MasterRows("song_difficulties").FirstOrDefault(d => Int(d, "id") == request.songDifficultyId);
            int liveLevelId = MarathonLiveLevelId(row, e);
            int liveLevel = MasterRows("marathon_levels").Where(l => Int(l, "id") == liveLevelId).Select(l => Int(l, "level")).FirstOrDefault(-1);
            if (difficulty.ValueKind != JsonValueKind.Object || !MasterRows("marathon_requiring_songs").Any(s => Int(s, "marathonId") == id && Int(s, "level") == liveLevel && Int(s, "songId") == Int(difficulty, "songId")))
                return Answer.Error(400, "CANCEL", "The song is not the live level's");
            var deck = EventDecks(u).FirstOrDefault(d => d.Id == request.deckId && d.Kind == "event");
            if (deck == null || deck.Cards.Count(c => c != 0) < QuestIdols) return Answer.Error(400, "CANCEL", "The unit needs five idols");
            e.LiveSongDifficultyId = request.songDifficultyId;
            e.LiveDeckId = request.deckId;
            return new HpResponseLiveStarting
            {
                currentDeck = DeckOf(u, deck), baseScore = 1000, liveStageId = Int(MasterRows("live_stages").First(), "id"),
                songDifficulty =
                {
                    rankBMinScore = Int(difficulty, "rankBMinScore"), rankAMinScore = Int(difficulty, "rankAMinScore"),
                    rankSMinScore = Int(difficulty, "rankSMinScore"), rankSsMinScore = Int(difficulty, "rankSsMinScore"),
                },
                user = StatusPoints(u),
            };
        }

        // The event live's end: one event point for each liveScorePerPoint (the marathons row) of the reported score, and as
        // much live-level exp; the rank by the song difficulty's thresholds; point rewards passed go to the present box.
        object MarathonLiveEnding(User u, int id, HpRequestLiveEndingResult result)
        {
            if (MarathonRow(id) is not JsonElement row || !u.Marathons.TryGetValue(id, out var e) || e.LiveSongDifficultyId == 0) return Answer.Error(400, "", "No live is running", 400);
            var difficulty = MasterRows("song_difficulties").First(d => Int(d, "id") == e.LiveSongDifficultyId);
            int score = result.score.total, gained = score / Math.Max(1, Int(row, "liveScorePerPoint"));
            var r = new HpResponseLiveEnding();
            r.liveResult.rank = new[] { "rankBMinScore", "rankAMinScore", "rankSMinScore", "rankSsMinScore" }.Count(k => score >= Int(difficulty, k));
            r.liveResult.judgment = new HpResponseLiveEndingJudgement { perfect = result.judgment.perfect, great = result.judgment.great, good = result.judgment.good, miss = result.judgment.miss, lost = result.judgment.lost };
            r.liveResult.combo = new HpResponseLiveEndingCombo { max = result.combo.max };
            r.liveResult.score = new HpResponseLiveEndingScore { total = score, best = score };
            int before = e.Point;
            e.Point += gained;
            GainMarathonExp(row, e, gained);
            GivePointRewards(u, row, before, e.Point, null);
            var deck = EventDecks(u).First(d => d.Id == e.LiveDeckId);
            e.LiveSongDifficultyId = 0;
            var user = r.user;
            var points = StatusPoints(u);
            user.ap = points.ap; user.apMax = points.apMax; user.lp = points.lp; user.lpMax = points.lpMax;
            user.id = (int)u.Id; user.exp = u.Exp; user.level = u.Level; user.producePoint = u.ProducePoint;
            user.cards = DeckOf(u, deck).cards.Where(card => card.cardId != 0).ToList();
            user.characters = Characters(u).Where(ch => user.cards.Any(card => store.CardCharacter.GetValueOrDefault(card.cardId) == ch.characterId)).ToList();
            user.marathon = ((HpResponseMarathonDetail)MarathonDetail(u, id)).user.marathon;
            user.marathon.appealTime = null;
            return r;
        }

        static void GainMarathonExp(JsonElement row, MarathonEntry e, int exp)
        {
            e.Exp += exp;
            e.Level = MasterRows("marathon_levels").Where(l => Int(l, "setId") == Int(row, "levelSetId") && Int(l, "exp") <= e.Exp).Select(l => Int(l, "level")).DefaultIfEmpty(1).Max();
        }

        /// <summary>The rewards of each marathon_points row between the points before and after go to the present box.</summary>
        void GivePointRewards(User u, JsonElement row, int before, int after, HpResponseMarathonEventStageResult r)
        {
            int id = Int(row, "id");
            foreach (var p in MasterRows("marathon_points").Where(p => Int(p, "marathonId") == id && before < Int(p, "requiringPoint") && Int(p, "requiringPoint") <= after))
                foreach (var w in MasterRows("marathon_point_rewards").Where(w => Int(w, "pointId") == Int(p, "id")))
                {
                    GivePresent(u, Text(w, "itemType"), Int(w, "itemId"), Int(w, "quantity"), Text(row, "title") + ": " + Int(p, "requiringPoint") + " points");
                    r?.rewards.Add(new HpResponseEventStageReward { item = { itemType = Text(w, "itemType"), itemId = Int(w, "itemId"), level = Int(w, "level"), quantity = Int(w, "quantity") } });
                }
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
        public int Point, Exp, Level, QuestId, QuestWeeksWorked, LiveSongDifficultyId;
        public ulong QuestDeckId, LiveDeckId;
        public bool RankingRewarded, QuestEnded;
        public List<QuestWeek> Weeks = new List<QuestWeek>();
        public List<int> Motivations = new List<int>();
        public List<int> ClearedQuests = new List<int>();
        public List<int> ChallengeWeeks = new List<int>();
        public ChallengeStage Challenge = new ChallengeStage(), Encore = new ChallengeStage();
        public long AppealEndAt;
        public int AppealPercent, AppealLiveCount;
        public bool AppealExtended;
    }

    /// <summary>A challenge or encore stage offered to the user in his event quest (a row of the server-only table
    /// marathon_challenge_stages) and what his plays there have scored.</summary>
    sealed class ChallengeStage
    {
        public bool Given, Cleared;
        public int RowId, Level, RequiringScore, TotalScore, PlaysCount, FirstTimeApDecrement, AcquireExp;
        public long EndAt;
        public ulong PerformanceUserCardId;

        // Status 0 while it can be played (given, not cleared, its time not up), 2 once cleared, 1 when given up or
        // timed out; -1 never given.
        public HpResponseEventStageInfo Info(long now) => new HpResponseEventStageInfo
        {
            status = Cleared ? 2 : !Given ? (RowId == 0 ? -1 : 1) : EndAt > now ? 0 : 1,
            totalScore = TotalScore, playsCount = PlaysCount, performanceUserCardId = PerformanceUserCardId, endAt = EndAt,
            firstTimeApDecrement = FirstTimeApDecrement, stage = new HpResponseEventStageLevelInfo { level = Level, requiringScore = RequiringScore, acquireCompetitionExp = AcquireExp },
        };
    }
}
