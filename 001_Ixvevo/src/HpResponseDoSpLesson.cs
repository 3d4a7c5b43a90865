/*
 * Describes an SP lesson result: the updated card, a user block, a list of rewards and a list of
 * supporters. The user block holds stone counts (a total plus free and paid), held items and
 * released songs. Every list and sub-object starts non-null.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// 実行したSPレッスン情報
/// </summary>
[System.Serializable]
public class HpResponseDoSpLesson {
    public HpResponseCard card = new HpResponseCard();
    public HpResponseSpLessonUser user = new HpResponseSpLessonUser();
    public List<HpResponseSpLessonRewards> rewards = new List<HpResponseSpLessonRewards>();
    public List<HpResponseSpLessonSupporters> supporters = new List<HpResponseSpLessonSupporters>();
}

/// <summary>
/// ユーザー情報
/// </summary>
[System.Serializable]
public class HpResponseSpLessonUser {
    public int stones;
    public int stoneFree;
    public int stonePaid;
    public List<HpResponseItemSub> items = new List<HpResponseItemSub>();
    public List<HpResponseSongInfo> releasedSongs = new List<HpResponseSongInfo>();
}

/// <summary>
/// 獲得報酬
/// </summary>
[System.Serializable]
public class HpResponseSpLessonRewards {
    /// <summary>
    /// Reward entries use the itemId, itemType, level and quantity shape with zero and empty
    /// defaults.
    /// </summary>
    public int itemId = 0; // アイテムID
    public string itemType = string.Empty; // 種類
    public int level = 0; // レベル
    public int quantity = 0; // 数量
}

/// <summary>
/// 支援割り当て情報
/// </summary>
[System.Serializable]
public class HpResponseSpLessonSupporters {
    public int id;
    public int characterId;
}
