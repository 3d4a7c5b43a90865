using UnityEngine;

/// <summary>
/// フレンド一覧用リクエスト.
/// </summary>
[System.Serializable]
public class HpRequestFriend
{
	/// <summary>
	/// The user identifier.
	/// </summary>
	public uint user_id;
}
