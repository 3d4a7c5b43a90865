using UnityEngine;

/// <summary>
/// 台詞を発妄する条件定義.
/// </summary>
[System.Serializable]
public class HpScreenMyPageSpeakCondition
{
	/// <summary>
	/// レベル範囲指定.
	/// </summary>
	public HpScreenMyPageSpeakDate levelRange = new HpScreenMyPageSpeakDate();/*&<レベル範囲指定.*/

	/// <summary>
	/// 時間帯指定.
	/// </summary>
	public HpScreenMyPageSpeakTimeRange timeRange = new HpScreenMyPageSpeakTimeRange();/*&<時間帯指定.*/

	/// <summary>
	/// 日付指定.
	/// </summary>
	public HpScreenMyPageSpeakDateRange dateRange = new HpScreenMyPageSpeakDateRange();/*&<日付指定.*/	

	/// <summary>
	/// 有効期限.
	/// </summary>
	public HpScreenMyPageLeftDate leftDay = new HpScreenMyPageLeftDate();

	/// <summary>
	/// ログイン回数.
	/// </summary>
	public HpScreenMyPageDayLoginCount loginCount = new HpScreenMyPageDayLoginCount();

	/// <summary>
	/// Debug text of all five conditions in one line, each sub-condition in its own braces.
	/// </summary>
	public override string ToString()
	{
		string l_str = "[HpScreenMyPageSpeakCondition]";
		l_str += "levelRange:" + levelRange.ToString();
		l_str += "timeRange:" + timeRange.ToString();
		l_str += "dateRange:" + dateRange.ToString();
		l_str += "leftDay:" + leftDay.ToString();
		l_str += "loginCount:" + loginCount.ToString();

		return l_str;
	}
}
