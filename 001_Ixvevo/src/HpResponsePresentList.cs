/*
 * Holds the unreceived and received present lists, both empty by default, and the fields of one
 * present; entries in both lists share the HpResponsePresent type.
 */
using System;
using System.Collections.Generic;

// プレゼントリスト情報。
[Serializable]
public class HpResponsePresentList
{
	public List<HpResponsePresent> presents = new List<HpResponsePresent>();	//  未受け取りのプレゼント一覧ID順
	public List<HpResponsePresent> receivedPresents = new List<HpResponsePresent>();				//  受け取り済みのプレゼント一覧
}


[Serializable]
public class HpResponsePresent
{
	// "presents"の項目。
	public ulong	id;
	public string	itemType				= String.Empty;
	public int		quantity;
	public int		level;
	public long		createdAt;
	public long		limitedAt;
	/// <summary>
	/// Defaults to -1 rather than 0 when not assigned.
	/// </summary>
	public int		itemId					= -1;
	public string	message					= String.Empty;	// 管理者からのメッセージ

	// "receivedPresents"の項目。
	public long		receivedAt;
}
