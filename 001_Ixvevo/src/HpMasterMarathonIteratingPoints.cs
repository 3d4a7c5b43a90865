/// <summary>
/// Marathon iterating points row; marathonId stays -1 until set, and the dump prints it alongside
/// the inherited iteratingPoint.
/// </summary>
public class HpMasterMarathonIteratingPoints : HpMasterEventIteratingPoints
{
// 멤버 변수
	public int marathonId = -1;			// 이벤트ID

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
		string outstr = "[HpMasterMarathonIteratingPoints] ";
		outstr += "marathonId=" + this.marathonId + ", ";
		outstr += "iteratingPoint=" + this.iteratingPoint;
		return outstr;
	}

	#endregion
}
