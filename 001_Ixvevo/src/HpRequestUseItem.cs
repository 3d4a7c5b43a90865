using System;

/// <summary>
/// アイテムの使用/分解処理.
/// </summary>
[System.Serializable]
public class HpRequestUseItem
{
	/// <summary>
	/// ユーザーID.
	/// </summary>
	public uint userId;
	/// <summary>
	/// ユーザアイテムID.
	/// </summary>
	public ulong userItemId;
	/// <summary>
	/// 個数.
	/// </summary>
	public int quantity;
}
