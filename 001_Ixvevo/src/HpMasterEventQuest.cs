/// <summary>
/// Abstract quest row that adds event data to HpMasterQuest: base and per-rank point awards, rank
/// score thresholds, several probability percents, an exp amount and reward table ids for each work
/// grade. Subclasses must supply GetEventId, as the cycle quest does with its cycle id. ToString
/// appends these fields after the base quest text.
/// </summary>
public abstract class HpMasterEventQuest : HpMasterQuest
  {
    public int isReview;
    public int acquireBasePoint;
    public int requiringPoint;
    public float eventProbPercent;
    public float challengeProbPercent;
    public int focusCardNumber;
    /// <summary>
    /// Minimum scores for ranks A, S and SS; the acquireRank fields below hold base points for
    /// ranks B through SS.
    /// </summary>
    public int rankAMinScore;
    public int rankSMinScore;
    public int rankSsMinScore;
    public int acquireRankBBasePoint;
    public int acquireRankABasePoint;
    public int acquireRankSBasePoint;
    public int acquireRankSsBasePoint;
    public float specialFeelingProbPercent;
    public float goodFeelingProbPercent;
    public int acquireMarathonExp;
    public float rewardDropProbPercent;
    public int miracleWorkRewardTableId;
    public int perfectWorkRewardTableId;
    public int greatWorkRewardTableId;
    public int goodWorkRewardTableId;

    /// <summary>
    /// Each concrete subclass chooses which of its ids identifies the event; HpMasterCycleQuest
    /// returns cycleId.
    /// </summary>
    public abstract int GetEventId();

    /// <summary>
    /// Any non-zero isReview counts as a review quest; only 0 means it is not one.
    /// </summary>
    public bool IsReview()
    {
      return this.isReview != 0;
    }

    public override string ToString()
    {
      string str = base.ToString() + ", ";
      // Starts with HpMasterQuest's own text and a comma; each field is followed by ",", including
      // the last, and the percent fields print as floats.
      return (((((((((((((((((((str + "isReview=" + (object) this.isReview + ",") + "acquireBasePoint=" + (object) this.acquireBasePoint + ",") + "requiringPoint=" + (object) this.requiringPoint + ",") + "eventProbPercent=" + (object) this.eventProbPercent + ",") + "challengeProbPercent=" + (object) this.challengeProbPercent + ",") + "rankAMinScore=" + (object) this.rankAMinScore + ",") + "rankSMinScore=" + (object) this.rankSMinScore + ",") + "rankSSMinScore=" + (object) this.rankSsMinScore + ",") + "acquireRankBBasePoint=" + (object) this.acquireRankBBasePoint + ",") + "acquireRankABasePoint=" + (object) this.acquireRankABasePoint + ",") + "acquireRankSBasePoint=" + (object) this.acquireRankSBasePoint + ",") + "acquireRankSSBasePoint=" + (object) this.acquireRankSsBasePoint + ",") + "specialFeelingProbPercent=" + (object) this.specialFeelingProbPercent + ",") + "goodFeelingProbPercent=" + (object) this.goodFeelingProbPercent + ",") + "acquireMarathonExp=" + (object) this.acquireMarathonExp + ",") + "rewardDropProbPercent=" + (object) this.rewardDropProbPercent + ",") + "miracleWorkRewardTableId=" + (object) this.miracleWorkRewardTableId + ",") + "perfectWorkRewardTableId=" + (object) this.perfectWorkRewardTableId + ",") + "greatWorkRewardTableId=" + (object) this.greatWorkRewardTableId + ",") + "goodWorkRewardTableId=" + (object) this.goodWorkRewardTableId + ",";
    }
  }
