/// <summary>
/// Row that names an item, by id and type string, for an exchange list id, with an integer
/// priority.
/// </summary>
public class HpMasterExchangeListDisplayItems : HpMasterData
  {
    public int listId;
    public string itemType;
    public int itemId;
    public int priority;

    public override string ToString()
    {
      string str = "[HpMasterExchangeListDisplayItems] ";
      return (((str + "listId=" + (object) this.listId + ", ") + "itemType=" + this.itemType + ", ") + "itemId=" + (object) this.itemId + ", ") + "priority=" + (object) this.priority;
    }
  }
