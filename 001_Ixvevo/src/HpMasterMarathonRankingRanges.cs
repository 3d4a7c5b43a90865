/// <summary>
/// Marathon ranking range row: marathonId stays -1 until set, startValue and endValue come from the
/// base class, and the dump reuses the PointRewards tag.
/// </summary>
public class HpMasterMarathonRankingRanges : HpMasterEventRankingRanges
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
		string outstr = "[HpMasterMarathonPointRewards] ";
		outstr += "marathonId=" + this.marathonId + ", ";
		outstr += "startValue=" + this.startValue + ", ";
		outstr += "endValue=" + this.endValue;
		return outstr;
	}

	#endregion
}
