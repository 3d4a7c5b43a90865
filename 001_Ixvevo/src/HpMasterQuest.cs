/// <summary>
/// クエストマスターデータ管理クラス
/// </summary>
public class HpMasterQuest : HpMasterData
{

    //--------------------------------------------------------------
    // インスタンス変数
    //--------------------------------------------------------------
    public string name = string.Empty;                  //  クエスト名
    /// <summary>
    /// Ordering key only; this class does no sorting with it.
    /// </summary>
    public int priority;                                //  並び順
    public int ap;                                      //  消費AP
    public int weeksCount;                              //  曜日要素
    /// <summary>
    /// Same name and type as HpMasterQuestWork.workGroupId.
    /// </summary>
    public int workGroupId;                             //  お仕事グループID
    public int acquireFriendshipExp;                    //  獲得絆経験値
    public int acquireTrustExp;                         //  獲得信頼度経験値
    public int acquireUserExp;                          //  獲得ユーザー経験値
    public int acquireCardExp;                          //  獲得カード経験値
    public int acquireFansCount;                        //  獲得ファン数
    /// <summary>
    /// Stored as a plain int; this class does not resolve it to an HpMasterQuestMotivaion row.
    /// </summary>
    public int motivationId;                            //  クエスト進め方
    

    /// <summary>
    /// 基本情報を返却します。
    /// </summary>
    public override string ToString()
    {
        // Concatenates all eleven fields in declaration order, except that priority comes before
        // name, each followed by a comma and a space.
        string sMessage = "[HpMasterMainQuest] ";
        sMessage += "priority=" + this.priority + ", ";
        sMessage += "name=" + this.name + ", ";
        sMessage += "ap=" + this.ap + ", ";
        sMessage += "weeksCount=" + this.weeksCount + ", ";
        sMessage += "workGroupId=" + this.workGroupId + ", ";
        sMessage += "acquireFriendshipExp=" + this.acquireFriendshipExp + ", ";
        sMessage += "acquireTrustExp=" + this.acquireTrustExp + ", ";
        sMessage += "acquireUserExp=" + this.acquireUserExp + ", ";
        sMessage += "acquireCardExp=" + this.acquireCardExp + ", ";
        sMessage += "acquireFansCount=" + this.acquireFansCount + ", ";
        sMessage += "motivationId=" + this.motivationId + ", ";
        return(sMessage);
    }
}
