using UnityEngine;

/// <summary>
/// 交換リクエスト
/// </summary>
public class HpRequestExchangeTrade
{
	// 交換アイテムID.
	public int exchangeItemId;
	// 必要個数.
	public int count;
}
