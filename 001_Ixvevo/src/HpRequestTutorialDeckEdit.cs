using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// チュートリアルデッキ編集リクエスト.
/// </summary>
[System.Serializable]
public class HpRequestTutorialDeckEdit
{
	/// <summary>
	/// デッキリスト.
	/// </summary>
	public List<HpRequestDeckEditSub> decks = new List<HpRequestDeckEditSub>();

	/// <summary>
	/// 選んだフレンドのデッキID.
	/// </summary>
	public int friendDeckId;
	/// <summary>
	/// チュートリアルの状態.
	/// </summary>
	public int status;
}
