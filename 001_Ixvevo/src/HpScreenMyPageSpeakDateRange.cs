/// <summary>
/// 発妄条件の日付範囲指定を定義.
/// </summary>
[System.Serializable]
public class HpScreenMyPageSpeakDateRange
{
	/// <summary>
	/// サーバー日付.
	/// </summary>
	public HpScreenMyPageSpeakDate day = new HpScreenMyPageSpeakDate();/*&<サーバー日付.*/

	/// <summary>
	/// Delegates to the inner start/end pair, so the range is unset only when both ends are -1.
	/// </summary>
	public bool IsNull()
	{
		return day.IsNull();
	}
	public override string ToString()
	{
		string l_str = "{";
		l_str += "day:" + day.ToString() + "}";

		return l_str;
	}
}
