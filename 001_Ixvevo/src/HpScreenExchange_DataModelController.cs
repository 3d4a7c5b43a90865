/*
 * Plain data containers for the exchange screen: the data holds categories, a category holds
 * lists, and a list holds items, each with its master record and end time.
 */
using System.Collections.Generic;
using System.Linq;

public class HpExchangeData
{
    public List<HpExchangeCategoryData> categories;
}

public class HpExchangeCategoryData
{
    public HpMasterExchangeCategories master;
    public List<HpExchangeListData> lists;
    public long endAt;

    public bool HasUpdatedList()
    {
        // True when any list is flagged as updated; an empty list gives false.
        return lists.Any( pList => pList.isUpdated );
    }
}

public class HpExchangeListData
{
    public HpMasterExchangeLists master;
    public List<HpExchangeItemData> items;
    public long endAt;
    public bool itemsDataFetched;
    public bool isUpdated;
}

public class HpExchangeItemData
{
    public HpMasterExchangeItems master;
    public long endAt;
    public int availableCount;
    public bool isNew;

    public int lsitId;

    public bool IsAvailable() {
        // Always available when maxExchangeCount is 0; otherwise a remaining count is needed, so
        // max 3 with 0 left gives false.
        return master.maxExchangeCount == 0 || availableCount > 0;
    }

    public HpDef.eMAJOR_ITEM GetDistItemType() {
        // Converts the master's item type through HpDef's lookup.
        return HpDef.SearchItemMajorTypeEnum( master.distItemType );
    }
}
