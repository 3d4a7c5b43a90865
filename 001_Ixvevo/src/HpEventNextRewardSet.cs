/// <summary>
/// Plain data holder for one upcoming reward: its type, the points required, and an optional item
/// id, item type and quantity, which default to -1, empty and 0.
/// </summary>
public class HpEventNextRewardSet
{
    public HpDef.eREWARD_TYPE rewardType;
    public int requiringPoint;
    public int quantity;
    public int itemId = -1;
    public string itemType = string.Empty;

    public HpEventNextRewardSet(
        HpDef.eREWARD_TYPE eRewardType,
        int sRequiringPoint,
        int sItemId = -1,
        string pItemType = "",
        int sQuantity = 0
    )
    {
        rewardType = eRewardType;
        requiringPoint = sRequiringPoint;
        itemId = sItemId;
        itemType = pItemType;
        quantity = sQuantity;
    }
}
