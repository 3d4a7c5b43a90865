/*
 * Holds a user's marathon totals and ranking, plus the guerrilla stage and its iterating point
 * rewards, both created empty by default.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class HpResponseMarathonGuerrillaMarathon
{
	public long		userId;
	public int		marathonId;
	public int		totalPoint;
	public int		ranking;
	public int		guerrillaStageLevel;
	public HpResponseMarathonGuerrillaStage			guerrillaStage = new HpResponseMarathonGuerrillaStage();
	public List<HpResponseEventIteratingPointReward>	iteratingPointRewards = new List<HpResponseEventIteratingPointReward>();
}
