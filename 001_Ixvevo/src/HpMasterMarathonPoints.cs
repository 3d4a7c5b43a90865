/// <summary>
/// Points required for a marathon threshold; marathonId is -1 until set.
/// </summary>
public class HpMasterMarathonPoints : HpMasterEventPoints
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
		// Dump of marathonId and requiringPoint.
		string outstr = "[HpMasterMarathonPoints] ";
		outstr += "marathonId=" + this.marathonId + ", ";
		outstr += "requiringPoint=" + this.requiringPoint;
		return outstr;
	}

	#endregion
}
