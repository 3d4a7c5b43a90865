using System;

/// <summary>
/// 交換所お知らせ
/// </summary>
[System.Serializable]
public class HpResponseExchange {
    /// <summary>
    /// Arrays here have no initializer, so they are null on a new instance.
    /// </summary>
    public HpResponseExchangeCategory[] categories; // カテゴリ
}

/// <summary>
/// 交換所カテゴリ
/// </summary>
[System.Serializable]
public class HpResponseExchangeCategory {
    public int id; // カテゴリID
    public long endAt; // 終了日時(UNIXタイムスタンプ)
    public HpResponseExchangeList[] lists; // リスト
}

/// <summary>
/// 交換所リスト
/// </summary>
[System.Serializable]
public class HpResponseExchangeList {
    public int id; // リストID
    public long startAt; // 開始日時(UNIXタイムスタンプ)
    public long endAt; // 終了日時(UNIXタイムスタンプ)
    public HpResponseExchangeItem[] items; // アイテム
}

/// <summary>
/// 交換所アイテム
/// </summary>
[System.Serializable]
public class HpResponseExchangeItems {
    /// <summary>
    /// Same item shape as lists[].items, held as a bare array.
    /// </summary>
    public HpResponseExchangeItem[] exchangeItems;
}

/// <summary>
/// 交換所アイテム
/// </summary>
[System.Serializable]
public class HpResponseExchangeItem {
    public int id; // アイテムID
    public long startAt; // 開始日時(UNIXタイムスタンプ)
    public long endAt; // 終了日時(UNIXタイムスタンプ)
    /// <summary>
    /// Starts at -1, which the field note ties to the maximum exchange count, not to a remaining
    /// count.
    /// </summary>
    public int availableCount = -1; // 残交換可能回数(最大交換可能回数は-1)
}
