/// <summary>
/// Holds one event stage's status, scores and timing; status starts at -1, so neither IsChallenging
/// (status 0) nor IsCleared (status 2) is true until it is set.
/// </summary>
[System.Serializable]
public class HpResponseEventStageInfo
{
	public int						status = -1;
	public int						totalScore;
	public int						playsCount;
	public HpResponseEventStageLevelInfo	stage = new HpResponseEventStageLevelInfo();
	public ulong						performanceUserCardId;
	public long						endAt;
	public int						firstTimeApDecrement;

	public bool IsChallenging()
	{
		return (this.status == 0);
	}

	public bool IsCleared()
	{
		return (this.status == 2);
	}
}
