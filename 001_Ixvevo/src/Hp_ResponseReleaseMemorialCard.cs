/*
 * Memorial card release response nesting a user block with the card record, item and point; none
 * of these references has a default, so each is null unless filled.
 */
using System;

//マスターデータ追加
//SAPI-285
/// ==========================================
/// ResponseReleaseMemorialCardクラス群
/// ==========================================
[Serializable]
public class HpResponseReleaseMemorialCard
{
    public HpResponseReleaseMemorialCardUser user;  // ユーザー情報
}

[Serializable]
public class HpResponseReleaseMemorialCardUser
{
    public HpResponseUserMemorialCard memorialCard; // メモリアルカード情報
    public HpResponseItemSub item;                  // アイテム情報
    public HpResponsePoint point;                   // ポイント情報
}

[Serializable]
public class HpResponseUserMemorialCard
{
    public int id;                                  // メモリアルカード管理ID
    public int memorialCardId;                      // メモリアルカードマスターID
    /// <summary>
    /// Comment IDs as strings; null unless assigned.
    /// </summary>
    public string[] comments;                       // PアイドルメモリアルのコメントID配列
}
