/// <summary>
/// Marathon point reward row whose dump lists pointId, itemId, itemType, level and quantity and
/// ends with a trailing separator; other marathon classes print this same tag.
/// </summary>
public class HpMasterMarathonPointRewards : HpMasterEventPointRewards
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
		string outstr = "[HpMasterMarathonPointRewards] ";
		outstr += "pointId=" + this.pointId + ", ";
		outstr += "itemId=" + this.itemId + ", ";
		outstr += "itemType=" + this.itemType + ", ";
		outstr += "level=" + this.level + ", ";
		outstr += "quantity=" + this.quantity + ", ";
		return outstr;
	}

	#endregion
}
