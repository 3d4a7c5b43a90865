/*
 * Holds the exchange screen's data and server calls. Initialize requests the category response and
 * builds HpExchangeData, joining each response id to its master record. Each item gets a new flag
 * from the browsed log in HpScreenExchangeDataStore, and every built item is also added to a cache
 * that GetExchangeItemData and DisableItemNewFlag search. Fetching one list's items merges
 * availability and new flags into the list already held instead of replacing it. Detail and
 * exchange dialogs are opened by setting static parameters on the dialog class and then requesting
 * the dialog.
 */
using System.Collections.Generic;
using System.Linq;
using System;
using UnityEngine;

public class HpScreenExchangeDomain
{
    public enum eCATEGORYLABEL
    {
        Normal,
        PremiumCoin,
        TradeCoin,
        Event,
        Ticket
    }

    /// <summary>
    /// Declaration order sets the cycle used by SelectNextSortType: All, Item, Idol, Other, then
    /// back to All.
    /// </summary>
    public enum eSORTKIND
    {
        All,
        Item,
        Idol,
        Other,
    }

    HpExchangeData mbrData = null;

    /// <summary>
    /// Receives every item CreateExchangeItemData builds and is only reset in Initialize, so after
    /// a list is fetched again the same key can appear more than once.
    /// </summary>
    List<HpExchangeItemData> mbrExchangeItemCache = null;

    eSORTKIND mbrSortKind = eSORTKIND.All;

    public static int GetCategoryIdWithLabel(eCATEGORYLABEL eLabel)
    {
        // Matches the category whose label string equals the enum name, so eCATEGORYLABEL.Event
        // matches label "Event"; the method returns 0 when nothing matches.
        var category = HpMasterManager.GetMasterData<HpMasterExchangeCategories>()
            .Select(pData=>pData.Value)
            .FirstOrDefault(pData => pData.label == eLabel.ToString());

        if(category == null)
        {
            return 0;
        }

        return (int)category.keyId;
    }

    public void Initialize(Action pOnInitialized)
    {
        // mbrData is replaced when the category response arrives in RequestCategories.
        mbrData = new HpExchangeData();
        mbrExchangeItemCache = new List<HpExchangeItemData>();

        // Counts finished requests against started requests; pOnInitialized runs once the finished
        // count reaches the total.
        int sLoadedCount = 0;
        int sMaxLoadCount = 0;

        Action onApiCompleted = () =>
        {
            sLoadedCount++;
            HpLoadingManager.SetProgress(sLoadedCount, sMaxLoadCount);

            if (sLoadedCount >= sMaxLoadCount)
            {
                pOnInitialized();
            }
        };

        // The total is raised before the request is sent, so the completion check sees it; with
        // this single request, the first completion reports 1/1 and runs pOnInitialized.
        sMaxLoadCount++;
        RequestCategories(onApiCompleted);
    }

    public void RequestExchangeItemList(int sListId, Action pOnFinish)
    {
        RequestExchangeItemListInternal(sListId, pOnFinish);
    }

    public void ShowItemDetail(HpExchangeItemData pData)
    {
        ShowItemDetailInternal(pData);
    }

    public void ShowItemExchangeDialog(HpExchangeItemData pData, Action pOnExchangeCompleted)
    {
        ShowExchangeDialogInternal(pData, pOnExchangeCompleted);
    }

    public HpExchangeData GetExchangeData()
    {
        return mbrData;
    }

    public HpExchangeListData GetExchangeListData(int sListId)
    {
        // Searches the lists of every category and returns null when no list has the key.
        return mbrData.categories
            .SelectMany(pCategory=>pCategory.lists)
            .FirstOrDefault(pList => pList.master.keyId == sListId);
    }

    public bool HasUpdatedExchangeList()
    {
        return mbrData.categories.SelectMany(pCategory => pCategory.lists).Any(pList => pList.isUpdated);
    }

    public void SetExchangeListBrowsedTimeStamp(int sListId)
    {
        // Every item in the list gets the same client time, which IsNewItem later compares against
        // that item's startAt.
        var items = GetExchangeListData(sListId).items;
        for (int i = 0; i < items.Count; i++)
        {
            HpScreenExchangeDataStore.SaveItemBrowsedTime((int)items[i].master.keyId, HpDef.GetCurrentClientTime());
        }
    }

    public void DisableListUpdatedFlag(int sListId)
    {
        var list = GetExchangeListData(sListId);
        list.isUpdated = false;
    }

    public HpExchangeItemData GetExchangeItemData(int sItemId)
    {
        // When a key appears more than once in the cache, First returns the earliest copy.
        return mbrExchangeItemCache.First(pItem => pItem.master.keyId == sItemId);
    }

    public void DisableItemNewFlag(int sItemId)
    {
        // Loops over every match, because fetching a list again can leave several cache entries
        // for one key.
        for (int i = 0; i < mbrExchangeItemCache.Count; i++)
        {
            if (mbrExchangeItemCache[i].master.keyId == sItemId)
            {
                mbrExchangeItemCache[i].isNew = false;
            }
        }
    }

    public void SelectNextSortType()
    {
        // Enum arithmetic moves to the next declared value, and Other wraps around to All.
        if(mbrSortKind != eSORTKIND.Other)
        {
            mbrSortKind += 1;
        }
        else
        {
            mbrSortKind = eSORTKIND.All;
        }
    }

    public eSORTKIND GetCurrentSortKind()
    {
        return mbrSortKind;
    }

    public void SetGurrentSortKind(eSORTKIND eSortKind)
    {
        mbrSortKind = eSortKind;
    }

    public void SaveItemBrowsedLogToLocal()
    {
        HpScreenExchangeDataStore.Save();
    }

    void RequestCategories(Action pOnFinish)
    { 
        // ShowErrorDialog gets the first chance to handle a forced-reload error from this request.
        HpAPIManager.ReqAPI<HpResponseExchange>(HpAPIDef.eAPITYPE.EXCHANGE,
            onResponse: pRes =>
            {
                // Replaces the placeholder HpExchangeData created in Initialize.
                mbrData = CreateExchangeData(pRes);
                pOnFinish();
            },
            onErrorAtReq: ShowErrorDialog);
    }

    public void RequestExchangePremiunCoin(Action pOnFinish)
    {
        HpDialogExchangePremiumCoin.RequestReceiveTradeCoin(() =>
        {
            pOnFinish();
        });
    }

    void RequestExchangeItemListInternal(int sListId, Action pOnFinish)
    {
        var apiRequest = new HpRequestExchangeList();
        apiRequest.listId = sListId;
        HpAPIManager.ReqAPI<HpResponseExchangeItems>(HpAPIDef.eAPITYPE.EXCHANGE_ITEMS,
            onResponse: pRes =>
            {
                // The list is updated before pOnFinish runs, so the caller's ShowListItem reads
                // the fresh counts.
                ApplyItemsResponse(sListId, pRes);
                pOnFinish();
            },
            request: apiRequest);
    }

    HpExchangeData CreateExchangeData(HpResponseExchange pRes)
    {
        var exchangeData = new HpExchangeData();

        exchangeData.categories = new List<HpExchangeCategoryData>();

        for(int i = 0; i < pRes.categories.Length; i++)
        {
            exchangeData.categories.Add(CreateExchangeCategoryData(pRes.categories[i]));
        }

        // Categories are kept in ascending priority order.
        exchangeData.categories = exchangeData.categories.OrderBy(pCategory => pCategory.master.priority).ToList();

        return exchangeData;
    }

    HpExchangeCategoryData CreateExchangeCategoryData(HpResponseExchangeCategory pRes)
    {
        var category = new HpExchangeCategoryData();

        // Master records are looked up by response id; each list takes its master by list id the
        // same way.
        category.master = HpMasterManager.GetMasterData<HpMasterExchangeCategories>()[pRes.id];

        category.endAt = pRes.endAt;
        category.lists = new List<HpExchangeListData>();

        var masterListsDict = HpMasterManager.GetMasterData<HpMasterExchangeLists>();

        for (int i = 0; i < pRes.lists.Length; i++)
        {
            var resList = pRes.lists[i];
            var items = CreateExchangeItemData(resList.items, resList.id);
            // A list starts out flagged as updated when any of its items is new.
            var list = new HpExchangeListData
            {
                master = masterListsDict[resList.id],
                endAt = resList.endAt,
                items = items,
                isUpdated = items.Any(pItem => pItem.isNew),
            };

            category.lists.Add(list);
        }

        return category;
    }

    List<HpExchangeItemData> CreateExchangeItemData(HpResponseExchangeItem[] pRes, int sListId)
    {
        var items = new List<HpExchangeItemData>();
        var itemMasterData = HpMasterManager.GetMasterData<HpMasterExchangeItems>();

        for (int i = 0; i < pRes.Length; i++)
        {
            var resItem = pRes[i];
            var masterItem = itemMasterData[resItem.id];
            var exchangeItemData = new HpExchangeItemData
            {
                master = masterItem,
                endAt = resItem.endAt,
                availableCount = resItem.availableCount,
                isNew = IsNewItem(resItem, masterItem),
                lsitId = sListId
            };

            // Every built item is also added to the shared cache, including items built again when
            // a list is fetched again.
            mbrExchangeItemCache.Add(exchangeItemData);

            items.Add(exchangeItemData);
        }

        // OrderBy on a bool puts false before true, so items whose IsAvailable() is false come
        // first, then items are ordered by ascending master priority.
        return items.OrderBy(pItem => pItem.IsAvailable()).ThenBy(pItem=>pItem.master.priority).ToList();
    }

    bool IsNewItem(HpResponseExchangeItem pResponseItem, HpMasterExchangeItems pMasterExchangeItem)
    {
        var eMajorItemType = HpDef.SearchItemMajorTypeEnum(pMasterExchangeItem.distItemType);
        // A song whose available count is 0 is never flagged as new.
        if(eMajorItemType == HpDef.eMAJOR_ITEM.SONG && pResponseItem.availableCount == 0)
        {
            return false;
        }

        var lastBrowsedTime = HpScreenExchangeDataStore.GetItemLastBrowsedTime(pResponseItem.id);

        // Example: with startAt 1000, a browse stamp of 1500 gives false (not new); a stamp of
        // 1000, or no record (-1), gives true.
        return lastBrowsedTime <= pResponseItem.startAt;
    }

    void ApplyItemsResponse(int sListId, HpResponseExchangeItems pRes)
    {
        // Builds fresh item objects from the response; they feed UpdateItemStatus instead of
        // replacing the list's items.
        var updatedItems = CreateExchangeItemData(pRes.exchangeItems, sListId);

        var updatedLists = mbrData.categories
            .SelectMany(pCategory => pCategory.lists)
            .Where(pList => pList.master.keyId == sListId);

        // Every list with a matching key is updated and marked as fetched, so OnSelectList skips
        // the request next time.
        foreach (var list in updatedLists)
        {
            UpdateItemStatus(list, updatedItems);
            list.itemsDataFetched = true;
        }
    }

    void UpdateItemStatus(HpExchangeListData pList, List<HpExchangeItemData> pItem)
    {
        for(int i = 0; i < pItem.Count; i++)
        {
            for (int j = 0; j < pList.items.Count; j++)
            {
                // Items are matched by comparing master references with ==, and a matched item
                // takes its available count from the fresh response.
                if(pItem[i].master == pList.items[j].master)
                {
                    var listItem = pList.items[j];

                    // An item stays new only if both the held copy and the fresh copy say so; once
                    // cleared, the flag is not set again here.
                    listItem.isNew = listItem.isNew && pItem[i].isNew;
                    listItem.availableCount = pItem[i].availableCount;
                }
            }
        }
    }

    void ShowItemDetailInternal(HpExchangeItemData pData)
    {
        var item = pData.master;

        HpDef.eMAJOR_ITEM eMajorItemType = HpDef.SearchItemMajorTypeEnum(item.distItemType);
        int sDistItemId = item.distItemId;
        int sDistItemQuantity = item.distQuantity;
        // Major item types that are not listed here open no dialog.
        switch (eMajorItemType)
        {
            case HpDef.eMAJOR_ITEM.ITEM:
                ShowNormalItemDetail(sDistItemId);
                break;
            case HpDef.eMAJOR_ITEM.CARD:
                ShowCardDetail(sDistItemId, sDistItemQuantity);
                break;
            case HpDef.eMAJOR_ITEM.MEDAL:
                ShowMedalDetail(sDistItemId, sDistItemQuantity);
                break;
            case HpDef.eMAJOR_ITEM.MEMORIAL_CARD:
                ShowMemorialDetail(sDistItemId, sDistItemQuantity);
                break;
            case HpDef.eMAJOR_ITEM.SONG:
                ShowSongDetail(sDistItemId, sDistItemQuantity);
                break;
            default:
                break;
        }
    }

    void ShowNormalItemDetail(int sItemId)
    {
        var masterData = HpMasterManager.GetMasterData<HpMasterItems>()[sItemId];
        // The player's held count of the item is passed to the detail dialog along with its master
        // data.
        int sPossesionNum = HpDef.GetPossessionItemNum(sItemId, HpDef.eMAJOR_ITEM.ITEM);
        HpDialogItemDetail.SetParameter(masterData, sPossesionNum, 0L);

        HpUIManager.ReqDialog(HpDef.eDIALOGPATHTYPE.ITEM_DETAIL);
    }

    void ShowMedalDetail(int sItemId, int sQuantity)
    {
        HpDialogMedalDetail.SetInputParameter(sItemId);
        HpUIManager.ReqDialog(HpDef.eDIALOGPATHTYPE.MEDAL_DETAIL);
    }

    void ShowSongDetail(int sItemId, int sQuantity)
    {
        HpSongSet pSongSet = new HpSongSet(sItemId);
        HpDialogMusicDetail.SetMusicParam(pSongSet);
        HpUIManager.ReqDialog(HpDef.eDIALOGPATHTYPE.MUSIC_DETAIL);
    }

    void ShowCardDetail(int sItemId, int sQuantity)
    {
        HpDialogMaxParamCardDetail.SetInputParameter(sItemId);
        HpUIManager.ReqDialog(HpDef.eDIALOGPATHTYPE.MAX_PARAM_CARD_DETAIL);
    }

    void ShowMemorialDetail(int sItemId, int sQuantity)
    {
        HpDialogMemorialDetail.SetInputParameter(sItemId);
        HpUIManager.ReqDialog(HpDef.eDIALOGPATHTYPE.MEMORIAL_DETAIL);
    }

    bool ShowErrorDialog(HpAPIError pError)
    {
        // Only the forced-reload action is handled here; returning true marks the error as
        // handled, and any other error returns false.
        if (pError.action == "FORCE_RELOAD_SCREEN")
        {
            HpLoadingManager.InternalPause();
            HpDialogErrorMessageWindow.SetTexts(pError.message);
            // The OK button reopens the exchange screen, and the empty back-key handler leaves OK
            // as the only way to close the dialog.
            HpDialogCommonWindowBase.AddButton(false, "common/ok_button", () =>
            {
                HpUIManager.ReqScreen(HpDef.eSCREENPATHTYPE.EXCHANGE, HpLoadingManager.eLOADTYPE.SCREEN_SHORT);
            });
            HpDialogCommonWindowBase.SetOnPressBackKey(delegate { });
            HpUIManager.ReqDialog(HpDef.eDIALOGPATHTYPE.ERROR_MESSAGE_WINDOW, null, false);
           
            return true;
        }

        return false;
    }

    void ShowExchangeDialogInternal(HpExchangeItemData pData, Action pOnExchangeCompleted)
    {
        // The item and pOnExchangeCompleted are stored on the dialog class before the dialog is
        // requested, so the dialog can run the callback after an exchange.
        HpDialogExchange.SetInpurParams(pData, pOnExchangeCompleted);
        HpUIManager.ReqDialog(HpDef.eDIALOGPATHTYPE.EXCHANGE);
    }
}
