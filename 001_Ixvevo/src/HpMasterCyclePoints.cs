/// <summary>
/// Adds a cycle id, -1 by default, to the inherited required point value.
/// </summary>
public class HpMasterCyclePoints : HpMasterEventPoints
  {
    public int cycleId = -1;

    public override string ToString()
    {
      string str = "[HpMasterCyclePoints] ";
      return (str + "cycleId=" + (object) this.cycleId + ", ") + "requiringPoint=" + (object) this.requiringPoint;
    }
  }
