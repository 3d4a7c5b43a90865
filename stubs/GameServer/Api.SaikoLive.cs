// Stand-in for the game's server: the saiko live's endpoints (the current season, its guests, a live started and
// ended with the high score kept, its high score ranking, a live cut off, the MV) and back to the saiko's voice
// dramas, answered with the client's own response classes. Plain replacement.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

namespace GameServer
{
    sealed partial class Api
    {
        const int SaikoLiveUnits = 5, SaikoLiveLp = 1, SaikoLiveSupporters = 10;

        // The season is the open row of saiko_lives (server only: period, recommended characters, pickup song
        // difficulties); its grades are the saiko_live_grade_rewards rows (minScore, money).
        partial void RouteSaikoLive()
        {
            Route("GET", "api/saiko_lives/current", c => CurrentSaikoLive());
            Route("GET", "api/saiko_lives/current/guests", c => SaikoLiveGuests(c.User));
            Route("POST", "api/saiko_lives/current/live/starting", c => SaikoLiveStarting(c));
            Route("POST", "api/saiko_lives/current/live/ending", c => SaikoLiveEnding(c));
            Route("DELETE", "api/saiko_lives/current", c => { c.User.SaikoLiveSongDifficultyId = 0; c.User.SaikoLiveDeckId = 0; c.User.SaikoLiveGuestId = 0; c.User.SaikoLiveGuestCardId = 0; return new HpResponseNull(); });
            Route("POST", "api/mv/starting", c => MvStarting(c));
            Route("GET", "api/saiko_lives/current/rankings", c => SaikoLiveRanking(c.Read<HpRequestSaikoLiveRanking>().songDifficultyId));
            Route("GET", "api/user/voice_dramas", c => VoiceDramas(c.User));
            Route("POST", "api/user/voice_dramas", c => VoiceDramaShow(c));
        }

        static JsonElement SaikoSeason() =>
            MasterRows("saiko_lives").FirstOrDefault(r => r.GetProperty("startAt").GetInt64() <= Now && Now < r.GetProperty("endAt").GetInt64());

        static List<int> IntList(JsonElement row, string name) => row.GetProperty(name).EnumerateArray().Select(e => e.GetInt32()).ToList();

        // The stamina with the seconds since the last point came back, so the client counts the next one from there.
        static HpResponseStatusPoints SaikoStatus(User u) => new HpResponseStatusPoints
        {
            ap = u.Ap, apMax = u.ApMax, apRestSec = ApRestSec(u), lp = u.Lp, lpMax = u.LpMax, lpRestSec = LpRestSec(u),
        };

        static string SaikoKey(int season, int songDifficultyId) => season + "/" + songDifficultyId;

        object CurrentSaikoLive()
        {
            var season = SaikoSeason();
            var r = new HpResponseSaikoLive();
            if (season.ValueKind != JsonValueKind.Object) return r;
            var s = r.saikoLive;
            s.id = Int(season, "id"); s.startAt = season.GetProperty("startAt").GetInt64(); s.endAt = season.GetProperty("endAt").GetInt64();
            s.description = season.GetProperty("description").GetString();
            s.recommendedCharacterSet = new HpResponseSaikoLiveRecommendSet { startAt = s.startAt, endAt = s.endAt, characterIds = IntList(season, "characterIds") };
            s.pickupSongDifficulties = IntList(season, "pickupSongDifficultyIds").Select(id => new HpResponsePickupSongDifficulties
            {
                songId = Int(MasterRows("song_difficulties").First(d => Int(d, "id") == id), "songId"), songDifficultyId = id, startAt = s.startAt, endAt = s.endAt,
            }).ToList();
            return r;
        }

        // The song list of the saiko live top: a difficulty's best score is the user's high score of the open season, and
        // the season's mvSongIds that the user holds play their MV.
        HpResponseSong SaikoLiveSongs(User u)
        {
            var songs = Songs(u);
            var season = SaikoSeason();
            int id = season.ValueKind == JsonValueKind.Object ? Int(season, "id") : 0;
            var mvSongs = id != 0 ? IntList(season, "mvSongIds") : new List<int>();
            foreach (var s in songs.songs) s.mvPlayable = s.playable && mvSongs.Contains(s.id);
            foreach (var d in songs.songs.SelectMany(s => s.difficulties))
                d.bestScore = d.bestTotalScore = u.SaikoHighScores.GetValueOrDefault(SaikoKey(id, d.id));
            return songs;
        }

        // The high score ranking of a song difficulty in the open season: every user holding a high score there, best first
        // (ties share a place), the first hundred, each with his friend deck's centre card.
        HpResponseEventRanking SaikoLiveRanking(int songDifficultyId)
        {
            var season = SaikoSeason();
            string key = SaikoKey(season.ValueKind == JsonValueKind.Object ? Int(season, "id") : 0, songDifficultyId);
            var scores = store.State.Users.Where(o => o.SaikoHighScores.GetValueOrDefault(key) > 0).ToList();
            return new HpResponseEventRanking
            {
                rankers = scores.OrderByDescending(o => o.SaikoHighScores[key]).ThenBy(o => o.Id).Take(RankingTopCount).Select(o =>
                {
                    var deck = FriendDeck(o);
                    return new HpResponseEventRanker
                    {
                        id = (int)o.Id, name = o.Name, level = o.Level,
                        configuredMedals = ConfiguredMedals(o).Select(m => new HpResponseMedal { id = m, num = Medals(o).GetValueOrDefault(m) }).ToArray(),
                        card = deck.cards.Count > 2 ? deck.cards[2] : new HpResponseCard(),
                        competition = new HpResponseEventRank
                        {
                            totalPoint = o.SaikoHighScores[key], ranking = 1 + scores.Count(x => x.SaikoHighScores[key] > o.SaikoHighScores[key]),
                        },
                    };
                }).ToList(),
            };
        }

        // The user's friends, and as supporters the other users who are not his friends, then the server's own guests.
        HpResponseSaikoLiveGuests SaikoLiveGuests(User u) => new HpResponseSaikoLiveGuests
        {
            friends = u.Friends.Select(id => store.FindUser(id)).Where(o => o != null).Select(o => FriendInfo(u, o)).ToList(),
            supporters = store.State.Users.Where(o => o.Id != u.Id && !u.Friends.Contains(o.Id) && o.Name.Length > 0)
                .Select(o => FriendInfo(u, o)).Concat(ServerGuests().Select(g => new HpResponseFriendInfo(g) { configuredMedals = g.configuredMedals })).Take(SaikoLiveSupporters).ToList(),
        };

        // The server's guest producers (saiko_live_guests, server only: id, name, level, comment, a unit's cardIds at cardLevel).
        IEnumerable<HpResponseFriendDetail> ServerGuests() => MasterRows("saiko_live_guests").Select(g =>
        {
            uint id = (uint)Int(g, "id");
            var cards = g.GetProperty("cardIds").EnumerateArray().Select(c => c.GetInt32()).ToList();
            var deck = new HpResponseDecksSub
            {
                id = id, userId = id, num = 1, name = "Unit 1",
                cards = cards.Select(c => new HpResponseCard { id = id * 1000000UL + (ulong)c, userId = id, cardId = c, level = Int(g, "cardLevel"), currentCostume = { cardCostumeId = store.CardCostume.GetValueOrDefault(c) } }).ToList(),
                characters = cards.Select(c => store.CardCharacter.GetValueOrDefault(c)).Select(ch => new HpResponseCharacter { id = id * 1000000UL + (ulong)ch, userId = id, characterId = ch, level = 1 }).ToList(),
            };
            return new HpResponseFriendDetail
            {
                id = id, name = g.GetProperty("name").GetString(), level = Int(g, "level"), comment = g.GetProperty("comment").GetString(), lastLoginedAt = Now,
                configuredMedals = new HpResponseMedal[0], deckFriend = deck, deckMyDesk = deck,
            };
        });

        // The saiko live decks, five units made the first time they are read (each holding the first main unit's cards),
        // beside the user's other decks.
        List<SavedDeck> SaikoLiveDecks(User u)
        {
            var decks = Decks(u);
            if (decks.Any(d => d.Kind == "saikoLive")) return decks;
            var main = decks.First(d => d.Kind == "main");
            for (int num = 1; num <= SaikoLiveUnits; num++)
                decks.Add(new SavedDeck { Id = (ulong)u.Id * 100UL + 20UL + (ulong)num, Kind = "saikoLive", Num = num, Name = "Unit " + num, Cards = main.Cards.ToList() });
            return decks;
        }

        // A live of the season's song difficulty with one of the user's saiko live decks (not empty) and a guest
        // (a friend or supporter, his centre card); it takes the LP.
        object SaikoLiveStarting(Call c)
        {
            var u = c.User;
            var request = c.Read<HpRequestSaikoLiveStarting>();
            var season = SaikoSeason();
            if (season.ValueKind != JsonValueKind.Object || Int(season, "id") != request.saikoLiveId)
                return Answer.Error(400, "FORCE_RELOAD_SCREEN", "The saiko live has ended.");
            var difficulty = MasterRows("song_difficulties").FirstOrDefault(d => Int(d, "id") == request.songDifficultyId);
            if (difficulty.ValueKind != JsonValueKind.Object || !u.Songs.Contains(Int(difficulty, "songId")))
                return Answer.Error(400, "", "Unknown song", 400);
            var saved = SaikoLiveDecks(u).FirstOrDefault(d => d.Id == request.deckId && d.Kind == "saikoLive");
            if (saved == null) return Answer.Error(400, "CANCEL", "Unknown deck");
            if (saved.Cards.All(id => id == 0)) return Answer.Error(400, "CANCEL", "The unit has no idols.");
            // The running live started again (cut off and resumed from My Page) was paid at its first start.
            bool resumed = u.SaikoLiveId == request.saikoLiveId && u.SaikoLiveSongDifficultyId == request.songDifficultyId && u.SaikoLiveDeckId == saved.Id;
            if (!resumed && u.Lp < SaikoLiveLp) return Answer.Error(400, "CANCEL", "Not enough LP.");
            var guest = request.guest.id != 0 ? store.FindUser(request.guest.id) : null;
            var guestCard = guest != null ? FriendDeck(guest).cards.FirstOrDefault(card => card.id == request.guest.cardId && card.id != 0)
                : ServerGuests().Where(g => g.id == request.guest.id).Select(g => g.deckFriend.GetCenterCard()).FirstOrDefault(card => card.id == request.guest.cardId);
            if (request.guest.id != 0 && (guest?.Id == u.Id || guestCard == null)) return Answer.Error(400, "CANCEL", "Unknown guest");

            if (!resumed) u.Lp -= SaikoLiveLp;
            u.SaikoLiveId = request.saikoLiveId;
            u.SaikoLiveSongDifficultyId = request.songDifficultyId;
            u.SaikoLiveDeckId = saved.Id;
            u.SaikoLiveGuestId = guestCard != null ? request.guest.id : 0;
            u.SaikoLiveGuestCardId = guestCard != null ? request.guest.cardId : 0;
            var r = new HpResponseLiveStarting
            {
                currentDeck = DeckOf(u, saved), baseScore = 1000, liveStageId = Int(MasterRows("live_stages").First(), "id"),
                songDifficulty =
                {
                    rankBMinScore = Int(difficulty, "rankBMinScore"), rankAMinScore = Int(difficulty, "rankAMinScore"),
                    rankSMinScore = Int(difficulty, "rankSMinScore"), rankSsMinScore = Int(difficulty, "rankSsMinScore"),
                },
                user = SaikoStatus(u),
            };
            if (guestCard != null) r.guest = new HpResponseLiveStartingGuestInfo { isFriend = guest != null && u.Friends.Contains(guest.Id), card = guestCard };
            return r;
        }

        // The score gives the rank (the song difficulty's thresholds) and the grade (the highest saiko_live_grade_rewards
        // row of the season the score reaches: its money is given); the season's high score of the song difficulty is kept;
        // the guest's profile comes back for the friend request the result offers.
        object SaikoLiveEnding(Call c)
        {
            var u = c.User;
            if (u.SaikoLiveSongDifficultyId == 0) return Answer.Error(400, "", "No live is running", 400);
            var result = c.Read<HpRequestLiveEnding>().liveResult;
            var difficulty = MasterRows("song_difficulties").First(d => Int(d, "id") == u.SaikoLiveSongDifficultyId);
            int score = result.score.total;

            var r = new HpResponseLiveEnding();
            r.liveResult.rank = new[] { "rankBMinScore", "rankAMinScore", "rankSMinScore", "rankSsMinScore" }.Count(k => score >= Int(difficulty, k));
            r.liveResult.judgment = new HpResponseLiveEndingJudgement
            {
                perfect = result.judgment.perfect, great = result.judgment.great, good = result.judgment.good, miss = result.judgment.miss, lost = result.judgment.lost,
            };
            int notes = result.judgment.perfect + result.judgment.great + result.judgment.good + result.judgment.miss + result.judgment.lost;
            r.liveResult.combo = new HpResponseLiveEndingCombo
            {
                max = result.combo.max, isFull = notes > 0 && result.combo.max == notes, isPerfect = notes > 0 && result.judgment.perfect == notes,
            };
            string key = SaikoKey(u.SaikoLiveId, u.SaikoLiveSongDifficultyId);
            int best = u.SaikoHighScores.GetValueOrDefault(key);
            r.liveResult.score = new HpResponseLiveEndingScore { total = score, best = Math.Max(best, score), isUpdated = score > best };
            if (score > best) u.SaikoHighScores[key] = score;

            var grade = MasterRows("saiko_live_grade_rewards").Where(g => Int(g, "saikoLiveId") == u.SaikoLiveId && score >= Int(g, "minScore"))
                .OrderByDescending(g => Int(g, "minScore")).FirstOrDefault();
            if (grade.ValueKind == JsonValueKind.Object)
            {
                u.Money += Int(grade, "money");
                r.rewards.Add(new HpResponseLiveEndingReward { rewardType = grade.GetProperty("rewardType").GetString(), item = { itemType = "Money", quantity = Int(grade, "money") } });
            }

            var points = SaikoStatus(u);
            var user = r.user;
            user.ap = points.ap; user.apMax = points.apMax; user.apRestSec = points.apRestSec; user.lp = points.lp; user.lpMax = points.lpMax; user.lpRestSec = points.lpRestSec;
            user.id = (int)u.Id; user.exp = u.Exp; user.level = u.Level; user.producePoint = u.ProducePoint;
            var members = DeckOf(u, SaikoLiveDecks(u).First(d => d.Id == u.SaikoLiveDeckId)).cards.Where(card => card.cardId != 0).ToList();
            var characters = Characters(u);
            user.cards = members;
            user.characters = members.Select(card => characters.First(ch => ch.characterId == store.CardCharacter.GetValueOrDefault(card.cardId))).ToList();
            if (store.FindUser(u.SaikoLiveGuestId) is User guest) r.guest = FriendDetail(u, guest);
            else if (ServerGuests().FirstOrDefault(g => g.id == u.SaikoLiveGuestId) is HpResponseFriendDetail serverGuest) r.guest = serverGuest;
            CountAction(u, LiveClearAction);
            u.SaikoLiveSongDifficultyId = 0;
            u.SaikoLiveDeckId = 0;
            return r;
        }

        // The MV of one of the user's songs the season plays (mvSongIds) with one of his saiko live decks: nothing is taken
        // or kept.
        object MvStarting(Call c)
        {
            var u = c.User;
            var request = c.Read<HpRequestMVStarting>();
            var season = SaikoSeason();
            if (!u.Songs.Contains(request.songId) || season.ValueKind != JsonValueKind.Object || !IntList(season, "mvSongIds").Contains(request.songId))
                return Answer.Error(400, "", "Unknown song", 400);
            var saved = SaikoLiveDecks(u).FirstOrDefault(d => d.Id == request.deckId);
            if (saved == null) return Answer.Error(400, "CANCEL", "Unknown deck");
            return new HpResponseLiveStarting { currentDeck = DeckOf(u, saved), baseScore = 1000, liveStageId = Int(MasterRows("live_stages").First(), "id"), user = SaikoStatus(u) };
        }

        // Back to the saiko: the open rows of voice_dramas (server only: period, priority, thumbnail and top images,
        // description, actors, the cue sheet's fileName); one stays new until the user opens it.
        static IEnumerable<JsonElement> OpenVoiceDramas() =>
            MasterRows("voice_dramas").Where(r => r.GetProperty("startAt").GetInt64() <= Now && Now < r.GetProperty("endAt").GetInt64());

        static HpResponseVoiceDramas VoiceDramas(User u) => new HpResponseVoiceDramas
        {
            voiceDramas = OpenVoiceDramas().OrderBy(r => Int(r, "priority")).Select(r => new HpResponseVoiceDrama
            {
                id = Int(r, "id"), isNew = !u.VoiceDramasPlayed.Contains(Int(r, "id")), priority = Int(r, "priority"),
                startAt = r.GetProperty("startAt").GetInt64(), endAt = r.GetProperty("endAt").GetInt64(),
                thumbnailImagePath = r.GetProperty("thumbnailImagePath").GetString(),
            }).ToList(),
        };

        object VoiceDramaShow(Call c)
        {
            int id = c.Read<HpRequestVoiceDrama>().voiceDramaId;
            var r = OpenVoiceDramas().FirstOrDefault(d => Int(d, "id") == id);
            if (r.ValueKind != JsonValueKind.Object) return Answer.Error(400, "FORCE_RELOAD_SCREEN", "The voice drama has ended.");
            if (!c.User.VoiceDramasPlayed.Contains(id)) c.User.VoiceDramasPlayed.Add(id);
            return new HpResponseVoiceDramaDetail
            {
                id = id, startAt = r.GetProperty("startAt").GetInt64(), endAt = r.GetProperty("endAt").GetInt64(),
                description = r.GetProperty("description").GetString(), actors = r.GetProperty("actors").GetString(),
                topImagePath = r.GetProperty("topImagePath").GetString(), fileName = r.GetProperty("fileName").GetString(),
            };
        }
    }
}
