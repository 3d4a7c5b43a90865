/// <summary>
/// Reward row that links a point id to an item id, an item type, a level and a quantity, plus an
/// integer weight. Ids start at -1, and level and quantity start at 1.
/// </summary>
public class HpMasterEventIteratingPointsRewards : HpMasterData
  {
    public int weight;
    public int pointId = -1;
    public int itemId = -1;
    public string itemType = string.Empty;
    public int level = 1;
    public int quantity = 1;

    public override string ToString()
    {
      string str = "[HpMasterEventIteratingPointsRewards] ";
      return (((((str + "pointId=" + (object) this.pointId + ", ") + "itemId=" + (object) this.itemId + ", ") + "itemType=" + this.itemType + ", ") + "level=" + (object) this.level + ", ") + "quantity=" + (object) this.quantity + ", ") + "weight=" + (object) this.weight;
    }
  }
