/// <summary>
/// Marathon character words row whose dump lists the inherited setId, characterId, wordType and
/// words, ending with a trailing comma.
/// </summary>
public class HpMasterMarathonCharacterWords : HpMasterEventCharacterWords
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
		string outstr = "[HpMasterMarathonCharacterWords]";
		outstr += "setId=" + this.setId + ",";
		outstr += "characterId=" + this.characterId + ",";
		outstr += "wordType=" + this.wordType + ",";
		outstr += "words=" + this.words + ",";
		return outstr;
	}

	#endregion
}
