// Stand-in for the game's server: the tutorial of a new user (api/user/tutorials, api/tutorials/...), each step
// keeping the tutorial status the client sends and giving what the step gives, answered with the client's own
// response classes from the user state. Plain replacement.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace GameServer
{
    sealed partial class Api
    {
        const int TutorialGashaId = 1, TutorialLastStatus = (int)HpTutorialManager.eTUTORIAL.MYPAGE_REGISTER_USER;

        partial void RouteTutorial()
        {
            Route("GET", "api/user/tutorials", c => Tutorial(c.User));
            Route("PUT", "api/user/tutorials", c => { AdvanceTutorial(c.User, c.Read<HpRequestTutorialUpdate>().status); return Tutorial(c.User); });
            Route("POST", "api/tutorials/cards/getting", c => FirstIdol(c.User, c.Read<HpRequestSelectFirstIdol>()));
            Route("POST", "api/tutorials/gashas/drawing", c => TutorialGasha(c.User, c.Read<HpRequestTutorialUpdate>().status));
            Route("PUT", "api/tutorials/decks", c => TutorialDecks(c.User, c.Read<HpRequestTutorialDeckEdit>()));
            Route("POST", "api/tutorials/quests/current/starting", c => TutorialWorkStart(c.User, c.Read<HpRequestWorkStart>()));
            Route("POST", "api/tutorials/quests/current/ending", c => TutorialWorkEnd(c.User, c.Read<HpRequestWorkEnd>()));
            Route("DELETE", "api/tutorials/quests/current/", c => { EndQuest(c.User); return new HpResponseQuestResult(); });
            Route("POST", "api/tutorials/quests/current/live/starting", c => TutorialLive<HpResponseLiveStarting>(c, LiveStarting(c), (r, s) => r.status = s, c.Read<HpRequestLiveStarting>().status));
            Route("POST", "api/tutorials/quests/current/live/ending", c => TutorialLive<HpResponseLiveEnding>(c, LiveEnding(c), (r, s) => { r.status = s; r.isTutee = !c.User.TutorialFinished; }, (int)HpTutorialManager.eTUTORIAL.LIVE_TEST));
            Route("POST", @"api/tutorials/user/cards/(\d+)/sp_lesson/(vocal|change)", TutorialSpLesson);
            Route("PUT", "api/tutorials/user", c => RegisterProducer(c.User, c.Read<HpRequestTutorialUserRegistration>()));
        }

        /// <summary>The tutorial's status becomes the step the client reports (the live's start reports 16, out of the steps'
        /// order); the producer registration, the last step, ends the tutorial.</summary>
        static void AdvanceTutorial(User u, int status)
        {
            if (u.TutorialFinished) return;
            u.TutorialStatus = status;
            if (status == TutorialLastStatus) u.TutorialFinished = true;
        }

        // A card is given as the gasha gives one: new, or a repeat raising the card's limit breaks.
        void GiveCard(User u, int cardId)
        {
            if (!u.Cards.Contains(cardId)) { AddCard(u, cardId); return; }
            var g = Growth(u, cardId);
            g.LimitBreaks = Math.Min(g.LimitBreaks + 1, gashaCards[cardId].limitBreakingsMaxCount);
        }

        HpResponseSelectFirstIdol ScoutAnswer(User u, List<int> cards, HashSet<int> had, int status)
        {
            var charactersHad = had.Select(id => gashaCards[id].characterId).ToHashSet();
            var r = new HpResponseSelectFirstIdol
            {
                isTutee = !u.TutorialFinished, status = u.TutorialStatus,
                gashaRewardItems = new HpResponseGashaRewardItem[0],
                user = new HpResponseGashaDrawUser { item = new HpResponseGashaDrawUserItem() },
                gashaItems = cards.Select(id => new HpResponseGashaDrawItem
                {
                    cardId = id, level = 1, isNewCard = !had.Contains(id), isNewCharacter = charactersHad.Add(gashaCards[id].characterId),
                }).ToArray(),
            };
            var all = Cards(u);
            r.user.cards = cards.Select(id => all.First(x => x.cardId == id)).ToArray();
            var drawn = cards.Select(id => gashaCards[id].characterId).ToHashSet();
            r.user.characters = Characters(u).Where(ch => drawn.Contains(ch.characterId)).ToArray();
            r.effectType = cards.Max(id => gashaCards[id].rarity);
            return r;
        }

        // The first idol: the chosen character's card of the lowest rarity (cards.json).
        object FirstIdol(User u, HpRequestSelectFirstIdol request)
        {
            var card = gashaCards.Values.Where(k => k.characterId == request.characterId).OrderBy(k => k.rarity).ThenBy(k => k.id).FirstOrDefault();
            if (card == null) return Answer.Error(400, "", "Unknown idol");
            var had = u.Cards.ToHashSet();
            GiveCard(u, card.id);
            AdvanceTutorial(u, request.status);
            return ScoutAnswer(u, new List<int> { card.id }, had, request.status);
        }

        // The tutorial scout: the largest course of the tutorial gasha, free, each card drawn by the gasha's rates.
        object TutorialGasha(User u, int status)
        {
            var course = gashaCourses.Where(k => k.gashaId == TutorialGashaId).OrderByDescending(k => k.drawingCount).First();
            var rows = gashaItems.Where(i => i.gashaId == TutorialGashaId).ToList();
            var had = u.Cards.ToHashSet();
            var drawn = new List<int>();
            for (int n = 0; n < course.drawingCount; n++)
            {
                int roll = Random.Shared.Next(rows.Sum(i => i.rate));
                int cardId = rows.First(i => (roll -= i.rate) < 0).cardId;
                GiveCard(u, cardId);
                drawn.Add(cardId);
            }
            CountAction(u, GashaDrawAction, course.drawingCount);
            AdvanceTutorial(u, status);
            return ScoutAnswer(u, drawn, had, status);
        }

        object TutorialDecks(User u, HpRequestTutorialDeckEdit request)
        {
            var edited = EditDecks(u, new HpRequestDeckEdit { decks = request.decks });
            if (edited is Answer error) return error;
            // My Page shows the edited unit, its first idol in the centre.
            Decks(u).First(d => d.Kind == "myDesk").Cards = Decks(u).First(d => d.Id == request.decks[0].id).Cards.ToList();
            AdvanceTutorial(u, request.status);
            return new HpResponseTutorialDeckEdit { isTutee = !u.TutorialFinished, status = u.TutorialStatus, decks = ((HpResponseDeckEdit)edited).decks };
        }

        // The tutorial's work is the main quest's: its weeks reserved at the start (the tutorial quest costs no AP).
        object TutorialWorkStart(User u, HpRequestWorkStart request)
        {
            var started = StartQuest(u, request);
            if (started is not HpResponseWorkStart r) return started;
            AdvanceTutorial(u, request.status);
            r.isTutee = !u.TutorialFinished; r.status = u.TutorialStatus;
            return r;
        }

        object TutorialWorkEnd(User u, HpRequestWorkEnd request)
        {
            var ended = FinishQuest(u, request);
            if (ended is not HpResponseWorkEnd r) return ended;
            AdvanceTutorial(u, request.status);
            r.isTutee = !u.TutorialFinished; r.status = u.TutorialStatus;
            return r;
        }

        // The live of the tutorial is the main quest's live, the answer carrying the tutorial status it moves to.
        object TutorialLive<T>(Call c, object answer, Action<T, int> status, int step) where T : class
        {
            if (answer is Answer error) return error;
            AdvanceTutorial(c.User, step);
            status((T)answer, c.User.TutorialStatus);
            return answer;
        }

        // The first special lesson (vocal); the second ("change") takes the rest of the card's board in the order the screen
        // stamps it, a vocal lesson kept for the last, so the board's last cell changes the card.
        object TutorialSpLesson(Call c)
        {
            var request = c.Read<HpRequestTutorialDoSpLesson>();
            string userCard = c.Match.Groups[1].Value;
            bool change = c.Match.Groups[2].Value == "change";
            int cardId = UserCard(c);
            var lessons = new List<HpResponseDoSpLesson>();
            do
            {
                if (change)
                {
                    string next = LessonsLeft(c.User, cardId, "vocal") > 1 ? "vocal" : LessonsLeft(c.User, cardId, "dance") > 0 ? "dance"
                        : LessonsLeft(c.User, cardId, "visual") > 0 ? "visual" : "vocal";
                    c.Match = Regex.Match(userCard + "/" + next, @"(\d+)/(\w+)");
                }
                var done = SpLesson(c);
                if (done is Answer error) return error;
                lessons.Add((HpResponseDoSpLesson)done);
            } while (change && new[] { "vocal", "dance", "visual" }.Sum(t => LessonsLeft(c.User, cardId, t)) > 0);
            AdvanceTutorial(c.User, request.status);
            var last = lessons.Last();
            last.user.items = lessons.SelectMany(l => l.user.items).GroupBy(i => i.itemId).Select(g => g.Last()).ToList();
            return new HpResponseTutorialDoSpLesson
            {
                isTutee = !c.User.TutorialFinished, status = c.User.TutorialStatus, card = last.card, rewards = lessons.SelectMany(l => l.rewards).ToList(), user = last.user,
            };
        }

        int LessonsLeft(User u, int cardId, string type)
        {
            var g = Growth(u, cardId);
            int spLessonId = Masters.Int(Masters.Row("cards", cardId), "spLessonId");
            int menus = Masters.Rows("sp_lesson_menus").Count(m => Masters.Int(m, "spLessonId") == spLessonId && Masters.Int(m, "isLimitBreaking") == 0 && m.GetProperty("type").GetString() == type);
            return menus - (type == "vocal" ? g.VocalLessons : type == "dance" ? g.DanceLessons : g.VisualLessons);
        }

        // The name is kept (not blank, at most ProducerNameMax letters); the registration is the tutorial's last step.
        object RegisterProducer(User u, HpRequestTutorialUserRegistration request)
        {
            string name = (request.name ?? "").Trim();
            if (name.Length == 0) return Answer.Error(400, "CANCEL", "Enter a producer name");
            if (name.Length > ProducerNameMax) return Answer.Error(400, "CANCEL", "The producer name is too long");
            u.Name = name;
            AdvanceTutorial(u, request.status);
            return Tutorial(u);
        }
    }
}
