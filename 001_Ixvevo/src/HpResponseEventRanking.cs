using System;
using System.Collections.Generic;

/// <summary>
/// ランク情報
/// </summary>
[System.Serializable]
public class HpResponseEventRanking {
    public List<HpResponseEventRanker> rankers = new List<HpResponseEventRanker>();
}

/// <summary>
/// ランカー情報
/// </summary>
[System.Serializable]
public class HpResponseEventRanker {
    public int id; // ユーザーID
    public string name = string.Empty; // ユーザー名
    public int level; // レベル
    public HpResponseMedal[] configuredMedals; // 表示する勲章
    /// <summary>
    /// card and competition have no initializer and are null on a new instance.
    /// </summary>
    public HpResponseCard card; // 設定カード
    public HpResponseEventRank competition; // コンペ情報
}

/// <summary>
/// イベントランク情報
/// </summary>
[System.Serializable]
public class HpResponseEventRank {
    public int totalPoint;
    public int ranking;
}
