/// <summary>
/// Describes a reward item by id, level, quantity and type.
/// </summary>
[System.Serializable]
public class HpResponseMarathonReward
{
	public int itemId;
	public int level;
	public int quantity;
	public string itemType = string.Empty;
}
