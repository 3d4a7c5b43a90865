/// <summary>
/// Master-data row for one reward entry: an item id, an item type string, a level and a quantity,
/// grouped under a reward set id. ToString prints all five fields.
/// </summary>
public class HpMasterBeginnerMissionRewardItems : HpMasterData
  {
    public int rewardSetId;
    public int itemId;
    public string itemType;
    public int level;
    public int quantity;

    public override string ToString()
    {
      string str = "[HpMasterBeginnerMissionRewardItems] ";
      return ((((str + "rewardSetId=" + (object) this.rewardSetId + ", ") + "itemId=" + (object) this.itemId + ", ") + "itemType=" + this.itemType + ", ") + "level=" + (object) this.level + ", ") + "quantity=" + (object) this.quantity + ", ";
    }
  }
