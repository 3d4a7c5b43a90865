/*
 * Describes edited decks. HpResponseDeckEdit holds a list of HpResponseDecksSub, and each of those
 * has an id, a user id, a deck number, a name, and parallel lists of cards and characters. The
 * dumps nest: the edit dump prints a header and then every deck, and each deck prints its fields
 * and every card's own dump.
 */
using System.Collections.Generic;
using System;

/// <summary>
/// 手動編成異常のデッキ情報
/// </summary>
[System.Serializable]
public class HpResponseDeckEdit {
    public List<HpResponseDecksSub> decks = new List<HpResponseDecksSub>();
    /// <summary>
    /// 文字参照返却関数
    /// </summary>
    /// <returns>文字列</returns>
    public override string ToString() {
        string wStr = string.Empty;

        wStr += "[HpResponseDeckEdit]\n";
        foreach (HpResponseDecksSub deck in this.decks) {
            wStr += deck.ToString();
        }
        return wStr;
    }
}

/// <summary>
/// デッキ情報
/// </summary>
[System.Serializable]
public class HpResponseDecksSub {
    public ulong id; // ユーザーのデッキに属する id
    public uint userId; // ユーザーの id
    public int num; // デッキナンバー
    public string name = string.Empty; // デッキ名
    public List<HpResponseCard> cards = new List<HpResponseCard>(); // カード
    public List<HpResponseCharacter> characters = new List<HpResponseCharacter>(); // キャラ

    /// <summary>
    /// 文字参照返却関数
    /// </summary>
    /// <returns>文字列</returns>
    public override string ToString() {
        string wStr = string.Empty;

        wStr += "    id     = " + this.id.ToString() + "\n";
        wStr += "    userId = " + this.userId.ToString() + "\n";
        wStr += "    num    = " + this.num.ToString() + "\n";
        wStr += "    name   = " + this.name + "\n";
        // Only cards are dumped; the characters list never appears in this text.
        wStr += "    cards  =\n";
        foreach (HpResponseCard card in this.cards) {
            wStr += card.ToString();
        }
        return wStr;
    }

    /// <summary>
    /// センターカード取得
    /// </summary>
    /// <returns>カード情報</returns>
    public HpResponseCard GetCenterCard() {
        // Index 2 is the third card. With fewer than three cards, List indexing throws
        // ArgumentOutOfRangeException, so callers need a deck of at least three.
        return this.cards[2];
    }

    /// <summary>
    /// センターキャラクター取得
    /// </summary>
    /// <returns>キャラクター情報</returns>
    public HpResponseCharacter GetCenterCharacter() {
        // Uses the same third slot as GetCenterCard, so the character list needs at least three
        // entries too.
        return this.characters[2];
    }
}
