/// <summary>
/// ゲーム内の有効期限.
/// </summary>
[System.Serializable]
public class HpScreenMyPageLeftDate
{
	/// <summary>
	/// 残り日数.
	/// </summary>
	public int day = -1;

	/// <summary>
	/// -1 marks no expiry condition; zero remaining days is a real value and returns false.
	/// </summary>
	public bool IsNull()
	{
		return day == -1;
	}

	public override string ToString()
	{
		string l_str = "{";
		l_str += "leftDays:" + day.ToString() + "}";

		return l_str;
	}
}
