/// <summary>
/// 発妄条件の時間範囲指定を定義.
/// </summary>
[System.Serializable]
public class HpScreenMyPageSpeakTimeRange
{
	/// <summary>
	/// 時間帯.
	/// </summary>
	public HpScreenMyPageSpeakDate hour = new HpScreenMyPageSpeakDate();/*&<時間帯.*/

	/// <summary>
	/// Unset only when both the start and end hour are -1; setting either side makes it non-null.
	/// </summary>
	public bool IsNull()
	{
		return hour.IsNull();
	}
	public override string ToString()
	{
		string l_str = "{";
		l_str += "hour:" + hour.ToString() + "}";

		return l_str;
	}
}
