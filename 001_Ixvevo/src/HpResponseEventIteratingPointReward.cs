/// <summary>
/// Pairs an event point id with the id of its reward.
/// </summary>
[System.Serializable]
public class HpResponseEventIteratingPointReward
{
	// イベントポイントID.
	public int pointId;

	// 獲得報酬ID.
	public int rewardId;
}
