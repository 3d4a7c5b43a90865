/*
 * Holds promotion pages, each an id with an ordered array of card ids.
 */
using System;

[Serializable]
public class HpResponsePromotions
{
	// キャラ・衣装紹介ページ情報.
	public Promotions[] promotions;
}

[Serializable]
public class Promotions
{
	// キャラ・衣装紹介ページID.
	public int id;

	// キャラ・衣装の届く順のカードID.
	public int[] cardIds;
}
