// Stand-in for the game's server: the produce (main quest) endpoints, answered with the client's own
// response classes from the user state and the main-quest master data. Plain replacement.
using System;
using System.Collections.Generic;
using System.Linq;

namespace GameServer
{
    sealed partial class Api
    {
        partial void RouteProduce()
        {
            Route("GET", "api/user/main/quests", c => new HpResponseMainQuests { quest = new HpResponseMainQuest { clearedIds = c.User.ClearedQuestIds.ToList(), clearedConditionMissionIds = new List<int>() } });
        }
    }
}
