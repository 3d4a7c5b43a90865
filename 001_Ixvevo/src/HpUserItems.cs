/*
 * Keeps the player's item list and updates it locally or from the server. Every lookup goes
 * through CheckAndFindItem, which checks the master id and matches only entries that are still
 * usable. An expired entry with the same item id is therefore invisible, and IncreaseItem or
 * SetItemQuantity may add a second entry next to it. RequestAPI and AddApiCacheToCluster clear the
 * list before Parse appends the response items.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class HpUserItems : HpUserTableBase
{
    public List<HpUserItem> items = new List<HpUserItem>();

    public HpUserItems()
    {
        eUserTable = HpDef.eUSERTABLE.ITEM;
    }

    public List<HpUserItem> SearchUsableItems()
    {
        // Returns a new list; adding to or removing from it does not change items.
        return items.Where(pItem => pItem.IsUsable()).ToList();
    }

    public void Parse(HpResponseItem pResponseItem)
    {
        for (int i = 0; i < pResponseItem.items.Count; i++)
        {
            var pItemTmp = pResponseItem.items[i];
            items.Add(new HpUserItem(pItemTmp));
        }
    }

    public HpUserItem Find(int sItemId)
    {
        // Same lookup as NullableFind; both return null when no usable entry matches.
        HpUserItem item = CheckAndFindItem(sItemId);
        return item;
    }

    public HpUserItem NullableFind(int sItemId)
    {
        HpUserItem item = CheckAndFindItem(sItemId);
        return item;
    }

    public bool Exist(int sItemId)
    {
        var item = CheckAndFindItem(sItemId);
        return (null != item);
    }

    public int GetItemQuantity(int sItemId)
    {
        int itemNum = 0;
        var mstItem = CheckAndFindItem(sItemId);
        if (mstItem != null)
        {
            itemNum = mstItem.GetQuantity();
        }
        return itemNum;
    }

    public void SetItemQuantity(ulong ulUserItemId, int sItemId, int sQuantity, long lEndAt, bool bAllowCreateItem = true)
    {
        var item = CheckAndFindItem(sItemId);
        if (item != null)
        {
            item.SetQuantity(sQuantity);
        }
        else if (bAllowCreateItem)
        {
            // Reached only when no usable entry exists and creation is allowed. With
            // bAllowCreateItem false, the update for a missing or expired item is dropped.
            items.Add(new HpUserItem(ulUserItemId, sItemId, sQuantity, lEndAt));
        }
        else
        {
            // do nothing.
        }
    }

    public int IncreaseItem(ulong ulUserItemId, int sItemId, int sQuantity = 1, long lEndAt = 0L)
    {
        var item = CheckAndFindItem(sItemId);
        if (null != item)
        {
            item.Increase(sQuantity);
            return item.GetQuantity();
        }

        items.Add(new HpUserItem(ulUserItemId, sItemId, sQuantity, lEndAt));
        // A new entry starts at sQuantity, so that is also the total returned.
        return sQuantity;
    }

    public int ReduceItem(int sItemId, int sQuantity = 1, bool bClean = true)
    {
        var item = CheckAndFindItem(sItemId);
        if (null != item)
        {
            item.Reduce(sQuantity);
            // Only an exact zero removes the entry. Quantity 3 reduced by 3 is removed and returns
            // 0, while 3 reduced by 5 stays in the list at -2.
            if(bClean && item.GetQuantity()==0){
                items.Remove(item);
                return 0;
            }
            else
            {
                return item.GetQuantity();
            }
        }

        // Also returns 0 when no usable entry matches, the same value as for a removed item.
        return 0;
    }

    public void Clean()
    {
        // Replaces the list object and drops every entry at zero or below; references to the old
        // list keep the old entries.
        items = items.Where(pItemTmp => pItemTmp.GetQuantity() > 0).ToList();
    }

    public void Add(List<HpUserItem> pUserItemList)
    {
        pUserItemList.ForEach((pUserItemTmp) =>
        {
            // Adds each quantity to any usable entry with that item id, and creates a new entry
            // otherwise.
            IncreaseItem(pUserItemTmp.id, pUserItemTmp.itemId, pUserItemTmp.GetQuantity(), pUserItemTmp.endAt);
        });
    }

    public void Update(List<HpUserItem> pUserItemList, bool bAllowCreateItem = true)
    {
        pUserItemList.ForEach((pUserItemTmp) =>
        {
            SetItemQuantity(pUserItemTmp.id, pUserItemTmp.itemId, pUserItemTmp.GetQuantity(), pUserItemTmp.endAt,
                bAllowCreateItem);
        });
    }

    public int CountTotalQuantity()
    {
        // Sums every entry, including expired ones.
        return items.Sum((pItemTmp) => { return pItemTmp.GetQuantity(); });
    }

    public override void RequestAPI(Action pCbOnEnd)
    {
        var param = new HpRequestGeneric();
        param.user_id = HpDef.GetUserIDFromPersistent();

        HpAPIManager.ReqAPI<HpResponseItem>(HpAPIDef.eAPITYPE.GET_ITEMS,
            delegate(HpResponseItem pResponse)
            {
                items.Clear();
                Parse(pResponse);
                if (null != pCbOnEnd)
                {
                    pCbOnEnd();
                }
            }, param);
    }

    public override void AddApiCacheToCluster(HpAPICacheCluster pCluster, Action pCbOnEnd)
    {
        var param = new HpRequestGeneric();
        param.user_id = HpDef.GetUserIDFromPersistent();

        pCluster.AddCache<HpResponseItem>(HpAPIDef.eAPITYPE.GET_ITEMS,
            delegate(HpResponseItem pResponse)
            {
                items.Clear();
                Parse(pResponse);
                if (null != pCbOnEnd)
                {
                    pCbOnEnd();
                }
            }, param);
    }

    #region absrtact_functions

    private HpUserItem CheckAndFindItem(int sItemId)
    {
        HpMasterItems.CheckMasterItemId(sItemId);
        // The first usable entry with the id wins.
        HpUserItem item = items.FirstOrDefault((pItemTmp) => { return (pItemTmp.itemId == sItemId) && (pItemTmp.IsUsable()); });
        return item;
    }
    #endregion
}
