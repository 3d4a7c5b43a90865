/// <summary>
/// Adds a cycle id, which defaults to -1, to the inherited iterating point value, and prints both.
/// </summary>
public class HpMasterCycleIteratingPoints : HpMasterEventIteratingPoints
  {
    public int cycleId = -1;

    public override string ToString()
    {
      string str = "[HpMasterCycleIteratingPoints] ";
      return (str + "cycleId=" + (object) this.cycleId + ", ") + "iteratingPoint=" + (object) this.iteratingPoint;
    }
  }
