/// <summary>
/// Marathon level row whose dump joins keys and values directly, so setId 2, level 3 and exp 100
/// print as setId2,level3,exp100.
/// </summary>
public class HpMasterMarathonLevel : HpMasterEventLevel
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
		string outstr = "[HpMasterMarathonLevel]";
		outstr += "setId" + this.setId + ",";
		outstr += "level" + this.level + ",";
		outstr += "exp" + this.exp;
		return outstr;
	}

	#endregion
}
