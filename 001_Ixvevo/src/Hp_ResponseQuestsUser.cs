using System;
using System.Collections.Generic;

[Serializable]
public class HpResponseQuestsUser
{
    /// <summary>
    /// Pre-built so that reading deck fields never hits null when the reply omits it.
    /// </summary>
    public HpResponseQuestsDeck deck = new HpResponseQuestsDeck();
}

[Serializable]
public class HpResponseQuestsDeck
{
    /// <summary>デッキID</summary>
    public ulong id;
    /// <summary>ユーザID</summary>
    public uint userId;
    /// <summary>デッキ数つまり番号</summary>
    public int num;
    /// <summary>デッキ名</summary>
    public string name = string.Empty;
    /// <summary>カード一覧</summary>
    public List<HpResponseQuestsCard> cards = new List<HpResponseQuestsCard>();
}

[Serializable]
public class HpResponseQuestsCard
{
    /// <summary>
    /// ユーザーカードテーブルID
    /// </summary>
    public ulong id;
    /// <summary>
    /// ユーザーテーブルID
    /// </summary>
    public uint userId;
    /// <summary>
    /// カードマスターID
    /// </summary>
    public int cardId;
    /// <summary>
    /// 経験値
    /// </summary>
    public int exp;
    /// <summary>
    /// レベル
    /// </summary>
    public int level;
    /// <summary>
    /// やる気
    /// </summary>
    public float motivation;
    /// <summary>
    /// 限界突破回数
    /// </summary>
    public int limitBreakingsCount;
    /// <summary>
    /// 作成日時(epochmillsec)
    /// </summary>
    public long createdAt;                // 作成日時
    /// <summary>
    /// 能力値ボーナス
    /// </summary>
    public HpResponseQuestsAbilityBonus abilityBonus = new HpResponseQuestsAbilityBonus();

}
