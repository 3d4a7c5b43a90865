/// <summary>
/// Marathon focus card row: GetEventId reports marathonId, which stays -1 until set, and the dump
/// puts marathonId before the inherited cardId, isChanged and number.
/// </summary>
public class HpMasterMarathonFocusCard : HpMasterEventFocusCard
{
// 멤버 변수
	public int marathonId = -1;			// 이벤트ID

// 프로퍼티
	#region accessor
	
	public override int GetEventId() { return marathonId; }
	#endregion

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
		string outstr = "[HpMarathonFocusCard]";
		outstr += "marathonId=" + this.marathonId + ",";
		outstr += "cardId=" + this.cardId + ",";
		outstr += "isChanged=" + this.isChanged + ",";
		outstr += "number=" + this.number;
		return outstr;
	}

	#endregion
}
