/*
 * Gathers login bonus responses in one list that callers append to, read and empty.
 */
using System.Collections.Generic;
using UnityEngine;

public class HpAPICacheLoginBonus : HpAPICacheTableBase
{
	private List<HpResponseLoginBonuses> mbrLoginBonuses = new List<HpResponseLoginBonuses>();

	public HpAPICacheLoginBonus()
	{
	}

	/// <summary>
	/// ログインボーナスデータ追加
	/// </summary>
	/// <param name="pLoginBonuses"></param>
	public void AddData(List<HpResponseLoginBonuses> pLoginBonuses)
	{
		// Appends rather than replaces, so calling it twice without ClearData keeps both batches,
		// duplicates included.
		mbrLoginBonuses.AddRange(pLoginBonuses);
	}

	/// <summary>
	/// ログインボーナスデータ取得
	/// </summary>
	/// <returns></returns>
	public List<HpResponseLoginBonuses> GetData()
	{
		// Returns the stored list itself, so a caller's changes to it change the cache.
		return mbrLoginBonuses;
	}

	/// <summary>
	/// データのクリア
	/// </summary>
	public void ClearData()
	{
		mbrLoginBonuses.Clear();
	}
}
