/// <summary>
/// Cycle variant of the event boost row: it adds no fields, and its ToString differs from the base
/// only in the prefix.
/// </summary>
public class HpMasterCycleBoosts : HpMasterEventBoosts
  {
    public override string ToString()
    {
      string str = "[HpMasterCycleBoosts]";
      return (((str + "setId=" + (object) this.setId + ",") + "additionalAp=" + (object) this.targetType + ",") + "additionalPercent" + (object) this.ap + ",") + "coefficient=" + (object) this.coefficient;
    }
  }
