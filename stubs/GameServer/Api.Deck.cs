// Stand-in for the game's server: the user's decks (main quest units and the My Desk deck), read and saved.
// Plain replacement.
using System.Collections.Generic;
using System.Linq;

namespace GameServer
{
    /// <summary>A deck the user keeps: its kind ("main", "myDesk", "saikoLive" or "event"), number, name and the user card id in each of its five slots (0 = empty).</summary>
    sealed class SavedDeck
    {
        public ulong Id;
        public string Kind = "";
        public int Num;
        public string Name = "";
        public List<ulong> Cards = new List<ulong>();
    }

    sealed partial class Api
    {
        const int DeckSlots = 5, MainUnits = 5, UnitNameMax = 10;

        partial void RouteDeck()
        {
            Route("GET", "api/user/decks", c => ReadDecks(c.User));
            Route("PUT", "api/user/decks", c => EditDecks(c.User, c.Read<HpRequestDeckEdit>()));
        }

        HpResponseDecks ReadDecks(User u)
        {
            var r = new HpResponseDecks();
            SaikoLiveDecks(u);
            foreach (var d in EventDecks(u))
                (d.Kind == "myDesk" ? r.myDeskDecks : d.Kind == "saikoLive" ? r.saikoLiveDecks : d.Kind == "event" ? r.marathonDecks : r.decks).Add(DeckOf(u, d));
            return r;
        }

        // A name is changed when given (not blank, at most UnitNameMax letters); cards when the request lists them,
        // each the user's own card or 0 (empty), none twice.
        object EditDecks(User u, HpRequestDeckEdit request)
        {
            var decks = Decks(u);
            var owned = new HashSet<ulong>(Cards(u).Select(card => card.id));
            var changes = new List<(SavedDeck deck, HpRequestDeckEditSub sub)>();
            foreach (var sub in request.decks)
            {
                var deck = decks.FirstOrDefault(d => d.Id == sub.id);
                if (deck == null) return Answer.Error(400, "CANCEL", "Unknown deck");
                string name = sub.name ?? "";
                if (name.Trim().Length == 0) return Answer.Error(400, "CANCEL", "Enter a unit name", 211201);
                if (name.Length > UnitNameMax) return Answer.Error(400, "CANCEL", "The unit name is too long", 211202);
                var cards = sub.card_ids ?? new List<ulong>();
                if (cards.Count > DeckSlots || cards.Any(id => id != 0 && !owned.Contains(id))) return Answer.Error(400, "CANCEL", "Unknown card");
                if (cards.Where(id => id != 0).GroupBy(id => id).Any(g => g.Count() > 1)) return Answer.Error(400, "CANCEL", "A card is in the deck twice");
                changes.Add((deck, sub));
            }
            var r = new HpResponseDeckEdit();
            foreach (var (deck, sub) in changes)
            {
                deck.Name = sub.name;
                if (sub.card_ids.Count > 0) deck.Cards = Enumerable.Range(0, DeckSlots).Select(i => i < sub.card_ids.Count ? sub.card_ids[i] : 0UL).ToList();
                r.decks.Add(DeckOf(u, deck));
            }
            return r;
        }

        // A new user's decks: five main units, the first holding the first five of the user's cards, and the
        // My Desk deck holding the same five (as the tutorial's deck edit leaves it).
        List<SavedDeck> Decks(User u)
        {
            if (u.Decks.Count > 0) return u.Decks;
            var cards = Cards(u).Select(card => card.id).ToList();
            List<ulong> Slots(int n) => Enumerable.Range(0, DeckSlots).Select(i => i < n && i < cards.Count ? cards[i] : 0UL).ToList();
            for (int num = 1; num <= MainUnits; num++)
                u.Decks.Add(new SavedDeck { Id = (ulong)u.Id * 100UL + (ulong)num, Kind = "main", Num = num, Name = "Unit " + num, Cards = Slots(num == 1 ? DeckSlots : 0) });
            u.Decks.Add(new SavedDeck { Id = (ulong)u.Id * 100UL + 11UL, Kind = "myDesk", Num = 1, Name = "My Desk", Cards = Slots(DeckSlots) });
            return u.Decks;
        }

        // The event units (marathon and cycle event quests and stages): as many as the main units, filled like
        // the first main unit, each of them.
        List<SavedDeck> EventDecks(User u)
        {
            var decks = Decks(u);
            if (decks.Any(d => d.Kind == "event")) return decks;
            var main = decks.First(d => d.Kind == "main");
            for (int num = 1; num <= MainUnits; num++)
                decks.Add(new SavedDeck { Id = (ulong)u.Id * 100UL + 30UL + (ulong)num, Kind = "event", Num = num, Name = "Unit " + num, Cards = main.Cards.ToList() });
            return decks;
        }

        HpResponseDecksSub DeckOf(User u, SavedDeck d)
        {
            var all = Cards(u);
            var cards = d.Cards.Select(id => all.FirstOrDefault(card => card.id == id) ?? new HpResponseCard()).ToList();
            var charas = cards.Where(card => card.cardId != 0).Select(card => store.CardCharacter.GetValueOrDefault(card.cardId)).ToHashSet();
            return new HpResponseDecksSub
            {
                id = d.Id, userId = u.Id, num = d.Num, name = d.Name, cards = cards,
                characters = Characters(u).Where(ch => charas.Contains(ch.characterId)).ToList(),
            };
        }
    }
}
