using UnityEngine;

/// <summary>
/// 交換リスト取得リクエスト.
/// </summary>
public class HpRequestExchangeList
{
	// 交換リストID.
	public int listId;
}
