/// <summary>
/// Integer start/end pair with -1 as unset; IsNull is true only when both ends are -1.
/// </summary>
[System.Serializable]
public class HpScreenMyPageSpeakDate 
{
	/// <summary>
	/// 開始.
	/// </summary>
	public int start = -1;
	/// <summary>
	/// 終了.
	/// </summary>
	public int end = -1;


	public bool IsNull()
	{
		return start == -1 && end == -1;
	}

	public override string ToString()
	{
		string l_str = "{";
		l_str += "Start:" + start.ToString() + ", ";
		l_str += "end:" + end.ToString() + "}";

		return l_str;
	}

}
