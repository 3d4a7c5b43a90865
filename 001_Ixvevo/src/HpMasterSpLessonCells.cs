/// <summary>
/// スペシャルレッスンのセル情報を保持した物
/// </summary>
public class HpMasterSpLessonCells : HpMasterData
{
    public int spLessonId;       //  スペシャルレッスンID
    public int num;              //  総セル数
    /// <summary>
    /// Shares its name with the conditionSetId of the HpMasterSpLessonCellCondSetRelations rows.
    /// </summary>
    public int conditionSetId;   //  開放条件
    /// <summary>
    /// A plain int; no menu lookup happens here.
    /// </summary>
    public int spLessonMenuId;  //   メニュー情報


    public HpMasterSpLessonCells()
    {
        // 処理無し
    }

    public override string ToString()
    {
        string sMessage = "[HpMasterSpLessonCells] ";

        sMessage += "spLessonId=" + this.spLessonId + ", ";
        sMessage += "num=" + this.num + ", ";
        sMessage += "conditionSetId=" + this.conditionSetId + ", ";
        sMessage += "spLessonMenuId=" + this.spLessonMenuId;

        return(sMessage);
    }
}
