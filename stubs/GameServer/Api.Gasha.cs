// Stand-in for the game's server: the gasha endpoints (the open gashas, a course's draw with its bonus items, a gasha's items) and the
// review prompt, answered with the client's own response classes from the user state and the gasha master tables
// (data/masters/gashas, gasha_courses, gasha_items). Plain replacement.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace GameServer
{
    sealed partial class Api
    {
        sealed class GashaRow { public int id, announcementId; public string type = "", tabText = "", imagePath = ""; public bool hasItemsIndex, hasFeaturedItems; }
        sealed class GashaCourseRow { public int id, gashaId, currencyId, price, drawingCount, buttonColorPattern; public string currencyType = "", text = ""; public HpResponseGashaRewardItem[] bonusItems = new HpResponseGashaRewardItem[0]; }
        sealed class GashaItemRow { public int id, gashaId, cardId, rate; }
        sealed class GashaCardRow { public int id, characterId, rarity, limitBreakingsMaxCount = 1; }

        List<GashaRow> gashas;
        List<GashaCourseRow> gashaCourses;
        List<GashaItemRow> gashaItems;
        Dictionary<int, GashaCardRow> gashaCards;

        partial void RouteGasha()
        {
            gashas = GashaTable<GashaRow>("gashas");
            gashaCourses = GashaTable<GashaCourseRow>("gasha_courses");
            gashaItems = GashaTable<GashaItemRow>("gasha_items");
            gashaCards = GashaTable<GashaCardRow>("cards").ToDictionary(c => c.id);
            Route("GET", "api/gashas", c => GashaList(c.User));
            Route("POST", @"api/gashas/(\d+)/courses/(\d+)/draw", c => Draw(c.User, int.Parse(c.Match.Groups[1].Value), int.Parse(c.Match.Groups[2].Value)));
            Route("GET", @"api/gashas/(\d+)/items", c => GashaItems(int.Parse(c.Match.Groups[1].Value)));
            Route("GET", "api/user/reviews/current", c => new HpResponseGetReview { isAnswered = c.User.ReviewAnswered, review = new HpResponseGetReviewItem { gashaImagePath = "Sprite/Gasha/Banner/2.png", gashaDescription = "Enjoying the scouts? Please leave a review." } });
            Route("POST", "api/user/reviews", c => { c.User.ReviewAnswered = true; return new HpResponseDoReview(); });
        }

        static List<T> GashaTable<T>(string table)
        {
            string near = Path.Combine(AppContext.BaseDirectory, "GameServerData");
            string dir = Directory.Exists(near) ? near : null;
            for (var d = new DirectoryInfo(Directory.GetCurrentDirectory()); dir == null && d != null; d = d.Parent)
                if (Directory.Exists(Path.Combine(d.FullName, "stubs", "GameServer", "data"))) dir = Path.Combine(d.FullName, "stubs", "GameServer", "data");
            return JsonSerializer.Deserialize<List<T>>(File.ReadAllText(Path.Combine(dir, "masters", table + ".json")), new JsonSerializerOptions { IncludeFields = true });
        }

        HpResponseGashaList GashaList(User u) => new HpResponseGashaList
        {
            user = new HpResponseGashaUserData
            {
                points = new[]
                {
                    new HpResponseGashaUserDataPoint { pointId = (int)HpDef.ePOINT.STONE_FREE, quantity = u.FreeStone },
                    new HpResponseGashaUserDataPoint { pointId = (int)HpDef.ePOINT.STONE_PAID, quantity = u.PaidStone },
                    new HpResponseGashaUserDataPoint { pointId = (int)HpDef.ePOINT.PRODUCE_POINT, quantity = u.ProducePoint },
                },
                items = u.Items.Where(i => i.Value > 0).Select(i => new HpResponseGashaUserDataItem { itemId = i.Key, quantity = i.Value }).ToArray(),
            },
            gashas = gashas.Select(g => new HpResponseGashaListItem
            {
                id = g.id, type = g.type, tabText = g.tabText, images = new[] { new HpResponseGashaImage { imagePath = g.imagePath } }, hasItemsIndex = g.hasItemsIndex,
                announcementId = g.announcementId, hasFeaturedItems = g.hasFeaturedItems,
                startAt = Now - 24 * 3600, endAt = Now + 30 * 24 * 3600, isEndTimeDisplayed = true,
                courses = gashaCourses.Where(k => k.gashaId == g.id).Select(k => new HpResponseGashaListCourse
                {
                    id = k.id, currencyId = k.currencyId, currencyType = k.currencyType, drawable = true,
                    step = new HpResponseGashaCourseStep { text = k.text, price = k.price, drawingCount = k.drawingCount, buttonColorPattern = k.buttonColorPattern },
                }).ToArray(),
            }).ToArray(),
        };

        // Stones of the course's kind are taken (paid only for the paid point, else free ones first); each card is
        // drawn by the rates of the gasha's item rows. A card the user lacks is added; a repeat raises the card's
        // limit breaks up to the card's limitBreakingsMaxCount.
        object Draw(User u, int gashaId, int courseId)
        {
            var course = gashaCourses.FirstOrDefault(k => k.id == courseId && k.gashaId == gashaId);
            if (course == null) return Answer.Error(404, "FORCE_RELOAD_SCREEN", "This scout is not open.");
            bool paidOnly = course.currencyId == (int)HpDef.ePOINT.STONE_PAID;
            if ((paidOnly ? u.PaidStone : u.FreeStone + u.PaidStone) < course.price)
                return Answer.Error(400, "FORCE_RELOAD_SCREEN", "Not enough stones.");
            if (paidOnly) u.PaidStone -= course.price;
            else
            {
                int free = Math.Min(u.FreeStone, course.price);
                u.FreeStone -= free;
                u.PaidStone -= course.price - free;
            }

            // The course's bonus items go to the present box with the draw.
            foreach (var bonus in course.bonusItems) GivePresent(u, bonus.itemType, bonus.itemId, bonus.quantity, "Scout bonus");
            var rows = gashaItems.Where(i => i.gashaId == gashaId).ToList();
            var characters = u.Cards.Select(id => gashaCards[id].characterId).ToHashSet();
            var r = new HpResponseGashaDraw
            {
                gashaRewardItems = course.bonusItems,
                user = new HpResponseGashaDrawUser { item = new HpResponseGashaDrawUserItem() },
            };
            var items = new List<HpResponseGashaDrawItem>();
            var cards = new List<HpResponseCard>();
            var newCharacters = new List<int>();
            for (int n = 0; n < course.drawingCount; n++)
            {
                int roll = Random.Shared.Next(rows.Sum(i => i.rate));
                var row = rows.First(i => (roll -= i.rate) < 0);
                var card = gashaCards[row.cardId];
                bool isNew = !u.Cards.Contains(card.id);
                bool isNewCharacter = characters.Add(card.characterId);
                if (isNewCharacter) newCharacters.Add(card.characterId);
                if (isNew) AddCard(u, card.id);
                else
                {
                    if (!u.CardGrowth.TryGetValue(card.id, out var g)) u.CardGrowth[card.id] = g = new CardGrowth();
                    g.LimitBreaks = Math.Min(g.LimitBreaks + 1, card.limitBreakingsMaxCount);
                }
                items.Add(new HpResponseGashaDrawItem { cardId = card.id, level = 1, isNewCard = isNew, isNewCharacter = isNewCharacter });
                cards.Add(Cards(u).First(x => x.cardId == card.id));
            }
            CountAction(u, GashaDrawAction, course.drawingCount);
            r.gashaItems = items.ToArray();
            r.user.cards = cards.ToArray();
            r.user.characters = Characters(u).Where(ch => newCharacters.Contains(ch.characterId)).ToArray();
            r.effectType = items.Max(i => gashaCards[i.cardId].rarity);
            r.isReview = !u.ReviewAnswered && r.effectType >= (int)HpDef.eRARITY.SSR;
            return r;
        }

        object GashaItems(int gashaId)
        {
            var rows = gashaItems.Where(i => i.gashaId == gashaId).ToList();
            if (rows.Count == 0) return Answer.Error(404, "", "This scout is not open.");
            double total = rows.Sum(i => i.rate);
            return new HpResponseGashaItems
            {
                gashaSteps = new[]
                {
                    new HpResponseGashaItemStep
                    {
                        step = 1, isCurrent = true, tabText = "",
                        itemTables = new[]
                        {
                            new HpResponseGashaItem
                            {
                                tabText = "", cautionText = "",
                                items = rows.Select(i => new HpResponseGashaItemsCard { cardId = i.cardId, probPercent = i.rate * 100 / total }).ToArray(),
                                probabilities = rows.GroupBy(i => gashaCards[i.cardId].rarity).OrderByDescending(g => g.Key)
                                    .Select(g => new HpResponseGashaItemsRarity { rarity = g.Key, probPercent = g.Sum(i => i.rate) * 100 / total }).ToArray(),
                            },
                        },
                    },
                },
            };
        }
    }
}
