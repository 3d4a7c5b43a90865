// Stand-in for the game's server: the story endpoints (dramas: release, read marks, playback start and end).
// Plain replacement, answered from the drama master tables and the user state.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace GameServer
{
    sealed partial class Api
    {
        sealed class DramaRow
        {
            public int Id, PreReleased, ItemCount, RewardItemId, RewardQuantity;
            public string Asset = "";
        }

        Dictionary<int, DramaRow> dramas;

        partial void RouteStory()
        {
            dramas = ReadDramas();
            Route("PATCH", "api/user/dramas", c => UserDramas(c.User));
            Route("POST", "api/user/dramas", c => ReleaseDramas(c));
            Route("GET", @"api/characters/\d+/dramas", c => CharacterDrama(c));
            Route("POST", "api/dramas/starting", c => StartDrama(c));
            Route("POST", "api/dramas/ending", c => EndDrama(c));
            Route("GET", "api/user/voice_dramas", c => new HpResponseVoiceDramas());
            Route("GET", "api/item_drama_events", c => new HpResponseItemDramaEvents());
            Route("GET", "api/extra_stories", c => new HpResponseExtraStories());
            Route("GET", "api/competitions/opened", c => new HpResponseEventsOpened());
        }

        // A drama is released when its master row says pre-released or the user released it; it is new until read.
        List<int> Released(User u) => dramas.Values.Where(d => d.PreReleased == 1 || u.ReleasedDramas.Contains(d.Id)).Select(d => d.Id).OrderBy(id => id).ToList();

        HpResponseUserDramas UserDramas(User u)
        {
            var released = Released(u);
            return new HpResponseUserDramas { dramaIds = released, newDramaIds = released.Where(id => !u.ReadDramas.Contains(id)).ToList() };
        }

        // Each drama's release takes its master row's count of the item the request names; without enough nothing is released.
        object ReleaseDramas(Call c)
        {
            var r = c.Read<HpRequestReleaseDramas>();
            var wanted = r.dramaIds.Where(id => dramas.ContainsKey(id) && !Released(c.User).Contains(id)).Select(id => dramas[id]).ToList();
            if (c.User.Items.GetValueOrDefault(r.itemId) < wanted.Sum(d => d.ItemCount))
                return Answer.Error(400, "", "Not enough items", 1);
            foreach (var d in wanted)
            {
                c.User.Items[r.itemId] -= d.ItemCount;
                c.User.ReleasedDramas.Add(d.Id);
            }
            return new HpResponseReleaseDramas { releasedDramaIds = wanted.Select(d => d.Id).ToList(), user = Items(c.User) };
        }

        object CharacterDrama(Call c)
        {
            var r = new HpResponseDrama { baseUrl = server.BaseUrl + "files/bundles/" };
            int chara = int.Parse(c.Match.Value.Split('/')[2]);
            int drama = ReadTable("drama_characters").Where(e => e.GetProperty("characterId").GetInt32() == chara)
                .Select(e => e.GetProperty("dramaId").GetInt32()).FirstOrDefault(id => Released(c.User).Contains(id));
            if (dramas.TryGetValue(drama, out var row)) r.assets.Add(row.Asset);
            return r;
        }

        object StartDrama(Call c)
        {
            int id = c.Read<HpRequestDramaStarting>().drama_id;
            if (!dramas.TryGetValue(id, out var row) || !Released(c.User).Contains(id)) return Answer.Error(400, "", "Drama not released", 1);
            var r = new HpResponseDramaStarting { isNew = !c.User.ReadDramas.Contains(id), baseUrl = server.BaseUrl + "files/bundles/" };
            r.assets.Add(row.Asset);
            return r;
        }

        // The end marks the drama read; the first read gives the master row's reward.
        object EndDrama(Call c)
        {
            int id = c.Read<HpRequestEndDrama>().drama_id;
            var r = new HpResponseEndDrama();
            if (!dramas.TryGetValue(id, out var row) || c.User.ReadDramas.Contains(id)) return r;
            c.User.ReadDramas.Add(id);
            if (row.RewardQuantity > 0)
            {
                c.User.Items[row.RewardItemId] = c.User.Items.GetValueOrDefault(row.RewardItemId) + row.RewardQuantity;
                r.rewards.Add(new HpResponseEndDramaItem { itemId = row.RewardItemId, quantity = row.RewardQuantity, itemType = "Item" });
            }
            return r;
        }

        Dictionary<int, DramaRow> ReadDramas()
        {
            var assets = ReadTable("drama_assets").ToDictionary(e => e.GetProperty("dramaId").GetInt32(), e => e.GetProperty("assetName").GetString());
            var rewards = ReadTable("drama_rewards").ToDictionary(e => e.GetProperty("dramaId").GetInt32());
            return ReadTable("dramas").Select(e =>
            {
                int id = e.GetProperty("id").GetInt32();
                rewards.TryGetValue(id, out var reward);
                return new DramaRow
                {
                    Id = id, PreReleased = e.GetProperty("isPreReleased").GetInt32(),
                    ItemCount = e.GetProperty("requiringItemCount").GetInt32(),
                    RewardItemId = reward.ValueKind == JsonValueKind.Object ? reward.GetProperty("itemId").GetInt32() : 0,
                    RewardQuantity = reward.ValueKind == JsonValueKind.Object ? reward.GetProperty("quantity").GetInt32() : 0,
                    Asset = assets.GetValueOrDefault(id, ""),
                };
            }).ToDictionary(d => d.Id);
        }

        static List<JsonElement> ReadTable(string table)
        {
            string near = Path.Combine(AppContext.BaseDirectory, "GameServerData");
            string dir = Directory.Exists(near) ? near : null;
            for (var d = new DirectoryInfo(Directory.GetCurrentDirectory()); dir == null && d != null; d = d.Parent)
                if (Directory.Exists(Path.Combine(d.FullName, "stubs", "GameServer", "data"))) dir = Path.Combine(d.FullName, "stubs", "GameServer", "data");
            string f = Path.Combine(dir ?? "", "masters", table + ".json");
            return File.Exists(f) ? JsonDocument.Parse(File.ReadAllText(f)).RootElement.EnumerateArray().ToList() : new List<JsonElement>();
        }
    }
}
