/*
 * Builds the produce-mission dialog. A caller first stores the mission list through the static
 * SetMissionData. Start then sorts that list and clones one row per mission, from the song-score
 * template or the free template. Each row gets the mission, the first reward master entry whose
 * reward set id matches (or null), and whether the mission's key id is in the locally stored
 * cleared list.
 */
using System.Linq;
using System.Collections.Generic;

using UnityEngine;

using static OrDef;

public class HpDialogWorkGroupProduceMission : MonoBehaviour
{

    [SerializeField]
    private RectTransform missionListItemParent;

    [SerializeField]
    private HpDialog dialogThis;

    [SerializeField]
    private HpButtonEX buttonCloseDialog;

    [SerializeField]
    private HpDialogProduceMissionItem itemFreeToClone;

    [SerializeField]
    private HpDialogProduceMissionItem itemScoreToClon;

    /// <summary>
    /// This shared static input must be set before Start runs, because Start reads it directly.
    /// </summary>
    public static List<HpMasterMainQuestConditionMission> s_MissionList = null;

    void Start()
    {
        buttonCloseDialog.OnClickUp(dialogThis.CloseDialog);

        // List.Sort reorders in place with the element type's default comparison, so the caller's
        // list is reordered too.
        s_MissionList.Sort();

        for (int i = 0; i < s_MissionList.Count; ++i)
        {
            var iremCopy = i;

            // FirstOrDefault yields null when no reward entry has this mission's reward set id.
            var reward = HpMasterManager.GetMasterData<HpMasterMainQuestConditionMissionRewardItem>().Values.FirstOrDefault(pReward => pReward.rewardSetId == s_MissionList[iremCopy].rewardSetId);
            bool isSongMission = s_MissionList[iremCopy].IsMissionTypeSong();

            HpDialogProduceMissionItem pItem = CreateMissionListItem(isSongMission);

            // The cleared-id list is reloaded on each pass. A mission counts as cleared when its
            // key id, cast to int, appears in it.
            var clearMissionKeyList = HpScreenWorkGroup.LoadInputParamByLocal().clearedMissionIdsCondition;
            bool cleared = clearMissionKeyList.Any(id => id == (int)s_MissionList[i].keyId);

            pItem.SetMissionData(s_MissionList[iremCopy], reward, cleared);

        }

    }

    /// <summary>
    /// Clones the score template for song missions and the free template otherwise. The clone is
    /// parented under the list with zero local position and unit scale, then activated.
    /// </summary>
    private HpDialogProduceMissionItem CreateMissionListItem(bool bIsSongMission)
    {
        HpDialogProduceMissionItem item = null;
        if (bIsSongMission == true)
        {
            item = Instantiate(itemScoreToClon);
        }
        else
        {
            item = Instantiate(itemFreeToClone);
        }

        item.transform.SetParent(missionListItemParent);
        item.transform.localPosition = Vector3.zero;
        item.transform.localScale = Vector3.one;

        item.gameObject.SetActive(true);

        // Both templates are hidden after each clone so that only the clones show; the new clone
        // is a separate object and stays active.
        itemScoreToClon.gameObject.SetActive(false);
        itemFreeToClone.gameObject.SetActive(false);

        return item;
    }

    /// <summary>
    /// Keeps the caller's list reference for the next Start to use.
    /// </summary>
    public static void SetMissionData(List<HpMasterMainQuestConditionMission> pMissionList)
    {
        s_MissionList = pMissionList;
    }
}
