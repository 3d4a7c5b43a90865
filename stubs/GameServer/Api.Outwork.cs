// Stand-in for the game's server: the outwork endpoints (send idols out, wait, collect the rewards), answered
// with the client's own response classes from the user state and the outwork master tables. Plain replacement.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace GameServer
{
    /// <summary>An outwork the user started: which one, when, with which cards (master card ids).</summary>
    sealed class OutworkRun { public int Id, OutworkId; public long StartedAt; public List<int> CardIds = new List<int>(); }

    sealed partial class Api
    {
        const string Reload = "FORCE_RELOAD_SCREEN";
        Dictionary<string, List<JsonElement>> outworkTables;

        partial void RouteOutwork()
        {
            Route("GET", "api/user/outworks", c => OutworkList(c.User));
            Route("POST", "api/user/outworks", c => StartOutwork(c.User, c.Read<HpRequestOutworkStart>()));
            Route("POST", @"api/user/outworks/(\d+)/receive", c => ReceiveOutwork(c.User, int.Parse(c.Match.Groups[1].Value), c.Read<HpRequestOutworkReceive>().force));
            Route("GET", "api/my_desk", c => { var desk = MyDesk(c.User); desk.hasFinishedOutworks = c.User.Outworks.Any(r => OutworkEnd(r) <= Now); return desk; });
            Route("GET", "api/user/characters", c => new HpResponseCharacters { characters = FanCharacters(c.User, Characters(c.User)) });
        }

        List<JsonElement> Table(string name)
        {
            if (outworkTables == null)
            {
                string dir = Path.Combine(Server.FindDataDir(), "masters");
                outworkTables = new[] { "outwork_sets", "outworks", "outwork_reward_cells", "outwork_rewards", "consts" }.ToDictionary(t => t,
                    t => JsonDocument.Parse(File.ReadAllText(Path.Combine(dir, t + ".json"))).RootElement.EnumerateArray().ToList());
            }
            return outworkTables[name];
        }

        JsonElement? Outwork(int id) => Table("outworks").Cast<JsonElement?>().FirstOrDefault(r => Int(r.Value, "id") == id);

        long OutworkEnd(OutworkRun run) => run.StartedAt + (Outwork(run.OutworkId) is JsonElement o ? Int(o, "durationMinutes") * 60L : 0);

        /// <summary>The set whose period holds the server's now.</summary>
        HpResponseOutworkSet CurrentSet()
        {
            var row = Table("outwork_sets").FirstOrDefault(r => r.GetProperty("startAt").GetInt64() <= Now && Now < r.GetProperty("endAt").GetInt64());
            return row.ValueKind == JsonValueKind.Undefined ? new HpResponseOutworkSet()
                : new HpResponseOutworkSet { id = Int(row, "id"), startAt = row.GetProperty("startAt").GetInt64(), endAt = row.GetProperty("endAt").GetInt64() };
        }

        static HpResponseOutworkStart Running(OutworkRun r) =>
            new HpResponseOutworkStart { id = r.Id, outworkId = r.OutworkId, startedAt = r.StartedAt, cardIds = r.CardIds.ToArray() };

        HpResponseOutworkList OutworkList(User u) => new HpResponseOutworkList
        {
            user = new HpResponseOutworkUser { outworks = u.Outworks.Select(Running).ToArray() },
            outworkSet = CurrentSet(),
        };

        object StartOutwork(User u, HpRequestOutworkStart request)
        {
            var outwork = Outwork(request.outworkId);
            var cards = request.cardIds ?? new int[0];
            if (outwork == null || Int(outwork.Value, "outworkSetId") != CurrentSet().id)
                return Answer.Error(400, Reload, "This outwork is not open now.");
            if (cards.Length == 0 || cards.Length > 5 || cards.Distinct().Count() != cards.Length || cards.Any(id => !u.Cards.Contains(id)))
                return Answer.Error(400, Reload, "Choose your own idols for the outwork.");
            int no = Int(outwork.Value, "no");
            if (u.Outworks.Any(r => Outwork(r.OutworkId) is JsonElement o && Int(o, "no") == no))
                return Answer.Error(400, Reload, "This outwork is already running.");
            var busy = u.Outworks.SelectMany(r => r.CardIds).Select(Chara).ToHashSet();
            var charas = cards.Select(Chara).ToList();
            if (charas.Any(busy.Contains) || charas.Distinct().Count() != charas.Count)
                return Answer.Error(400, Reload, "An idol is already out on another outwork.");
            var run = new OutworkRun { Id = u.NextOutworkId++, OutworkId = request.outworkId, StartedAt = Now, CardIds = cards.ToList() };
            u.Outworks.Add(run);
            return Running(run);
        }

        int Chara(int cardId) => store.CardCharacter.GetValueOrDefault(cardId);

        /// <summary>Collects a finished outwork (or, forced, one still running for the AP its rest costs): its rewards paid, fans added, the slot freed.</summary>
        object ReceiveOutwork(User u, int id, bool force)
        {
            var run = u.Outworks.FirstOrDefault(r => r.Id == id);
            if (run == null) return Answer.Error(400, Reload, "This outwork is no longer running.");
            var outwork = Outwork(run.OutworkId).Value;
            long rest = OutworkEnd(run) - Now;
            if (rest > 0)
            {
                if (!force) return Answer.Error(400, Reload, "This outwork has not finished yet.");
                string Const(string key) => Table("consts").First(r => r.GetProperty("key").GetString() == key).GetProperty("value").GetString();
                int cost = int.Parse(Const(HpDef.c_OUTWORK_AP_CONSUME_QUANTITY)) * (int)Math.Ceiling(rest / 60.0 / int.Parse(Const(HpDef.c_OUTWORK_AP_CONSUME_MINUTES)));
                if (u.Ap < cost) return Answer.Error(400, Reload, "Not enough AP to finish this outwork now.");
                u.Ap -= cost;
            }
            var rewards = Table("outwork_reward_cells").Where(cell => Int(cell, "outworkId") == run.OutworkId).OrderByDescending(cell => Int(cell, "priority"))
                .Select(cell => Table("outwork_rewards").First(r => Int(r, "id") == Int(cell, "outworkRewardId")))
                .Select(r => new HpResponseOutworkReceiveReward { itemType = r.GetProperty("itemType").GetString(), itemId = Int(r, "itemId"), quantity = Int(r, "quantity") })
                .ToArray();
            foreach (var r in rewards) Give(u, r.itemType, r.itemId, r.quantity);
            foreach (int chara in run.CardIds.Select(Chara).Distinct())
                u.Fans[chara] = u.Fans.GetValueOrDefault(chara) + Int(outwork, "acquireFansCount");
            u.Outworks.Remove(run);
            CountAction(u, OutworkAction);
            var charas = run.CardIds.Select(Chara).Distinct().ToList();
            return new HpResponseOutworkReceive
            {
                rewards = rewards,
                user = new HpResponseOutworkReceiveUser
                {
                    ap = u.Ap, apMax = u.ApMax, apRestSec = ApRestSec(u), lp = u.Lp, lpMax = u.LpMax, lpRestSec = LpRestSec(u),
                    characters = FanCharacters(u, Characters(u).Where(ch => charas.Contains(ch.characterId)).ToList()).ToArray(),
                },
            };
        }

        static void Give(User u, string type, int id, int quantity)
        {
            if (type == "Point")
            {
                switch ((HpDef.ePOINT)id)
                {
                    case HpDef.ePOINT.MONEY: u.Money += quantity; return;
                    case HpDef.ePOINT.PRODUCE_POINT: u.ProducePoint += quantity; return;
                    case HpDef.ePOINT.STONE:
                    case HpDef.ePOINT.STONE_FREE: u.FreeStone += quantity; return;
                    case HpDef.ePOINT.AP: u.Ap += quantity; return;
                }
            }
            u.Items[id] = u.Items.GetValueOrDefault(id) + quantity;
        }

        static List<HpResponseCharacter> FanCharacters(User u, List<HpResponseCharacter> characters)
        {
            foreach (var ch in characters) ch.fansCount = u.Fans.GetValueOrDefault(ch.characterId);
            return characters;
        }
    }
}
