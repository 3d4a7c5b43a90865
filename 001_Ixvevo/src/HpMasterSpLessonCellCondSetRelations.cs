/// <summary>
/// セル条件セットのリレーション情報を保持するデータクラス
/// </summary>
public class HpMasterSpLessonCellCondSetRelations : HpMasterData
{
    /// <summary>
    /// Each row joins one condition set to one condition, so a set with three conditions takes
    /// three rows; the set id shares its name with HpMasterSpLessonCells.conditionSetId.
    /// </summary>
    public int conditionSetId;   /// 解放条件セットID
    public int conditionId;      /// 解放条件ID

    public HpMasterSpLessonCellCondSetRelations ()
    {
        // 処理無し
    }

    public override string ToString()
    {
        string sMessage = "[HpMasterSpLessonCellCondSetRelations] ";

        sMessage += "conditionSetId=" + this.conditionSetId + ", ";
        sMessage += "conditionId=" + this.conditionId;

        return(sMessage);
    }
}
