using System;

//SAPI-160 シーン移行チュートリアル対応
//SAPI-620 追加
[Serializable]
public class HpResponseUseLimitBreakItem
{
    /// <summary>
    /// No default is set, so this may be null.
    /// </summary>
    public HpResponsenUseLimitBreakUser user;

}

[Serializable]
public class HpResponsenUseLimitBreakUser
{
    /// <summary>
    /// The item and card after the limit break.
    /// </summary>
    public HpResponseItemSub item;        //アイテム情報
    public HpResponseCard card;           //カード情報
}
