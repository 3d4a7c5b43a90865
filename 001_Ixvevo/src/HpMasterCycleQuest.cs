/// <summary>
/// Event quest row bound to a cycle. It supplies its cycle id as the event id that
/// HpMasterEventQuest requires, and it extends the inherited log text with cycleId and the event
/// fields.
/// </summary>
public class HpMasterCycleQuest : HpMasterEventQuest
  {
    /// <summary>
    /// Unlike most cycle rows here, this id has no -1 default, so a row that never set it reports
    /// event id 0.
    /// </summary>
    public int cycleId;

    public override int GetEventId()
    {
      return this.cycleId;
    }

    public override string ToString()
    {
      // base.ToString() is HpMasterEventQuest's, which already lists isReview through
      // goodWorkRewardTableId, so those names appear twice in the result: once from the base and
      // once after cycleId.
      string str = base.ToString() + ", ";
      return ((((((((((((((((((((str + "cycleId=" + (object) this.cycleId + ",") + "isReview=" + (object) this.isReview + ",") + "acquireBasePoint=" + (object) this.acquireBasePoint + ",") + "requiringPoint=" + (object) this.requiringPoint + ",") + "eventProbPercent=" + (object) this.eventProbPercent + ",") + "challengeProbPercent=" + (object) this.challengeProbPercent + ",") + "rankAMinScore=" + (object) this.rankAMinScore + ",") + "rankSMinScore=" + (object) this.rankSMinScore + ",") + "rankSSMinScore=" + (object) this.rankSsMinScore + ",") + "acquireRankBBasePoint=" + (object) this.acquireRankBBasePoint + ",") + "acquireRankABasePoint=" + (object) this.acquireRankABasePoint + ",") + "acquireRankSBasePoint=" + (object) this.acquireRankSBasePoint + ",") + "acquireRankSSBasePoint=" + (object) this.acquireRankSsBasePoint + ",") + "specialFeelingProbPercent=" + (object) this.specialFeelingProbPercent + ",") + "goodFeelingProbPercent=" + (object) this.goodFeelingProbPercent + ",") + "acquireMarathonExp=" + (object) this.acquireMarathonExp + ",") + "rewardDropProbPercent=" + (object) this.rewardDropProbPercent + ",") + "miracleWorkRewardTableId=" + (object) this.miracleWorkRewardTableId + ",") + "perfectWorkRewardTableId=" + (object) this.perfectWorkRewardTableId + ",") + "greatWorkRewardTableId=" + (object) this.greatWorkRewardTableId + ",") + "goodWorkRewardTableId=" + (object) this.goodWorkRewardTableId + ",";
    }
  }
