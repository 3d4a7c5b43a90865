using UnityEngine;

/// <summary>
/// パートナーリクエスト承認.
/// </summary>
[System.Serializable]
public class HpRequestFriendAccept
{
	/// <summary>
	/// A 64-bit friendship id, not a user id.
	/// </summary>
	public ulong friendship_id;
}
