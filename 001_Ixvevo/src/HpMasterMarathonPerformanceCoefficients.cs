/// <summary>
/// Marathon performance coefficient row whose dump shows the inherited setId, targetType, rarity,
/// isChanged and coefficient, separated by commas without spaces and with none after the tag.
/// </summary>
public class HpMasterMarathonPerformanceCoefficients : HpMasterEventPerformanceCoefficients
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
		string outstr = "[HpMasterMarathonPerformanceCoefficients]";
		outstr += "setId=" + this.setId + ",";
		outstr += "targetType=" + this.targetType + ",";
		outstr += "rarity=" + this.rarity + ",";
		outstr += "isChanged=" + this.isChanged + ",";
		outstr += "coefficient=" + this.coefficient;
		return outstr;
	}

	#endregion
}
