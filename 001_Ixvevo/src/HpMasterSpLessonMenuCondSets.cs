/// <summary>
/// スペシャルレッスンメニュー条件セットに含まれるような情報
/// </summary>
public class HpMasterSpLessonMenuCondSets : HpMasterData
{
    public HpMasterSpLessonMenuCondSets()
    {
        // 処理無し
    }

    /// <summary>
    /// With no fields of its own, this prints only the type tag.
    /// </summary>
    public override string ToString()
    {
        string sMessage = "[HpMasterSpLessonMenuCondSets] ";

        return(sMessage);
    }
}
