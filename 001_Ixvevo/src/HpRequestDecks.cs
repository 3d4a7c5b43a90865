using UnityEngine;

/// <summary>
/// デッキリスト用リクエスト.
/// </summary>
[System.Serializable]
public class HpRequestDecks
{
	/// <summary>
	/// The user identifier.
	/// </summary>
	public uint user_id;
}
