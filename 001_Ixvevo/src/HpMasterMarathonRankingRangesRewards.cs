/// <summary>
/// Marathon ranking range reward row. Its dump also carries the HpMasterMarathonPointRewards tag,
/// so the rangeId key is what sets its log lines apart.
/// </summary>
public class HpMasterMarathonRankingRangesRewards : HpMasterEventRankingRangesRewards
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
		outstr += "rangeId=" + this.rangeId + ", ";
		outstr += "itemId=" + this.itemId + ", ";
		outstr += "itemType=" + this.itemType + ", ";
		outstr += "level=" + this.level + ", ";
		outstr += "quantity=" + this.quantity;
		return outstr;
	}

	#endregion
}
