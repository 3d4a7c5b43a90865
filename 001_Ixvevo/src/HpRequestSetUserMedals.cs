/// <summary>
/// Null unless assigned.
/// </summary>
public class HpRequestSetUserMedals
{
	/// <summary>
	/// 設定するメダルIDリスト.
	/// </summary>
	public int[] medalIds;
}
