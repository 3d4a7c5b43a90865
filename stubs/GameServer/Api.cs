// Stand-in for the game's server: the API endpoints the boot path calls (HpAPIDef.s_REQUEST_METHOD_AND_URL),
// answered with the client's own response classes from the user state. Plain replacement.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Text.RegularExpressions;
using UnityEngine;

namespace GameServer
{
    sealed partial class Api
    {
        sealed class Call
        {
            public string Json = "";
            public string UniqueId = "", Auth = "";
            public User User;
            public Match Match;
            public T Read<T>() where T : new() { var r = new T(); if (Json.Trim().Length > 0) JsonUtility.FromJsonOverwrite(Json, r); return r; }
        }

        readonly Server server;
        readonly Store store;
        readonly Content content;
        readonly List<(string method, Regex path, Func<Call, object> handler)> routes = new List<(string, Regex, Func<Call, object>)>();

        public Api(Server server, Store store, Content content)
        {
            this.server = server;
            this.store = store;
            this.content = content;
            Route("POST", "api/auth/registers", SignUp);
            Route("POST", "api/auth/login", Login);
            Route("GET", "api/resource/p", c => new HpResponseResourcep { masters = { password = store.Password } });
            Route("POST", "api/ad", c => { c.User.AdvertisingId = c.Read<HpRequestRegisterAdvertisingId>().advertisingId; return new HpResponseNull(); });
            Route("GET", "api/assets/base_url", c => new HpResponseBaseAsset { baseUrl = server.BaseUrl + "files/assets/" });
            Route("GET", "api/resource", c => Resource());
            Route("GET", "api/user/cards", c => new HpResponseCards { cards = Cards(c.User) });
            Route("GET", "api/user/points", c => Points(c.User));
            Route("GET", "api/user/items", c => Items(c.User));
            Route("GET", "api/device_settings", c => new HpResponseDeviceSettings());
            Route("GET", "api/quest/coefficients", c => new HpResponseQuestCoefficients());
            Route("PATCH", "api/user/status/premium_coin", c => ExchangePremiumCoin(c.User));
            RouteProduce();
            RouteLive();
            RouteStory();
            RouteGasha();
            RouteCard();
            RouteDeck();
            RouteOutwork();
            RouteSpecialLesson();
            RouteIdolFile();
            RouteMemorial();
            RouteProducer();
            RouteFriend();
            RouteMarathon();
            RouteCycle();
            RouteGratuity();
            RouteEventAward();
            RouteSaikoLive();
            RouteExchange();
            RoutePurchase();
            RoutePresent();
            RouteMission();
            RouteLoginBonus();
            RouteAccount();
            RouteTutorial();
        }

        // Each job's endpoints, in its own file Api.<Area>.cs.
        partial void RouteProduce();
        partial void RouteLive();
        partial void RouteStory();
        partial void RouteGasha();
        partial void RouteCard();
        partial void RouteDeck();
        partial void RouteOutwork();
        partial void RouteSpecialLesson();
        partial void RouteIdolFile();
        partial void RouteMemorial();
        partial void RouteProducer();
        partial void RouteFriend();
        partial void RouteMarathon();
        partial void RouteCycle();
        partial void RouteGratuity();
        partial void RouteEventAward();
        partial void RouteSaikoLive();
        partial void RouteExchange();
        partial void RoutePurchase();
        partial void RoutePresent();
        partial void RouteMission();
        partial void RouteLoginBonus();
        partial void RouteAccount();
        partial void RouteTutorial();

        /// <summary>The master tables of the data folder, read once.</summary>
        static class Masters
        {
            static readonly Dictionary<string, List<JsonElement>> tables = new Dictionary<string, List<JsonElement>>();

            public static List<JsonElement> Rows(string table)
            {
                lock (tables)
                {
                    if (tables.TryGetValue(table, out var rows)) return rows;
                    string f = Path.Combine(Server.FindDataDir(), "masters", table + ".json");
                    return tables[table] = File.Exists(f) ? JsonDocument.Parse(File.ReadAllText(f)).RootElement.EnumerateArray().ToList() : new List<JsonElement>();
                }
            }

            public static JsonElement Row(string table, int id) => Rows(table).First(r => Int(r, "id") == id);

            public static int Int(JsonElement row, string name) => row.TryGetProperty(name, out var v) ? v.GetInt32() : 0;
        }

        static List<JsonElement> MasterRows(string table) => Masters.Rows(table);

        static int Int(JsonElement row, string name) => Masters.Int(row, name);

        void Route(string method, string path, Func<Call, object> handler) =>
            routes.Add((method, new Regex("^" + path + "$"), handler));

        static long Now => Server.Now;

        public Answer Handle(string method, string path, NameValueCollection headers, byte[] body)
        {
            if (path == "api/ping")
                return Answer.Json(JsonUtility.ToJson(new HpResponseChangeServer { host = server.BaseUrl, serverTime = Now }));
            if (path == "api/secret") return Secret(body);
            if (Maintenance() is Answer maintenance) return maintenance;

            var route = routes.FirstOrDefault(r => r.method == method && r.path.IsMatch(path));
            if (route.handler == null) return null;
            lock (store.Gate)
            {
                string auth = headers["Authorization"] ?? "";
                var call = new Call { Match = route.path.Match(path), UniqueId = headers["X-Unique-Id"] ?? "", Auth = auth };
                string token = auth.StartsWith("MACid=\"") ? auth.Substring(7).TrimEnd('"') : "";
                bool signing = path.StartsWith("api/auth/", StringComparison.Ordinal) && !store.State.Tokens.ContainsKey(token);
                if (!signing)
                {
                    if (!store.State.Tokens.TryGetValue(token, out var session) || (call.User = store.FindUser(session.UserId)) == null)
                        return Answer.Error(401, "", "Login required");
                    call.UniqueId = session.UniqueId;
                }
                if (!store.State.Keys.TryGetValue(call.UniqueId, out var keyHex)) return Answer.Error(401, "SECRET", "Key exchange required");
                byte[] key = Convert.FromHexString(keyHex);
                try { if (body.Length > 0) call.Json = Server.DecryptAes(key, body); }
                catch (Exception) { return Answer.Error(401, "SECRET", "Key exchange required"); }
                call.Json = call.Json.Length > 0 ? call.Json : "{}";
                if (call.User != null) RegainStamina(call.User);
                object result = route.handler(call);
                if (result is Answer error) return error;
                store.Save();
                var answer = Answer.Bytes(Server.EncryptAes(key, JsonUtility.ToJson(result)));
                if (!signing)
                {
                    answer.Headers["x-masterversion"] = content.MasterVersion.ToString();
                    answer.Headers["x-assetversion"] = content.AssetVersion.ToString();
                    answer.Headers["x-server-unix-time"] = Now.ToString();
                }
                return answer;
            }
        }

        Answer Secret(byte[] body)
        {
            var request = new HpRequestSecret();
            JsonUtility.FromJsonOverwrite(server.DecryptRsa(body), request);
            string uniqueId = request.d != null && request.d.Length > 2 ? request.d[2] ?? "" : "";
            string key = Convert.ToHexString(RandomNumberGenerator.GetBytes(32));
            lock (store.Gate) { store.State.Keys[uniqueId] = key; store.Save(); }
            var answer = new HpResponseSecret { s = key, t = (Now + 24 * 3600) + ".0" };
            return Answer.Bytes(server.EncryptRsaPrivate(JsonUtility.ToJson(answer)));
        }

        object SignUp(Call c)
        {
            var request = c.Read<HpRequestSignUp>();
            var user = store.NewUser(string.IsNullOrEmpty(request.unique_id) ? c.UniqueId : request.unique_id);
            string identifier = Convert.ToBase64String(Encoding.UTF8.GetBytes(user.Secret + ":" + user.Id));
            return new HpResponseSignUp { userId = user.Id, sessionToken = Convert.ToHexString(RandomNumberGenerator.GetBytes(16)), identifier = identifier };
        }

        // The Authorization header is "Basic base64(userId:secret)", the sign-up identifier turned round.
        object Login(Call c)
        {
            var request = c.Read<HpRequestGeneric>();
            string auth = c.Auth;
            string grant = "";
            try { grant = auth.StartsWith("Basic ") ? Encoding.UTF8.GetString(Convert.FromBase64String(auth.Substring(6))) : ""; }
            catch (FormatException) { }
            var user = store.FindUser(request.user_id);
            if (user == null || grant != user.Id + ":" + user.Secret)
                return Answer.Error(400, "TITLE", "Unknown user", 999999);
            foreach (var old in store.State.Tokens.Where(t => t.Value.UserId == user.Id).Select(t => t.Key).ToList()) store.State.Tokens.Remove(old);
            string token = Convert.ToHexString(RandomNumberGenerator.GetBytes(20));
            store.State.Tokens[token] = new Session { UniqueId = c.UniqueId, UserId = user.Id };
            user.LastLoginAt = Now;
            return new HpResponseLogin { expiresIn = 86400, accessToken = token, tokenType = "mac", algorithm = "hmac-sha-256" };
        }

        HpResponseResource Resource()
        {
            var r = new HpResponseResource();
            r.masters.baseUrl = server.BaseUrl + "files/masters/";
            r.assets.baseUrl = server.BaseUrl + "files/assets/";
            r.assetBundles.baseUrl = server.BaseUrl + "files/bundles/";
            r.masters.summary.path = r.assets.summary.path = r.assetBundles.summary.path = Content.Summary;
            return r;
        }

        static HpResponseTutorial Tutorial(User u) => new HpResponseTutorial { isTutee = !u.TutorialFinished, status = u.TutorialStatus };

        static HpResponsePoints Points(User u) => new HpResponsePoints
        {
            points =
            {
                new HpResponsePoint((int)HpDef.ePOINT.MONEY, u.Money),
                new HpResponsePoint((int)HpDef.ePOINT.PRODUCE_POINT, u.ProducePoint),
                new HpResponsePoint((int)HpDef.ePOINT.STONE_FREE, u.FreeStone),
                new HpResponsePoint((int)HpDef.ePOINT.STONE_PAID, u.PaidStone),
                new HpResponsePoint((int)HpDef.ePOINT.AP, u.Ap),
            }
        };

        // The user's cards and characters get ids derived from the user and the master id.
        // Each card wears its normal costume (the first "normal" row of card_costumes for the card) and, on stage, its
        // first card_live_costumes row.
        List<HpResponseCard> Cards(User u) => u.Cards.Select(id =>
        {
            var g = u.CardGrowth.GetValueOrDefault(id) ?? new CardGrowth();
            int worn = g.CostumeId != 0 ? g.CostumeId : store.CardCostume.GetValueOrDefault(id);
            var costume = new HpResponseCardCostume { id = (ulong)u.Id * 1000000UL + (ulong)worn, cardCostumeId = worn };
            int liveWorn = g.LiveCostumeId != 0 ? g.LiveCostumeId : CardLiveCostumes(id).FirstOrDefault();
            return new HpResponseCard
            {
                id = (ulong)u.Id * 1000000UL + (ulong)id, userId = u.Id, cardId = id, level = g.Level, exp = g.Exp, createdAt = ObtainedAt(u, g),
                currentCostume = costume, limitBreakingsCount = g.LimitBreaks,
                costumes = CardCostumes(id).Select(c => new HpResponseCardCostume { id = (ulong)u.Id * 1000000UL + (ulong)c, cardCostumeId = c }).ToList(),
                currentLiveCostume = { id = liveWorn == 0 ? 0 : (ulong)u.Id * 1000000UL + (ulong)liveWorn, cardLiveCostumeId = liveWorn },
                liveCostumes = HeldLiveCostumes(u, id).Select(c => new HpResponseCardLiveCostume { id = (ulong)u.Id * 1000000UL + (ulong)c, cardLiveCostumeId = c }).ToList(),
                limitBreakingLogs = g.LimitBreakLogs.Select((l, i) => new HpResponseLimitBreakingLogs { id = (ulong)i + 1, beforeCount = l.Before, afterCount = l.After, updatedAt = l.At }).ToList(),
                spLesson = { vocalLessonsCount = g.VocalLessons, danceLessonsCount = g.DanceLessons, visualLessonsCount = g.VisualLessons }, isChanged = g.Changed,
            };
        }).ToList();

        List<HpResponseCharacter> Characters(User u) => u.Cards
            .Select(id => store.CardCharacter.TryGetValue(id, out int chara) ? chara : 0).Where(ch => ch != 0).Distinct()
            .Select(ch => new HpResponseCharacter { id = (ulong)u.Id * 1000000UL + (ulong)ch, userId = u.Id, characterId = ch, level = TrustLevel(u.TrustExp.GetValueOrDefault(ch)), exp = u.TrustExp.GetValueOrDefault(ch), fansCount = u.Fans.GetValueOrDefault(ch) }).ToList();

        static HpResponseItem Items(User u) => new HpResponseItem
        {
            items = u.Items.Where(i => i.Value > 0).Select(i => new HpResponseItemSub { id = (ulong)u.Id * 1000000UL + (ulong)i.Key, itemId = i.Key, quantity = i.Value }).ToList(),
        };

        // Premium coins held (item 1000) are exchanged one for one into item 1001.
        static HpResponseExchangePremiumCoin ExchangePremiumCoin(User u)
        {
            u.Items.TryGetValue(PremiumCoin, out int coins);
            u.Items[PremiumCoin] = 0;
            u.Items[PremiumCoin + 1] = u.Items.GetValueOrDefault(PremiumCoin + 1) + coins;
            return new HpResponseExchangePremiumCoin { convertedQuantity = coins };
        }

        const int PremiumCoin = 1000;

        static HpResponseMyDesk MyDesk(User u)
        {
            var desk = new HpResponseMyDesk { serverTime = Now };
            var d = desk.user;
            d.name = u.Name; d.level = u.Level; d.exp = u.Exp; d.money = u.Money; d.stone = u.FreeStone + u.PaidStone;
            d.producePoint = u.ProducePoint; d.lastLoginedAt = u.LastLoginAt;
            d.ap = u.Ap; d.apMax = u.ApMax; d.apRestSec = ApRestSec(u); d.lp = u.Lp; d.lpMax = u.LpMax; d.lpRestSec = LpRestSec(u);
            d.presentsCount = u.Presents.Count(p => !Expired(p));
            desk.banners = Banners();
            desk.recommendations = Recommendations();
            return desk;
        }
    }
}
