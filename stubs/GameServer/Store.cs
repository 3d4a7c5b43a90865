// Stand-in for the game's server: the user-state file it keeps (stateDir/state.json) and the files it serves
// from its data folder (master data as HpMasterCluster files enciphered by HpCrypt, plain asset files,
// asset bundles as zip files with their manifest bundle). Plain replacement.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;

namespace GameServer
{
    sealed partial class User
    {
        public uint Id;
        public string UniqueId = "", Secret = "", Name = "", AdvertisingId = "";
        public int Level, Exp, Money, FreeStone, PaidStone, ProducePoint, Ap, ApMax, Lp, LpMax, TutorialStatus, QuestId;
        public ulong QuestDeckId;
        public bool TutorialFinished;
        public long CreatedAt, LastLoginAt;
        public List<int> Cards = new List<int>();
        public Dictionary<int, int> Items = new Dictionary<int, int>();
        public List<Gratuity> Gratuities = new List<Gratuity>();
        public Dictionary<int, CardGrowth> CardGrowth = new Dictionary<int, CardGrowth>();
        public List<OutworkRun> Outworks = new List<OutworkRun>();
        public int NextOutworkId = 1;
        public Dictionary<int, int> Fans = new Dictionary<int, int>();
        public List<int> ClearedQuestIds = new List<int>(), ClearedConditionMissionIds = new List<int>();
        public Dictionary<int, int> FriendshipExp = new Dictionary<int, int>();
        public List<int> Songs = new List<int>();
        public Dictionary<int, int> BestScores = new Dictionary<int, int>();
        public int LiveSongDifficultyId;
        public ulong LiveDeckId;
        public List<int> ReleasedDramas = new List<int>(), ReadDramas = new List<int>();
        public List<SavedDeck> Decks = new List<SavedDeck>();
        public bool ReviewAnswered;
        public List<uint> FriendRequestsReceived = new List<uint>();
        public string LinkCode = "", LinkSalt = "", LinkPasswordHash = "";
        public long LinkCodeExpiresAt;
        public List<Present> Presents = new List<Present>(), ReceivedPresents = new List<Present>();
        public ulong NextPresentId = 1;
        public long ApCountedAt, LpCountedAt;
        // login bonus: the server day of the last stamp, the stamps of each login bonus
        public long LoginBonusDay;
        public Dictionary<int, int> LoginBonusStamps = new Dictionary<int, int>();
        // Missions: the actions counted as the user did them, the missions rewarded (for the period start), the beginner cells and sheets given
        public Dictionary<string, ActionCount> ActionCounts = new Dictionary<string, ActionCount>();
        public Dictionary<int, long> MissionsRewarded = new Dictionary<int, long>();
        public List<int> BeginnerCellsRewarded = new List<int>(), BeginnerSheetsRewarded = new List<int>();
        // Producer profile and medals: the comment, the medals held (id: number) and the ones set on the profile.
        public string Comment = "";
        // The names the user's support producer tickets have entered, oldest first.
        public List<string> SupportProducerNames = new List<string>();
        public Dictionary<int, int> Medals;
        public List<int> ConfiguredMedals;
        // exchange shop: how often each exchange item was traded in its reset period
        public Dictionary<int, ExchangeCount> ExchangeTraded = new Dictionary<int, ExchangeCount>();
        // purchase shop: the birthday the shop asks for, store products bought, store orders paid out, packs bought
        public long Birthday;
        public Dictionary<string, int> StoreProductsBought = new Dictionary<string, int>();
        public List<string> RedeemedOrders = new List<string>();
        public List<PackagePurchase> PackagePurchases = new List<PackagePurchase>();
        // produce (main quest): the running quest's reserved weeks, weeks worked, its idols' motivation, trust and kizuna; trust kept per character
        public int QuestWeeksWorked;
        public bool QuestEnded;
        public List<QuestWeek> QuestWeeks = new List<QuestWeek>();
        public List<int> QuestMotivations = new List<int>(), QuestTrustExp = new List<int>();
        public Dictionary<int, int> QuestKizunaExp = new Dictionary<int, int>(), TrustExp = new Dictionary<int, int>();
        // memorial cards: the released memorial cards (master id) with the comment lines written on each
        public Dictionary<int, string[]> MemorialCards = new Dictionary<int, string[]>();
        // Friends: requests sent, friends (by user id), and when each request or friendship began
        public List<uint> FriendRequestsSent = new List<uint>(), Friends = new List<uint>();
        public Dictionary<uint, long> FriendsSince = new Dictionary<uint, long>();
        // marathon event: the user's points, level and cleared quests in each marathon he entered
        public Dictionary<int, MarathonEntry> Marathons = new Dictionary<int, MarathonEntry>();
        // cycle event: each entered event's points and exp (by cycle id), the event quests cleared, the events whose ranking rewards were given
        public Dictionary<int, int> CyclePoints = new Dictionary<int, int>(), CycleExp = new Dictionary<int, int>();
        public List<int> CycleClearedQuestIds = new List<int>();
        public List<int> CycleRankingRewarded = new List<int>();
        // saiko live: the running saiko live (season, song difficulty, deck, guest and his card) and the high score of each season's song difficulty
        public int SaikoLiveId, SaikoLiveSongDifficultyId;
        public ulong SaikoLiveDeckId, SaikoLiveGuestCardId;
        public uint SaikoLiveGuestId;
        public Dictionary<string, int> SaikoHighScores = new Dictionary<string, int>();
        // back to the saiko: the voice dramas the user has opened
        public List<int> VoiceDramasPlayed = new List<int>();
        // the running quest's masters ("main" quests or "cycle" event quests)
        public string QuestKind = "main";
        // cycle event: the running party live takes the LP boost
        public bool CycleLpBoost;
        // cycle event: each event's drawn challenge weeks, challenge and encore stages and appeal time (its Point unused)
        public Dictionary<int, MarathonEntry> CycleStages = new Dictionary<int, MarathonEntry>();
    }

    sealed class Gratuity { public uint From; public int Points; }

    sealed class Session { public string UniqueId = ""; public uint UserId; }

    sealed class State
    {
        public string Password = "";
        public uint NextUserId = 1;
        public List<User> Users = new List<User>();
        public Dictionary<string, string> Keys = new Dictionary<string, string>();
        public Dictionary<string, Session> Tokens = new Dictionary<string, Session>();
    }

    sealed class Store
    {
        static readonly JsonSerializerOptions Options = new JsonSerializerOptions { IncludeFields = true, WriteIndented = true };
        readonly string file;
        public readonly object Gate = new object();
        public readonly State State;
        public readonly JsonElement Settings;
        public readonly Dictionary<int, int> CardCharacter = new Dictionary<int, int>(), CardCostume = new Dictionary<int, int>();

        public Store(string stateDir, string dataDir)
        {
            Directory.CreateDirectory(stateDir);
            file = Path.Combine(stateDir, "state.json");
            State = File.Exists(file) ? JsonSerializer.Deserialize<State>(File.ReadAllText(file), Options) : new State();
            if (State.Password.Length == 0) { State.Password = Convert.ToHexString(RandomNumberGenerator.GetBytes(16)); Save(); }
            Settings = JsonDocument.Parse(File.ReadAllText(Path.Combine(dataDir, "server.json"))).RootElement;
            foreach (var row in Rows(dataDir, "cards")) CardCharacter[row.GetProperty("id").GetInt32()] = row.GetProperty("characterId").GetInt32();
            foreach (var row in Rows(dataDir, "card_costumes").Reverse())
                if (row.GetProperty("type").GetString() == "normal") CardCostume[row.GetProperty("cardId").GetInt32()] = row.GetProperty("id").GetInt32();
        }

        internal static IEnumerable<JsonElement> Rows(string dataDir, string table)
        {
            string f = Path.Combine(dataDir, "masters", table + ".json");
            return File.Exists(f) ? JsonDocument.Parse(File.ReadAllText(f)).RootElement.EnumerateArray().ToList() : new List<JsonElement>();
        }

        public string Password => State.Password;

        public void Save()
        {
            lock (Gate)
            {
                File.WriteAllText(file + ".new", JsonSerializer.Serialize(State, Options));
                File.Move(file + ".new", file, true);
            }
        }

        public User NewUser(string uniqueId)
        {
            var start = Settings.GetProperty("newUser");
            int Int(string name) => start.GetProperty(name).GetInt32();
            var user = new User
            {
                Id = State.NextUserId++,
                UniqueId = uniqueId ?? "",
                Secret = Convert.ToHexString(RandomNumberGenerator.GetBytes(16)),
                Level = Int("level"), Exp = Int("exp"), Money = Int("money"), FreeStone = Int("freeStone"),
                PaidStone = Int("paidStone"), ProducePoint = Int("producePoint"), Ap = Int("apMax"), ApMax = Int("apMax"),
                Lp = Int("lpMax"), LpMax = Int("lpMax"), TutorialFinished = start.GetProperty("tutorialFinished").GetBoolean() || Environment.GetEnvironmentVariable("IXVEVO_TUTORIAL") == "finished",
                TutorialStatus = Int("tutorialStatus"), CreatedAt = Server.Now * 1000,
                Cards = start.GetProperty("cards").EnumerateArray().Select(e => e.GetInt32()).ToList(),
                Items = start.TryGetProperty("items", out var items) ? items.EnumerateObject().ToDictionary(i => int.Parse(i.Name), i => i.Value.GetInt32()) : new Dictionary<int, int>(),
            };
            user.Name = string.Format(start.GetProperty("name").GetString(), user.Id);
            if (start.TryGetProperty("presents", out var presents))
                foreach (var p in presents.EnumerateArray())
                    Api.GivePresent(user, p.GetProperty("itemType").GetString(), p.GetProperty("itemId").GetInt32(), p.GetProperty("quantity").GetInt32(), p.GetProperty("message").GetString());
            State.Users.Add(user);
            return user;
        }

        public User FindUser(uint id) => State.Users.FirstOrDefault(u => u.Id == id);
    }

    sealed class Content
    {
        public const string Summary = "checksums.txt";
        readonly Dictionary<string, byte[]> files = new Dictionary<string, byte[]>(StringComparer.Ordinal);
        public uint MasterVersion, AssetVersion;

        public Content(string dataDir, string password)
        {
            var settings = JsonDocument.Parse(File.ReadAllText(Path.Combine(dataDir, "server.json"))).RootElement;
            MasterVersion = settings.GetProperty("masterVersion").GetUInt32();
            AssetVersion = settings.GetProperty("assetVersion").GetUInt32();

            var masters = new Dictionary<string, byte[]>();
            var names = HpDef.s_MASTER_TABLENAME.Values.ToList();
            string masterDir = Path.Combine(dataDir, "masters");
            foreach (var f in Directory.GetFiles(masterDir, "*.json")) names.Add(Path.GetFileNameWithoutExtension(f));
            foreach (var name in names.Distinct())
            {
                string f = Path.Combine(masterDir, name + ".json");
                var rows = new List<KeyValuePair<long, string>>();
                if (File.Exists(f))
                    foreach (var row in JsonDocument.Parse(File.ReadAllText(f)).RootElement.EnumerateArray())
                        rows.Add(new KeyValuePair<long, string>(row.GetProperty("id").GetInt64(), row.GetRawText()));
                masters["csts/" + name + HpMasterCluster.cEXTENSION_FORMAT] = MasterDataEncoder.Encode(rows, password);
            }
            AddSet("masters/", masters, password);

            var assets = ReadTree(Path.Combine(dataDir, "assets"));
            AddBlankArt(assets, dataDir, "cards", "Sprite/03_Card/101/01/", id => "Sprite/03_Card/" + id + "/01/");
            AddBlankArt(assets, dataDir, "cards", "Sprite/03_Card/101/01/", id => "Sprite/03_Card/" + id + "/02/");
            AddBlankArt(assets, dataDir, "characters", "Sprite/99_System/01_UI/01_Idol/01_Character/001/Illust/",
                id => "Sprite/99_System/01_UI/01_Idol/01_Character/" + id.ToString("000") + "/Illust/");
            AddSet("assets/", assets, password);

            var bundles = Directory.Exists(Path.Combine(dataDir, "assetbundles"))
                ? Directory.GetDirectories(Path.Combine(dataDir, "assetbundles"), "*", SearchOption.AllDirectories)
                    .Where(d => Directory.GetFiles(d).Any(f => !Path.GetFileName(f).StartsWith(".")))
                    .Where(d => !Path.GetDirectoryName(d).Split(Path.DirectorySeparatorChar).Last().EndsWith(".unity3d"))
                    .ToDictionary(d => Path.GetRelativePath(Path.Combine(dataDir, "assetbundles"), d).Replace('\\', '/'), d => Zip(Directory.GetFiles(d, "*", SearchOption.AllDirectories)
                        .Where(f => !Path.GetFileName(f).StartsWith(".")).ToDictionary(f => Path.GetRelativePath(d, f).Replace('\\', '/'), File.ReadAllBytes)))
                : new Dictionary<string, byte[]>();
            var manifest = new StringBuilder();
            foreach (var b in bundles)
            {
                files["bundles/" + b.Key.ToLowerInvariant()] = b.Value;
                manifest.Append(b.Key.ToLowerInvariant()).Append(' ').Append(Convert.ToHexString(MD5.HashData(b.Value)).ToLowerInvariant());
                // A bundle that uses another's assets names it in its folder's ".dependencies" (one bundle path a line).
                string deps = Path.Combine(dataDir, "assetbundles", b.Key, ".dependencies");
                if (File.Exists(deps))
                    foreach (var d in File.ReadAllLines(deps).Select(l => l.Trim()).Where(l => l.Length > 0)) manifest.Append(' ').Append(d.ToLowerInvariant());
                manifest.Append('\n');
            }
            foreach (var platform in new[] { "android", "ios" })
                files["bundles/" + platform] = Zip(new Dictionary<string, byte[]> { ["AssetBundleManifest"] = Encoding.UTF8.GetBytes(manifest.ToString()) });
            var table = new Dictionary<string, byte[]>();
            foreach (var b in bundles) table["Resources/" + b.Key] = b.Value;
            AddSet("bundles/", table, password, "Resources");
        }

        // Art is blank: each row of the table gets the files of the template folder that it lacks (a card's
        // normal costume in folder 01, its changed one in 02).
        static void AddBlankArt(Dictionary<string, byte[]> assets, string dataDir, string table, string template, Func<int, string> folder)
        {
            var blanks = assets.Where(a => a.Key.StartsWith(template, StringComparison.Ordinal)).ToList();
            foreach (var row in Store.Rows(dataDir, table))
                foreach (var blank in blanks)
                    assets.TryAdd(folder(row.GetProperty("id").GetInt32()) + blank.Key.Substring(template.Length), blank.Value);
        }

        public Answer Get(string path) => files.TryGetValue(path, out var bytes) ? Answer.Bytes(bytes) : null;

        // One set (masters, assets, bundles): each file under "<name>.<hash>" (and its plain name, for the client's
        // unversioned downloads from the asset base URL), the client asset table of each top
        // folder as "<top>.cst" (HpClientAssetInfo rows), and the checksum list of those tables.
        void AddSet(string prefix, Dictionary<string, byte[]> set, string password, string alwaysTable = null)
        {
            var tables = set.Keys.Select(k => k.Split('/')[0]).Distinct().ToList();
            if (alwaysTable != null && !tables.Contains(alwaysTable)) tables.Add(alwaysTable);
            var summary = new List<string>();
            foreach (var top in tables)
            {
                var rows = new List<KeyValuePair<long, string>>();
                foreach (var entry in set.Where(e => e.Key.Split('/')[0] == top).OrderBy(e => e.Key, StringComparer.Ordinal))
                {
                    string hash = Sha256(entry.Value).Substring(0, 32);
                    files[prefix + entry.Key + "." + hash] = files[prefix + entry.Key] = entry.Value;
                    var info = new HpClientAssetInfo { id = rows.Count + 1, name = entry.Key, hash = hash, filesize = entry.Value.Length };
                    rows.Add(new KeyValuePair<long, string>(info.id, UnityEngine.JsonUtility.ToJson(info)));
                }
                byte[] cst = MasterDataEncoder.Encode(rows, password);
                files[prefix + top + HpAssetDownloadManager.c_CST_FILE_EXTENSION] = cst;
                summary.Add(Sha256(cst) + "  " + top + HpAssetDownloadManager.c_CST_FILE_EXTENSION);
            }
            files[prefix + Summary] = Encoding.UTF8.GetBytes(string.Join("\n", summary));
        }

        static Dictionary<string, byte[]> ReadTree(string dir) => !Directory.Exists(dir)
            ? new Dictionary<string, byte[]>()
            : Directory.GetFiles(dir, "*", SearchOption.AllDirectories).Where(f => !Path.GetFileName(f).StartsWith("."))
                .ToDictionary(f => Path.GetRelativePath(dir, f).Replace('\\', '/'), File.ReadAllBytes);


        static byte[] Zip(Dictionary<string, byte[]> entries)
        {
            var ms = new MemoryStream();
            using (var zip = new ZipArchive(ms, ZipArchiveMode.Create, true))
                foreach (var e in entries.OrderBy(e => e.Key, StringComparer.Ordinal))
                {
                    var entry = zip.CreateEntry(e.Key);
                    entry.LastWriteTime = new DateTimeOffset(2000, 1, 1, 0, 0, 0, TimeSpan.Zero);     // the same bytes (and hash) each start
                    using (var s = entry.Open()) s.Write(e.Value, 0, e.Value.Length);
                }
            return ms.ToArray();
        }

        static string Sha256(byte[] bytes) => Convert.ToHexString(SHA256.HashData(bytes)).ToLowerInvariant();
    }
}
