/// <summary>
/// 傷病中グループワーク開始「POST api/v4/outwork/start」.
/// </summary>
public class HpRequestOutworkStart
{
	public int outworkId;
	/// <summary>
	/// Null unless assigned.
	/// </summary>
	public int[] cardIds;
}
