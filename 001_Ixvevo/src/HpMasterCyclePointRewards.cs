/// <summary>
/// Cycle form of the point reward row (point id, item id and type, level, quantity); only the log
/// tag differs.
/// </summary>
public class HpMasterCyclePointRewards : HpMasterEventPointRewards
  {
    public override string ToString()
    {
      string str = "[HpMasterCyclePointRewards] ";
      return ((((str + "pointId=" + (object) this.pointId + ", ") + "itemId=" + (object) this.itemId + ", ") + "itemType=" + this.itemType + ", ") + "level=" + (object) this.level + ", ") + "quantity=" + (object) this.quantity + ", ";
    }
  }
