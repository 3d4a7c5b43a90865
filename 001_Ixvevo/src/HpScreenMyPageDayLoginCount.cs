/// <summary>
/// 日ログイン回数計上.
/// </summary>
[System.Serializable]
public class HpScreenMyPageDayLoginCount
{
	/// <summary>
	/// ログイン回数.
	/// </summary>
	public int count = -1;


	/// <summary>
	/// -1 is the unset marker, so a stored count of zero still counts as set.
	/// </summary>
	public bool IsNull()
	{
		return count == -1;
	}

	public override string ToString()
	{
		string l_str = "{";
		l_str += "loginCount:" + count.ToString() + "}";

		return l_str;
	}
}
