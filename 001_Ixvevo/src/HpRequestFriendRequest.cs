using UnityEngine;

/// <summary>
/// パートナー申請機能リクエスト.
/// </summary>
[System.Serializable]
public class HpRequestFriendRequest
{
	/// <summary>
	/// 申請対象のUserID.
	/// </summary>
	public uint friendId;
}
