/// <summary>
/// Abstract row that holds one required point value, which is -1 until set.
/// </summary>
public abstract class HpMasterEventPoints : HpMasterData
  {
    public int requiringPoint = -1;

    public override string ToString()
    {
      string str = "[HpMasterMarathonPoints] ";
      return str + "requiringPoint=" + (object) this.requiringPoint;
    }
  }
