/*
 * Builds the dramas the user has released for one cycle event, plus the single drama to offer
 * next. CreateEventDramas filters master dramas to this cycle's quests, matches them against the
 * user's released ids, and fills the inherited releasedDramas, nextDramas and focusCardNumber.
 * GetFocusCardCostume reads focusCardNumber, so it depends on CreateEventDramas having run first.
 */
using System;
using System.Linq;

/// <summary>
/// /event_dramasで取得したデータを保持するクラス
/// </summary>
public class HpCycleEventOpenedData : HpEventOpenedData
{
    public HpCycleEventOpenedData(HpResponseEvent pEventData, eEVENT_TYPE eEventType)
        : base(pEventData, eEventType) {
    }

    /// <summary>
    /// 指定したユーザデータでリリースされるドラマ情報を生成します
    /// </summary>
    public override void CreateEventDramas(HpResponseUserDramas pUserDramas) {
        ClearDramasList();
        var mstQuestList = HpMasterManager.GetMasterData<HpMasterCycleQuest>().Values;
        var mstQuests = mstQuestList.Where(quest => quest.cycleId == eventData.id).ToArray();
        var questIds = mstQuests.Select(quest => (int)quest.keyId).ToArray();

        var mstDramaList = HpMasterManager.GetMasterDramas().Values;
        // Sorts newest quest first, and within one quest the after-type drama first, because true
        // orders above false when descending. For example, quests 10 and 11 give 11-after,
        // 11-other, 10-after, 10-other. First is then the newest released step and Last is the
        // event's earliest drama.
        var mstDramas = mstDramaList.Where(drama => drama.eventType == HpDef.ConvertCharagekiEventTypeToString(HpDef.eCHARAGEKI_EVENT.CYCLE_QUEST))
            .Where(drama => questIds.Contains(drama.eventId))
            .OrderByDescending(drama => drama.eventId)
            .ThenByDescending(drama => (drama.type == HpDef.ConvertCharagekiTypeToString(HpDef.eCHARAGEKI.CYCLE_QUEST_AFTER)))
            .ToArray();

        releasedDramas = mstDramas.Where(drama => pUserDramas.dramaIds.Contains((int)drama.keyId))
            .OrderByDescending(drama => drama.eventId)
            .ThenByDescending(drama => (drama.type == HpDef.ConvertCharagekiTypeToString(HpDef.eCHARAGEKI.CYCLE_QUEST_AFTER)))
            .ToList();

        var releasedLastDrama = releasedDramas.FirstOrDefault();
        //次の週間を登場させる
        //全クリしているなら何も表示しない
        if (releasedLastDrama != null) {
            // A nextDramaId of 0 means there is no successor, so nothing is offered. A successor
            // that is not among this event's dramas is skipped too.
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
            // With nothing released, the earliest drama is offered; Last needs at least one
            // matching drama.
            nextDramas.Add(mstDramas.Last());
        }

        if (releasedLastDrama != null) {
            // The focus card follows the quest of the newest released drama, or of the earliest
            // drama when none is released.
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
        HpMasterCardCostume focusCardCostume = GetCycleFocusCardCostume(eventData.id, focusCardNumber);
        return focusCardCostume;
    }

    static HpMasterCardCostume GetCycleFocusCardCostume(int sCycleId, int sNumber) {
        var sMcfcList = HpMasterManager.GetMasterData<HpMasterCycleFocusCard>();
        // Takes the first focus card entry matching both the cycle id and the number, maps its
        // card id to the card master, and applies its change state.
        var sFindCycleMcfc = sMcfcList.FirstOrDefault(pData => (pData.Value.cycleId == sCycleId && pData.Value.number == sNumber)).Value;
        var sMasterCardList = HpMasterManager.GetMasterDataCard();
        var cardMaster1 = sMasterCardList[sFindCycleMcfc.cardId];
        return HpDef.GetCardCostumeFromMasterCard(cardMaster1, sFindCycleMcfc.GetChengeState());
    }
}
