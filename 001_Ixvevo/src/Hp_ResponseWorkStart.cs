/*
 * Work-start response: tutee flag, status, reserved weeks, and the user's status points after the
 * start.
 */
using System;
using System.Collections.Generic;

/// ==========================================
/// ResponseWorkStartクラス群
/// ==========================================
//SAPI-108 クエストスキップ
[Serializable]
public class HpResponseWorkStart
{
    //SAPI-160 シーン移行チュートリアル対応
    public bool isTutee;
    public int status;

    //SAPI-108 クエストスキップ  //予約済み
    public List<HpResponseWorkStartReservedWeek> reservedWeeks = new List<HpResponseWorkStartReservedWeek>();
    /// <summary>
    /// Status points stay -1 when absent; use the Validate methods.
    /// </summary>
    public HpResponseStatusPoints user = new HpResponseStatusPoints();
}

//SAPI-108 クエストスキップ
[Serializable]
public class HpResponseWorkStartReservedWeek
{
    public int weekNum;                         // 週数
    /// <summary>
    /// These three lists have no default and are null unless assigned, unlike reservedWeeks.
    /// </summary>
    public List<int> assignments;               // 設定数
    public List<int> feelings;                  // 感情
    public List<int> desiredWorkTypes;          // 希望ワークタイプ
    public bool hasRewards;                     // 報酬有無
    public bool isUpgrade;                      // 昇格
    public bool hasChallenge;                   // 挑戦可能有無
}
