/// <summary>
/// Marathon focus card level row that only overrides the dump; its tag,
/// HpMasterMarathonLevelFocusCard, differs from the class name, so search logs for that string.
/// </summary>
public class HpMasterMarathonFocusCardLevel : HpMasterEventFocusCardLevel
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
		string outstr = "[HpMasterMarathonLevelFocusCard]";
		outstr += "setId=" + this.setId + ",";
		outstr += "targetType=" + this.targetType + ",";
		outstr += "startLevel=" + this.startLevel + ",";
		outstr += "endLevel=" + this.endLevel + ",";
		outstr += "focusCardNumber=" + this.focusCardNumber;
		return outstr;
	}

	#endregion
}
