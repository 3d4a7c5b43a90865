/*
 * Mission row that adds a free-text description. SetMissionData runs the base setup first (title,
 * reward icon and count), then copies the mission's description into its own text field.
 */
using UnityEngine;
using UnityEngine.UI;

public class HpRhythmResultMissionFreeItem : HpRhythmResultMissionItem {
    [Header("Mission FreeItem UI")]

    [SerializeField]
    private Text textFreeMissionDescription;    //自由テキスト

    // Use this for initialization
    void Start() {

    }

    /// <summary>
    /// Missionデータの設定
    /// </summary>
    /// <param name="pMissionData">Missionデータ</param>
    /// <param name="pReward">Reward</param>
    public override void SetMissionData(HpMasterMainQuestConditionMission pMissionData, HpMasterMainQuestConditionMissionRewardItem pReward) {

        base.SetMissionData(pMissionData, pReward);

        textFreeMissionDescription.text = pMissionData.description;
    }
}
