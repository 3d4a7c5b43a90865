/// <summary>
/// Marathon special card limit breaking row whose dump shows the inherited setId,
/// limitBreakingsCount and additionalPercent, with no space after the tag.
/// </summary>
public class HpMasterMarathonSpecialCardLimitBreaking : HpMasterEventSpecialCardLimitBreaking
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
		string outstr = "[HpMasterMarathonSpecialCardLimitBreaking]";
		outstr += "setId=" + this.setId + ", ";
		outstr += "limitBreakingsCount=" + this.limitBreakingsCount + ", ";
		outstr += "additionalPercent=" + this.additionalPercent;
		return outstr;
	}

	#endregion
}
