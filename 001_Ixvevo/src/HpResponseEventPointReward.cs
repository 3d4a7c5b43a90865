/// <summary>
/// Carries a single event point id as an int.
/// </summary>
[System.Serializable]
public class HpResponseEventPointReward
{
	// イベントポイントID.
	public int pointId;
}
