// Stand-in for the game's server: the producer profile's endpoints (the user's name and comment, a user's public
// profile, the medals held and the ones set on the profile), answered with the client's own response classes
// from the user state. Plain replacement.
using System.Collections.Generic;
using System.Linq;

namespace GameServer
{
    sealed partial class Api
    {
        const int ProducerNameMax = 10, ProducerCommentMax = 30, MedalSlots = 2;

        partial void RouteProducer()
        {
            Route("PUT", "api/user", c => UpdateBirthday(c) ?? UpdateProducer(c.User, c.Read<HpRequestUpdateUserInfo>()));
            Route("GET", "api/user/medals", c => UserMedals(c.User));
            Route("PUT", "api/user/medals", c => SetMedals(c.User, c.Read<HpRequestSetUserMedals>()));
        }

        // The name (not blank, at most ProducerNameMax letters) and the comment (at most ProducerCommentMax) are kept.
        static object UpdateProducer(User u, HpRequestUpdateUserInfo request)
        {
            string name = request.name ?? "", comment = request.comment ?? "";
            if (name.Trim().Length == 0) return Answer.Error(400, "CANCEL", "Enter a producer name", 211201);
            if (name.Length > ProducerNameMax || comment.Length > ProducerCommentMax) return Answer.Error(400, "CANCEL", "The text is too long", 211202);
            u.Name = name;
            u.Comment = comment;
            return new HpResponseUpdateUserInfo { id = (int)u.Id, name = u.Name, comment = u.Comment, level = u.Level, exp = u.Exp, lastLoginedAt = u.LastLoginAt };
        }

        HpResponseUserMedals UserMedals(User u) => new HpResponseUserMedals
        {
            configuredMedalIds = ConfiguredMedals(u).ToArray(),
            medals = Medals(u).OrderBy(m => m.Key).Select(m => new HpResponseMedal { id = m.Key, num = m.Value }).ToArray(),
        };

        // Each slot gets a medal the user holds or 0 (empty); a medal is set in one slot at most.
        object SetMedals(User u, HpRequestSetUserMedals request)
        {
            var ids = request.medalIds ?? new int[0];
            if (ids.Length > MedalSlots || ids.Any(id => id != 0 && !Medals(u).ContainsKey(id))) return Answer.Error(400, "CANCEL", "Not a medal you hold");
            if (ids.Where(id => id != 0).GroupBy(id => id).Any(g => g.Count() > 1)) return Answer.Error(400, "CANCEL", "A medal is set twice");
            u.ConfiguredMedals = Enumerable.Range(0, MedalSlots).Select(i => i < ids.Length ? ids[i] : 0).ToList();
            return new HpResponseSetUserMedal();
        }

        // A user's medals (medal id: number held), a new user's from server.json's newUser "medals".
        Dictionary<int, int> Medals(User u)
        {
            if (u.Medals != null) return u.Medals;
            u.Medals = new Dictionary<int, int>();
            if (store.Settings.GetProperty("newUser").TryGetProperty("medals", out var start))
                foreach (var m in start.EnumerateObject()) u.Medals[int.Parse(m.Name)] = m.Value.GetInt32();
            return u.Medals;
        }

        static List<int> ConfiguredMedals(User u) => u.ConfiguredMedals ??= Enumerable.Repeat(0, MedalSlots).ToList();

        // The level follows the exp (the levels master's highest row reached); the level's row gives the AP maximum.
        static void LevelByExp(User u)
        {
            var reached = MasterRows("levels").Where(l => Int(l, "exp") <= u.Exp).OrderBy(l => Int(l, "level")).ToList();
            if (reached.Count == 0) return;
            u.Level = Int(reached[^1], "level");
            u.ApMax = Int(reached[^1], "apMax");
        }
    }
}
