/*
 * Present-receive response: the items received, the user's currency, cards and items afterward,
 * and the IDs and reasons for presents that could not be received. IsStone lets callers pick out
 * stone entries when totalling.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class HpResponseReceivePresent
{
    public List<HpResponseReceivedItem> receivedItems = new List<HpResponseReceivedItem>();       //アイテム配列
    public HpResponseReceivePresentUserData user = new HpResponseReceivePresentUserData();        // プレゼントを受け取り後の情報
    //SAPI-464
    public HpResponseNotReceivedPresent notReceivedPresents = new HpResponseNotReceivedPresent(); //受け取れなかった情報
}

/// <summary>
/// 受け取ったアイテム情報
/// </summary>
[Serializable]
public class HpResponseReceivedItem
{
    public int itemId = -1;             // アイテムID
    public string itemType = string.Empty;         // アイテムタイプID（minor）
    public int quantity;                // 量

    // パートナー（一振）石の合計表示時の加算判定
    public bool IsStone()
    {
        // The string itemType is first mapped to a major category; only POINT items go on to the
        // ID check.
        HpDef.eMAJOR_ITEM eMajor = HpDef.SearchItemMajorTypeEnum(this.itemType);
        if (eMajor == HpDef.eMAJOR_ITEM.POINT)
        {
            // For point items the itemId is read as a point type, and both free and paid stone
            // count; a POINT item whose ID is STONE_PAID returns true, any other ID false.
            var pointType = (HpDef.ePOINT_TYPE)this.itemId;
            return (pointType == HpDef.ePOINT_TYPE.STONE_FREE || HpDef.ePOINT_TYPE.STONE_PAID == pointType);
        }
        return false;
    }
}

//_API_ 202006 _AddRemoveMethod
//ExtraMoneyRewardのサーバーnullエラー対応
[Serializable]
public class HpResponseReceivePresentUserData
{
    /// <summary>
    /// Total alongside its paid and free parts, each sent separately.
    /// </summary>
    public int stone;                       // 石（合計）
    public int stonePaid;                   // 石（課金石）
    public int stoneFree;                   // 石（無料石）
    public int money;                       // GR
    public int producePoint;                // PP
    public HpResponseCharacter[] characters;  //ニックネーム設定デフォルトキャラクター表示用
    public List<HpResponseCard> cards = new List<HpResponseCard>();
    public List<HpResponseItemSub> items = new List<HpResponseItemSub>();
}

/// <summary>
/// SAPI-464 受け取ったプレゼント情報
/// </summary>
[Serializable]
public class HpResponseNotReceivedPresent
{
    /// <summary>
    /// Both ID arrays are null unless assigned.
    /// </summary>
    public ulong[] presentIds;              // 受け取れなかった通常プレゼントのID
    public ulong[] presentUnlimitIds;       // 受け取れなかった無制限プレゼントのID
    public bool overPossessionLimitFlag;    // 所持数制限エラーフラグ
    public bool overReceivableTermFlag;     // 受取期限切れエラーフラグ
}
