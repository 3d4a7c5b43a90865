using UnityEngine;

/// <summary>
/// MV開始.
/// </summary>
[System.Serializable]
public class HpRequestMVStarting
{
	/// <summary>
	/// 曲のID.
	/// </summary>
	public int songId;
	/// <summary>
	/// デッキのID.
	/// </summary>
	public ulong deckId;
}
