/*
 * Holds the marathon response list and answers lookups on it. Lookup by id and the two filters
 * read this list, and the filters ask HpDef about each entry's id. SetMarathonsData replaces the
 * whole list.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class HpAPICacheMarathon : HpAPICacheTableBase
{
	private List<HpResponseMarathonData> mbrMarathonsList = new List<HpResponseMarathonData>();			// データ

	public HpAPICacheMarathon()
	{

	}

	/// <summary>
	/// キャッシュ確認
	/// </summary>
	/// <returns></returns>
	public bool Cached()
	{
		// True once a set has stored at least one marathon; an empty list counts as not cached.
		return (!HpDef.IsNullOrEmpty(mbrMarathonsList));
	}

	/// <summary>
	/// マラソンデータテーブル設定
	/// </summary>
	/// <param name="pMarathonList"></param>
	public void SetMarathonsData(List<HpResponseMarathonData> pMarathonList)
	{
		// Clearing first makes this a full replace, so entries absent from the new response
		// disappear.
		mbrMarathonsList.Clear();
		mbrMarathonsList.AddRange(pMarathonList);
	}

	/// <summary>
	/// マラソンデータ検索
	/// </summary>
	/// <param name="sMarathonsId"></param>
	/// <returns></returns>
	public HpResponseMarathonData SearchMarathonData(int sMarathonsId)
	{
		// Returns null both when nothing is cached and, through FirstOrDefault, when no entry has
		// the id.
		if (mbrMarathonsList == null || mbrMarathonsList.Count <= 0)
		{
			return null;
		}

		// The first entry in list order with a matching id wins if ids repeat.
		HpResponseMarathonData lMarathon = mbrMarathonsList.FirstOrDefault((HpResponseMarathonData pMarathon) => pMarathon.id == sMarathonsId);

		return lMarathon;
	}

	/// <summary>
	/// 最新のマラソンをすべて取得する
	/// </summary>
	/// <returns></returns>
	public List<HpResponseMarathonData> SearchLatestMarathonData()
	{
		// Builds a new list on each call, keeping the order of the stored entries.
		List<HpResponseMarathonData> lMarathonList = mbrMarathonsList.Where((HpResponseMarathonData pMarathon) => HpDef.CheckAccessibleMarathonEvent(pMarathon.id)).ToList();
		return lMarathonList;
	}

	/// <summary>
	/// 開催中のマラソンをすべて取得する
	/// </summary>
	/// <returns></returns>
	public List<HpResponseMarathonData> FindHoldingMarathonData()
	{
		List<HpResponseMarathonData> lMarathonList = mbrMarathonsList.Where((HpResponseMarathonData pMarathon) => HpDef.CheckHoldingMarathonEvent(pMarathon.id)).ToList();
		return lMarathonList;
	}
}
