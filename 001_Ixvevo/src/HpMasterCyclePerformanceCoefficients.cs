/// <summary>
/// Cycle form of the per-set performance coefficient row, keyed by target type, rarity and a
/// changed flag; it adds only its own log tag.
/// </summary>
public class HpMasterCyclePerformanceCoefficients : HpMasterEventPerformanceCoefficients
  {
    public override string ToString()
    {
      string str = "[HpMasterCyclePerformanceCoefficients]";
      return ((((str + "setId=" + (object) this.setId + ",") + "targetType=" + (object) this.targetType + ",") + "rarity=" + (object) this.rarity + ",") + "isChanged=" + (object) this.isChanged + ",") + "coefficient=" + (object) this.coefficient;
    }
  }
