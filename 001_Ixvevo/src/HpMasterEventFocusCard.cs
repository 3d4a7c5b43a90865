/// <summary>
/// Focus card for an event; subclasses say which event field supplies the event id.
/// </summary>
public abstract class HpMasterEventFocusCard : HpMasterData
{
// 멤버 변수
	public int cardId;						// 카드ID
	/// <summary>
	/// Any nonzero value counts as changed, not just 1.
	/// </summary>
	public int isChanged;					// 변경 상태(0: 변경 없음)
	/// <summary>
	/// Defaults to 1 when the data does not set it.
	/// </summary>
	public int number = 1;					// 번호

// 프로퍼티
	#region accessor

	public abstract int GetEventId();

	/// <summary>
	/// 변경되었는가?
	/// </summary>
	/// <returns>true 변경됨, false 변경 없음</returns>
	public bool IsChanged() { return isChanged != 0; }

	/// <summary>
	/// 변경 상태 취득
	/// </summary>
	/// <returns>변경 상태</returns>
	public HpDef.eCHANGE_STATE GetChengeState()
	{
		// The same rule as IsChanged: zero is NOT_CHANGE, anything else is CHANGE.
		if (isChanged == 0)
		{
			return HpDef.eCHANGE_STATE.NOT_CHANGE;
		}
		return HpDef.eCHANGE_STATE.CHANGE;
	}

	#endregion

// 시리얼라이즈
	#region serialize

	/// <summary>
	/// 덤프
	/// </summary>
	public override string ToString()
	{
		string outstr = "[HpMarathonFocusCard]";
		outstr += "cardId=" + this.cardId + ",";
		outstr += "isChanged=" + this.isChanged + ",";
		outstr += "number=" + this.number;
		return outstr;
	}

	#endregion
}
