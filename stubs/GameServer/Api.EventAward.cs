// Stand-in for the game's server: the awards of a finished marathon or cycle event (api/marathons/{id}/awards,
// api/cycles/{id}/awards), the rows of the server-only tables marathon_awards and cycle_awards, answered once the
// event's results are out (collectingEndAt) until they close (openCloseEndAt). Plain replacement.
using System.Linq;
using System.Text.Json;

namespace GameServer
{
    sealed partial class Api
    {
        partial void RouteEventAward()
        {
            Route("GET", @"api/marathons/(\d+)/awards", c => EventAwards(c.User, "marathon", int.Parse(c.Match.Groups[1].Value)));
            Route("GET", @"api/cycles/(\d+)/awards", c => EventAwards(c.User, "cycle", int.Parse(c.Match.Groups[1].Value)));
        }

        /// <summary>The event's award cards with their words, best first by priority, for a user who took part; the
        /// client shows those whose requiringPoint his final points reach.</summary>
        object EventAwards(User u, string kind, int id)
        {
            var row = MasterRows(kind + "s").FirstOrDefault(r => Int(r, "id") == id);
            if (row.ValueKind != JsonValueKind.Object || Now < Long(row, "collectingEndAt") || Now >= Long(row, "openCloseEndAt"))
                return Answer.Error(400, "FORCE_RELOAD_SCREEN", "No results of " + kind + " " + id);
            bool entered = kind == "marathon" ? u.Marathons.ContainsKey(id) : u.CyclePoints.ContainsKey(id);
            if (!entered) return Answer.Error(400, "FORCE_RELOAD_SCREEN", "Not entered in " + kind + " " + id);
            var data = new HpResponseEventAwardData
            {
                awards = MasterRows(kind + "_awards").Where(a => Int(a, kind + "Id") == id).OrderBy(a => Int(a, "priority")).Select(a => new HpResponseEventAward
                {
                    cardId = Int(a, "cardId"), requiringPoint = Int(a, "requiringPoint"), wordsType = Int(a, "wordsType"),
                    wordsTop = Int(a, "wordsTop"), wordsRight = Int(a, "wordsRight"), words = Text(a, "words"), priority = Int(a, "priority"),
                }).ToList(),
            };
            return kind == "marathon" ? new HpResponseMarathonAwards { marathon = data } : new HpResponseCycleAwards { cycle = data };
        }
    }
}
