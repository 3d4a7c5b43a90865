/// <summary>
/// セル条件セットに含まれるような情報
/// </summary>
public class HpMasterSpLessonCellCondSets : HpMasterData
{
    public HpMasterSpLessonCellCondSets()
    {
        // 処理無し
    }

    /// <summary>
    /// Declares no fields of its own, so this prints only the type tag.
    /// </summary>
    public override string ToString()
    {
        string sMessage = "[HpMasterSpLessonCellCondSets] ";

        return(sMessage);
    }
}
