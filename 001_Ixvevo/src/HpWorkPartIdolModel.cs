/*
 * Holds one deck member's state for a work session: card and character data taken from the deck,
 * feeling, current and next motivation, trust experience gained, and the work it wants and the
 * work it is assigned. Initialize fills the object from the deck by slot index. Fields without
 * SerializeField are not stored by Unity serialization, so Reload rebuilds them from the deck,
 * relinks the work models through the stored indexes and reapplies the total trust experience.
 * Each step, a caller sets the next values, commits them with AcquireMotivation and
 * AcquireTrustExp, and clears the per-step choices with Reset.
 */
using System;
using UnityEngine;

[Serializable]
public class HpWorkPartIdolModel
{
	private HpMasterCharacter mbrMstChara = null;
	private HpMasterCard mbrMstCard = null;
	private HpUserCharacter mbrUserChara = null;
	private HpUserCard mbrUserCard = null;
	private HpWorkPartWorkModel mbrDesiredWorkModel = null;
	private HpWorkPartWorkModel mbrAssignedWorkModel = null;
	
	[SerializeField]
	private HpDef.eIDOL_FEELING mbrFeeling = HpDef.eIDOL_FEELING.GOOD;
	
	[SerializeField]
	private HpMotivation mbrMotivation = null;
	
	[SerializeField]
	private HpMotivation mbrMotivationNext = null;
	
	[SerializeField]
	private int mbrAcquireTrustExpTotal = 0;
	
	[SerializeField]
	private int mbrAcquireTrustExpNext = 0;
	
	[SerializeField]
	private int mbrIndex = 0;
	
	[SerializeField]
	private bool mbrIsSelected = false;
	
	[SerializeField]
	private bool mbrIsTrustLevelUpped = false;
	
	/// <summary>
	/// -1 means no work; this index is kept next to the model reference so Reload can find the same
	/// work again.
	/// </summary>
	[SerializeField]
	private int mbrIndexDesiredWork = -1;
	[SerializeField]
	private int mbrIndexAssignedWork = -1;

	public HpMasterCharacter GetMstChara()
	{
		return mbrMstChara;
	}

	public HpMasterCard GetMstCard()
	{
		return mbrMstCard;
	}

	public HpUserCharacter GetUserCharacter()
	{
		return mbrUserChara;
	}

	public HpUserCard GetUserCard()
	{
		return mbrUserCard;
	}

	public HpWorkPartWorkModel GetDesiredWorkModel()
	{
		return mbrDesiredWorkModel;
	}

	public HpWorkPartWorkModel GetAssignedWorkModel()
	{
		return mbrAssignedWorkModel;
	}

	public HpDef.eIDOL_FEELING GetFeeling()
	{
		return mbrFeeling;
	}

	public HpMotivation GetMotivation()
	{
		return mbrMotivation;
	}

	public HpMotivation GetMotivationNext()
	{
		return mbrMotivationNext;
	}

	public int GetIndex()
	{
		return mbrIndex;
	}

	public int GetAcquireTrustExpTotal()
	{
		return mbrAcquireTrustExpTotal;
	}

	public int GetAcquireTrustExpNext()
	{
		return mbrAcquireTrustExpNext;
	}

	public bool GetIsSelected()
	{
		return mbrIsSelected;
	}

	public bool GetIsTrustLevelUpped()
	{
		return mbrIsTrustLevelUpped;
	}

	public void SetFeeling(HpDef.eIDOL_FEELING eFeeling)
	{
		mbrFeeling = eFeeling;
	}

	public void SetIsSelected(bool bSelected)
	{
		mbrIsSelected = bSelected;
	}

	public void SetAcruieTrustExpNext(int sTrustExpNext)
	{
		mbrAcquireTrustExpNext = sTrustExpNext;
	}
	
	/// <summary>
	/// Stores the work's index, or -1 for null, so the link can be restored after deserialization.
	/// </summary>
	public void SetDesiredWork(HpWorkPartWorkModel pWorkModel)
	{
		if (pWorkModel != null)
		{
			mbrIndexDesiredWork = pWorkModel.GetIndex();
		}
		else
		{
			mbrIndexDesiredWork = -1;
		}

		mbrDesiredWorkModel = pWorkModel;
	}

	public void SetAssignedWork(HpWorkPartWorkModel pWorkModel)
	{
		if (pWorkModel != null)
		{
			mbrIndexAssignedWork = pWorkModel.GetIndex();
		}
		else
		{
			mbrIndexAssignedWork = -1;
		}

		mbrAssignedWorkModel = pWorkModel;
	}

	public void Initialize(HpUserDeck pUserDeck, int sIndex)
	{
		mbrIndex = sIndex;
		
		HpUserCard[] pUserCards = pUserDeck.GetCards();
		
		mbrUserCard = pUserCards[sIndex].Clone();
		
		mbrUserChara = mbrUserCard.GetUserCharacter().Clone();
		
		mbrMstCard = mbrUserCard.GetMasterCard();
		mbrMstChara = mbrMstCard.GetMasterCharacter();
		
		mbrMotivation = new HpMotivation(0);
		mbrMotivationNext = new HpMotivation(0);
	}

	public void Reload(HpUserDeck pUserDeck, HpWorkPartWorkModel[] pWorkModels)
	{
		HpUserCard[] pUserCards = pUserDeck.GetCards();
		
		mbrUserCard = pUserCards[mbrIndex].Clone();
		
		mbrUserChara = mbrUserCard.GetUserCharacter().Clone();
		
		mbrMstCard = mbrUserCard.GetMasterCard();
		mbrMstChara = mbrMstCard.GetMasterCharacter();

		// If no work model has a matching index, the existing reference stays as it was.
		for (int i = 0; i < pWorkModels.Length; i++)
		{
			if (mbrIndexDesiredWork == pWorkModels[i].GetIndex())
			{
				mbrDesiredWorkModel = pWorkModels[i];
			}
			
			if (mbrIndexAssignedWork == pWorkModels[i].GetIndex())
			{
				mbrAssignedWorkModel = pWorkModels[i];
			}
		}

		// The character was just re-cloned, so all trust experience gained so far is applied again
		// to bring it back to its level before the reload.
		mbrUserChara.AcquireTrustExp(mbrAcquireTrustExpTotal);
	}

	public bool Validate()
	{
		if (mbrMotivation == null)
		{
			return false;
		}

		if (mbrMotivationNext == null)
		{
			return false;
		}

		if (mbrAcquireTrustExpTotal < 0)
		{
			return false;
		}

		if (mbrAcquireTrustExpNext < 0)
		{
			return false;
		}

		if (mbrIndex < 0)
		{
			return false;
		}
		
		// Valid slot indexes are 0 to 4, the five slots that HpWorkPartKizunaModels pairs up.
		if (mbrIndex >= 5)
		{
			return false;
		}

		return true;
	}

	public void AcquireMotivation()
	{
		mbrMotivation.Set(mbrMotivationNext.Get(false));
	}

	/// <summary>
	/// Applies the pending experience and moves it into the total. For example, with total 30 and
	/// next 10, the result is total 40 and next 0. The level-up flag only ever becomes true here,
	/// and Reset does not clear it.
	/// </summary>
	public bool AcquireTrustExp()
	{
		bool isTrustLevelUpped = mbrUserChara.AcquireTrustExp(mbrAcquireTrustExpNext);

		if (isTrustLevelUpped == true)
		{
			mbrIsTrustLevelUpped = true;
		}

		mbrAcquireTrustExpTotal += mbrAcquireTrustExpNext;
		mbrAcquireTrustExpNext = 0;

		return isTrustLevelUpped;
	}

	/// <summary>
	/// Sets next motivation back to current and clears work links, pending experience and
	/// selection. Feeling becomes NORMAL, not the initial GOOD. Trust totals and the level-up flag
	/// are kept.
	/// </summary>
	public void Reset()
	{
		mbrMotivationNext.Set(mbrMotivation.Get(false));
		mbrFeeling = HpDef.eIDOL_FEELING.NORMAL;
		mbrDesiredWorkModel = null;
		mbrAssignedWorkModel = null;
		mbrIndexDesiredWork = -1;
		mbrIndexAssignedWork = -1;
		mbrAcquireTrustExpNext = 0;
		mbrIsSelected = false;
	}
}
