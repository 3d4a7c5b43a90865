/// <summary>
/// Wraps one marathon reward item, created empty by default.
/// </summary>
[System.Serializable]
public class HpResponseEventStageReward
{
	public HpResponseMarathonReward	item = new HpResponseMarathonReward();
}
