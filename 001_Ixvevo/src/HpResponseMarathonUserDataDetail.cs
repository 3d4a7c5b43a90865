/*
 * Holds the user's progress in one marathon: points, rank, rewards, and the challenge and encore
 * stage states. GetEventId reports marathonId to the base type, and the two challenge checks read
 * each stage's status.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class HpResponseMarathonUserDataDetail : HpResponseEventUserDataDetail
{
	public List<int>								clearedQuestIds = new List<int>();
	public int										marathonId;
	public int										totalPoint;
	public int										exp;
	public int										level;
	public int										ranking;
	public List<HpResponseEventPointReward>			pointRewards = new List<HpResponseEventPointReward>();
	public List<HpResponseEventIteratingPointReward>	iteratingPointRewards = new List<HpResponseEventIteratingPointReward>();
	public bool										isAppearingLive;
	public HpResponseEventAppealTime				appealTime = new HpResponseEventAppealTime();
	public HpResponseEventStageInfo					challenge = new HpResponseEventStageInfo();
	public HpResponseEventStageInfo					encore = new HpResponseEventStageInfo();
	public HpResponseMarathonEventLive				eventLive = new HpResponseMarathonEventLive();

	public override int GetEventId()
	{
		return this.marathonId;
	}

	public bool IsChallenging()
	{
		// True when either stage has status 0; for example, challenge 2 with encore 0 gives true.
		return this.challenge.IsChallenging() || this.encore.IsChallenging();
	}

	public bool IsChallengingEncoreStage()
	{
		// The encore stage counts only while the challenge stage is not at status 0, so challenge
		// 0 with encore 0 gives false here.
		return !this.challenge.IsChallenging() && this.encore.IsChallenging();
	}
}
