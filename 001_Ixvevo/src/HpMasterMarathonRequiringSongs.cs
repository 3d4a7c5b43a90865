/// <summary>
/// Marathon required song row; marathonId defaults to 0 here, and the dump tag reads
/// HpMasterMarathonLevelRequiringSongs and ends with a trailing separator.
/// </summary>
public class HpMasterMarathonRequiringSongs : HpMasterEventRequiringSongs
{
// 멤버 변수
	public int marathonId;			// 이벤트ID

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
		string outstr = "[HpMasterMarathonLevelRequiringSongs] ";
		outstr += "marathonId=" + this.marathonId + ", ";
		outstr += "level=" + this.level + ", ";
		outstr += "songId=" + this.songId + ", ";
		return outstr;
	}

	#endregion
}
