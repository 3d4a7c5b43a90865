/// <summary>
/// Adds a cycle id, -1 by default, to the inherited start and end ranking range values.
/// </summary>
public class HpMasterCycleRankingRanges : HpMasterEventRankingRanges
  {
    public int cycleId = -1;

    public override string ToString()
    {
      string str = "[HpMasterCycleRankingRanges] ";
      return ((str + "cycleId=" + (object) this.cycleId + ", ") + "startValue=" + (object) this.startValue + ", ") + "endValue=" + (object) this.endValue;
    }
  }
