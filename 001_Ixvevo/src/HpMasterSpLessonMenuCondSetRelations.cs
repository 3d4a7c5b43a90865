/// <summary>
/// メニュー条件リレーション情報
/// </summary>
public class HpMasterSpLessonMenuCondSetRelations : HpMasterData
{
    /// <summary>
    /// Each row joins one menu condition set to one menu condition;
    /// HpMasterSpLessonMenus.conditionSetId shares the set field's name.
    /// </summary>
    public int conditionSetId;
    public int conditionId;


	public HpMasterSpLessonMenuCondSetRelations ()
    {
        // 処理無し
    }
	
    public override string ToString()
    {
        string sMessage = "[HpMasterSpLessonMenuCondSetRelations] ";

        sMessage += "conditionSetId=" + this.conditionSetId + ", ";
        sMessage += "conditionId=" + this.conditionId;

        return(sMessage);
    }
}
