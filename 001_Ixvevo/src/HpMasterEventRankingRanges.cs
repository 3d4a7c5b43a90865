/// <summary>
/// Abstract row that holds a ranking range from startValue to endValue; both are -1 until set.
/// </summary>
public abstract class HpMasterEventRankingRanges : HpMasterData
  {
    public int startValue = -1;
    public int endValue = -1;

    public override string ToString()
    {
      string str = "[HpMasterEventRankingRanges] ";
      return (str + "startValue=" + (object) this.startValue + ", ") + "endValue=" + (object) this.endValue;
    }
  }
