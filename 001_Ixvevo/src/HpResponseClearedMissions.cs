/*
 * Holds the ids of missions that were cleared and turns them into an achievement dialog.
 * ReqMissionAchieveDialog wraps each cleared mission in an HpAchieveMissionDetailData, passes that
 * list to HpDialogAchieveMission, and then requests the MISSION_ACHIEVE dialog through
 * HpUIManager.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// クリア済みミッション情報
/// </summary>
[System.Serializable]
public class HpResponseClearedMissions {
    public List<HpResponseClearedMission> clearedMissions;

    /// <summary>
    /// クリア済みミッション詳細データ作成
    /// </summary>
    /// <returns>クリア済みミッション詳細データ</returns>
    public List<HpAchieveMissionDetailData> CreateAchieveMissionDetailData() {
        var achieveDetails = new List<HpAchieveMissionDetailData>();
        // clearedMissions has no initializer, so this loop needs the list to be set.
        // ReqMissionAchieveDialog checks for null before it calls here.
        for(var i = 0; i < this.clearedMissions.Count; i++) {
            achieveDetails.Add(new HpAchieveMissionDetailData(this.clearedMissions[i]));
        }

        return achieveDetails;
    }

    /// <summary>
    /// ミッション達成ダイアログ呼び出し
    /// </summary>
    public void ReqMissionAchieveDialog() {
        // A null or empty list requests no dialog at all.
        if (this.clearedMissions != null && this.clearedMissions.Count > 0) {
            // ダイアログを表示
            HpDialogAchieveMission.SetInputParam(this.CreateAchieveMissionDetailData(), null);
            HpUIManager.ReqDialog(HpDef.eDIALOGPATHTYPE.MISSION_ACHIEVE, null, true);
        }
    }
}

/// <summary>
/// クリア済みミッション情報
/// </summary>
[System.Serializable]
public class HpResponseClearedMission {
    public int id; // ミッションのマスター id
}
