/*
 * Work-quest data types: each work names its type and the user cards assigned to it, a
 * previous-result wrapper lists works, and a works-result wrapper lists deck-style cards. User
 * cards carry motivation before and after, feeling, result and rewards.
 */
using System;
using System.Collections.Generic;

/// ==========================================
/// ResponseQuestsWorks
/// ==========================================
[Serializable]
public class HpResponseQuestsWork
{
    public int id;
    public string name = string.Empty;
    public int workType;
    /// <summary>
    /// Cards assigned to this work, starting as an empty list.
    /// </summary>
    public List<HpResponseQuestsUserCard> userCards = new List<HpResponseQuestsUserCard>();
}

[Serializable]
public class HpResponseQuestsPrevResult
{
    public List<HpResponseQuestsWork> works = new List<HpResponseQuestsWork>();
}

[Serializable]
public class HpResponseQuestsWorksResult
{
    /// <summary>
    /// Holds the deck card type, not the HpResponseQuestsUserCard used inside each work.
    /// </summary>
    public List<HpResponseQuestsCard> userCards = new List<HpResponseQuestsCard>();
}

[Serializable]
public class HpResponseQuestsUserCard
{
    /**
     * ユーザカードID
     */
    public ulong id;
    /// <summary>
    /// ユーザーID
    /// </summary>
    public uint userId;
    /**
     * カードID
     */
    public int cardId;
    /**
     * 経験値
     */
    public int exp;

    /**
     * レベル
     */
    public int level;

    /**
     * 限界突破回数
     */
    public int limiBreakingsCount;

    /**
     * 作成日時(epochmillsec)
     */
    public long createdAt;                // 作成日時

    /**
     * やる気
     */
    public float motivation;              // やる気

    /// SAPI-625
    public float motivationBefore;        // 変化前やる気

    public bool closingPartyEventExists;  // Closingでイベント演出ありフラグ

    /**
     *ワークの感情
     */
    public int feeling;                   // ワークの感情

    /**
     * ワークの結果
     */
    public int result;                    // ワークの結果

    public int hopeWorkType;              // SAPI-620 指定のワーク種別（ProduceDesireType）
    /// <summary>
    /// Rewards earned by this card; starts as an empty list.
    /// </summary>
    public List<HpResponseQuestsGotItem> gotItems = new List<HpResponseQuestsGotItem>();    // 報酬
}

[Serializable]
public class HpResponseQuestsAbilityBonus
{
    /// <summary>
    /// Ability bonus percentages per stat, each 0 unless set.
    /// </summary>
    public float vocalPercent;
    public float dancePercent;
    public float visualPercent;
}

[Serializable]
public class HpResponseQuestsGotItem
{
    public int itemId;
    public int quantity;
    /// <summary>
    /// Item type is a string key, empty by default.
    /// </summary>
    public string itemType = string.Empty;
}
