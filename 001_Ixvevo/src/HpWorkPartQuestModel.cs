/*
 * Keeps the work-start server response for a quest, counts down the remaining weeks and tracks
 * which reserved-week entry matches the current week. The week number is weeksCount minus
 * remaining plus one. ToNextWeek and the initial setup look up the matching reservedWeeks entry,
 * or null if there is none. Reload fetches the master quest again and repeats the lookup, because
 * that field is not serialized. Challenge-stage responses and flags are only stored for callers.
 */
using UnityEngine;

/// <summary>
/// ワーク開始パラメータをクエスト単位で管理し
/// 次週予約のパラメータを用いて再ロードを行う手段を提供する。
/// </summary>
[System.Serializable]
public class HpWorkPartQuestModel
{
	[SerializeField]
	private HpResponseWorkStart mbrResponseWorkStart = null;
	
	[SerializeField]
	private HpResponseWorkStartReservedWeek mbrCurrentReservedWeekParam = null;

	[SerializeField]
	private HpResponseMarathonChallengeStage mbrResponseChallengeStage = null;

	[SerializeField]
	private HpResponseCycleChallengeStagePost mbrResponseChallengeStageCycle = null;
	
	[SerializeField]
	private bool mbrIsChallenging = false;
	
	[SerializeField]
	private bool mbrIsCompleted = false;

	[SerializeField]
	private int mbrRemainigWeeks = 0;

	private HpMasterQuest mbrMstQuest = null;

	public HpWorkPartQuestModel()
	{

	}

	public void Initialize(HpResponseWorkStart pResponseWorkStart, HpWorkPartInputParam pWorkParam)
	{
		mbrMstQuest = pWorkParam.FindMastereQuest();

		// Remaining starts at the full count, so the first lookup is week 1.
		mbrRemainigWeeks = mbrMstQuest.weeksCount;

		mbrResponseWorkStart = pResponseWorkStart;
		
		FindAndSetReservedWeek();
	}
	
	public void Reload(HpWorkPartInputParam pWorkParam)
	{
		mbrMstQuest = pWorkParam.FindMastereQuest();
		
		FindAndSetReservedWeek();
	}

	public bool Validate()
	{
		if (mbrResponseWorkStart == null)
		{
			return false;
		}

		if (mbrCurrentReservedWeekParam == null)
		{
			return false;
		}
		
		return true;
	}

	public HpResponseWorkStart GetResponseWorkStart()
	{
		return mbrResponseWorkStart;
	}

	public HpResponseWorkStartReservedWeek GetCurrentReservedWeekParam()
	{
		return mbrCurrentReservedWeekParam;
	}

	public HpResponseMarathonChallengeStage GetResponseChallengeStageMarathon()
	{
		return mbrResponseChallengeStage;
	}

	public HpResponseCycleChallengeStagePost GetResponseChallengeStageCycle()
	{
		return mbrResponseChallengeStageCycle;
	}

	public HpMasterQuest GetMstQuest()
	{
		return mbrMstQuest;
	}
	
	public bool GetIsChallenging()
	{
		return mbrIsChallenging;
	}
	
	public bool GetIsCompleted()
	{
		return mbrIsCompleted;
	}
	
	public int GetRemainigWeeks()
	{
		return mbrRemainigWeeks;
	}
	
	public void SetRemainigWeeks(int sRemainingWeeks)
	{
		mbrRemainigWeeks = sRemainingWeeks;
	}
	
	public void SetIsChallenging(bool bChallenging)
	{
		mbrIsChallenging = bChallenging;
	}
	
	public void SetIsCompleted(bool bCompleted)
	{
		mbrIsCompleted = bCompleted;
	}

	public void SetResponseChallengeStageMarathon(HpResponseMarathonChallengeStage pResponse)
	{
		mbrResponseChallengeStage = pResponse;
	}

	public void SetResponseChallengeStageCycle(HpResponseCycleChallengeStagePost pResponse)
	{
		mbrResponseChallengeStageCycle = pResponse;
	}
	
	public int CalcWeekNumber()
	{
		// For example, with weeksCount 8, remaining 8 gives week 1 and remaining 3 gives week 6.
		return mbrMstQuest.weeksCount - mbrRemainigWeeks + 1;
	}

	public bool IsFinished()
	{
		return (mbrRemainigWeeks <= 0);
	}

	/// <summary>
	/// Requires exactly 5 feelings, exactly 4 assignments and hasRewards set. IsChallengeWeek runs
	/// the same checks but tests hasChallenge instead.
	/// </summary>
	public bool IsReservedWeek()
	{
		if (mbrCurrentReservedWeekParam == null)
		{
			return false;
		}
		
		if (mbrCurrentReservedWeekParam.feelings == null)
		{
			return false;
		}
		
		if (mbrCurrentReservedWeekParam.assignments == null)
		{
			return false;
		}
		
		if (mbrCurrentReservedWeekParam.feelings.Count != 5)
		{
			return false;
		}
		
		if (mbrCurrentReservedWeekParam.assignments.Count != 4)
		{
			return false;
		}
		
		if (mbrCurrentReservedWeekParam.hasRewards == false)
		{
			return false;
		}
		
		return true;
	}

	public bool IsChallengeWeek()
	{
		if (mbrCurrentReservedWeekParam == null)
		{
			return false;
		}
		
		if (mbrCurrentReservedWeekParam.feelings == null)
		{
			return false;
		}
		
		if (mbrCurrentReservedWeekParam.assignments == null)
		{
			return false;
		}
		
		if (mbrCurrentReservedWeekParam.feelings.Count != 5)
		{
			return false;
		}
		
		if (mbrCurrentReservedWeekParam.assignments.Count != 4)
		{
			return false;
		}
		
		if (mbrCurrentReservedWeekParam.hasChallenge == false)
		{
			return false;
		}
		
		return true;
	}

	public void ToNextWeek()
	{
		// The count drops first, so the lookup below uses the new week number.
		mbrRemainigWeeks--;

		FindAndSetReservedWeek();
	}

	/// <summary>
	/// The first entry with a matching weekNum wins. When no entry matches, the field becomes null
	/// and Validate then returns false.
	/// </summary>
	private void FindAndSetReservedWeek()
	{
		int sCurrentWeek = CalcWeekNumber();
		for (int i = 0; i < mbrResponseWorkStart.reservedWeeks.Count; i++)
		{
			if (mbrResponseWorkStart.reservedWeeks[i].weekNum != sCurrentWeek)
			{
				continue;
			}
			
			mbrCurrentReservedWeekParam = mbrResponseWorkStart.reservedWeeks[i];

			return;
		}

		mbrCurrentReservedWeekParam = null;
	}
}
