/*
 * Lists the received rewards, reusing the live-ending item record type.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// イベント報酬受取情報
/// </summary>
[System.Serializable]
public class HpResponseEventRankingRewardCollect {
    public List<HpResponseLiveEndingItem> rewards = new List<HpResponseLiveEndingItem>(); //受け取った報酬データ
}
