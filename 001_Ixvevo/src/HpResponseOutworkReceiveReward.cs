/// <summary>
/// A single reward item.
/// </summary>
[System.Serializable]
public class HpResponseOutworkReceiveReward
{
	public string itemType = string.Empty;
	public int itemId;
	public int level;
	public int quantity;
}
