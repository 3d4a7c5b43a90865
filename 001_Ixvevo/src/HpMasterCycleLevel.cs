/// <summary>
/// Cycle form of the per-set level and exp row; it overrides only the log string.
/// </summary>
public class HpMasterCycleLevel : HpMasterEventLevel
  {
    public override string ToString()
    {
      string str = "[HpMasterCycleLevel]";
      return ((str + "setId" + (object) this.setId + ",") + "level" + (object) this.level + ",") + "exp" + (object) this.exp;
    }
  }
