/// <summary>
/// Abstract row giving a float coefficient, 1 by default, for a set id, a target type, a rarity and
/// a changed flag.
/// </summary>
public abstract class HpMasterEventPerformanceCoefficients : HpMasterData
  {
    public int setId;
    public int targetType;
    public int rarity;
    public int isChanged;
    public float coefficient = 1f;

    /// <summary>
    /// Treats any non-zero isChanged as true, so 1 or 2 give true and only 0 gives false.
    /// </summary>
    public bool IsChenged()
    {
      return this.isChanged != 0;
    }

    public override string ToString()
    {
      string str = "[HpMasterEventPerformanceCoefficients]";
      return ((((str + "setId=" + (object) this.setId + ",") + "targetType=" + (object) this.targetType + ",") + "rarity=" + (object) this.rarity + ",") + "isChanged=" + (object) this.isChanged + ",") + "coefficient=" + (object) this.coefficient;
    }
  }
