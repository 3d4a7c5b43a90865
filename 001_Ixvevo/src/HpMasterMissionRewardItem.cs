// ミッション報酬アイテムマスター
public class HpMasterMissionRewardItem : HpMasterData
{
    /// <summary>
    /// Joins to HpMasterMission.rewardSetId; this class holds no other link to the mission.
    /// </summary>
    public int rewardSetId;             // ミッション報酬ID(master:mission_reward_items.reward_set_id)

    public string itemType = string.Empty;              // アイテムタイプ(Card)
    public int itemId;                  // アイテムID(master:cards.id)
    public int level;                   // アイテムレベル
    public int quantity;                // 個数

    #region serialize

    /// <summary>
    /// 덤프
    /// </summary>
    public override string ToString()
    {
        // The dump puts itemId before itemType, unlike the declaration order; itemType needs no
        // null check, because + renders null as empty.
        string outstr = "[HpMasterMissionRewardItem] ";
        outstr += "rewardSetId = " + this.rewardSetId.ToString() + ", ";
        outstr += "itemId = " + this.itemId.ToString() + ", ";
        outstr += "itemType = " + this.itemType + ", ";
        outstr += "level = " + this.level.ToString() + ", ";
        outstr += "quantity = " + this.quantity.ToString();
        return outstr;
    }
    #endregion
}
