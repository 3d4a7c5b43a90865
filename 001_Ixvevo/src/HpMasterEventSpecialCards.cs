/// <summary>
/// Abstract row that ties a card id to a set id and an integer additional percent; both ids default
/// to -1.
/// </summary>
public abstract class HpMasterEventSpecialCards : HpMasterData
  {
    public int additionalPercent;
    public int cardId = -1;
    public int setId = -1;

    public override string ToString()
    {
      string str = "[HpMasterMarathonSpecialCards] ";
      return ((str + "cardId=" + (object) this.cardId + ", ") + "setId=" + (object) this.setId + ", ") + "additionalPercent=" + (object) this.additionalPercent + ", ";
    }
  }
