/// <summary>
/// Adds a cycle id, -1 by default, to the inherited card id, set id and additional percent, and
/// prints all four.
/// </summary>
public class HpMasterCycleSpecialCards : HpMasterEventSpecialCards
  {
    public int cycleId = -1;

    public override string ToString()
    {
      string str = "[HpMasterCycleSpecialCards] ";
      return (((str + "cycleId=" + (object) this.cycleId + ", ") + "cardId=" + (object) this.cardId + ", ") + "setId=" + (object) this.setId + ", ") + "additionalPercent=" + (object) this.additionalPercent + ", ";
    }
  }
