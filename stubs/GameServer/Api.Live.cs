// Stand-in for the game's server: the live's endpoints (song list, a main quest's live start and end with the card exp
// and fans it gives, a live cut off (a main quest's, the saiko live, a marathon's or a cycle event's), songs given by the
// user's level), answered with the client's own response classes. Plain replacement.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace GameServer
{
    sealed partial class Api
    {
        partial void RouteLive()
        {
            Route("GET", "api/user/songs", c => c.Read<HpRequestSongAll>().targetType == "saiko_live" ? SaikoLiveSongs(c.User) : Songs(c.User));
            Route("POST", "api/main/quests/current/live/starting", c => LiveStarting(c));
            Route("POST", "api/main/quests/current/live/ending", c => LiveEnding(c));
            Route("GET", "api/lives/resume", c => LiveResume(c.User));
            Route("POST", "api/user/status/level/reward_songs", c => { ReleaseSongsByLevel(c.User); return new HpResponseUpdateSongsByUserLevel(); });
        }


        // The lives the user started and never ended (cut off): a main quest's live, the saiko live, an event live of a
        // marathon and a cycle event quest's party live, each with what its start needs again.
        static HpResponseLiveResume LiveResume(User u)
        {
            var r = new HpResponseLiveResume
            {
                main = { questId = u.LiveSongDifficultyId != 0 && u.QuestKind == "main" ? u.QuestId : 0, songDifficultyId = u.LiveSongDifficultyId, deckId = u.LiveDeckId },
            };
            if (u.SaikoLiveSongDifficultyId != 0)
                r.saikoLive = new HpResponseLiveResumeInfoSaiko
                {
                    saikoLiveId = u.SaikoLiveId, songDifficultyId = u.SaikoLiveSongDifficultyId, deckId = u.SaikoLiveDeckId,
                    guest = { id = u.SaikoLiveGuestId, cardId = u.SaikoLiveGuestCardId },
                };
            foreach (var (id, e) in u.Marathons.Where(m => m.Value.LiveSongDifficultyId != 0))
                r.marathon = new HpResponseLiveResumeInfoMarathon { marathonId = id, songDifficultyId = e.LiveSongDifficultyId, deckId = e.LiveDeckId };
            if (u.LiveSongDifficultyId != 0 && u.QuestKind == "cycle" && MainQuest(u.QuestId, "cycle") is JsonElement quest)
                r.cycle = new HpResponseLiveResumeInfoCycle { cycleId = Int(quest, "cycleId"), songDifficultyId = u.LiveSongDifficultyId, deckId = u.LiveDeckId, isLpBoost = u.CycleLpBoost };
            return r;
        }

        // The songs whose "releaseLevel" (songs.json, default 1) the user's level has reached are his.
        static void ReleaseSongsByLevel(User u)
        {
            foreach (var song in MasterRows("songs"))
                if (Math.Max(1, Int(song, "releaseLevel")) <= u.Level && !u.Songs.Contains(Int(song, "id"))) u.Songs.Add(Int(song, "id"));
        }

        HpResponseSong Songs(User u)
        {
            ReleaseSongsByLevel(u);
            var difficulties = MasterRows("song_difficulties").ToList();
            return new HpResponseSong
            {
                songs = MasterRows("songs").Select(s => new HpResponseSongInfo
                {
                    id = Int(s, "id"), playable = u.Songs.Contains(Int(s, "id")),
                    difficulties = difficulties.Where(d => Int(d, "songId") == Int(s, "id")).Select(d => new HpResponseSongDifficulty
                    {
                        id = Int(d, "id"), difficulty = Int(d, "difficulty"), level = Int(d, "level"),
                        bestScore = u.BestScores.GetValueOrDefault(Int(d, "id")), bestTotalScore = u.BestScores.GetValueOrDefault(Int(d, "id")),
                    }).ToList(),
                }).ToList(),
            };
        }

        // A live of the current main quest (its AP was paid when the quest started); the deck is the quest's deck.
        object LiveStarting(Call c)
        {
            var u = c.User;
            var request = c.Read<HpRequestLiveStarting>();
            var difficulty = MasterRows("song_difficulties").FirstOrDefault(d => Int(d, "id") == request.songDifficultyId);
            if (difficulty.ValueKind != JsonValueKind.Object || !u.Songs.Contains(Int(difficulty, "songId")))
                return Answer.Error(400, "", "Unknown song", 400);
            u.LiveSongDifficultyId = request.songDifficultyId;
            var deck = DeckOf(u, Decks(u).FirstOrDefault(d => d.Id == u.QuestDeckId) ?? Decks(u).First(d => d.Kind == "main"));
            u.LiveDeckId = deck.id;
            return new HpResponseLiveStarting
            {
                currentDeck = deck, baseScore = 1000, liveStageId = Int(MasterRows("live_stages").First(), "id"),
                songDifficulty =
                {
                    rankBMinScore = Int(difficulty, "rankBMinScore"), rankAMinScore = Int(difficulty, "rankAMinScore"),
                    rankSMinScore = Int(difficulty, "rankSMinScore"), rankSsMinScore = Int(difficulty, "rankSsMinScore"),
                },
                user = StatusPoints(u),
            };
        }

        // The reported score gives the rank (the song difficulty's thresholds); the rank's row of live_rank_rewards
        // gives exp and money; the best score is kept; the level follows the exp (levels.json).
        object LiveEnding(Call c)
        {
            var u = c.User;
            if (u.LiveSongDifficultyId == 0) return Answer.Error(400, "", "No live is running", 400);
            var result = c.Read<HpRequestLiveEnding>().liveResult;
            var difficulty = MasterRows("song_difficulties").First(d => Int(d, "id") == u.LiveSongDifficultyId);
            int score = result.score.total;
            int rank = new[] { "rankBMinScore", "rankAMinScore", "rankSMinScore", "rankSsMinScore" }.Count(k => score >= Int(difficulty, k));
            var reward = MasterRows("live_rank_rewards").First(r => Int(r, "rank") == rank);

            var r = new HpResponseLiveEnding();
            r.liveResult.rank = rank;
            r.liveResult.judgment = new HpResponseLiveEndingJudgement
            {
                perfect = result.judgment.perfect, great = result.judgment.great, good = result.judgment.good, miss = result.judgment.miss, lost = result.judgment.lost,
            };
            int notes = result.judgment.perfect + result.judgment.great + result.judgment.good + result.judgment.miss + result.judgment.lost;
            r.liveResult.combo = new HpResponseLiveEndingCombo
            {
                max = result.combo.max, isFull = notes > 0 && result.combo.max == notes, isPerfect = notes > 0 && result.judgment.perfect == notes,
            };
            int best = u.BestScores.GetValueOrDefault(u.LiveSongDifficultyId);
            r.liveResult.score = new HpResponseLiveEndingScore { total = score, best = Math.Max(best, score), isUpdated = score > best };
            if (score > best) u.BestScores[u.LiveSongDifficultyId] = score;

            int money = Int(reward, "money");
            u.Money += money;
            r.rewards.Add(new HpResponseLiveEndingReward { rewardType = reward.GetProperty("rewardType").GetString(), item = { itemType = "Money", quantity = money } });
            u.Exp += Int(reward, "exp");
            int level = u.Level;
            LevelByExp(u);
            if (u.Level > level) u.Lp = Math.Max(u.Lp, u.LpMax);
            var songs = u.Songs.ToList();
            ReleaseSongsByLevel(u);

            var points = StatusPoints(u);
            var user = r.user;
            user.ap = points.ap; user.apMax = points.apMax; user.apRestSec = points.apRestSec; user.lp = points.lp; user.lpMax = points.lpMax; user.lpRestSec = points.lpRestSec;
            user.id = (int)u.Id; user.exp = u.Exp; user.level = u.Level; user.producePoint = u.ProducePoint;
            // The quest's acquireCardExp goes to each card of the unit, its acquireFansCount to each card's character.
            var unit = Decks(u).First(d => d.Id == u.LiveDeckId).Cards.Select(id => (int)(id % 1000000UL)).Where(id => id != 0).ToList();
            if (u.QuestId != 0 && MainQuest(u.QuestId, u.QuestKind) is JsonElement quest)
                foreach (int cardId in unit)
                {
                    GainCardExp(u, cardId, Int(quest, "acquireCardExp"));
                    int chara = store.CardCharacter.GetValueOrDefault(cardId);
                    u.Fans[chara] = u.Fans.GetValueOrDefault(chara) + Int(quest, "acquireFansCount");
                }
            // The unit's members, card by card in deck order, each with its character.
            var members = DeckOf(u, Decks(u).First(d => d.Id == u.LiveDeckId)).cards.Where(card => card.cardId != 0).ToList();
            var characters = Characters(u);
            user.cards = members;
            user.characters = members.Select(card => characters.First(ch => ch.characterId == store.CardCharacter.GetValueOrDefault(card.cardId))).ToList();
            user.releasedSongs = Songs(u).songs.Where(s => !songs.Contains(s.id) && s.playable).ToList();
            r.questResult.clearedQuestId = u.QuestId;
            // The live of a quest whose weeks were ended (LIVE_TOP's call) clears the quest and ends it.
            if (u.QuestId != 0 && u.QuestEnded)
            {
                if (!u.ClearedQuestIds.Contains(u.QuestId)) u.ClearedQuestIds.Add(u.QuestId);
                r.questResult.clearedConditionMissionIds = ClearConditionMissions(u, difficulty, score);
                EndQuest(u);
            }
            CountAction(u, LiveClearAction);
            u.LiveSongDifficultyId = 0;
            u.LiveDeckId = 0;
            return r;
        }

        static HpResponseStatusPoints StatusPoints(User u) => Stamina(u, new HpResponseStatusPoints());
    }
}
