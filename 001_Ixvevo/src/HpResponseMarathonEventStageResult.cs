/*
 * Groups a stage result, the extended user data that follows it, and a reward list, all created
 * empty.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class HpResponseMarathonEventStageResult
{
	public HpResponseEventStageResultInfo result = new HpResponseEventStageResultInfo();
	public HpResponseMarathonEventStageUserData user = new HpResponseMarathonEventStageUserData();
	public List<HpResponseEventStageReward>			rewards = new List<HpResponseEventStageReward>();
}
