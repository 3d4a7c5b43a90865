/// <summary>
/// 一人分のカード情報
/// </summary>
[System.Serializable]
public class HpResponseCardDetail {
    /// <summary>
    /// Starts with an empty card, so the field is not null on a new instance.
    /// </summary>
    public HpResponseCard card = new HpResponseCard();
}
