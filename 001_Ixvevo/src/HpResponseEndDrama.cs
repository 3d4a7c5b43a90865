using System;
using System.Collections.Generic;

/// <summary>
/// 終了ドラマ情報
/// </summary>
[System.Serializable]
public class HpResponseEndDrama {
    /// <summary>
    /// Starts as an empty list on a new instance.
    /// </summary>
    public List<HpResponseEndDramaItem> rewards = new List<HpResponseEndDramaItem>();
}

/// <summary>
/// 終了ドラマアイテム情報
/// </summary>
[System.Serializable]
public class HpResponseEndDramaItem {
    public int itemId; // 獲得アイテム ID
    public int quantity; // 数量
    public int level; // カードレベル
    public string itemType = string.Empty; // 種類
}
