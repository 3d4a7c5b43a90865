using System;
using UnityEngine;

/// <summary>
/// type is a string key that must match what the server expects.
/// </summary>
[Serializable]
public class HpRequestDoSpLesson
{
	//ユーザーID.
	public uint user_id;

	//カードID.
	public ulong userCardId;

	//スター石.
	public int stone;

	//マスID.
	public int cell_id;

	//イベント管理文字列.
	public string type = string.Empty;
}
