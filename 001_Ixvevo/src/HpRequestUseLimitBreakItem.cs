using UnityEngine;

/// <summary>
/// カードレアリティ進化のためにプロモーションアイテムを使用する.
/// </summary>
[System.Serializable]
public class HpRequestUseLimitBreakItem
{
	/// <summary>
	/// カードID.
	/// </summary>
	public ulong userCardId;

	/// <summary>
	/// アイテム消費数.
	/// </summary>
	public int additionalLimitBreakingsCount;
}
