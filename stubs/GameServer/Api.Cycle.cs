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
            Route("GET", @"api/cycles/(\d+)/quests/current/", c => CycleWorkConfirm(c.User, int.Parse(c.Match.Groups[1].Value)));
            Route("POST", @"api/cycles/(\d+)/quests/current/starting", c => CycleQuestOpen(c.User, int.Parse(c.Match.Groups[1].Value), c.Read<HpRequestWorkStart>().questId) ?? CycleStartQuest(c.User, int.Parse(c.Match.Groups[1].Value), c.Read<HpRequestWorkStart>()));
            Route("POST", @"api/cycles/(\d+)/quests/current/working", c => c.User.QuestKind == "cycle" ? WorkWeek(c.User, c.Read<HpRequestWorkUpdate>()) : Answer.Error(400, "CANCEL", "No event quest is running"));
            Route("POST", @"api/cycles/(\d+)/quests/current/ending", c => c.User.QuestKind == "cycle" ? FinishQuest(c.User, c.Read<HpRequestWorkEnd>()) : Answer.Error(400, "CANCEL", "No event quest is running"));
            Route("POST", @"api/cycles/(\d+)/party_live/entry", c => CyclePartyEntry(c.User, int.Parse(c.Match.Groups[1].Value)));
            Route("POST", @"api/cycles/(\d+)/auto_live", c => CycleAutoLive(c.User, c.Read<HpRequestCycleAutoLive>()));
            Route("POST", @"api/cycles/(\d+)/live/starting", c => CycleLiveStarting(c, int.Parse(c.Match.Groups[1].Value)));
            Route("POST", @"api/cycles/(\d+)/live/ending", c => CycleLiveEnding(c.User, int.Parse(c.Match.Groups[1].Value), c.Read<HpRequestLiveEnding>()));
            Route("POST", @"api/cycles/(\d+)/quests/current/stages/challenge", c => OpenCycleChallenge(c.User, int.Parse(c.Match.Groups[1].Value), c.Read<HpRequestCycleChallengeStageStart>()));
            Route("PATCH", @"api/cycles/(\d+)/quests/current/stages/(challenge|encore)", c => PlayCycleStage(c.User, int.Parse(c.Match.Groups[1].Value), c.Match.Groups[2].Value == "encore", c.Read<HpRequestCycleChallengeStagePatchPerformance>()));
            Route("DELETE", @"api/cycles/(\d+)/quests/current/stages/(challenge|encore)", c => { if (c.User.CycleStages.GetValueOrDefault(int.Parse(c.Match.Groups[1].Value)) is MarathonEntry e) (c.Match.Groups[2].Value == "encore" ? e.Encore : e.Challenge).Given = false; return new HpResponseNull(); });
            Route("PATCH", @"api/cycles/(\d+)/quests/current/appeal_time", c => { if (c.User.CycleStages.GetValueOrDefault(int.Parse(c.Match.Groups[1].Value)) is MarathonEntry e) e.AppealExtended = false; return CycleDetail(c.User, int.Parse(c.Match.Groups[1].Value), false); });
            Route("DELETE", @"api/cycles/(\d+)/quests/current/", c => { if (c.User.QuestKind == "cycle") EndQuest(c.User); return new HpResponseQuestResult(); });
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
            var stages = u.CycleStages.GetValueOrDefault(cycle.id);
            return new HpResponseCycleUserDataDetail
            {
                userId = u.Id,
                cycleId = cycle.id,
                totalPoint = points,
                exp = exp,
                level = CycleLevel(cycle.levelSetId, exp),
                ranking = points > 0 ? CycleRank(cycle.id, points) : 0,
                clearedQuestIds = new List<int>(u.CycleClearedQuestIds),
                challenge = (stages?.Challenge ?? new ChallengeStage()).Info(Now),
                encore = (stages?.Encore ?? new ChallengeStage()).Info(Now),
                appealTime = stages != null && stages.AppealEndAt > Now ? CycleAppealTime(stages) : new HpResponseEventLimitedAppealTime(),
            };
        }

        HpResponseEventLimitedAppealTime CycleAppealTime(MarathonEntry e)
        {
            var a = new HpResponseEventLimitedAppealTime();
            JsonUtility.FromJsonOverwrite(JsonUtility.ToJson(AppealTime(e)), a);
            a.liveCount = a.remainLiveCount = e.AppealLiveCount;
            return a;
        }

        /// <summary>The episode's start (Api.Produce's quest) draws the weeks its challenge stage opens in by the episode's
        /// challengeProbPercent; the start taken again keeps them.</summary>
        object CycleStartQuest(User u, int cycleId, HpRequestWorkStart request)
        {
            bool again = u.QuestId != 0;
            var answer = StartQuest(u, request, "cycle");
            if (answer is not HpResponseWorkStart r) return answer;
            if (!u.CycleStages.TryGetValue(cycleId, out var e)) u.CycleStages[cycleId] = e = new MarathonEntry();
            if (!again)
            {
                e.ChallengeWeeks = u.QuestWeeks.Where(w => QuestRandom.NextDouble() * 100 < Float(MainQuest(u.QuestId, "cycle").Value, "challengeProbPercent")).Select(w => w.WeekNum).ToList();
                e.Challenge = new ChallengeStage(); e.Encore = new ChallengeStage();
            }
            foreach (var w in r.reservedWeeks) w.hasChallenge = e.ChallengeWeeks.Contains(w.weekNum);
            return r;
        }

        /// <summary>A worked week of the episode drawn a challenge opens the challenge stage of the user's event level
        /// (cycle_challenge_stages, server only), for its limitSeconds; its encore is not given yet.</summary>
        object OpenCycleChallenge(User u, int cycleId, HpRequestCycleChallengeStageStart request)
        {
            var cycle = MasterRows("cycles").Select(CycleData).FirstOrDefault(d => d.id == cycleId);
            var e = u.CycleStages.GetValueOrDefault(cycleId);
            if (cycle == null || e == null || u.QuestKind != "cycle" || u.QuestId == 0) return Answer.Error(400, "CANCEL", "No episode of this event is running");
            if (!e.ChallengeWeeks.Contains(request.weekNum) || request.weekNum > u.QuestWeeksWorked) return Answer.Error(400, "CANCEL", "No challenge in week " + request.weekNum);
            if (ChallengeStageRow(cycleId, HpDef.eEVENT_STAGE_TYPE.CHALLENGE_STAGE, CycleLevel(cycle.levelSetId, u.CycleExp.GetValueOrDefault(cycleId)), "cycle") is not System.Text.Json.JsonElement stage)
                return Answer.Error(400, "CANCEL", "No challenge stage");
            e.ChallengeWeeks.Remove(request.weekNum);
            e.Challenge = GiveChallengeStage(stage);
            e.Encore = new ChallengeStage();
            var r = new HpResponseCycleChallengeStagePost();
            r.user.cycle = CycleUser(u, cycle);
            SetStatusPoints(u, r.user);
            return r;
        }

        /// <summary>A play of the challenge (or encore) stage, by the marathon's rules with the cycle's tables (cycle_boosts,
        /// cycle_performance_coefficients, cycle_challenge_stages): the boost's AP taken, the unit's appeal added to the
        /// stage's score; reaching its requiringScore adds its acquirePoint (and the running appeal time's percent of it) to
        /// the event's points and its acquireExp, gives the encore by encoreProbPercent and the appeal time by
        /// appealTimeProbPercent.</summary>
        object PlayCycleStage(User u, int cycleId, bool encore, HpRequestCycleChallengeStagePatchPerformance request)
        {
            var cycle = MasterRows("cycles").Select(CycleData).FirstOrDefault(d => d.id == cycleId);
            var e = u.CycleStages.GetValueOrDefault(cycleId);
            var stage = encore ? e?.Encore : e?.Challenge;
            var type = encore ? HpDef.eEVENT_STAGE_TYPE.ENCORE_STAGE : HpDef.eEVENT_STAGE_TYPE.CHALLENGE_STAGE;
            if (cycle == null || stage == null || stage.Info(Now).status != 0 || u.QuestKind != "cycle" || u.QuestId == 0) return Answer.Error(400, "CANCEL", "The stage is not open");
            var boost = MasterRows("cycle_boosts").FirstOrDefault(b => Int(b, "id") == request.boostId && Int(b, "setId") == cycle.boostSetId && Int(b, "targetType") == (int)type);
            if (boost.ValueKind != System.Text.Json.JsonValueKind.Object) return Answer.Error(400, "CANCEL", "No such boost");
            int ap = System.Math.Max(0, Int(boost, "ap") - (stage.PlaysCount == 0 ? stage.FirstTimeApDecrement : 0));
            if (u.Ap < ap) return Answer.Error(400, "CANCEL", "Not enough stamina");
            u.Ap -= ap;
            var r = new HpResponseCycleChallengeStageResult();
            r.result.boost = new HpResponseEventStageBoost { id = request.boostId, coefficient = Float(boost, "coefficient") };
            var deck = EventDecks(u).First(d => d.Id == u.QuestDeckId);
            r.result.totalScore = StageScore(u, deck, u.QuestMotivations, request.userCardId, "cycle", cycle.performanceCoefficientSetId, type, stage, r.result, Float(boost, "coefficient"));
            stage.TotalScore += r.result.totalScore;
            stage.PlaysCount++;
            int before = u.CyclePoints.GetValueOrDefault(cycleId);
            HpResponseEventLimitedAppealTime elected = null;
            if (stage.TotalScore >= stage.RequiringScore)
            {
                var rules = MasterRows("cycle_challenge_stages").First(s => Int(s, "id") == stage.RowId);
                stage.Cleared = true;
                r.result.basePoint = Int(rules, "acquirePoint");
                r.result.extraPoint = e.AppealEndAt > Now ? r.result.basePoint * e.AppealPercent / 100 : 0;
                u.CyclePoints[cycleId] = before + r.result.basePoint + r.result.extraPoint;
                u.CycleExp[cycleId] = u.CycleExp.GetValueOrDefault(cycleId) + Int(rules, "acquireExp");
                int level = CycleLevel(cycle.levelSetId, u.CycleExp[cycleId]);
                if (!encore && QuestRandom.NextDouble() * 100 < Float(rules, "encoreProbPercent") && ChallengeStageRow(cycleId, HpDef.eEVENT_STAGE_TYPE.ENCORE_STAGE, level, "cycle") is System.Text.Json.JsonElement next)
                    e.Encore = GiveChallengeStage(next);
                if (ElectAppealTime(e, rules)) { elected = CycleAppealTime(e); elected.additionalPercent = Int(rules, "appealTimeAdditionalPercent"); elected.durationSeconds = Int(rules, "appealTimeSeconds"); }
            }
            r.user.cycle = CycleUser(u, cycle);
            CyclePointRewards(u, cycle, before, u.CyclePoints.GetValueOrDefault(cycleId), r.user.cycle);
            r.user.cycle.appealTime = elected;
            SetStatusPoints(u, r.user);
            return r;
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

        /// <summary>A unit's appeal: each card's vocal, dance and visual at its level (from the card row's min to its max
        /// at levelMax), summed.</summary>
        static int UnitAppeal(IEnumerable<HpResponseCard> cards) => cards.Where(c => c.cardId != 0).Sum(card =>
        {
            var row = MasterRows("cards").First(r => Int(r, "id") == card.cardId);
            float at = Int(row, "levelMax") > 1 ? (float)(System.Math.Max(card.level, 1) - 1) / (Int(row, "levelMax") - 1) : 0f;
            return new[] { "vocal", "dance", "visual" }.Sum(p => (int)(Int(row, p + "Min") + (Int(row, p + "Max") - Int(row, p + "Min")) * at));
        });

        /// <summary>The party live's four supporters: the user's friends (type 0, their first unit, the song of their best
        /// score, else the first song), then the server's bands (`cycle_party_bands`, server only: type, name, level, cards, song) in order.</summary>
        List<(HpResponseCyclePartyLiveSupporter info, uint id, List<HpResponseCard> cards)> CycleSupporters(User u)
        {
            var friends = u.Friends.Select(store.FindUser).Where(f => f != null).Select(f =>
            {
                var cards = FriendDeck(f).cards;
                int best = f.BestScores.OrderByDescending(b => b.Value).Select(b => b.Key).FirstOrDefault();
                return (new HpResponseCyclePartyLiveSupporter
                {
                    type = 0, name = f.Name, level = f.Level, comment = f.Comment,
                    songId = MasterRows("song_difficulties").Where(d => Int(d, "id") == best).Select(d => Int(d, "songId")).DefaultIfEmpty(Int(MasterRows("songs").First(), "id")).First(),
                    medals = ConfiguredMedals(f).Select(m => new HpResponseMedal { id = m, num = Medals(f).GetValueOrDefault(m) }).ToArray(),
                }, f.Id, cards);
            });
            var bands = MasterRows("cycle_party_bands").Select(b =>
            {
                var cards = b.GetProperty("cardIds").EnumerateArray().Select(id => new HpResponseCard { cardId = id.GetInt32(), level = Int(b, "cardLevel"), currentCostume = { cardCostumeId = store.CardCostume.GetValueOrDefault(id.GetInt32()) } }).ToList();
                return (new HpResponseCyclePartyLiveSupporter
                {
                    type = Int(b, "type"), name = b.GetProperty("name").GetString(), level = Int(b, "level"), songId = Int(b, "songId"), medals = new HpResponseMedal[0],
                }, 0u, cards);
            });
            var all = friends.Concat(bands).Take(4).Select(s => (info: s.Item1, id: s.Item2, cards: s.Item3)).ToList();
            foreach (var s in all) s.info.cards = s.cards.Select(c => new HpResponseCyclePartyCard { cardId = c.cardId, costumeId = c.currentCostume.cardCostumeId, limitBreakingsCount = c.limitBreakingsCount, isChanged = c.isChanged }).ToArray();
            return all;
        }

        /// <summary>The party live of the running episode (its weeks ended): the supporters, the user's medals, the LP boost's
        /// percent (the event's lpBoostAdditionalPercent) and the auto live, open to every entrant.</summary>
        object CyclePartyEntry(User u, int cycleId)
        {
            if (CycleQuestOf(u, cycleId) == null) return Answer.Error(400, "CANCEL", "No episode of this event is running");
            var cycle = MasterRows("cycles").Select(CycleData).First(d => d.id == cycleId);
            return new HpResponseCyclePartyLiveEntry
            {
                supporters = CycleSupporters(u).Select(s => s.info).ToList(),
                user = new HpCycleLiveEntryUser { medals = ConfiguredMedals(u).Select(m => new HpResponseMedal { id = m, num = Medals(u).GetValueOrDefault(m) }).ToArray(), canPlayAutoLive = true },
                lpBoostAdditionalPercent = CycleLpBoost(cycle),
            };
        }

        static int CycleLpBoost(HpResponseCycleData cycle) => Int(MasterRows("cycles").First(c => Int(c, "id") == cycle.id), "lpBoostAdditionalPercent");

        /// <summary>The running quest's row when it is an episode of this event whose weeks have ended, else null.</summary>
        static System.Text.Json.JsonElement? CycleQuestOf(User u, int cycleId) =>
            u.QuestKind == "cycle" && u.QuestEnded && MainQuest(u.QuestId, "cycle") is System.Text.Json.JsonElement q && Int(q, "cycleId") == cycleId ? q : null;

        /// <summary>The auto live of the running episode: the roulette the client drew must be a row of the event's
        /// roulette set for the song's difficulty and the percent one of its percents; the user's score is his unit's
        /// appeal × the song difficulty's level × that percent.</summary>
        object CycleAutoLive(User u, HpRequestCycleAutoLive request)
        {
            var quest = CycleQuestOf(u, request.cycleId);
            if (quest == null) return Answer.Error(400, "CANCEL", "No episode of this event is running");
            var cycle = MasterRows("cycles").Select(CycleData).First(d => d.id == request.cycleId);
            var difficulty = MasterRows("song_difficulties").FirstOrDefault(d => Int(d, "id") == request.songDifficultyId);
            if (difficulty.ValueKind != System.Text.Json.JsonValueKind.Object || !u.Songs.Contains(Int(difficulty, "songId"))) return Answer.Error(400, "CANCEL", "Unknown song");
            bool drawn = MasterRows("cycle_auto_live_roulette_difficulties").Any(r => Int(r, "id") == request.rouletteId && Int(r, "setId") == cycle.autoLiveRouletteDifficultySetId && Int(r, "difficulty") == Int(difficulty, "difficulty"))
                && MasterRows("cycle_auto_live_roulette_success_prob_percents").Any(r => Int(r, "rouletteId") == request.rouletteId && Int(r, "successProbPercent") == request.successProbPercent);
            if (!drawn) return Answer.Error(400, "CANCEL", "Not a roulette of this live");
            var deck = EventDecks(u).FirstOrDefault(d => d.Id == request.deckId && d.Kind == "event");
            if (deck == null) return Answer.Error(400, "CANCEL", "Unknown unit");
            int score = UnitAppeal(DeckOf(u, deck).cards) * Int(difficulty, "level") * request.successProbPercent / 100;
            var r = CyclePartyResult(u, cycle, quest.Value, difficulty, score, false, deck);
            r.liveResult.successProbPercent = request.successProbPercent;
            return r;
        }

        /// <summary>The party live of the running episode, played: as the quest's live (its song and unit kept), the LP
        /// boost taking one LP (refused without it).</summary>
        object CycleLiveStarting(Call c, int cycleId)
        {
            var u = c.User;
            var request = c.Read<HpRequestCycleEventLiveStarting>();
            if (CycleQuestOf(u, cycleId) == null) return Answer.Error(400, "CANCEL", "No episode of this event is running");
            // The running boosted live started again (cut off and resumed from My Page) was paid at its first start.
            bool paid = u.CycleLpBoost && u.LiveSongDifficultyId == request.songDifficultyId;
            if (request.isLpBoost && !paid && u.Lp < 1) return Answer.Error(400, "CANCEL", "Not enough LP");
            var answer = LiveStarting(c);
            if (answer is Answer) return answer;
            if (request.isLpBoost && !paid) u.Lp--;
            u.CycleLpBoost = request.isLpBoost;
            ((HpResponseLiveStarting)answer).user = Stamina(u, new HpResponseStatusPoints());
            return answer;
        }

        /// <summary>The played party live's end: the reported score is the user's, the rest as the auto live's.</summary>
        object CycleLiveEnding(User u, int cycleId, HpRequestLiveEnding request)
        {
            var quest = CycleQuestOf(u, cycleId);
            if (quest == null || u.LiveSongDifficultyId == 0) return Answer.Error(400, "CANCEL", "No live is running");
            var difficulty = MasterRows("song_difficulties").First(d => Int(d, "id") == u.LiveSongDifficultyId);
            var deck = EventDecks(u).First(d => d.Id == u.LiveDeckId);
            int score = request.liveResult.score.total;
            if (score > u.BestScores.GetValueOrDefault(u.LiveSongDifficultyId)) u.BestScores[u.LiveSongDifficultyId] = score;
            var r = CyclePartyResult(u, MasterRows("cycles").Select(CycleData).First(d => d.id == cycleId), quest.Value, difficulty, score, u.CycleLpBoost, deck);
            r.liveResult.judgment = new HpResponseLiveEndingJudgement { perfect = request.liveResult.judgment.perfect, great = request.liveResult.judgment.great, good = request.liveResult.judgment.good, miss = request.liveResult.judgment.miss, lost = request.liveResult.judgment.lost };
            r.liveResult.combo.max = request.liveResult.combo.max;
            CountAction(u, LiveClearAction);
            u.LiveSongDifficultyId = 0;
            u.LiveDeckId = 0;
            u.CycleLpBoost = false;
            return r;
        }

        /// <summary>A party live's end: each supporter scores its unit's appeal × the song difficulty's level; the party's
        /// total gives the rank of `cycle_party_live_score_ranks` (the event's partyLiveScoreRankSetId) it reaches, the
        /// user's score his rank by the episode's rankA/S/SsMinScore (else B); the points are the episode's
        /// acquireRank{rank}BasePoint of the party's rank, raised by the LP boost's percent and a running appeal time's (one of
        /// its lives used), its exp the episode's acquireMarathonExp, the producer's exp its acquireUserExp; the episode is cleared and ends, and each supporter who is
        /// a producer (a friend) is left a gratuity from the user.</summary>
        HpResponseLiveEnding CyclePartyResult(User u, HpResponseCycleData cycle, System.Text.Json.JsonElement quest, System.Text.Json.JsonElement difficulty, int score, bool lpBoost, SavedDeck deck)
        {
            var row = MasterRows("cycles").First(c => Int(c, "id") == cycle.id);
            int level = Int(difficulty, "level");
            var r = new HpResponseLiveEnding();
            var party = r.partyLiveResult;
            party.scoreRankSetId = Int(row, "partyLiveScoreRankSetId");
            party.supporters = CycleSupporters(u).Select(s => new HpResponseLiveEndingCyclePartyLiveSupporter
            {
                id = (int)s.id, name = s.info.name, type = s.info.type, level = s.info.level, songId = s.info.songId,
                medalIds = s.info.medals.Select(m => m.id).ToList(), cards = s.info.cards.ToList(), score = UnitAppeal(s.cards) * level,
            }).ToList();
            party.user.score = score;
            party.user.rank = 1 + new[] { "rankAMinScore", "rankSMinScore", "rankSsMinScore" }.Count(k => score >= Int(quest, k));
            foreach (var s in party.supporters) s.rank = 1 + new[] { "rankAMinScore", "rankSMinScore", "rankSsMinScore" }.Count(k => s.score >= Int(quest, k));
            party.totalScore = score + party.supporters.Sum(s => s.score);
            party.totalRank = MasterRows("cycle_party_live_score_ranks").Where(k => Int(k, "setId") == party.scoreRankSetId && Int(k, "minScore") <= party.totalScore)
                .Select(k => Int(k, "rank")).DefaultIfEmpty((int)OrDef.eRANK_TYPE.RANK_B).Max();
            party.lpBoostAdditionalPercent = lpBoost ? CycleLpBoost(cycle) : 0;
            var stages = u.CycleStages.GetValueOrDefault(cycle.id);
            party.appealTimeAdditionalPercent = stages != null && stages.AppealEndAt > Now && stages.AppealLiveCount > 0 ? stages.AppealPercent : 0;
            if (party.appealTimeAdditionalPercent > 0) stages.AppealLiveCount--;
            int basePoint = Int(quest, "acquireRank" + new[] { "B", "B", "A", "S", "Ss" }[party.totalRank] + "BasePoint");
            int points = basePoint * (100 + party.lpBoostAdditionalPercent + party.appealTimeAdditionalPercent) / 100;
            party.totalBonus = points - basePoint;
            r.liveResult.rank = party.user.rank;
            r.liveResult.score = new HpResponseLiveEndingScore { total = score, best = score };
            int before = u.CyclePoints.GetValueOrDefault(cycle.id);
            u.CyclePoints[cycle.id] = before + points;
            u.CycleExp[cycle.id] = u.CycleExp.GetValueOrDefault(cycle.id) + Int(quest, "acquireMarathonExp");
            u.Exp += Int(quest, "acquireUserExp");
            LevelByExp(u);
            if (!u.CycleClearedQuestIds.Contains(u.QuestId)) u.CycleClearedQuestIds.Add(u.QuestId);
            r.questResult.clearedQuestId = u.QuestId;
            EndQuest(u);
            foreach (var s in party.supporters.Where(s => s.id != 0)) GiveGratuity(u, store.FindUser((uint)s.id));
            var user = r.user;
            user.id = (int)u.Id; user.exp = u.Exp; user.level = u.Level; user.producePoint = u.ProducePoint;
            Stamina(u, user);
            user.cycle = CycleUser(u, cycle);
            CyclePointRewards(u, cycle, before, before + points, user.cycle);
            user.cards = DeckOf(u, deck).cards.Where(card => card.cardId != 0).ToList();
            user.characters = user.cards.Select(card => Characters(u).First(ch => ch.characterId == store.CardCharacter.GetValueOrDefault(card.cardId))).ToList();
            return r;
        }

        /// <summary>Points passing a `cycle_points` row give its `cycle_point_rewards` to the present box; past the last
        /// row, each `cycle_iterating_points` iteratingPoint more gives one `cycle_iterating_point_rewards` row drawn by
        /// its weight.</summary>
        void CyclePointRewards(User u, HpResponseCycleData cycle, int before, int after, HpResponseCycleUserDataDetail detail)
        {
            var rows = MasterRows("cycle_points").Where(p => Int(p, "cycleId") == cycle.id).ToList();
            foreach (var p in rows.Where(p => Int(p, "requiringPoint") > before && Int(p, "requiringPoint") <= after))
            {
                foreach (var w in MasterRows("cycle_point_rewards").Where(w => Int(w, "pointId") == Int(p, "id")))
                    GivePresent(u, w.GetProperty("itemType").GetString(), Int(w, "itemId"), Int(w, "quantity"), cycle.title + ": " + Int(p, "requiringPoint") + " pt reward");
                detail.pointRewards.Add(new HpResponseEventPointReward { pointId = Int(p, "id") });
            }
            var it = MasterRows("cycle_iterating_points").FirstOrDefault(i => Int(i, "cycleId") == cycle.id);
            int last = rows.Select(p => Int(p, "requiringPoint")).DefaultIfEmpty(0).Max(), step = it.ValueKind == System.Text.Json.JsonValueKind.Object ? Int(it, "iteratingPoint") : 0;
            var choices = MasterRows("cycle_iterating_point_rewards").Where(w => step > 0 && Int(w, "pointId") == Int(it, "id")).ToList();
            for (int n = System.Math.Max(0, before - last) / System.Math.Max(step, 1) + 1; choices.Count > 0 && last + n * step <= after; n++)
            {
                var w = choices[Draw(choices.Select(c => Int(c, "weight")).ToList())];
                GivePresent(u, w.GetProperty("itemType").GetString(), Int(w, "itemId"), Int(w, "quantity"), cycle.title + ": " + (last + n * step) + " pt reward");
                detail.iteratingPointRewards.Add(new HpResponseEventIteratingPointReward { pointId = Int(it, "id"), rewardId = Int(w, "id") });
            }
        }

        /// <summary>1 + the number of users holding more points in the event.</summary>
        int CycleRank(int cycleId, int points) =>
            1 + store.State.Users.Count(o => o.CyclePoints.GetValueOrDefault(cycleId) > points);
    }
}
