/*
 * Keeps the recommended character ids for the live and classifies a character id against them. A
 * set replaces the whole list.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class HpAPICacheSaikoLive : HpAPICacheTableBase
{
	private List<int> mbrSaikoLiveRecommendCharaIds = new List<int>();

	public HpAPICacheSaikoLive( )
	{
	}

	public void SetSaikoLiveConditions(List<int> pList)
	{
		// Clearing before adding makes this a replace, not a merge.
		mbrSaikoLiveRecommendCharaIds.Clear();
		mbrSaikoLiveRecommendCharaIds.AddRange(pList);
	}

	public int GetSaikoLiveRecommendCharaNum()
	{
		return mbrSaikoLiveRecommendCharaIds.Count;
	}

	/// <summary>
	/// キャラIDを基に、該当のSAIKOコンディション、推奨キャラがいるか
	/// </summary>
	/// <param name="sCharaID"></param>
	/// <returns></returns>
	public HpDef.eSAIKO_LIVE_CONDITION GetConditionByCharaID(int sCharaID)
	{
		// Counting matches means duplicate ids still give GOOD; any id not in the list, including
		// when the list is empty, gives NONE.
		int result = mbrSaikoLiveRecommendCharaIds.Count(pId => pId == sCharaID);
		return (result > 0) ? HpDef.eSAIKO_LIVE_CONDITION.GOOD : HpDef.eSAIKO_LIVE_CONDITION.NONE;
	}
}
