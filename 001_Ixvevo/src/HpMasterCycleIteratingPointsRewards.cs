/// <summary>
/// Cycle form of the weighted iterating-point reward row, with no new fields; ToString prints
/// point, item, type, level, quantity and weight under its own tag.
/// </summary>
public class HpMasterCycleIteratingPointsRewards : HpMasterEventIteratingPointsRewards
  {
    public override string ToString()
    {
      string str = "[HpMasterCycleteratingPointsRewards] ";
      return (((((str + "pointId=" + (object) this.pointId + ", ") + "itemId=" + (object) this.itemId + ", ") + "itemType=" + this.itemType + ", ") + "level=" + (object) this.level + ", ") + "quantity=" + (object) this.quantity + ", ") + "weight=" + (object) this.weight;
    }
  }
