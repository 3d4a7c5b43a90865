/// <summary>
/// Cycle form of the event quest motivation row. The base point, feeling-match, party-size and
/// work-threshold values come from the quest motivation base, and the event base adds
/// upgradeProbPercent.
/// </summary>
public class HpMasterCycleQuestMotivation : HpMasterEventQuestMotivation
  {
    public override string ToString()
    {
      string str = "[HpMasterCycleQuestMotivation] ";
      // This does not call base.ToString(), so only the fields named here are printed, and each
      // one is followed by ", ", including the last.
      return ((((((((((((((((str + "basePoint=" + (object) this.basePoint + ", ") + "onMatchedSpecialFeeling=" + (object) this.onMatchedSpecialFeeling + ", ") + "onMatchedGoodFeeling=" + (object) this.onMatchedGoodFeeling + ", ") + "onMatchedOnly=" + (object) this.onMatchedOnly + ", ") + "onUnmatchedSpecialFeeling=" + (object) this.onUnmatchedSpecialFeeling + ", ") + "onUnmatchedGoodFeeling=" + (object) this.onUnmatchedGoodFeeling + ", ") + "onUnmatchedOnly=" + (object) this.onUnmatchedOnly + ", ") + "onSolo=" + (object) this.onSolo + ", ") + "onDuet=" + (object) this.onDuet + ", ") + "onTrio=" + (object) this.onTrio + ", ") + "onQuartet=" + (object) this.onQuartet + ", ") + "onQuintet=" + (object) this.onQuintet + ", ") + "requireForMiracle=" + (object) this.requireForMiracle + ", ") + "requireForPerfect=" + (object) this.requireForPerfect + ", ") + "requireForGreat=" + (object) this.requireForGreat + ", ") + "requireForGood=" + (object) this.requireForGood + ", ") + "upgradeProbPercent=" + (object) this.upgradeProbPercent + ", ";
    }
  }
