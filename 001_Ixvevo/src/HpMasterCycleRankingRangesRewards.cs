/// <summary>
/// Cycle form of the ranking-range reward row, which ties an item id, item type, level and quantity
/// to a range id.
/// </summary>
public class HpMasterCycleRankingRangesRewards : HpMasterEventRankingRangesRewards
  {
    public override string ToString()
    {
      string str = "[HpMasterCycleRankingRangesRewards] ";
      return ((((str + "rangeId=" + (object) this.rangeId + ", ") + "itemId=" + (object) this.itemId + ", ") + "itemType=" + this.itemType + ", ") + "level=" + (object) this.level + ", ") + "quantity=" + (object) this.quantity;
    }
  }
