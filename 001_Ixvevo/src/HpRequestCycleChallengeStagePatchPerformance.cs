/*
 * Request payload that adds work-part assignments and a user card id to the challenge stage patch.
 */
using System.Collections.Generic;

[System.Serializable]
public class HpRequestCycleChallengeStagePatchPerformance : HpRequestCycleChallengeStagePatch
{
	public List<HpWorkPartAssignment> assignments;

	public ulong userCardId;
}
