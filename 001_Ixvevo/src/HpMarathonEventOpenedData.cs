/*
 * Marathon counterpart of the event drama builder. CreateEventDramas keeps only dramas tied to
 * this marathon's quests and splits them into released dramas and one next drama. It also stores
 * the focus card number that GetFocusCardCostume later passes to HpDef, so that call must come
 * after CreateEventDramas.
 */
using System;
using System.Linq;

/// <summary>
/// /event_dramasで取得したデータを保持するクラス
/// </summary>
public class HpMarathonEventOpenedData : HpEventOpenedData
{
    public HpMarathonEventOpenedData(HpResponseEvent pEventData, eEVENT_TYPE eEventType)
        : base(pEventData, eEventType) {
    }

    /// <summary>
    /// 指定したユーザデータでリリースされるドラマ情報を生成します
    /// </summary>
    public override void CreateEventDramas(HpResponseUserDramas pUserDramas) {
        ClearDramasList();
        var mstQuestList = HpMasterManager.GetMasterData<HpMasterMarathonQuest>().Values;
        var mstQuests = mstQuestList.Where(quest => quest.marathonId == eventData.id).ToArray();
        var questIds = mstQuests.Select(quest => (int)quest.keyId).ToArray();

        var mstDramaList = HpMasterManager.GetMasterDramas().Values;
        // Order is highest quest id first, and within a quest the after-type drama first. For
        // example, quests 5 and 6 give 6-after, 6-other, 5-after, 5-other, so First is the latest
        // step and Last the earliest.
        var mstDramas = mstDramaList.Where(drama => drama.eventType == HpDef.ConvertCharagekiEventTypeToString(HpDef.eCHARAGEKI_EVENT.MARATHON_QUEST))
                                    .Where(drama => questIds.Contains(drama.eventId))
                                    .OrderByDescending(drama => drama.eventId)
                                    .ThenByDescending(drama => (drama.type == HpDef.ConvertCharagekiTypeToString(HpDef.eCHARAGEKI.MARATHON_QUEST_AFTER)))
                                    .ToArray();

        releasedDramas = mstDramas.Where(drama => pUserDramas.dramaIds.Contains((int)drama.keyId))
                                  .OrderByDescending(drama => drama.eventId)
                                  .ThenByDescending(drama => (drama.type == HpDef.ConvertCharagekiTypeToString(HpDef.eCHARAGEKI.MARATHON_QUEST_AFTER)))
                                  .ToList();

        var releasedLastDrama = releasedDramas.FirstOrDefault();
        //次の週間を登場させる
        //全クリしているなら何も表示しない
        if (releasedLastDrama != null) {
            // Zero means the newest released drama has no successor, so no next drama is shown. An
            // id not found among this marathon's dramas is ignored.
            int sNextDramaId = releasedLastDrama.nextDramaId;

            if (sNextDramaId != 0) {
                var nextDrama = mstDramas.FirstOrDefault(drama => (int)drama.keyId == sNextDramaId);

                if (nextDrama != null) {
                    nextDramas.Add(nextDrama);
                }
            }
        }
        //リリース済みのドラマがない場合は最後の一つを出す
        else {
            // With no released drama, the earliest drama of the marathon is offered; this needs at
            // least one match.
            nextDramas.Add(mstDramas.Last());
        }

        if (releasedLastDrama != null) {
            // Picks the focus card number from the quest of the newest released drama, or from the
            // earliest drama's quest when nothing is released.
            focusCardNumber = mstQuests.Last(quest => (int)quest.keyId == releasedLastDrama.eventId).focusCardNumber;
        }
        else {
            focusCardNumber = mstQuests.Last(quest => (int)quest.keyId == mstDramas.Last().eventId).focusCardNumber;
        }
    }

    /// <summary>
    /// 次のシーンに表示するフォーカスカードのコスチュームを取得します
    /// </summary>
    public override HpMasterCardCostume GetFocusCardCostume() {
        HpMasterCardCostume focusCardCostume = HpDef.GetMarathonFocusCardCostume(eventData.id, focusCardNumber);
        return focusCardCostume;
    }
}
