using UnityEngine;

/// <summary>
/// カード表示API用リクエスト.
/// </summary>
[System.Serializable]
public class HpRequestCards
{
	/// <summary>
	/// The user identifier.
	/// </summary>
	public uint user_id;
}
