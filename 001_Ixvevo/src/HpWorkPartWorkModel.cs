/*
 * One work slot with its index, display colours and master work data. Idol models store this index
 * and match on it in Reload. Reload only swaps the master data, which is not serialized.
 */
using System;
using UnityEngine;

[Serializable]
public class HpWorkPartWorkModel
{
	private HpMasterQuestWork mbrMstWork = null;
	
	[SerializeField]
	private Color mbrColorMain = Color.white;
	
	[SerializeField]
	private Color mbrColorOutline = Color.white;
	
	[SerializeField]
	private int mbrIndex = -1;

	public HpMasterQuestWork GetMstWork()
	{
		return mbrMstWork;
	}

	public Color GetMainColor()
	{
		return mbrColorMain;
	}

	public Color GetOutlineColor()
	{
		return mbrColorOutline;
	}

	public string GetName()
	{
		return mbrMstWork.name;
	}

	public int GetIndex()
	{
		return mbrIndex;
	}

	public int GetWorkType()
	{
		return mbrMstWork.workType;
	}

	public void Initialize(int sIndex, Color pMainColor, Color pOutlineColor, HpMasterQuestWork pMstWork)
	{
		mbrIndex = sIndex;
		mbrColorMain = pMainColor;
		mbrColorOutline = pOutlineColor;
		mbrMstWork = pMstWork;
	}

	public void Reload(HpMasterQuestWork pMstWork)
	{
		mbrMstWork = pMstWork;
	}

	public bool Validate()
	{
		if (mbrIndex < 0)
		{
			return false;
		}
		
		// Valid indexes are 0 to 3.
		if (mbrIndex >= 4)
		{
			return false;
		}

		return true;
	}
}
