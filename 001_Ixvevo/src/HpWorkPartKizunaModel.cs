/*
 * Tracks the bond between two idol models during a work session: pending and total bond
 * experience, whether this pair performs, and whether the bond levelled up. Initialize switches
 * the set to clone data and records how much experience is left before max level. Gains go into
 * the set's user data, and the amount passed to SetUppedExp is capped at that remaining room.
 * Reload runs Initialize again and then reapplies the stored total.
 */
using System;
using UnityEngine;

[Serializable]
public class HpWorkPartKizunaModel
{
	private const int c_MIN_KIZUNA_PERFORMANCE_LEVEL = 2;
	
	private HpWorkPartIdolModel mbrIdolModel1 = null;
	private HpWorkPartIdolModel mbrIdolModel2 = null;
	private HpKizunaSet mbrKizunaSet = null;
	private int mbrRemainingKizunaExp = 0;
	
	[SerializeField]
	private int mbrAcquireKizunaExpTotal = 0;
	
	[SerializeField]
	private int mbrAcquireKizunaExpNext = 0;
	
	[SerializeField]
	private bool mbrIsPerformance = false;
	
	[SerializeField]
	private bool mbrIsLevelUpped = false;
	
	public HpWorkPartIdolModel GetIdolModel1()
	{
		return mbrIdolModel1;
	}
	
	public HpWorkPartIdolModel GetIdolModel2()
	{
		return mbrIdolModel2;
	}

	public HpUserKizuna GetUserKizuna()
	{
		return mbrKizunaSet.GetUserData();
	}

	public HpKizunaSet GetKizunaSet()
	{
		return mbrKizunaSet;
	}
	
	public int GetAcquireKizunaExpTotal()
	{
		return mbrAcquireKizunaExpTotal;
	}
	
	public int GetAcquireKizunaExpNext()
	{
		return mbrAcquireKizunaExpNext;
	}
	
	public bool GetIsPerformance()
	{
		return mbrIsPerformance;
	}
	
	public bool GetIsLevelUpped()
	{
		return mbrIsLevelUpped;
	}

	public void SetAcquireKizunaExpNext(int sKizunaExpNext)
	{
		mbrAcquireKizunaExpNext = sKizunaExpNext;
	}
	
	public void SetIsPerformance (bool bIsPerformance)
	{
		mbrIsPerformance = bIsPerformance;
		mbrKizunaSet.SetIsPerformance(bIsPerformance);
	}

	public void Initialize(HpKizunaSet pKizunaSet, HpWorkPartIdolModel pIdolModel1, HpWorkPartIdolModel pIdolModel2)
	{
		pKizunaSet.UseCloneData();

		mbrKizunaSet = pKizunaSet;
		mbrIdolModel1 = pIdolModel1;
		mbrIdolModel2 = pIdolModel2;
		// The remaining room is measured before any experience from this session is added, which
		// is why Reload must call Initialize before AcquireExp.
		mbrRemainingKizunaExp = pKizunaSet.GetUserData().CalcMaxLevelExp() - pKizunaSet.GetUserData().GetExp();
	}

	public void Reload(HpKizunaSet pKizunaSet, HpWorkPartIdolModel pIdolModel1, HpWorkPartIdolModel pIdolModel2)
	{
		Initialize(pKizunaSet, pIdolModel1, pIdolModel2);

		mbrKizunaSet.GetUserData().AcquireExp(mbrAcquireKizunaExpTotal);

		mbrKizunaSet.SetIsPerformance(mbrIsPerformance);

		// The value shown as gained is capped at the room left. For example, with remaining 50, a
		// total of 30 gives 30 and a total of 80 gives 50.
		if (mbrRemainingKizunaExp > mbrAcquireKizunaExpTotal)
		{
			mbrKizunaSet.SetUppedExp(mbrAcquireKizunaExpTotal);
		}
		else
		{
			mbrKizunaSet.SetUppedExp(mbrRemainingKizunaExp);
		}
	}

	public bool Validate()
	{
		if (mbrAcquireKizunaExpTotal < 0)
		{
			return false;
		}
		
		if (mbrAcquireKizunaExpNext < 0)
		{
			return false;
		}

		return true;
	}
	
	public bool AcquireKizunaExp()
	{
		bool isLevelUpped = mbrKizunaSet.GetUserData().AcquireExp(mbrAcquireKizunaExpNext);
		
		if (isLevelUpped == true)
		{
			mbrIsLevelUpped = isLevelUpped;
		}
		
		mbrAcquireKizunaExpTotal += mbrAcquireKizunaExpNext;
		mbrAcquireKizunaExpNext = 0;

		// The same cap as in Reload, applied to the total after this step's experience is added.
		if (mbrRemainingKizunaExp > mbrAcquireKizunaExpTotal)
		{
			mbrKizunaSet.SetUppedExp(mbrAcquireKizunaExpTotal);
		}
		else
		{
			mbrKizunaSet.SetUppedExp(mbrRemainingKizunaExp);
		}
		
		return isLevelUpped;
	}
	
	public bool Contains(HpWorkPartIdolModel pIdolModel)
	{
		return (pIdolModel == mbrIdolModel1 || pIdolModel == mbrIdolModel2);
	}
	
	public void Reset()
	{
		mbrAcquireKizunaExpNext = 0;
	}

	public bool IsPerformancePossible()
	{
		// Needs bond level at least 2 and some experience gained in this session.
		if (GetUserKizuna().GetLevel() < c_MIN_KIZUNA_PERFORMANCE_LEVEL)
		{
			return false;
		}
		
		if (mbrAcquireKizunaExpTotal <= 0)
		{
			return false;
		}
		
		return true;
	}
}
