/// <summary>
/// One limit-break reward entry: a reward set id, an item id, an item type string, a level and a
/// quantity, with level and quantity both defaulting to 1. The copy constructor copies each of
/// these five field values into a new instance.
/// </summary>
public class HpMasterCardLimitBreakingCountRewards : HpMasterData
{
    public int rewardSetId;
    public int itemId;
    public string itemType = string.Empty;
    public int level = 1;
    public int quantity = 1;

    //コンストラクタ
    public HpMasterCardLimitBreakingCountRewards() { }

    /// <summary>
    /// 複製コンストラクタ
    /// </summary>
    /// <param name="pOther"></param>
    public HpMasterCardLimitBreakingCountRewards(HpMasterCardLimitBreakingCountRewards pOther)
    {
        this.rewardSetId = pOther.rewardSetId;
        this.itemId = pOther.itemId;
        this.itemType = pOther.itemType;
        this.level = pOther.level;
        this.quantity = pOther.quantity;
    }

    public override string ToString()
    {
        string sMsg = "[HpMasterCardLimitBreakingCounts] ";
        sMsg = sMsg + "rewardSetId=" + rewardSetId.ToString() + ", ";
        sMsg = sMsg + "itemId=" + itemId.ToString() + ", ";
        sMsg = sMsg + "itemType=" + itemType.ToString() +", ";
        sMsg = sMsg + "level=" + level.ToString() + ", ";
        sMsg = sMsg + "quantity=" + quantity.ToString();
        return sMsg;
    }
}
