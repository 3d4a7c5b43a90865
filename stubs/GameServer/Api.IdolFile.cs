// Stand-in for the game's server: the idol file's endpoints (the user's kizuna per character pair, the dramas
// the user has released), answered from the user state. Plain replacement.
using System;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace GameServer
{
    sealed partial class Api
    {
        partial void RouteIdolFile()
        {
            Route("GET", @"api/users/\d+/character/friendships", c => Friendships(c.User));
        }

        // Each kizuna (character_friendships row) the user has raised, with the level its exp reaches
        // in character_friendship_levels; the client takes the rest as level 1.
        static HpResponseCharacterFriendship Friendships(User u)
        {
            var levels = MasterRows("character_friendship_levels")
                .Select(r => (level: r.GetProperty("level").GetInt32(), exp: r.GetProperty("exp").GetInt32())).ToList();
            var r = new HpResponseCharacterFriendship();
            foreach (var f in u.FriendshipExp.OrderBy(f => f.Key))
                r.userCharacterFriendships.Add(new HpResponseCharacterFriendshipDetail
                {
                    id = (ulong)u.Id * 1000000UL + (ulong)f.Key, userId = u.Id, characterFriendshipId = f.Key, exp = f.Value,
                    level = levels.Where(l => l.exp <= f.Value).Select(l => l.level).DefaultIfEmpty(1).Max(),
                });
            return r;
        }

    }
}
