using UnityEngine;

/// <summary>
/// パートナー削除機能.
/// </summary>
[System.Serializable]
public class HpRequestFriendDelete
{
	/// <summary>
	/// Same id type as the accept request.
	/// </summary>
	public ulong friendship_id;
}
