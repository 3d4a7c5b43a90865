/*
 * Keeps a per-week record of character selection and work assignments, with one entry per week
 * numbered from 1. Initialize, or Reload after deserialization, must set the quest model before
 * the week-based methods run.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class HpWorkPartLog
{
	[SerializeField]
	private HpWorkPartAssignment[]	mbrAssignments;
	private HpWorkPartQuestModel	mbrQuestModel;
	
	public List<HpWorkPartAssignment> CreateAssignments()
	{
		int sWeekNum = mbrQuestModel.CalcWeekNumber();
		// In week 3 of 5 this returns the entries for weeks 1 to 3.
		return mbrAssignments.Where(pAssignment => pAssignment.weekNum <= sWeekNum).ToList();
	}
	
	public void Initialize(HpWorkPartQuestModel pQuestModel)
	{
		mbrQuestModel = pQuestModel;
		int weeksCount = mbrQuestModel.GetMstQuest().weeksCount;
		mbrAssignments = new HpWorkPartAssignment[weeksCount];
		for (int i = 0; i < weeksCount; i++)
		{
			mbrAssignments[i] = new HpWorkPartAssignment();
			mbrAssignments[i].weekNum = i + 1;
		}
	}
	
	public void Reload(HpWorkPartQuestModel pQuestModel)
	{
		mbrQuestModel = pQuestModel;
	}
	
	public Boolean Validate()
	{
		if (mbrAssignments == null)
		{
			return false;
		}
		for (int i = 0; i < mbrAssignments.Length; i++)
		{
			if (mbrAssignments[i] == null || mbrAssignments[i].weekNum != i + 1 || mbrAssignments[i].characterAssignedWorkTypes.Length != 5)
			{
				return false;
			}
		}
		return true;
	}
	
	public void UpdateLog(HpWorkPartIdolModel[] pIdolModels)
	{
		int weekNum = mbrQuestModel.CalcWeekNumber();
		// Week numbers start at 1. The selected index is overwritten only when some idol is
		// selected, so with none selected it keeps its previous value.
		HpWorkPartAssignment assignment = mbrAssignments[weekNum - 1];
		for (int i = 0; i < pIdolModels.Length; i++)
		{
			if (pIdolModels[i].GetIsSelected())
			{
				assignment.selectedCharacterIndex = i;
			}
			assignment.characterAssignedWorkTypes[i] = pIdolModels[i].GetAssignedWorkModel().GetIndex();
		}
	}
}
