/// <summary>
/// 手動編成異常のデッキ情報
/// </summary>
[System.Serializable]
public class HpResponseDeck {
    public HpResponseDecksSub deck = new HpResponseDecksSub();
    /// <summary>
    /// 文字参照返却関数
    /// </summary>
    /// <returns>文字列</returns>
    public override string ToString() {
        string wStr = string.Empty;

        wStr += "[HpResponseDeck]\n";
        // Appends the deck's own dump, so the output is the header line followed by the deck's
        // fields and cards.
        wStr += this.deck.ToString();
        return wStr;
    }
}
