/// <summary>
/// Holds one reward row for main quest condition missions, paired to a mission through the
/// rewardSetId value that HpMasterMainQuestConditionMission also carries; it adds only a dump of
/// its five fields.
/// </summary>
public class HpMasterMainQuestConditionMissionRewardItem : HpMasterData
{
    public int rewardSetId;              // ミッション報酬ID(master:main_quest_condition_mission_reward_items.reward_set_id)
    public string itemType = string.Empty;              // アイテムタイプ(Card)
    public int itemId;              // アイテムID
    public int level;              // アイテムレベル
    public int quantity;              // 個数

    #region serialize

    /// <summary>
    /// 덤프
    /// </summary>
    public override string ToString()
    {
        string outstr = "[HpMasterMainQuestConditionMissionRewardItem] ";
        outstr += "rewardSetId=" + this.rewardSetId.ToString() + ", ";
        outstr += "itemId=" + this.itemId.ToString() + ", ";
        outstr += "itemType=" + this.itemType + ", ";
        outstr += "level=" + this.level.ToString() + ", ";
        outstr += "quantity=" + this.quantity.ToString();
        return outstr;
    }
    #endregion
}
