using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// デッキ編集関連要求API.
/// </summary>

/// <summary>
/// デッキ編集サブ.
/// </summary>
[System.Serializable]
public class HpRequestDeckEditSub
{
	/// <summary>
	/// デッキのID.
	/// </summary>
	public ulong id;
	/// <summary>
	/// デッキの名前.
	/// </summary>
	public string name = string.Empty;

	/// <summary>
	/// デッキのカードIDリスト.
	/// </summary>
	public List<ulong> card_ids = new List<ulong>();
	// [0 ~ 10]要素数10で固定.
}

/// <summary>
/// デッキ操作（表示/編集）.
/// </summary>
[System.Serializable]
public class HpRequestDeckEdit
{
	// 構造的にはサーバー側ではdecks_attributesが妥当なのだが.
	public List<HpRequestDeckEditSub> decks = new List<HpRequestDeckEditSub>();
}
