/// <summary>
/// Abstract reward row that links a range id to an item id, an item type, a level and a quantity;
/// the ids default to -1, and level and quantity default to 1.
/// </summary>
public abstract class HpMasterEventRankingRangesRewards : HpMasterData
  {
    public int rangeId = -1;
    public int itemId = -1;
    public string itemType = string.Empty;
    public int level = 1;
    public int quantity = 1;

    public override string ToString()
    {
      string str = "[HpMasterEventRankingRangesRewards] ";
      return ((((str + "rangeId=" + (object) this.rangeId + ", ") + "itemId=" + (object) this.itemId + ", ") + "itemType=" + this.itemType + ", ") + "level=" + (object) this.level + ", ") + "quantity=" + (object) this.quantity;
    }
  }
