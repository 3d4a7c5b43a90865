/*
 * Owns one bond model per pair of the five idol slots, in a ten-entry array indexed by pair.
 * Initialize checks every bond set against each unordered pair of idols. Where the set's two
 * master characters match the pair in either order, it creates a model at that pair's slot. Reload
 * walks the same way and reloads the existing models in place. Lookups, performance selection and
 * the largest-gain search all read this one array.
 */
using System;
using UnityEngine;

/// <summary>
/// 当該キュラボルに関わるHpWorkPartKizunaModelを管理する。
/// </summary>
[Serializable]
public class HpWorkPartKizunaModels
{
	[SerializeField]
	private HpWorkPartKizunaModel[] mbrKizunaModels = null;

	private HpKizunaSets mbrKizunaSets = null;

	public void Initialize(HpKizunaSets pKizunaSets, HpWorkPartIdolModel[] pIdolModels)
	{
		mbrKizunaSets = pKizunaSets;

		var pKizunaSetList = pKizunaSets.GetKizunaSetList();

		// The array is sized by the set count, while GetIndex yields 0 to 9 and Validate accepts
		// only length 10.
		mbrKizunaModels = new HpWorkPartKizunaModel[pKizunaSetList.Count];

		for (int i = 0; i < pKizunaSetList.Count; i++)
		{
			FindAndCreateKizunaModels(pKizunaSetList[i], pIdolModels);
		}
	}

	public void Reload(HpKizunaSets pKizunaSets, HpWorkPartIdolModel[] pIdolModels)
	{
		mbrKizunaSets = pKizunaSets;

		var pKizunaSetList = pKizunaSets.GetKizunaSetList();

		for (int i = 0; i < pKizunaSetList.Count; i++)
		{
			FindAndReloadKizunaModels(pKizunaSetList[i], pIdolModels);
		}
	}

	public bool Validate()
	{
		// Five slots give 5 × 4 / 2 = 10 pairs.
		int sElementTotalNum = 10;
		
		if (mbrKizunaModels == null || mbrKizunaModels.Length != sElementTotalNum)
		{
			return false;
		}
		
		for (int i = 0; i < mbrKizunaModels.Length; i++)
		{
			if (mbrKizunaModels[i].Validate() == false)
			{
				return false;
			}
		}
		
		return true;
	}

	public HpWorkPartKizunaModel[] GetKizunas()
	{
		return mbrKizunaModels;
	}

	public HpKizunaSets GetKizunaSets()
	{
		return mbrKizunaSets;
	}
	
	/// <summary>
	/// The ids are idol slot indexes, and their order does not matter.
	/// </summary>
	public HpWorkPartKizunaModel Get(int sId1, int sId2)
	{
		return mbrKizunaModels[GetIndex(sId1, sId2)];
	}

	public HpWorkPartKizunaModel Get(HpWorkPartIdolModel pIdolModel1, HpWorkPartIdolModel pIdolModel2)
	{
		return mbrKizunaModels[GetIndex(pIdolModel1.GetIndex(), pIdolModel2.GetIndex())];
	}

	public void UpdateKizunaPerformance(HpWorkPartKizunaModel pKizunaModel)
	{
		for (int i = 0; i < mbrKizunaModels.Length; i++)
		{
			// Flags only the given model and clears every other one; passing null clears them all.
			mbrKizunaModels[i].SetIsPerformance(mbrKizunaModels[i] == pKizunaModel);
		}
	}

	/// <summary>
	/// Returns the model with the highest positive total. On a tie the earlier one is kept, and the
	/// result is null if none has gained any. For example, totals [0, 20, 35, 35] give the model at
	/// index 2.
	/// </summary>
	public HpWorkPartKizunaModel FindTheLargest()
	{
		HpWorkPartKizunaModel pThe = null;
		int sExp = 0;
		
		for (int i = 0; i < mbrKizunaModels.Length; i++)
		{
			int sTempExp = mbrKizunaModels[i].GetAcquireKizunaExpTotal();
			if (sTempExp <= 0)
			{
				continue;
			}
			
			if (pThe == null || sTempExp > sExp)
			{
				pThe = mbrKizunaModels[i];
				sExp = sTempExp;
			}
		}

		return pThe;
	}

	public HpWorkPartKizunaModel FindKizunaPerformance()
	{
		for (int i = 0; i < mbrKizunaModels.Length; i++)
		{
			if (mbrKizunaModels[i].GetIsPerformance() == true)
			{
				return mbrKizunaModels[i];
			}
		}

		return null;
	}

	/// <summary>
	/// Sorts the pair, then numbers the pairs in order. For example, (3, 1) becomes (1, 3), which
	/// gives 5. Any pair not listed, such as equal ids, gives 0.
	/// </summary>
	private int GetIndex(int sId1, int sId2)
	{
		if (sId1 > sId2)
		{
			int sTemp = sId1;
			sId1 = sId2;
			sId2 = sTemp;
		}

		if (sId1 == 0 && sId2 == 1) return 0;
		if (sId1 == 0 && sId2 == 2) return 1;
		if (sId1 == 0 && sId2 == 3) return 2;
		if (sId1 == 0 && sId2 == 4) return 3;
		if (sId1 == 1 && sId2 == 2) return 4;
		if (sId1 == 1 && sId2 == 3) return 5;
		if (sId1 == 1 && sId2 == 4) return 6;
		if (sId1 == 2 && sId2 == 3) return 7;
		if (sId1 == 2 && sId2 == 4) return 8;
		if (sId1 == 3 && sId2 == 4) return 9;
		
		return 0;
	}

	private void FindAndCreateKizunaModels(HpKizunaSet pKizunaSet, HpWorkPartIdolModel[] pIdolModels)
	{
		for (int i = 0; i < pIdolModels.Length; i++)
		{
			// The condition j < i visits each unordered pair once; GetIndex sorts the pair itself.
			for (int j = 0; j < i; j++)
			{
				if (IsKizunaOfCharacters(pKizunaSet.GetUserData(), pIdolModels[i], pIdolModels[j]) == false)
				{
					continue;
				}
				
				mbrKizunaModels[GetIndex(i, j)] = CreateKizunaModel(pKizunaSet, pIdolModels[i], pIdolModels[j]);
			}
		}
	}

	private void FindAndReloadKizunaModels(HpKizunaSet pKizunaSet, HpWorkPartIdolModel[] pIdolModels)
	{
		for (int i = 0; i < pIdolModels.Length; i++)
		{
			for (int j = 0; j < i; j++)
			{
				if (IsKizunaOfCharacters(pKizunaSet.GetUserData(), pIdolModels[i], pIdolModels[j]) == false)
				{
					continue;
				}
				
				// Relies on the model at this slot already existing, from Initialize or from the
				// serialized array.
				mbrKizunaModels[GetIndex(i, j)].Reload(pKizunaSet, pIdolModels[i], pIdolModels[j]);
			}
		}
	}

	private HpWorkPartKizunaModel CreateKizunaModel(HpKizunaSet pKizunaSet, HpWorkPartIdolModel pIdolModel1, HpWorkPartIdolModel pIdolModel2)
	{
		HpWorkPartKizunaModel pKizunaModel = new HpWorkPartKizunaModel();
		pKizunaModel.Initialize(pKizunaSet, pIdolModel1, pIdolModel2);
		return pKizunaModel;
	}
	
	private bool IsKizunaOfCharacters(HpUserKizuna pUserKizuna, HpWorkPartIdolModel pIdolModel1, HpWorkPartIdolModel pIdolModel2)
	{
		HpMasterCharacter pChara1 = pUserKizuna.GetMstChara1();
		HpMasterCharacter pChara2 = pUserKizuna.GetMstChara2();
		
		HpMasterCharacter pChara3 = pIdolModel1.GetMstChara();
		HpMasterCharacter pChara4 = pIdolModel2.GetMstChara();
		
		// Compares references, accepting either order of the two characters.
		if (pChara1 == pChara3 && pChara2 == pChara4)
		{
			return true;
		}
		
		if (pChara1 == pChara4 && pChara2 == pChara3)
		{
			return true;
		}
		
		return false;
	}
}
