/// <summary>
/// Abstract row that gives, for each set id, the additional percent tied to a limit-break count;
/// setId defaults to -1 and the other fields to 0.
/// </summary>
public abstract class HpMasterEventSpecialCardLimitBreaking : HpMasterData
  {
    public int limitBreakingsCount;
    public int additionalPercent;
    public int setId = -1;

    public override string ToString()
    {
      string str = "[HpMasterMarathonSpecialCardLimitBreaking]";
      return ((str + "setId=" + (object) this.setId + ", ") + "limitBreakingsCount=" + (object) this.limitBreakingsCount + ", ") + "additionalPercent=" + (object) this.additionalPercent;
    }
  }
