using System;

/// <summary>
/// ブレイクタイム情報
/// </summary>
[System.Serializable]
public class HpResponseBreaktime {
}

/// <summary>
/// ブレイクタイムブレイクタイム情報
/// </summary>
[System.Serializable]
public class HpResponseBreaktimeBreakTime {
}

/// <summary>
/// ブレイクタイム報酬情報
/// </summary>
[System.Serializable]
public class HpResponseBreaktimeReward {
    /// <summary>
    /// Every field starts at zero or empty, so a new instance holds those defaults until filled.
    /// </summary>
    public int itemId = 0; // アイテムID
    public string itemType = string.Empty; // 種類
    public int level = 0; // レベル
    public int quantity = 0; // 数量
}
