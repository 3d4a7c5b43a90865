/// <summary>
/// Result of collecting an outwork: updated user data and the rewards.
/// </summary>
[System.Serializable]
public class HpResponseOutworkReceive
{
	public HpResponseOutworkReceiveUser user;

	public HpResponseOutworkReceiveReward[] rewards;
}
