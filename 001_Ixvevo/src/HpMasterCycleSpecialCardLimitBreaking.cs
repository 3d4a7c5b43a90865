/// <summary>
/// Cycle form of the per-set limit-break row, which maps a limit-break count to an additional
/// percent; only its tag differs.
/// </summary>
public class HpMasterCycleSpecialCardLimitBreaking : HpMasterEventSpecialCardLimitBreaking
  {
    public override string ToString()
    {
      string str = "[HpMasterCycleSpecialCardLimitBreaking]";
      return ((str + "setId=" + (object) this.setId + ", ") + "limitBreakingsCount=" + (object) this.limitBreakingsCount + ", ") + "additionalPercent=" + (object) this.additionalPercent;
    }
  }
