using System;
/// ==========================================
///　ResponseReceiveGratuitiesクラス群
/// ==========================================
[Serializable]
public class HpResponseReceiveGratuities
{
    /// <summary>
    /// PT受け取り合計量
    /// </summary>
    public int pointQuantity;

    /// <summary>
    /// 差し入れ送り主
    /// </summary>
    public HpResponseReceiveGratuitiesSender[] senders;
}

/// <summary>
/// One sender of a gratuity; type 0 marks a friend.
/// </summary>
[Serializable]
public class HpResponseReceiveGratuitiesSender
{
    //新規
    public int userId;
    //新規
    public string name = string.Empty;
    //新規
    public int level = 1;
    //新規
    /// 差し入れ-ID
    /// 差し入れ-ID＝0代表フレンド
    public int type;
    //新規
    /// <summary>
    /// 差し入れカード情報
    /// </summary>
    public HpResponseCyclePartyCard card;
    //新規
    public int count;
}
