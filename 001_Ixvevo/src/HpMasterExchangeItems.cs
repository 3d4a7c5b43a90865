/// <summary>
/// Exchange rule row: give srcQuantity of a source item (an id plus a type string) to receive
/// distQuantity of a destination item, with a priority, a maximum exchange count and an int reset
/// frequency.
/// </summary>
public class HpMasterExchangeItems : HpMasterData
  {
    public int srcItemId;
    public int srcQuantity;
    public int distItemId;
    public int distQuantity;
    public int priority;
    public int maxExchangeCount;
    public int countResetFrequency;
    public string srcItemType = string.Empty;
    public string distItemType = string.Empty;

    public HpMasterExchangeItems.eRESETFREQUENCY GetResetFrequency()
    {
      // The cast is unchecked: 0 to 3 map to None, Dialy, Weekly and Monthly, and any other int,
      // such as 7, becomes an unnamed enum value.
      return (HpMasterExchangeItems.eRESETFREQUENCY) this.countResetFrequency;
    }

    public override string ToString()
    {
      string str = "[HpMasterExchangeItems] ";
      return ((((((((str + "srcItemId=" + (object) this.srcItemId + ", ") + "srcItemType=" + this.srcItemType + ", ") + "srcQuantity=" + (object) this.srcQuantity + ", ") + "distItemId=" + (object) this.distItemId + ", ") + "distItemType=" + this.distItemType + ", ") + "distQuantity=" + (object) this.distQuantity + ", ") + "priority=" + (object) this.priority + ", ") + "maxExchangeCount=" + (object) this.maxExchangeCount + ", ") + "countResetFrequency=" + (object) this.countResetFrequency;
    }

    /// <summary>
    /// The member order fixes the numbers 0 to 3 that countResetFrequency must hold; reordering the
    /// members changes how stored rows are read.
    /// </summary>
    public enum eRESETFREQUENCY
    {
      None,
      Dialy,
      Weekly,
      Monthly,
    }
  }
