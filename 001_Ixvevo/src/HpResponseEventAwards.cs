using System;
using System.Collections.Generic;

/// <summary>
/// マラソン終了ドラマ情報
/// </summary>
[System.Serializable]
public class HpResponseMarathonAwards : HpResponseBase {
    /// <summary>
    /// Both award replies share one payload type and differ only in the field name, marathon or
    /// cycle.
    /// </summary>
    public HpResponseEventAwardData marathon; // マラソン
}

/// <summary>
/// 周回終了ドラマ情報
/// </summary>
[System.Serializable]
public class HpResponseCycleAwards : HpResponseBase {
    public HpResponseEventAwardData cycle; // 周回
}

/// <summary>
/// イベント終了ドラマ情報
/// </summary>
[System.Serializable]
public class HpResponseEventAwardData {
    /// <summary>
    /// No initializer, so this is null on a new instance.
    /// </summary>
    public List<HpResponseEventAward> awards;
}

/// <summary>
/// イベント終了報酬情報
/// </summary>
[System.Serializable]
public class HpResponseEventAward {
    public int cardId; // カードID
    public int requiringPoint; // 必要ポイント
    public int wordsType; // 設定
    public int wordsTop; // 文言高さ座標
    public int wordsRight; // 文言右余白座標
    public string words = string.Empty; // 文言
    public int priority; // ソート順
}
