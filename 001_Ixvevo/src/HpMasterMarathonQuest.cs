/// <summary>
/// Marathon quest row: GetEventId reports marathonId, which defaults to 0 here rather than -1 as in
/// several sibling marathon classes. The dump starts with the base quest dump and appends the
/// inherited marathon fields in a fixed order.
/// </summary>
public class HpMasterMarathonQuest : HpMasterEventQuest
{
// 멤버 변수
	public int marathonId;			// 이벤트ID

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
		// base.ToString comes from the event quest parent; a comma and space separate it from the
		// marathon fields.
		string outstr = base.ToString() + ", ";
		outstr += "marathonId=" + this.marathonId + ",";
		outstr += "isReview=" + this.isReview + ",";
		outstr += "acquireBasePoint=" + this.acquireBasePoint + ",";
		outstr += "requiringPoint=" + this.requiringPoint + ",";
		outstr += "eventProbPercent=" + this.eventProbPercent + ",";
		outstr += "challengeProbPercent=" + this.challengeProbPercent + ",";
		outstr += "rankAMinScore=" + this.rankAMinScore + ",";
		outstr += "rankSMinScore=" + this.rankSMinScore + ",";
		// These keys spell SS in capitals although the fields are rankSsMinScore and
		// acquireRankSsBasePoint, so the log keys and the field names differ.
		outstr += "rankSSMinScore=" + this.rankSsMinScore + ",";
		outstr += "acquireRankBBasePoint=" + this.acquireRankBBasePoint + ",";
		outstr += "acquireRankABasePoint=" + this.acquireRankABasePoint + ",";
		outstr += "acquireRankSBasePoint=" + this.acquireRankSBasePoint + ",";
		outstr += "acquireRankSSBasePoint=" + this.acquireRankSsBasePoint + ",";
		outstr += "specialFeelingProbPercent=" + this.specialFeelingProbPercent + ",";
		outstr += "goodFeelingProbPercent=" + this.goodFeelingProbPercent + ",";
		outstr += "acquireMarathonExp=" + this.acquireMarathonExp + ",";
		outstr += "rewardDropProbPercent=" + this.rewardDropProbPercent + ",";
		outstr += "miracleWorkRewardTableId=" + this.miracleWorkRewardTableId + ",";
		outstr += "perfectWorkRewardTableId=" + this.perfectWorkRewardTableId + ",";
		outstr += "greatWorkRewardTableId=" + this.greatWorkRewardTableId + ",";
		outstr += "goodWorkRewardTableId=" + this.goodWorkRewardTableId + ",";

		return outstr;
	}

	#endregion
}
