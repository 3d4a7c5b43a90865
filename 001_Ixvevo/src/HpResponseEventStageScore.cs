/// <summary>
/// Holds per-card scores: GetScore adds cardScore and specialScore, GetPerformanceScore adds the
/// two performance scores, IsEventPerformance needs performanceCardScore above 0, and
/// IsChallengePerformance is true when cardScore and specialScore are both 0 or below, e.g. 0 and
/// -1.
/// </summary>
[System.Serializable]
public class HpResponseEventStageScore
{
	public long userCardId;
	public int	cardScore; // カード点.	
	public int  specialScore; // 特別カード判定分点.
	public int	performanceCardScore; // 自分のカードの得点に加算.
	public int	specialPerformanceScore; // 特別カードの得点に加算.

	public bool IsChallengePerformance()
	{
		return (cardScore <= 0 && specialScore <= 0);
	}

	public bool IsEventPerformance()
	{
		return (0 < performanceCardScore);
	}

	public int GetPerformanceScore()
	{
		return (performanceCardScore + specialPerformanceScore);
	}

	public int GetScore()
	{
		// カード点 + 特別カード判定分点.
		return (cardScore + specialScore);
	}
}
