// Stand-in for the game's server: the special lesson of a card (api/user/cards/{userCardId}/sp_lesson/{type}),
// answered with the client's own response classes from the user state. Plain replacement.
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

namespace GameServer
{
    sealed partial class Api
    {
        partial void RouteSpecialLesson()
        {
            Route("POST", @"api/user/cards/(\d+)/sp_lesson/(vocal|dance|visual)", SpLesson);
        }

        /// <summary>The card's next lesson of the type is the sp_lesson_menus row of that type after the ones taken; its
        /// menu condition rows are the items it takes. The lesson fills the next sp_lesson_cells row of the card and gives
        /// that cell's sp_lesson_cell_rewards: items are given, the costume-change kit changes the card into its "change" costume,
        /// the live costume kit (80000) releases its "change" live costumes.</summary>
        object SpLesson(Call c)
        {
            int cardId = UserCard(c);
            string type = c.Match.Groups[2].Value;
            if (!c.User.Cards.Contains(cardId)) return Answer.Error(404, "", "No such card");
            var g = Growth(c.User, cardId);
            int spLessonId = Masters.Int(Masters.Row("cards", cardId), "spLessonId");
            var menus = Masters.Rows("sp_lesson_menus").Where(m => Masters.Int(m, "spLessonId") == spLessonId && Masters.Int(m, "isLimitBreaking") == 0).ToList();
            var ofType = menus.Where(m => m.GetProperty("type").GetString() == type).ToList();
            int taken = type == "vocal" ? g.VocalLessons : type == "dance" ? g.DanceLessons : g.VisualLessons;
            int total = g.VocalLessons + g.DanceLessons + g.VisualLessons;
            var cells = Masters.Rows("sp_lesson_cells").Where(r => Masters.Int(r, "spLessonId") == spLessonId).ToList();
            if (taken >= ofType.Count || total >= cells.Count) return Answer.Error(400, "", "No lesson left");
            var costs = Masters.Rows("sp_lesson_menu_condition_set_relations").Where(r => Masters.Int(r, "conditionSetId") == Masters.Int(ofType[taken], "conditionSetId"))
                .Select(r => Masters.Row("sp_lesson_menu_conditions", Masters.Int(r, "conditionId"))).ToList();
            if (costs.Any(k => c.User.Items.GetValueOrDefault(Masters.Int(k, "itemId")) < Masters.Int(k, "quantity")))
                return Answer.Error(400, "", "Not enough memos");

            var changed = new HashSet<int>();
            foreach (var k in costs)
            {
                c.User.Items[Masters.Int(k, "itemId")] -= Masters.Int(k, "quantity");
                changed.Add(Masters.Int(k, "itemId"));
            }
            if (type == "vocal") g.VocalLessons++; else if (type == "dance") g.DanceLessons++; else g.VisualLessons++;
            int cellId = Masters.Int(cells.OrderBy(r => Masters.Int(r, "id")).ElementAt(total), "id");
            var rewards = Masters.Rows("sp_lesson_cell_rewards").Where(r => Masters.Int(r, "cellId") == cellId).ToList();
            foreach (var r in rewards)
            {
                int item = Masters.Int(r, "itemId");
                if (r.GetProperty("itemType").GetString() == "Kit")
                {
                    if (item == (int)HpDef.eITEM_TYPE.LIVE_COSTUME)
                        g.LiveCostumes.AddRange(Masters.Rows("card_live_costumes").Where(k => Masters.Int(k, "cardId") == cardId && k.GetProperty("type").GetString() == "change")
                            .Select(k => Masters.Int(k, "id")).Except(g.LiveCostumes).ToList());
                    if (item != (int)HpDef.eKIT_ITEM_ID.SPECIALLESSON_CHANGECOSTUME) continue;
                    g.Changed = true;
                    int costume = Masters.Rows("card_costumes").Where(k => Masters.Int(k, "cardId") == cardId && k.GetProperty("type").GetString() == "change")
                        .Select(k => Masters.Int(k, "id")).FirstOrDefault();
                    if (costume != 0) g.CostumeId = costume;
                    continue;
                }
                c.User.Items[item] = c.User.Items.GetValueOrDefault(item) + Masters.Int(r, "quantity");
                changed.Add(item);
            }
            return new HpResponseDoSpLesson
            {
                card = Cards(c.User).First(x => x.cardId == cardId),
                user =
                {
                    stones = c.User.FreeStone + c.User.PaidStone, stoneFree = c.User.FreeStone, stonePaid = c.User.PaidStone,
                    items = changed.Select(i => new HpResponseItemSub { id = c.User.Id * 1000000UL + (ulong)i, itemId = i, quantity = c.User.Items[i] }).ToList(),
                },
                rewards = rewards.Select(r => new HpResponseSpLessonRewards
                {
                    itemId = Masters.Int(r, "itemId"), itemType = r.GetProperty("itemType").GetString(), level = Masters.Int(r, "level"), quantity = Masters.Int(r, "quantity"),
                }).ToList(),
            };
        }
    }
}
