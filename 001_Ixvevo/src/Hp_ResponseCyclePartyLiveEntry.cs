using System;
using System.Collections.Generic;
using System.Linq;

#region レスポンス

/// <summary>
/// サイクル パートライブ情報 入室応答 ~ /cycles/{id}/partyLiveEntry
/// </summary>
[Serializable]
public class HpResponseCyclePartyLiveEntry
{
    // バンド応援一覧
    public List<HpResponseCyclePartyLiveSupporter> supporters;
    /// <summary>
    /// No default is set, so this may be null.
    /// </summary>
    public HpCycleLiveEntryUser user;
    /// <summary>
    /// Extra percent applied by the LP boost.
    /// </summary>
    public float lpBoostAdditionalPercent;        // LPブースト増加率[XP-5359,SAPI-748]

    //--------

    /// <summary>
    /// 応援者一覧をバンドIDでソートする。
    /// </summary>
    public void SortSupportersByType()
    {
        // OrderBy is a stable sort, so supporters of the same type keep their server order.
        // supporters must not be null.
        this.supporters = this.supporters.OrderBy(s => s.type).ToList();
    }
}

/// <summary>
/// サイクル パートライブ情報 応援者
/// </summary>
[Serializable]
public class HpResponseCyclePartyLiveSupporter
{
    /// <summary>
    /// The value 0 means a friend, which is what IsFriend tests.
    /// </summary>
    public int type;  // 種別(0:フレンド 1:封印BAND_ROCK 2:封印BAND_POP […]
    public string name = string.Empty;   // ユーザーネーム
    public int level;                    // ユーザーレベル
    public string comment = string.Empty;  // ユーザーコメント
    public int songId;                   // 選曲したサイクル/リズキベ曲
    /// <summary>
    /// These arrays have no defaults and may be null.
    /// </summary>
    public HpResponseMedal[] medals;     // 装備中のユーザーメダル
    public HpResponseCyclePartyCard[] cards;  // カード一覧

    /// <summary>
    /// センターアイドルのカード情報を取得します。
    /// </summary>
    public HpResponseCyclePartyCard GetCenterIdolCard()
    {
        // The center idol sits in slot 2, so cards needs at least 3 entries.
        const int SLOT_INDEX_CENTER_IDOL_CARD = 2;

        return this.cards[SLOT_INDEX_CENTER_IDOL_CARD];
    }

    public bool IsFriend()
    {
        // Friend status depends only on type 0.
        return this.type == 0;
    }
}

/// <summary>
/// スタート時ユーザー情報 SAPI-386
/// </summary>
[Serializable]
public class HpCycleLiveEntryUser
{
    public HpResponseMedal[] medals;        // 装備中のユーザーメダル
    /// <summary>
    /// Unlock flag for auto play.
    /// </summary>
    public bool canPlayAutoLive;     // オートプレイ解放フラグ
}
#endregion

#region リクエスト

#endregion

#region 共通情報

/// <summary>
/// サイクル パートライブ アイドルカード
/// </summary>
[Serializable]
public class HpResponseCyclePartyCard
{
    public int cardId;                       // アイドルカードマスターID
    public int costumeId;                    // ユーザーが編成した衣装ID
    public int limitBreakingsCount;          // 限界突破回数
    /// <summary>
    /// Only a card id change sets this flag; costume changes do not.
    /// </summary>
    public bool isChanged; //変更フラグ（カードidのみ変更チェック）
}
#endregion
