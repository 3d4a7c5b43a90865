/// <summary>
/// Marathon quest motivation row that only overrides the dump. It prints every inherited value in
/// three groups: the matched and unmatched feeling values, the onSolo to onQuintet values, and then
/// the requireFor thresholds with upgradeProbPercent.
/// </summary>
public class HpMasterMarathonQuestMotivation : HpMasterEventQuestMotivation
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
		string outstr = "[HpMasterMarathonQuestMotivation] ";
		outstr += "basePoint=" + this.basePoint + ", ";
		outstr += "onMatchedSpecialFeeling=" + this.onMatchedSpecialFeeling + ", ";
		outstr += "onMatchedGoodFeeling=" + this.onMatchedGoodFeeling + ", ";
		outstr += "onMatchedOnly=" + this.onMatchedOnly + ", ";
		outstr += "onUnmatchedSpecialFeeling=" + this.onUnmatchedSpecialFeeling + ", ";
		outstr += "onUnmatchedGoodFeeling=" + this.onUnmatchedGoodFeeling + ", ";
		outstr += "onUnmatchedOnly=" + this.onUnmatchedOnly + ", ";
		outstr += "onSolo=" + this.onSolo + ", ";
		outstr += "onDuet=" + this.onDuet + ", ";
		outstr += "onTrio=" + this.onTrio + ", ";
		outstr += "onQuartet=" + this.onQuartet + ", ";
		outstr += "onQuintet=" + this.onQuintet + ", ";

		// The requireFor values for miracle, perfect, great and good follow the onSolo to
		// onQuintet keys; each entry, including the last, ends with ", ".
		outstr += "requireForMiracle=" + this.requireForMiracle + ", ";
		outstr += "requireForPerfect=" + this.requireForPerfect + ", ";
		outstr += "requireForGreat=" + this.requireForGreat + ", ";
		outstr += "requireForGood=" + this.requireForGood + ", ";
		outstr += "upgradeProbPercent=" + this.upgradeProbPercent + ", ";
		return outstr;
	}

	#endregion
}
