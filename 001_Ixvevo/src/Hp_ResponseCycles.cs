/*
 * Cycle list response and each cycle's data, whose GetStatus places the current server time in the
 * event's four timestamp windows.
 */
using System;
using System.Collections.Generic;

#region 応答

/// <summary>
/// Top-level wrapper; the list starts empty, not null.
/// </summary>
[Serializable]
public class HpResponseCycles
{
    /// <summary>
    /// サイクル一覧
    /// </summary>
    public List<HpResponseCycleData> cycles = new List<HpResponseCycleData>();
}

/*
 * レスポンス
 */
[Serializable]
public class HpResponseCycleData : HpResponseEvent
{
    public bool isRanking;                      // ランキング報酬配布（0:配布しない 1:配布する）
    public int characterWordSetId;              // キャラクターワードセットID
    public int focusCardLevelSetId;             // 集中TRY用カードレベルセットID
    public int levelSetId;                      // イベントレベルセットID
    public int boostSetId;                      // ブースト倍率セットID
    public int performanceCoefficientSetId;     // 演出条件セットID
    public int autoLiveRouletteDifficultySetId; // オートLIVE ルーレットセット ID

    public string challengeImagePath = string.Empty;      // 挑戦タブ用の専用バナー画像（未設定の場合はnull）
    public string encoreImagePath = string.Empty;         // アンコール用の専用バナー画像（未設定の場合はnull）
    public string eventImagePath = string.Empty;          // 告知バナー・TOPバナーの場合は単体ページ上部バナー画像
    public string partyLiveImagePath = string.Empty;      // パートライブで利用する背景画像

    /// <summary>
    /// イベント状態
    /// </summary>
    public HpDef.eEVENT_STATUS GetStatus()
    {
        long time = HpAPIManager.GetServerTime();
        long startTime = this.startAt;
        long endTime = this.endAt;
        long collectEndTime = this.collectingEndAt;
        long openCloseEndTime = this.openCloseEndAt;

        // Windows are half-open and checked in order: start ≤ t < end is OPEN, end ≤ t <
        // collectingEnd is AGGREGATING, collectingEnd ≤ t < openCloseEnd is ACCEPTING_REWARD.
        if (time >= startTime && time < endTime) { return HpDef.eEVENT_STATUS.OPEN; }
        if (time >= endTime && time < collectEndTime) { return HpDef.eEVENT_STATUS.AGGREGATING; }
        if (time >= collectEndTime && time < openCloseEndTime) { return HpDef.eEVENT_STATUS.ACCEPTING_REWARD; }
        // Times before startAt or from openCloseEndAt on land here; with start 100, end 200,
        // collect 300 and openClose 400, time 50 and 400 give CLOSE and 250 gives AGGREGATING.
        return HpDef.eEVENT_STATUS.CLOSE;
    }
}
#endregion
