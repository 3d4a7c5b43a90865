/// <summary>
/// A started outwork with its start time and the cards assigned to it.
/// </summary>
[System.Serializable]
public class HpResponseOutworkStart
{
	public int id;
	public int outworkId;
	public long startedAt;
	public int[] cardIds;
}
