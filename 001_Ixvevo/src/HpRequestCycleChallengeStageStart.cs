/// <summary>
/// Serializable request that starts a challenge stage for a cycle, with weekNum defaulting to 1
/// when not assigned.
/// </summary>
[System.Serializable]
public class HpRequestCycleChallengeStageStart
{
	public int cycleId;

	public int weekNum = 1;
}
