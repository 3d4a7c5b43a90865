/// <summary>
/// Marathon boost row that only overrides the dump.
/// </summary>
public class HpMasterMarathonBoosts : HpMasterEventBoosts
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
		string outstr = "[HpMasterMarathonBoosts]";
		outstr += "setId=" + this.setId + ",";
		// In the dump, targetType is printed under the key additionalAp, and ap is printed under
		// additionalPercent with no equals sign.
		outstr += "additionalAp=" + this.targetType + ",";
		outstr += "additionalPercent" + this.ap + ",";
		outstr += "coefficient=" + this.coefficient;
		return outstr;
	}

	#endregion
}
