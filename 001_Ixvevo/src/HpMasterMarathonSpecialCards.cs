/// <summary>
/// Marathon special card row; marathonId stays -1 until set, and the dump prints it with the
/// inherited cardId, setId and additionalPercent, ending with a separator.
/// </summary>
public class HpMasterMarathonSpecialCards : HpMasterEventSpecialCards
{
// 멤버 변수
	public int		marathonId = -1;			// 이벤트ID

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
		string outstr = "[HpMasterMarathonSpecialCards] ";
		outstr += "marathonId=" + this.marathonId + ", ";
		outstr += "cardId=" + this.cardId + ", ";
		outstr += "setId=" + this.setId + ", ";
		outstr += "additionalPercent=" + this.additionalPercent + ", ";
		return outstr;
	}

	#endregion
}
