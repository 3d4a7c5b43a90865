/*
 * Drives the exchange screen. During loading it fetches categories through HpScreenExchangeDomain
 * and receives premium coins, and one frame after Start it wires the view and picks a category.
 * Picking a category either shows its lists or opens its first list directly. A list's items are
 * fetched the first time it is viewed and reused until an exchange marks them stale. Callers set
 * static fields for the opening category, the back target and a one-shot back callback before the
 * screen loads, and OnDestroy resets them and flushes the browsed-time log.
 */
using System;
using System.Linq;
using UnityEngine;

public class HpScreenExchange : MonoBehaviour
{
    [SerializeField]
    [Header("View")]
    HpScreenExchangeView thisView = null;

    HpScreenExchangeDomain mbrDomain = null;

    /// <summary>
    /// Key of the category currently shown; OnBackAction uses it to return from an open list to
    /// that category's list selection.
    /// </summary>
    long mbrSelectedCategoryId = 0;
    /// <summary>
    /// Key of the open list, or 0 while a category's list selection is shown; OnBackAction treats
    /// any value above 0 as a list being open.
    /// </summary>
    long mbrSelectedListId = 0;

    /// <summary>
    /// Set by SetCategoryId before the screen opens; if no category has this key, InitializeView
    /// falls back to the category with the highest priority value.
    /// </summary>
    static int s_DEFAULT_CATEGORY_ID = 0;

    static HpDef.eSCREENPATHTYPE s_BACK_SCREEN_PATH = HpDef.eSCREENPATHTYPE.MENU;

    static Action s_ON_BACK_SCREEN = null;

    void Awake()
    {
        NullCheck();

        mbrDomain = new HpScreenExchangeDomain();

        // Registers CbOnLoading as this screen's loading work; that work ends the loading state
        // once categories and premium coins are handled.
        HpLoadingManager.SetLoadingProcessOnAwake(CbOnLoading, true);
    }

    void Start()
    {
        HpWait.WaitFrame(1, InitializeView);

        if (HpDialogExchangePremiumCoin.HasExchange())
        {
            HpUIManager.ReqDialog(HpDef.eDIALOGPATHTYPE.EXCHANGE_PREMIUM_COIN);
        }
    }

    private void OnDestroy()
    {
        // The statics outlive this component, so they are reset here; otherwise the next visit
        // would reuse this visit's category, back target and callback.
        s_DEFAULT_CATEGORY_ID = 0;
        s_BACK_SCREEN_PATH = HpDef.eSCREENPATHTYPE.MENU;
        s_ON_BACK_SCREEN = null;

        // Writes the browsed timestamps gathered during this visit to local storage.
        mbrDomain.SaveItemBrowsedLogToLocal();
    }

    public static void SetCategoryId(int sCategoryId)
    {
        s_DEFAULT_CATEGORY_ID = sCategoryId;
    }

    public static void SetDefaultBackScreen(HpDef.eSCREENPATHTYPE screenToBack)
    {
        s_BACK_SCREEN_PATH = screenToBack;
    }

    public static void SetOnBackScreenCallback(Action pOnBack)
    {
        s_ON_BACK_SCREEN = pOnBack;
    }

    void InitializeView()
    {
        var exchangeData = mbrDomain.GetExchangeData();

        thisView.InitializeCommonView(OnBackAction);
        thisView.InitializeCategoryView(exchangeData, OnSelectCategory);
        thisView.InitializeMainView(OnSelectList, OnSelectItemDetail, OnSelectItem);
        thisView.InitializeSortView(OnSelectNextSortType);
        thisView.UpdateSortType(mbrDomain.GetCurrentSortKind());

        // With no categories there is nothing to select, so default selection is skipped.
        if (!exchangeData.categories.Any())
        {
            thisView.ShowNoCategoryAlert();
            return;
        }

        var bSelectDefaultCategory = exchangeData.categories.Any(pCategory => pCategory.master.keyId == s_DEFAULT_CATEGORY_ID);

        if (bSelectDefaultCategory)
        {
            OnSelectCategory(s_DEFAULT_CATEGORY_ID);
        }
        else
        {
            // Example: categories with priorities 1, 5 and 3 lead to the one with priority 5 being
            // selected.
            OnSelectCategory(exchangeData.categories.OrderByDescending(pCategory=>pCategory.master.priority).First().master.keyId);
        }
    }

    void CbOnLoading()
    {
        mbrDomain.Initialize(
        pOnInitialized: () =>
        {
            mbrDomain.RequestExchangePremiunCoin(() =>
            {
                HpLoadingManager.EndLoading();
            });
        });
    }

    void OnSelectCategory(long sCategoryId)
    {
        
        mbrSelectedCategoryId = sCategoryId;
        // Clearing the list id makes a later back press leave the screen instead of returning to
        // this category.
        mbrSelectedListId = 0;

        var exchangeData = mbrDomain.GetExchangeData();
        var selectedCategory = exchangeData.categories.First(pCategory => pCategory.master.keyId == sCategoryId);

        if (selectedCategory.master.IsListSelectable())
        {
            thisView.SelectCategory(selectedCategory);
        }
        else
        {
            // Categories without list selection open their first list straight away, and
            // OnBackAction then finds them not selectable and leaves the screen.
            OnSelectList((int)selectedCategory.lists.First().master.keyId);
        }
    }

    void OnSelectList(int sListId)
    {
        var exchangeListData = mbrDomain.GetExchangeListData(sListId);

        // Items are fetched from the server once per list and reused until ReloadList clears this
        // flag.
        if (exchangeListData.itemsDataFetched)
        {
            ShowListItem(sListId);
        }
        else
        {
            SelectListWithDataFetch(sListId);
        }
    }

    void OnSelectItemDetail(HpExchangeItemData pItem)
    {
        mbrDomain.ShowItemDetail(pItem);
    }

    void OnSelectItem(HpExchangeItemData pItem)
    {
        mbrDomain.ShowItemExchangeDialog(pItem,
            pOnExchangeCompleted:
            () =>
            {
                // Available counts change after an exchange, so the list is marked stale and
                // fetched again.
                ReloadList(pItem.lsitId);
            });
    }

    void OnSelectNextSortType()
    {
        mbrDomain.SelectNextSortType();
        thisView.UpdateSortType(mbrDomain.GetCurrentSortKind());
    }

    void OnBackAction()
    {
        if(mbrSelectedListId > 0)
        {
            var category = mbrDomain.GetExchangeData().categories.First(pCategory => pCategory.master.keyId == mbrSelectedCategoryId);
            var isSelectableCategory = category.master.IsListSelectable();

            if (isSelectableCategory)
            {
                OnSelectCategory(mbrSelectedCategoryId);
                return;
            }
                
        }

        // The callback runs once and is then cleared, so a later back press does not repeat it.
        if (s_ON_BACK_SCREEN != null)
        {
            s_ON_BACK_SCREEN();
            s_ON_BACK_SCREEN = null;
        }
       
        HpUIManager.ReqScreen(s_BACK_SCREEN_PATH, HpLoadingManager.eLOADTYPE.SCREEN_SHORT);
    }

    void ShowListItem(int sListId)
    {
        mbrSelectedListId = sListId;
        // Stamping each item with the current time makes IsNewItem treat these items as not new on
        // later fetches.
        mbrDomain.SetExchangeListBrowsedTimeStamp(sListId);
        mbrDomain.DisableListUpdatedFlag(sListId);
        thisView.UpdateCategoryBrowsedState(mbrDomain.GetExchangeData());

        // The sort kind resets to All every time a list is opened.
        mbrDomain.SetGurrentSortKind(HpScreenExchangeDomain.eSORTKIND.All);

        thisView.SelectList(mbrDomain.GetExchangeListData(sListId), mbrDomain.GetCurrentSortKind());
    }

    void ReloadList(int sListId)
    {
        var list = mbrDomain.GetExchangeListData(sListId);
        // Forcing the flag off makes OnSelectList take the fetch path.
        list.itemsDataFetched = false;

        OnSelectList(sListId);
    }

    void SelectListWithDataFetch(int sListId)
    {
        // The connection UI stays up until the item response arrives and the list is shown.
        thisView.ShowConnectionUI();

        mbrDomain.RequestExchangeItemList(sListId, () =>
        {
            thisView.HideConnectionUI();
            ShowListItem(sListId);
        });
    }

    void NullCheck()
    {
    }
}
