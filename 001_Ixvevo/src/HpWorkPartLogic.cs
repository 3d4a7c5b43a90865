/*
 * Runs one week of work assignment. It places characters on works and rates each against its
 * feeling and desired work, which gives the next motivation, trust and pair experience. It also
 * orders works for presentation and grades the motivation gain. Models come from the work screen
 * in Initialize, or are passed to Reload after deserialization. The steps depend on one another's
 * output: scoring reads the feelings set by DecideIdolsFeeling and the groups built by
 * UpdateAssignInfo from the assigned works.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class HpWorkPartLogic
{
	private HpWorkPartQuestModel	mbrQuestModel;
	private HpWorkPartIdolModel[]	mbrIdolModels;
	private HpWorkPartWorkModel[]	mbrWorkModels;
	private HpWorkPartKizunaModels	mbrKizunaModels;
	private HpWorkPartInputParam	mbrInputParam;
	private HpMasterQuestMotivaion	mbrMstMotivation;
	/// <summary>
	/// For each work index, the idols assigned to it; UpdateAssignInfo rebuilds it, and scoring and
	/// ordering read it.
	/// </summary>
	private List<HpWorkPartIdolModel>[]	mbrAssignInfo;
	[SerializeField]
	private List<HpWorkPartIdolModel>	_mbrAssignInfo0;
	[SerializeField]
	private List<HpWorkPartIdolModel>	_mbrAssignInfo1;
	[SerializeField]
	private List<HpWorkPartIdolModel>	_mbrAssignInfo2;
	[SerializeField]
	private List<HpWorkPartIdolModel>	_mbrAssignInfo3;
	[SerializeField]
	private List<int>	mbrSortedWorkIndexList;
	/// <summary>
	/// A permutation of idol indices used as the draw order for auto-assignment; it starts as
	/// 0,1,2,… and is reshuffled on each assignment.
	/// </summary>
	[SerializeField]
	private Int32[]	mbrCharacterOrders;
	
	public void Initialize(HpMasterQuestMotivaion pMstMotivation)
	{
		mbrMstMotivation = pMstMotivation;
		// Takes the shared models from the work screen instance and sizes one list per work, each
		// with room for every idol.
		mbrQuestModel = HpScreenWorkGroup.I.GetQuestModel();
		mbrIdolModels = HpScreenWorkGroup.I.GetIdolModels();
		mbrWorkModels = HpScreenWorkGroup.I.GetWorkModels();
		mbrKizunaModels = HpScreenWorkGroup.I.GetKizunaModels();
		mbrInputParam = HpScreenWorkGroup.I.GetWorkParam();
		mbrAssignInfo = new List<HpWorkPartIdolModel>[mbrWorkModels.Length];
		mbrSortedWorkIndexList = new List<int>(mbrWorkModels.Length);
		for (int i = 0; i < mbrAssignInfo.Length; i++)
		{
			mbrAssignInfo[i] = new List<HpWorkPartIdolModel>(mbrIdolModels.Length);
		}
		mbrCharacterOrders = new int[mbrIdolModels.Length];
		for (int i = 0; i < mbrCharacterOrders.Length; i++)
		{
			mbrCharacterOrders[i] = i;
		}
	}
	
	public void Reload(HpMasterQuestMotivaion pMstMotivation, HpWorkPartQuestModel pQuestModel, HpWorkPartIdolModel[] pIdolModels, HpWorkPartWorkModel[] pWorkModels, HpWorkPartKizunaModels pKizunaModels, HpWorkPartInputParam pInputParam)
	{
		mbrMstMotivation = pMstMotivation;
		mbrQuestModel = pQuestModel;
		mbrIdolModels = pIdolModels;
		mbrWorkModels = pWorkModels;
		mbrKizunaModels = pKizunaModels;
		mbrInputParam = pInputParam;
		mbrAssignInfo = new List<HpWorkPartIdolModel>[mbrWorkModels.Length];
		// Restores the lists saved by PreSerialize, then replaces each deserialized idol with the
		// live model of the same GetIndex. This makes later reference comparisons and updates
		// reach the current objects.
		mbrAssignInfo[0] = _mbrAssignInfo0;
		mbrAssignInfo[1] = _mbrAssignInfo1;
		mbrAssignInfo[2] = _mbrAssignInfo2;
		mbrAssignInfo[3] = _mbrAssignInfo3;
		for (int workIndex = 0; workIndex < mbrAssignInfo.Length; workIndex++)
		{
			for (int slot = 0; slot < mbrAssignInfo[workIndex].Count; slot++)
			{
				for (int idolIndex = 0; idolIndex < pIdolModels.Length; idolIndex++)
				{
					if (mbrAssignInfo[workIndex][slot].GetIndex() == pIdolModels[idolIndex].GetIndex())
					{
						mbrAssignInfo[workIndex][slot] = pIdolModels[idolIndex];
					}
				}
			}
		}
	}
	
	public void PreSerialize()
	{
		// Must run before serialization so the saved fields match the current grouping.
		_mbrAssignInfo0 = mbrAssignInfo[0];
		_mbrAssignInfo1 = mbrAssignInfo[1];
		_mbrAssignInfo2 = mbrAssignInfo[2];
		_mbrAssignInfo3 = mbrAssignInfo[3];
	}
	
	public Boolean Validate()
	{
		// Valid only with exactly five character orders.
		return mbrSortedWorkIndexList != null && mbrCharacterOrders != null && mbrCharacterOrders.Length == 5;
	}
	
	public void Reset()
	{
		ResetIdolModels();
		ResetKizunaModels();
	}
	
	public void ResetKizunaModels()
	{
		HpWorkPartKizunaModel[] kizunas = mbrKizunaModels.GetKizunas();
		for (int i = 0; i < kizunas.Length; i++)
		{
			kizunas[i].Reset();
		}
	}
	
	public void ResetIdolModels()
	{
		for (int i = 0; i < mbrIdolModels.Length; i++)
		{
			mbrIdolModels[i].Reset();
		}
	}
	
	public void ResetTrust()
	{
		for (int i = 0; i < mbrIdolModels.Length; i++)
		{
			mbrIdolModels[i].SetAcruieTrustExpNext(0);
		}
	}
	
	public List<HpWorkPartIdolModel>[] GetAssignInfo()
	{
		return mbrAssignInfo;
	}
	
	public void DecideIdolsFeeling()
	{
		// Feelings and desired work types are indexed by idol, and each desired work type is an
		// index into the work models.
		List<int> feelings = mbrQuestModel.GetCurrentReservedWeekParam().feelings;
		for (int i = 0; i < feelings.Count; i++)
		{
			HpDef.eIDOL_FEELING feeling = (HpDef.eIDOL_FEELING)feelings[i];
			mbrIdolModels[i].SetFeeling(feeling);
			int desiredWorkType = mbrQuestModel.GetCurrentReservedWeekParam().desiredWorkTypes[i];
			mbrIdolModels[i].SetDesiredWork(mbrWorkModels[desiredWorkType]);
		}
	}
	
	public void AssignIdolsToWorksWithoutSelected()
	{
		// Fills each work with the number of idols given in the week's assignments, taking
		// unselected idols in shuffled order. The selected idol's work is left as it was.
		// orderIndex carries across works, so no idol is placed twice; the counts plus the
		// selected idols must fit in the idol count. Example: counts [2,0,1,1], order [3,0,4,1,2],
		// idol 0 selected: work 0 gets idols 3 and 4, work 2 gets 1, and work 3 gets 2.
		List<int> assignments = mbrQuestModel.GetCurrentReservedWeekParam().assignments;
		SortCharaOrdersAtRandom();
		int orderIndex = 0;
		for (int workIndex = 0; workIndex < assignments.Count; workIndex++)
		{
			int remaining = assignments[workIndex];
			while (remaining > 0)
			{
				int characterIndex = mbrCharacterOrders[orderIndex];
				if (mbrIdolModels[characterIndex].GetIsSelected())
				{
					orderIndex++;
				}
				else
				{
					mbrIdolModels[characterIndex].SetAssignedWork(mbrWorkModels[workIndex]);
					orderIndex++;
					remaining--;
				}
			}
		}
	}
	
	public void UpdateAssignInfo()
	{
		// Groups idols by reference to their assigned work; an idol whose work is not one of the
		// work models goes in no list.
		for (int i = 0; i < mbrAssignInfo.Length; i++)
		{
			mbrAssignInfo[i].Clear();
		}
		for (int idolIndex = 0; idolIndex < mbrIdolModels.Length; idolIndex++)
		{
			HpWorkPartWorkModel assignedWork = mbrIdolModels[idolIndex].GetAssignedWorkModel();
			for (int workIndex = 0; workIndex < mbrWorkModels.Length; workIndex++)
			{
				if (ReferenceEquals(assignedWork, mbrWorkModels[workIndex]))
				{
					mbrAssignInfo[workIndex].Add(mbrIdolModels[idolIndex]);
					break;
				}
			}
		}
	}
	
	public void CalcAndSetNextParameters(HpWorkPartWorkModel pSelectedWork, Boolean isSimulation)
	{
		// Clears earlier pair and trust grants first so that only this call's results remain.
		ResetKizunaModels();
		ResetTrust();
		for (int workIndex = 0; workIndex < mbrAssignInfo.Length; workIndex++)
		{
			List<HpWorkPartIdolModel> idols = mbrAssignInfo[workIndex];
			for (int i = 0; i < idols.Count; i++)
			{
				HpWorkPartIdolModel idol = idols[i];
				int motivation = idol.GetMotivation().Get(false);
				// Next motivation is current plus base plus the result bonus plus the group-size
				// bonus. For example, 40 + 10 + 20 (matched, good) + 5 (duet) = 75. Set floors a
				// negative total at 0.
				motivation += mbrMstMotivation.basePoint;
				eSELECTED_IDOL_RESULT result = JudgeResultType(idol, isSimulation);
				if (result == eSELECTED_IDOL_RESULT.MATCHED_AND_FEELING_SPECAIL)
				{
					motivation += mbrMstMotivation.onMatchedSpecialFeeling;
				}
				else if (result == eSELECTED_IDOL_RESULT.MATHCED_AND_FEELING_GOOD)
				{
					motivation += mbrMstMotivation.onMatchedGoodFeeling;
				}
				else if (result == eSELECTED_IDOL_RESULT.MATCHED_AND_FEELING_NORMAL)
				{
					motivation += mbrMstMotivation.onMatchedOnly;
				}
				else if (result == eSELECTED_IDOL_RESULT.UNMATHCED_AND_FEELING_SPECIAL)
				{
					motivation += mbrMstMotivation.onUnmatchedSpecialFeeling;
				}
				else if (result == eSELECTED_IDOL_RESULT.UNMATHCED_AND_FEELING_GOOD)
				{
					motivation += mbrMstMotivation.onUnmatchedGoodFeeling;
				}
				else if (result == eSELECTED_IDOL_RESULT.UNMATCHED_AND_FEELING_NORMAL)
				{
					motivation += mbrMstMotivation.onUnmatchedOnly;
				}
				if (idols.Count == 1)
				{
					motivation += mbrMstMotivation.onSolo;
				}
				else if (idols.Count == 2)
				{
					motivation += mbrMstMotivation.onDuet;
				}
				else if (idols.Count == 3)
				{
					motivation += mbrMstMotivation.onTrio;
				}
				else if (idols.Count == 4)
				{
					motivation += mbrMstMotivation.onQuartet;
				}
				else if (idols.Count == 5)
				{
					motivation += mbrMstMotivation.onQuintet;
				}
				idol.GetMotivationNext().Set(motivation);
			}
			// Trust goes only to a selected idol working alone; pair experience goes only to a
			// two-idol work that includes the selected idol.
			if (idols.Count == 1 && idols[0].GetIsSelected())
			{
				idols[0].SetAcruieTrustExpNext(mbrQuestModel.GetMstQuest().acquireTrustExp);
			}
			if (idols.Count == 2)
			{
				if (idols[0].GetIsSelected() || idols[1].GetIsSelected())
				{
					int firstIndex = idols[0].GetIndex();
					int secondIndex = idols[1].GetIndex();
					HpWorkPartKizunaModel kizuna = mbrKizunaModels.Get(firstIndex, secondIndex);
					kizuna.SetAcquireKizunaExpNext(mbrQuestModel.GetMstQuest().acquireFriendshipExp);
				}
			}
		}
	}
	
	public List<int> SortWorkIndex()
	{
		// Orders the works that have at least one idol; if no work is used, the list stays empty.
		mbrSortedWorkIndexList.Clear();
		int usedWorkCount = 0;
		for (int i = 0; i < mbrAssignInfo.Length; i++)
		{
			if (mbrAssignInfo[i].Count > 0)
			{
				usedWorkCount++;
			}
		}
		if (usedWorkCount == 4)
		{
			// With all four works used, they are listed in plain index order.
			for (int i = 0; i < mbrAssignInfo.Length; i++)
			{
				mbrSortedWorkIndexList.Add(i);
			}
		}
		else if (usedWorkCount == 3)
		{
			int trioIndex = -1;
			for (int i = 0; i < mbrAssignInfo.Length; i++)
			{
				if (mbrAssignInfo[i].Count == 3)
				{
					trioIndex = i;
				}
			}
			// A three-idol work, when present, goes last, after the others in index order.
			if (trioIndex >= 0)
			{
				for (int i = 0; i < mbrAssignInfo.Length; i++)
				{
					if (mbrAssignInfo[i].Count > 0 && i != trioIndex)
					{
						mbrSortedWorkIndexList.Add(i);
					}
				}
				mbrSortedWorkIndexList.Add(trioIndex);
			}
			else
			{
				int soloIndex = -1;
				for (int i = 0; i < mbrAssignInfo.Length; i++)
				{
					if (mbrAssignInfo[i].Count == 1)
					{
						soloIndex = i;
					}
				}
				// Without a trio, soloIndex is the last one-idol work and selectedIndex is the
				// work that holds the selected idol.
				int selectedIndex = -1;
				for (int i = 0; i < mbrAssignInfo.Length; i++)
				{
					for (int j = 0; j < mbrAssignInfo[i].Count; j++)
					{
						if (mbrAssignInfo[i][j].GetIsSelected())
						{
							selectedIndex = i;
						}
					}
				}
				// If the solo work holds the selected idol, it is moved from third to second
				// place, so used works [0,2,3] with solo 3 become [0,3,2]. Otherwise the selected
				// idol's work goes last.
				if (soloIndex == selectedIndex)
				{
					for (int i = 0; i < mbrAssignInfo.Length; i++)
					{
						if (mbrAssignInfo[i].Count > 0)
						{
							mbrSortedWorkIndexList.Add(i);
						}
					}
					if (mbrSortedWorkIndexList[2] == soloIndex)
					{
						mbrSortedWorkIndexList[2] = mbrSortedWorkIndexList[1];
						mbrSortedWorkIndexList[1] = soloIndex;
					}
				}
				else
				{
					for (int i = 0; i < mbrAssignInfo.Length; i++)
					{
						if (mbrAssignInfo[i].Count > 0 && i != selectedIndex)
						{
							mbrSortedWorkIndexList.Add(i);
						}
					}
					mbrSortedWorkIndexList.Add(selectedIndex);
				}
			}
		}
		else if (usedWorkCount == 2)
		{
			for (int i = 0; i < mbrAssignInfo.Length; i++)
			{
				if (mbrAssignInfo[i].Count > 0)
				{
					mbrSortedWorkIndexList.Add(i);
				}
			}
		}
		else if (usedWorkCount == 1)
		{
			for (int i = 0; i < mbrAssignInfo.Length; i++)
			{
				if (mbrAssignInfo[i].Count > 0)
				{
					mbrSortedWorkIndexList.Add(i);
					break;
				}
			}
		}
		return mbrSortedWorkIndexList;
	}
	
	public HpDef.eWORK_RESULT_RANK DecideRank(HpWorkPartIdolModel pIdolModel)
	{
		// Rank comes from the motivation gain, checked from the highest threshold down. With
		// thresholds 50/30/20/10, a gain of 35 is PERFECT and a gain of 5 is OK.
		int gain = pIdolModel.GetMotivationNext().Get(false) - pIdolModel.GetMotivation().Get(false);
		if (gain >= mbrMstMotivation.requireForMiracle)
		{
			return HpDef.eWORK_RESULT_RANK.MIRACLE;
		}
		if (gain >= mbrMstMotivation.requireForPerfect)
		{
			return HpDef.eWORK_RESULT_RANK.PERFECT;
		}
		if (gain >= mbrMstMotivation.requireForGreat)
		{
			return HpDef.eWORK_RESULT_RANK.GREAT;
		}
		if (gain >= mbrMstMotivation.requireForGood)
		{
			return HpDef.eWORK_RESULT_RANK.GOOD;
		}
		return HpDef.eWORK_RESULT_RANK.OK;
	}
	
	public void UpdateKizunaPerformance(HpWorkPartKizunaModel pUppedKizunaModel)
	{
		HpDef.eQUEST_TYPE questType = mbrInputParam.MakeQuestInfo().GetQuestType();
		if (!HpQuestTypeExtensions.IsKizunaPerformanceEnabled(questType))
		{
			return;
		}
		if (pUppedKizunaModel == null || !pUppedKizunaModel.IsPerformancePossible())
		{
			return;
		}
		// The upped pair wins only if no other performable pair has strictly more total
		// experience; a tie keeps the upped pair.
		HpWorkPartKizunaModel best = pUppedKizunaModel;
		foreach (HpWorkPartKizunaModel kizuna in mbrKizunaModels.GetKizunas())
		{
			if (ReferenceEquals(best, kizuna) || !kizuna.IsPerformancePossible())
			{
				continue;
			}
			if (kizuna.GetAcquireKizunaExpTotal() > best.GetAcquireKizunaExpTotal())
			{
				best = kizuna;
			}
		}
		if (ReferenceEquals(best, pUppedKizunaModel))
		{
			mbrKizunaModels.UpdateKizunaPerformance(pUppedKizunaModel);
		}
	}
	
	private Int32 DrawLots(Int32[] pLots)
	{
		int total = 0;
		for (int i = 0; i < pLots.Length; i++)
		{
			total += pLots[i];
		}
		// Draws from 1 to total and subtracts the weights in turn. Weights [3,5,2] with a draw of
		// 6 go to 3 and then -2, so index 1 is returned. An empty array skips the loop and returns
		// -1.
		int drawn = UnityEngine.Random.Range(1, total + 1);
		for (int i = 0; i < pLots.Length; i++)
		{
			drawn -= pLots[i];
			if (drawn <= 0)
			{
				return i;
			}
		}
		if (pLots.Length == 0)
		{
			return -1;
		}
		return pLots.Length - 1;
	}
	
	private HpWorkPartIdolModel DrawRandomIdol()
	{
		// Integer Random.Range excludes its upper bound, so indices 0 to 4 here and 0 to 3 below.
		return mbrIdolModels[UnityEngine.Random.Range(0, 5)];
	}
	
	private HpWorkPartWorkModel DrawRandomWork()
	{
		return mbrWorkModels[UnityEngine.Random.Range(0, 4)];
	}
	
	private void SortCharaOrdersAtRandom()
	{
		for (int i = 0; i < mbrCharacterOrders.Length; i++)
		{
			// Each position swaps with a random position anywhere in the array, so the result is
			// still a permutation of the same indices.
			int swapIndex = UnityEngine.Random.Range(0, mbrCharacterOrders.Length);
			int temp = mbrCharacterOrders[i];
			mbrCharacterOrders[i] = mbrCharacterOrders[swapIndex];
			mbrCharacterOrders[swapIndex] = temp;
		}
	}
	
	private Boolean IsHappen(Single fProb)
	{
		// Random.value lies in 0 to 1 inclusive, so an fProb of 1 or more always returns true.
		return UnityEngine.Random.value <= fProb;
	}
	
	private eSELECTED_IDOL_RESULT JudgeResultType(HpWorkPartIdolModel pIdolModel, Boolean bSimulate)
	{
		HpDef.eIDOL_FEELING feeling = pIdolModel.GetFeeling();
		// An upgrade applies only to the selected idol, and only when not simulating.
		bool isUpgrade = mbrQuestModel.GetCurrentReservedWeekParam().isUpgrade && pIdolModel.GetIsSelected();
		// Only the selected idol or one with special feeling can get a matched result; for others,
		// even a matching work falls through to the unmatched results.
		if (pIdolModel.GetIsSelected() || feeling == HpDef.eIDOL_FEELING.SPECIAL)
		{
			if (ReferenceEquals(pIdolModel.GetDesiredWorkModel(), pIdolModel.GetAssignedWorkModel()))
			{
				if (feeling == HpDef.eIDOL_FEELING.SPECIAL)
				{
					return eSELECTED_IDOL_RESULT.MATCHED_AND_FEELING_SPECAIL;
				}
				if (feeling == HpDef.eIDOL_FEELING.GOOD)
				{
					// An upgrade lifts a good-feeling match to the special result.
					if (!bSimulate && isUpgrade)
					{
						return eSELECTED_IDOL_RESULT.MATCHED_AND_FEELING_SPECAIL;
					}
					return eSELECTED_IDOL_RESULT.MATHCED_AND_FEELING_GOOD;
				}
				if (feeling == HpDef.eIDOL_FEELING.NORMAL)
				{
					if (!bSimulate && isUpgrade)
					{
						return eSELECTED_IDOL_RESULT.MATHCED_AND_FEELING_GOOD;
					}
					return eSELECTED_IDOL_RESULT.MATCHED_AND_FEELING_NORMAL;
				}
				// A match with a feeling other than special, good or normal counts as unmatched
				// normal.
				return eSELECTED_IDOL_RESULT.UNMATCHED_AND_FEELING_NORMAL;
			}
		}
		// An upgraded selected idol whose work does not match still scores as matched normal.
		if (!bSimulate && isUpgrade)
		{
			return eSELECTED_IDOL_RESULT.MATCHED_AND_FEELING_NORMAL;
		}
		if (feeling == HpDef.eIDOL_FEELING.SPECIAL)
		{
			return eSELECTED_IDOL_RESULT.UNMATHCED_AND_FEELING_SPECIAL;
		}
		if (feeling == HpDef.eIDOL_FEELING.GOOD)
		{
			return eSELECTED_IDOL_RESULT.UNMATHCED_AND_FEELING_GOOD;
		}
		return eSELECTED_IDOL_RESULT.UNMATCHED_AND_FEELING_NORMAL;
	}
	
	/// <summary>
	/// Outcome categories that select which bonus field CalcAndSetNextParameters adds.
	/// </summary>
	private enum eSELECTED_IDOL_RESULT
	{
		MATCHED_AND_FEELING_SPECAIL = 0,
		MATHCED_AND_FEELING_GOOD = 1,
		MATCHED_AND_FEELING_NORMAL = 2,
		UNMATHCED_AND_FEELING_SPECIAL = 3,
		UNMATHCED_AND_FEELING_GOOD = 4,
		UNMATCHED_AND_FEELING_NORMAL = 5,
	}
}
