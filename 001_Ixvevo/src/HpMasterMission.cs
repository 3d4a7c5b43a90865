// 미션 목록 마스터
public class HpMasterMission : HpMasterData
{
    public int scheduleId;				// 스케줄ID
    /// <summary>
    /// Links this mission to its reward rows through the matching value in
    /// HpMasterMissionRewardItem.rewardSetId.
    /// </summary>
    public int rewardSetId;             // ミッション報酬ID(master:mission_reward_items.reward_set_id)

    public string type = string.Empty;                  // ミッションタイプ
    public string condition = string.Empty;             // ミッション内容
    /// <summary>
    /// The inline note calls for zero or a positive integer, but this class does not check that
    /// range.
    /// </summary>
    public int label;                                    // ミッションラベルタイプ(0以上の整数値)
    public int priority;                                 // ミッション優先度
    public string title = string.Empty;                 // ミッションタイトル名  
    public string description = string.Empty;           // ミッション詳細説明文  
    public string linkTo = string.Empty;                // ミッション遷移先

    #region serialize

    /// <summary>
    /// 덤프
    /// </summary>
    public override string ToString()
    {
        // Keys use snake_case with spaces around the equals sign, unlike the camelCase field
        // names.
        string outstr = "[HpMasterMission] ";
        outstr += "schedule_id = " + this.scheduleId.ToString() + ", ";
        outstr += "reward_set_id = " + this.rewardSetId.ToString() + ", ";
        outstr += "label = " + this.label.ToString() + ", ";
        // ToString is called on each string field, so each must be non-null; the string.Empty
        // defaults hold that until something assigns null.
        outstr += "type = " + this.type.ToString() + ", ";
        outstr += "condition = " + this.condition.ToString() + ", ";
        outstr += "priority = " + this.priority.ToString() + ", ";
        outstr += "title = " + this.title.ToString() + ", ";
        outstr += "description = " + this.description.ToString() + ", ";
        outstr += "link_to = " + this.linkTo.ToString();
        return outstr;
    }
    #endregion
}
