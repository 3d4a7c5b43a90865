/*
 * Carries one list of held item records, which defaults to empty.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// プロデューサー支援確認情報
/// </summary>
[System.Serializable]
public class HpResponseConfirmSupportProducer {
    public List<HpResponseItemSub> items = new List<HpResponseItemSub>(); // 所持アイテム
}
