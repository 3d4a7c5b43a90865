/// <summary>
/// Wraps one owned item: its id, master item id, a private quantity and an expiry time. The
/// quantity changes only through the set, increase and reduce helpers. The constructor looks up the
/// master item and copies its name. An endAt of 0 never expires; any other value counts as usable
/// only while it is later than the client clock, and IsExist checks only for a quantity above zero.
/// </summary>
public class HpUserItem
{
    private const long c_PERIOD_INFINITY = 0L; // 無限の期間を意味する有効期限値

    public ulong id;

    public int itemId;

    public string name = string.Empty;

    public long endAt = 0L;

    private int mbrQuantity;

    private HpMasterItems mbrMstItems;

    public HpUserItem(ulong ulUserItemId, int sItemId, int sQuantity, long lEndAt)
    {
        mbrMstItems = HpMasterItems.FindMasterItem(sItemId);
        id = ulUserItemId;
        itemId = sItemId;
        name = mbrMstItems.name;
        mbrQuantity = sQuantity;
        endAt = lEndAt;
    }

    public HpUserItem(HpResponseItemSub pResponseItem)
        : this(pResponseItem.id, pResponseItem.itemId, pResponseItem.quantity, pResponseItem.endAt)
    {
    }

    public int GetQuantity() { return mbrQuantity; }
    public void SetQuantity(int sQuantity) { mbrQuantity = sQuantity; }
    public void Increase(int sQuantity) { mbrQuantity += sQuantity; }
    public void Reduce(int sQuantity) { mbrQuantity -= sQuantity; }

    public HpMasterItems GetMasterItems()
    {
        return mbrMstItems;
    }

    public bool IsUsable()
    {
        return endAt == c_PERIOD_INFINITY || endAt > HpDef.GetCurrentClientTime();
    }

    public bool IsExist()
    {
        return mbrQuantity > 0;
    }
}
