/// <summary>
/// Abstract row that holds a single iterating point value; the cycle rows key it by cycle id.
/// </summary>
public abstract class HpMasterEventIteratingPoints : HpMasterData
  {
    public int iteratingPoint;

    public override string ToString()
    {
      string str = "[HpMasterEventIteratingPoints] ";
      return str + "iteratingPoint=" + (object) this.iteratingPoint;
    }
  }
