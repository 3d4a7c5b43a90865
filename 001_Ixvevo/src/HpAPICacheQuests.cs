/*
 * Holds one main-quest response object and lets callers add cleared quest and mission ids into its
 * lists in place, without a new response. ClearQuests drops the object, and after that AddIds does
 * nothing until SetQuests stores a new one.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class HpAPICacheQuests : HpAPICacheTableBase
{
	private HpResponseMainQuests mbrQuests;
	
	public HpAPICacheQuests()
	{
	}

	/// <summary>
	/// クエストの設定
	/// </summary>
	/// <param name="pQuests"></param>
	public void SetQuests(HpResponseMainQuests pQuests)
	{
		// Stores the reference as given, so AddIds changes the caller's object too.
		mbrQuests = pQuests;
	}

	/// <summary>
	/// クエストの取得
	/// </summary>
	/// <returns></returns>
	public HpResponseMainQuests GetQuests()
	{
		return mbrQuests;
	}

	/// <summary>
	/// クエスト追加
	/// </summary>
	/// <param name="sClearedId"></param>
	/// <param name="pClearedConditionMissionIds"></param>
	public void AddIds(int sClearedId = -1, List<int> pClearedConditionMissionIds = null)
	{
		// Ids added while nothing is stored are lost and not kept for later.
		if (mbrQuests == null)
		{
			return;
		}

		// -1 is the default and means no quest id was passed.
		if (sClearedId != -1)
		{
			List<int> mainQuestData = mbrQuests.quest.clearedIds;
			// Adds only ids not yet present, so repeated calls don't create duplicates.
			if (!mainQuestData.Contains(sClearedId))
			{
				mainQuestData.Add(sClearedId);
			}
		}

		if (pClearedConditionMissionIds != null)
		{
			List<int> conditionMissionList = mbrQuests.quest.clearedConditionMissionIds;
			// Each new mission id is appended only if the list doesn't hold it yet.
			for (int index = 0; index < pClearedConditionMissionIds.Count; ++index)
			{
				if (!conditionMissionList.Contains(pClearedConditionMissionIds[index]))
				{
					conditionMissionList.Add(pClearedConditionMissionIds[index]);
				}
			}
		}
	}

	/// <summary>
	/// クエストクリアする(クリアした時に呼び出す)
	/// </summary>
	public void ClearQuests()
	{
		mbrQuests = null;
	}
}
