/// <summary>
/// Holds one reward entry (item id, item type string and quantity), as listed under a mission.
/// </summary>
public class HpAchieveMissionReward
{
    public string itemType = string.Empty;
    public int itemId;
    public int itemQuantity;

    public HpAchieveMissionReward(int sItemId, string pItemType, int sItemQuantity)
    {
        itemId = sItemId;
        itemType = pItemType;
        itemQuantity = sItemQuantity;
    }
}
