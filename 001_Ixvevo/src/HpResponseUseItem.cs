/*
 * Item-use response returning the item list and the user's status points afterward.
 */
using System;
using System.Collections.Generic;

/// ==========================================
/// ResponseUseItemクラス群
/// ==========================================
// SAPI-659
//XP-7268対応
[Serializable]
public class HpResponseUseItem
{
    // itemsは g_ItemMasterData（HpObjectDataManager.cs） にセットされる
    public List<HpResponseItemSub> items = new List<HpResponseItemSub>();           // アイテム情報
    /// <summary>
    /// Its ap and lp fields stay -1 when absent; check the Validate methods.
    /// </summary>
    public HpResponseStatusPoints user = new HpResponseStatusPoints();      // ユーザー情報
}
