/*
 * Holds four deck lists: regular, marathon, saiko live and my desk. Each list defaults to empty.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// 複数人分のデッキ情報
/// </summary>
[System.Serializable]
public class HpResponseDecks {
    public List<HpResponseDecksSub> decks = new List<HpResponseDecksSub>();
    public List<HpResponseDecksSub> marathonDecks = new List<HpResponseDecksSub>();
    public List<HpResponseDecksSub> saikoLiveDecks = new List<HpResponseDecksSub>();
    public List<HpResponseDecksSub> myDeskDecks = new List<HpResponseDecksSub>();
    /// <summary>
    /// 文字参照返却関数
    /// </summary>
    /// <returns>文字列</returns>
    public override string ToString() {
        string wStr = string.Empty;

        wStr += "[HpResponseDecks]\n";
        wStr += "decks =\n";
        // Only the regular decks list is dumped; the other three lists do not appear in the
        // output.
        foreach (HpResponseDecksSub deck in this.decks) {
            wStr += deck.ToString();
        }
        return wStr;
    }
}
