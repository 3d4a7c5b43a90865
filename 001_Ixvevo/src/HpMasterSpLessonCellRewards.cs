/// <summary>
/// スペシャルレッスンマスタリング報酬情報を保持した物
/// </summary>
public class HpMasterSpLessonCellRewards : HpMasterData
{
    /// <summary>
    /// Ties a reward row to a cell, and several rows may carry the same cellId.
    /// </summary>
    public int cellId;      // セルID
    public int itemId;      // アイテムID
    public int level;       // 以降情報で使用
    public int quantity;    // アイテムを数量

    public string itemType = string.Empty;    // アイテム情報


    public HpMasterSpLessonCellRewards()
    {
        // 処理無し
    }

    /// <summary>
    /// Prints itemType between itemId and level, out of declaration order.
    /// </summary>
    public override string ToString()
    {
        string sMessage = "[HpMasterSpLessonCellRewards] ";

        sMessage += "cellId=" + this.cellId +", ";
        sMessage += "itemId=" + this.itemId +", ";
        sMessage += "itemType=" + this.itemType +", ";
        sMessage += "level=" + this.level + ", ";
        sMessage += "quantity=" + this.quantity;

        return(sMessage);
    }
}
