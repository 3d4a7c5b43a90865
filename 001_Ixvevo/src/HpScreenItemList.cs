using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class HpScreenItemList : MonoBehaviour
{
    public static HpScreenItemList I = null;

    // スクロールリストコンポーネント
    public HpScrollList itemScrollList;

    public GameObject noPossessionLabel;

    private int mbrLoadedIconCnt = 0;
    /// <summary>
    /// Static so it can be set before the screen exists; the back button returns to it.
    /// </summary>
    private static HpDef.eSCREENPATHTYPE s_PrevScreenType;

    private static bool s_UseItemFlag = false;

    private static ulong s_UseItemId = 0;

    private List<HpUserItem> mbrUserItemList;

    public void Awake()
    {
        I = this;
        // Registers CbLoadPossessionItemsIcon, the only place where mbrUserItemList is filled.
        HpLoadingManager.SetLoadingProcessOnAwake(CbLoadPossessionItemsIcon, true);
    }

    public void OnDestroy()
    {
        I = null;
    }


    public void Start()
    {
        //タイトルウィジェット
        HpUIScreenTitle.Load(transform, "itemlist/header_title", CbPressBackButtonCallback, HpDef.eSCREEN_TITLE_TYPE.STANDARD);

        //ヘッダーのオブジェクト生成
        HpUIScreenHeader.Load(transform, HpDef.eHEADER_TYPE.EVENT);

        //BGM再生
        HpUIAudioPlayer.PlayBgmAfterLoading(HpUIAudioPlayer.eBGM_TYPE.BGM, gameObject.name, HpAcbManager.eBGM_CUE_ID.BGM0005_MYDESK_01);

        // アイテムのキャッシュ化
        HpUserData.GetUserItems();

        // グローバルメニューロード
        HpGlobalMenu.Load(transform, null);

        ErrorCheckObject();

        // スクロールリストを生成する
        CreateScrollList(HpDef.eITEM_CATEGORY.ALL);

        // Runs after the list is built so the pending item has a row to act on.
        if (s_UseItemFlag)
        {
            this.UseItemFromHpItemListScrollItem();
        }
    }

    /// <summary>
    /// 前画面を設定する
    /// </summary>
    /// <param name="eScreenType"></param>
    public static void SetPrevScreenPath(HpDef.eSCREENPATHTYPE eScreenType)
    {
        s_PrevScreenType = eScreenType;
    }

    public static void SetUseItemFlag( ulong ulUseItemId , bool bFlag )
    {
        s_UseItemFlag = bFlag;
        s_UseItemId = ulUseItemId;
    }

    /// <summary>
    /// スクロールリストの生成を行いなおす
    /// </summary>
    public void ResetScrollList(HpDef.eITEM_CATEGORY eCategory)
    {
        // ユーザーアイテムの再取得
        HpUserData.GetUserItems();
        // The rows are still drawn from mbrUserItemList, which only CbLoadPossessionItemsIcon
        // fills.
        this.CreateScrollList(eCategory);
    }


    private void ErrorCheckObject()
    {
    }

    /// <summary>
    /// スクロールリストを生成する
    /// </summary>
    private void CreateScrollList( HpDef.eITEM_CATEGORY eCategory)
    {

        List<HpUserItem> displayItems = CreateDisplayItemList(eCategory);
        // One row per displayed item; Create(0) builds the rows before they are filled.
        itemScrollList.itemNumPerGroup = displayItems.Count;
        itemScrollList.Create(0);
        // プリオリティでソートする、優先度の高いものが、一番上に表示される。
        displayItems.Sort(
            (HpUserItem a, HpUserItem b) =>
            {
                // Descending priority: for priorities 3 (a) and 10 (b) the result is 7, so the
                // item with 10 comes first.
                return b.GetMasterItems().priority - a.GetMasterItems().priority;
            }
        );
        List<HpScrollItem> listScrollItems = itemScrollList.GetScrollItems();
        // Rows and sorted items are matched by index.
        for (int i = 0; i < listScrollItems.Count; ++i)
        {
            HpUserItem pItem = displayItems[i];
            HpItemListScrollItem scrollitem = listScrollItems[i].GetComponent<HpItemListScrollItem>();
            scrollitem.UpdateItemUi(pItem);
        }

        // The empty label is driven by the full owned list, whatever category is shown.
        bool isEmpty = mbrUserItemList.Count <= 0;
        noPossessionLabel.SetActive(isEmpty);
        // 一番上に表示する
        itemScrollList.theScrollRect.verticalNormalizedPosition = 1;

    }

    private List<HpUserItem> CreateDisplayItemList(HpDef.eITEM_CATEGORY eCategory)
    {
        if (eCategory == HpDef.eITEM_CATEGORY.ALL)
        {
            // Returns the cached list itself, so the sort in CreateScrollList also reorders
            // mbrUserItemList.
            return mbrUserItemList;
        }

        return mbrUserItemList.Where(pItem => pItem.GetMasterItems().category == (int)eCategory).ToList();
    }

    private void UseItemFromHpItemListScrollItem()
    {
        HpUserItem pItem;
        List<HpScrollItem> listScrollItems = itemScrollList.GetScrollItems();
        // An id of 0 means nothing to use; the flag and id are cleared either way, so a request is
        // handled on one Start only.
        if (s_UseItemId > 0)
        {
            for (int i = 0; i < mbrUserItemList.Count; ++i)
            {
                pItem = mbrUserItemList[i];
                if (pItem.id == s_UseItemId)
                {
                    // The row at the item's position in mbrUserItemList is the one used.
                    HpItemListScrollItem scrollitem = listScrollItems[i].GetComponent<HpItemListScrollItem>();
                    scrollitem.UseItem();
                }
            }
        }
        s_UseItemFlag = false;
        s_UseItemId = 0;
    }

    private void CbPressBackButtonCallback()
    {
        HpUIManager.ReqScreen(s_PrevScreenType, HpLoadingManager.eLOADTYPE.SCREEN_SHORT);
    }

    private void CbLoadPossessionItemsIcon()
    {
        mbrLoadedIconCnt = 0;
        mbrUserItemList = HpUserData.GetUserItems().SearchUsableItems();
        mbrUserItemList = mbrUserItemList.Where(pItem => pItem.GetQuantity() > 0).ToList();
        // With no items, loading ends at once, since no icon callback will come.
        if (mbrUserItemList.Count <= 0)
        {
            HpLoadingManager.SetProgress(1, 1);
            HpLoadingManager.EndLoading();
        }
        for (int i = 0; i < mbrUserItemList.Count; ++i)
        {
            mbrUserItemList[i].GetMasterItems().GetSpriteIcon((Sprite pSprite) =>
            {
                mbrLoadedIconCnt++;
                HpLoadingManager.SetProgress(mbrLoadedIconCnt, mbrUserItemList.Count);
                // Loading ends when the count reaches the list size; e.g. with 3 items the
                // progress goes 1/3, 2/3, 3/3 and then ends.
                if (mbrUserItemList.Count <= mbrLoadedIconCnt)
                {
                    HpLoadingManager.SetProgress(1, 1);
                    HpLoadingManager.EndLoading();
                }
            });
        }
    }
}
