/*
 * Mission row for free missions: after the base class fills the shared row parts, it adds the
 * mission's description text.
 */
using UnityEngine;
using UnityEngine.UI;

using static OrDef;

public class HpDialogWorkGroupProduceMissionFreeItem : HpDialogProduceMissionItem
{

    [SerializeField]
    [Header("Mission FreeItem UI")]
    private Text textFreeMissionDescription;

    public override void SetMissionData(HpMasterMainQuestConditionMission pMissionData, HpMasterMainQuestConditionMissionRewardItem pReward, bool bCleared = false)
    {
        base.SetMissionData(pMissionData, pReward, bCleared);
        this.textFreeMissionDescription.text = pMissionData.description;
    }

    /// <summary>
    /// Adds no checks beyond those in the base class.
    /// </summary>
    protected override void ErrorCheckObject()
    {
        base.ErrorCheckObject();
    }

};
