// Stand-in for the game's server: the cycle event's gratuities (a producer leaves one for another producer, who
// receives those left for him on arriving at My Page) and the start promotions of the cycle events being held
// (server-only table cycle_promotions). Plain replacement.
using System.Linq;
using UnityEngine;

namespace GameServer
{
    sealed partial class Api
    {
        partial void RouteGratuity()
        {
            Route("GET", "api/cycles/promotions", c => new HpResponseCyclePromotion
            {
                cyclePromotions = MasterRows("cycle_promotions").Where(p => CycleHeld(Int(p, "cycleId")))
                    .Select(p => { var d = new HpResponseEventPromotion(); JsonUtility.FromJsonOverwrite(p.GetRawText(), d); return d; }).ToArray(),
            });
            Route("POST", @"api/cycles/(\d+)/gratuities", c => LeaveGratuity(c.User, int.Parse(c.Match.Groups[1].Value), c.Read<HpRequestGratuities>()));
            Route("POST", "api/cycles/gratuities/receive", c => ReceiveGratuities(c.User));
        }

        /// <summary>An event of the cycles table from its start until its end.</summary>
        static bool CycleHeld(int cycleId) =>
            MasterRows("cycles").Select(CycleData).Any(d => d.id == cycleId && d.startAt <= Now && Now < d.endAt);

        static int ConstInt(string key) => int.Parse(MasterRows("consts").First(r => r.GetProperty("key").GetString() == key).GetProperty("value").GetString());

        /// <summary>A producer who entered the event being held leaves a gratuity for another producer.</summary>
        object LeaveGratuity(User u, int cycleId, HpRequestGratuities request)
        {
            if (!CycleHeld(cycleId) || !u.CyclePoints.ContainsKey(cycleId)) return Answer.Error(400, "FORCE_RELOAD_SCREEN", "This event is not held.");
            var receiver = store.FindUser((uint)request.receiverUserId);
            if (receiver == null || receiver.Id == u.Id) return Answer.Error(400, "CANCEL", "There is no such producer.");
            GiveGratuity(u, receiver);
            return new HpResponseNull();
        }

        /// <summary>The receiver is kept a gratuity (the consts' gratuities_quantity) from the sender, who gets
        /// gratuities_self_quantity produce points himself.</summary>
        static void GiveGratuity(User from, User to)
        {
            to.Gratuities.Add(new Gratuity { From = from.Id, Points = ConstInt("gratuities_quantity") });
            from.ProducePoint += ConstInt("gratuities_self_quantity");
        }

        /// <summary>The gratuities left for the user, by sender (a friend or a guest, his first unit's centre card, how
        /// many he left); their produce points go to the present box.</summary>
        HpResponseReceiveGratuities ReceiveGratuities(User u)
        {
            var r = new HpResponseReceiveGratuities
            {
                pointQuantity = u.Gratuities.Sum(g => g.Points),
                senders = u.Gratuities.GroupBy(g => g.From).Select(g => (g, from: store.FindUser(g.Key))).Where(x => x.from != null).Select(x =>
                {
                    var cards = FriendDeck(x.from).cards;
                    var card = cards.Count > 2 ? cards[2] : cards.FirstOrDefault() ?? new HpResponseCard();
                    return new HpResponseReceiveGratuitiesSender
                    {
                        userId = (int)x.from.Id, name = x.from.Name, level = x.from.Level, count = x.g.Count(),
                        type = (int)(u.Friends.Contains(x.from.Id) ? HpDef.eSUPPORTER_TYPE.FRIEND : HpDef.eSUPPORTER_TYPE.GUEST),
                        card = new HpResponseCyclePartyCard { cardId = card.cardId, costumeId = card.currentCostume.cardCostumeId, limitBreakingsCount = card.limitBreakingsCount },
                    };
                }).ToArray(),
            };
            if (r.pointQuantity > 0) GivePresent(u, "Point", 3, r.pointQuantity, "Gratuities from " + r.senders.Length + " producers");
            u.Gratuities.Clear();
            return r;
        }
    }
}
