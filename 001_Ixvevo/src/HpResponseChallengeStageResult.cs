/*
 * Pairs a stage result info with marathon user data, both created empty.
 */
using UnityEngine;

[System.Serializable]
public class HpResponseChallengeStageResult
{
	public HpResponseEventStageResultInfo result = new HpResponseEventStageResultInfo();
	public HpResponseMarathonUserData user = new HpResponseMarathonUserData();
}
