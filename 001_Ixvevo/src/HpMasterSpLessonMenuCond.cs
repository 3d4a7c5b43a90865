/// <summary>
/// スペシャルレッスンメニュー情報
/// </summary>
public class HpMasterSpLessonMenuCond : HpMasterData
{
    /// <summary>
    /// メニューに対する消費アイテム情報
    /// </summary>
    public int itemId;
    /// <summary>
    /// itemType is raw text and quantity is an int; this class neither resolves the item nor checks
    /// the quantity.
    /// </summary>
    public string itemType = string.Empty;
    public int quantity;      //  必要値


    public HpMasterSpLessonMenuCond ()
    {
        // 処理無し
    }

    /// <summary>
    /// Prints the three fields in declaration order.
    /// </summary>
    public override string ToString()
    {
        string sMessage = "[HpMasterSpLessonMenuCond] ";

        sMessage += "itemId=" + this.itemId + ", ";
        sMessage += "itemType=" + this.itemType + ", ";
        sMessage += "quantity=" + this.quantity;

        return(sMessage);
    }
}
