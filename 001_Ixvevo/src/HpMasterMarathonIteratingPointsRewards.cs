/// <summary>
/// Marathon iterating point reward row. Its dump reuses the tag HpMasterMarathonPointRewards, so
/// the weight key is what tells these lines apart from point reward lines.
/// </summary>
public class HpMasterMarathonIteratingPointsRewards : HpMasterEventIteratingPointsRewards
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
		outstr += "weight=" + this.weight;
		return outstr;
	}

	#endregion
}
