// Stand-in for the game's server: the story endpoints (dramas: release, read marks, playback start and end,
// the special stories, the login dramas, the event stories and the idol memories released by trust). Plain replacement, answered from the drama master tables, the
// special stories of data/server.json ("extraStories") and the user state.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

namespace GameServer
{
    sealed partial class Api
    {
        sealed class DramaRow
        {
            public int Id, PreReleased, ByItem, ItemCount, RewardItemId, RewardQuantity, ExtraStoryId;
            public int EventId;
            public string Type = "", Asset = "", EventType = "";
        }

        Dictionary<int, DramaRow> dramas;

        // The item a story is released with (the client's release dialog names it: the Story Key).
        const int StoryReleaseItemId = 20000;

        partial void RouteStory()
        {
            dramas = ReadDramas();
            Route("PATCH", "api/user/dramas", c => UserDramas(c.User));
            Route("POST", "api/user/dramas", c => ReleaseDramas(c));
            Route("GET", @"api/characters/\d+/dramas", c => CharacterDrama(c));
            Route("POST", "api/dramas/starting", c => StartDrama(c));
            Route("POST", "api/dramas/ending", c => EndDrama(c));
            Route("GET", "api/item_drama_events", c => new HpResponseItemDramaEvents());
            Route("GET", "api/extra_stories", c => ExtraStories());
            Route("GET", "api/competitions/opened", c => EventsOpened());
            Route("GET", "api/user/login_dramas", c => LoginDramas(c.User));
        }

        // A drama is released when its master row says pre-released or the user released it; it is new until read.
        List<int> Released(User u) => dramas.Values.Where(d => d.PreReleased == 1 || u.ReleasedDramas.Contains(d.Id) || EventDramaReached(u, d) || TrustDramaReached(u, d)).Select(d => d.Id).OrderBy(id => id).ToList();

        // A character's trust level: the highest character_trust_levels row his trust exp reaches.
        static int TrustLevel(int exp) => MasterRows("character_trust_levels").Where(l => Int(l, "exp") <= exp).Select(l => Int(l, "level")).DefaultIfEmpty(1).Max();

        // An idol memory (a character_trust_events drama) is released once the character's trust reaches the event's level.
        static bool TrustDramaReached(User u, DramaRow d)
        {
            if (d.EventType != "Character::Trust::Event::Drama") return false;
            var e = MasterRows("character_trust_events").FirstOrDefault(t => Int(t, "id") == d.EventId);
            return e.ValueKind == JsonValueKind.Object && TrustLevel(u.TrustExp.GetValueOrDefault(Int(e, "characterId"))) >= Int(e, "level");
        }

        // An event episode's story (a marathon or cycle quest's drama) is released to a user who entered the event once his
        // event points reach the episode's requiringPoint, the one after the episode once he cleared it.
        static bool EventDramaReached(User u, DramaRow d)
        {
            bool marathon = d.EventType == "Marathon::Quest";
            if (!marathon && d.EventType != "Cycle::Quest") return false;
            var quest = MasterRows(marathon ? "marathon_quests" : "cycle_quests").FirstOrDefault(q => Int(q, "id") == d.EventId);
            if (quest.ValueKind != JsonValueKind.Object) return false;
            int eventId = Int(quest, marathon ? "marathonId" : "cycleId");
            int? points = marathon ? u.Marathons.GetValueOrDefault(eventId)?.Point : u.CyclePoints.TryGetValue(eventId, out int p) ? p : null;
            if (points == null) return false;
            if (d.Type.EndsWith("::After")) return (marathon ? u.Marathons[eventId].ClearedQuests : u.CycleClearedQuestIds).Contains(d.EventId);
            return points >= Int(quest, "requiringPoint");
        }

        // The events held (from their start until their results close) whose episodes have stories, for the event story list.
        HpResponseEventsOpened EventsOpened()
        {
            bool Listed(JsonElement e, string kind) => Long(e, "startAt") <= Now && Now < Long(e, "openCloseEndAt")
                && MasterRows(kind.ToLowerInvariant() + "_quests").Any(q => Int(q, kind.ToLowerInvariant() + "Id") == Int(e, "id")
                    && dramas.Values.Any(d => d.EventType == kind + "::Quest" && d.EventId == Int(q, "id")));
            return new HpResponseEventsOpened
            {
                marathons = MasterRows("marathons").Where(e => Listed(e, "Marathon")).Select(e => { var m = new HpResponseMarathonData(); UnityEngine.JsonUtility.FromJsonOverwrite(e.GetRawText(), m); return m; }).ToList(),
                cycles = MasterRows("cycles").Where(e => Listed(e, "Cycle")).Select(CycleData).ToList(),
            };
        }

        HpResponseUserDramas UserDramas(User u)
        {
            var released = Released(u);
            return new HpResponseUserDramas { dramaIds = released, newDramaIds = released.Where(id => !u.ReadDramas.Contains(id)).ToList() };
        }

        // Each drama's release takes its master row's count of Story Keys; without enough, with another item, or for a
        // drama its row does not let an item release, nothing is released.
        object ReleaseDramas(Call c)
        {
            var r = c.Read<HpRequestReleaseDramas>();
            if (r.itemId != StoryReleaseItemId || r.dramaIds.Any(id => !dramas.TryGetValue(id, out var d) || d.ByItem != 1))
                return Answer.Error(400, "", "Drama not releasable by item", 1);
            var wanted = r.dramaIds.Where(id => !Released(c.User).Contains(id)).Distinct().Select(id => dramas[id]).ToList();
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
            int drama = MasterRows("drama_characters").Where(e => e.GetProperty("characterId").GetInt32() == chara)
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

        // The special stories of server.json, each with the master dramas of its extraStoryId and its period.
        HpResponseExtraStories ExtraStories()
        {
            var r = new HpResponseExtraStories();
            if (!store.Settings.TryGetProperty("extraStories", out var stories)) return r;
            foreach (var e in stories.EnumerateArray())
            {
                var story = new HpResponseExtraStory { id = Int(e, "id"), title = e.GetProperty("title").GetString(), imagePath = e.GetProperty("imagePath").GetString(), displayType = Int(e, "displayType") };
                foreach (var d in dramas.Values.Where(d => d.ExtraStoryId == story.id))
                    story.dramas.Add(new HpExtraDrama { id = d.Id, startAt = e.GetProperty("startAt").GetInt64(), endAt = e.GetProperty("endAt").GetInt64() });
                r.extraStories.Add(story);
            }
            return r;
        }

        // The login dramas released to the user and not read yet play on My Page, one after another.
        HpResponseLoginDramaEvents LoginDramas(User u) => new HpResponseLoginDramaEvents
        {
            dramaIds = dramas.Values.Where(d => d.Type == "Drama::LoginEvent" && Released(u).Contains(d.Id) && !u.ReadDramas.Contains(d.Id)).Select(d => d.Id).ToList(),
        };

        Dictionary<int, DramaRow> ReadDramas()
        {
            var assets = MasterRows("drama_assets").ToDictionary(e => e.GetProperty("dramaId").GetInt32(), e => e.GetProperty("assetName").GetString());
            var rewards = MasterRows("drama_rewards").ToDictionary(e => e.GetProperty("dramaId").GetInt32());
            return MasterRows("dramas").Select(e =>
            {
                int id = e.GetProperty("id").GetInt32();
                rewards.TryGetValue(id, out var reward);
                return new DramaRow
                {
                    Id = id, Type = e.GetProperty("type").GetString(), PreReleased = e.GetProperty("isPreReleased").GetInt32(),
                    ByItem = e.GetProperty("isReleasableByItem").GetInt32(), ItemCount = e.GetProperty("requiringItemCount").GetInt32(),
                    ExtraStoryId = e.GetProperty("extraStoryId").GetInt32(), EventType = e.GetProperty("eventType").GetString(), EventId = e.GetProperty("eventId").GetInt32(),
                    RewardItemId = reward.ValueKind == JsonValueKind.Object ? reward.GetProperty("itemId").GetInt32() : 0,
                    RewardQuantity = reward.ValueKind == JsonValueKind.Object ? reward.GetProperty("quantity").GetInt32() : 0,
                    Asset = assets.GetValueOrDefault(id, ""),
                };
            }).ToDictionary(d => d.Id);
        }
    }
}
