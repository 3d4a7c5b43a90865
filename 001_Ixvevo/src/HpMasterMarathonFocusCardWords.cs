/// <summary>
/// Marathon focus card words row whose dump shows the inherited focusCardId, wordType and words.
/// </summary>
public class HpMasterMarathonFocusCardWords : HpMasterEventFocusCardWords
{
// 생성자
	#region create
	#endregion

// 시리얼라이즈
	#region serialize

	/// <summary>
	/// 덤프
	/// </summary>
	public override string ToString()
	{
		string outstr = "[HpMasterMarathonFocusCardWords]";
		outstr += "focusCardId=" + this.focusCardId + ",";
		outstr += "wordType=" + this.wordType + ",";
		outstr += "words=" + this.words;
		return outstr;
	}

	#endregion
}
