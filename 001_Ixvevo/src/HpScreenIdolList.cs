/*
 * Builds and drives an idol card list screen that works either as a catalogue or as the picker for
 * one deck slot. s_pParameter must be set through SetInputParam before Start; UpdateGUI then turns
 * the user's cards into data sets, marks deck membership, filters and sorts them, and creates two
 * scroll lists. The lists pull rows through SetItem and report taps through ClickItem and
 * HoldItem. In deck mode, taps run same-character and center-slot checks, then a confirmation
 * dialog, and finally pass the chosen card back through cbIdolDecided. Filter, sort, order, scroll
 * layout and scroll positions are kept in HpParamCache so they survive leaving and returning to
 * the screen.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// 汎用アイドルリストのメインクラス.
/// </summary>
public class HpScreenIdolList : MonoBehaviour
{
    /// <summary>
    /// アイドルリストの画面モード.
    /// </summary>
    public enum eSCREEN_MODE
    {
        DECK_EDIT,      // 編成画面.
        IDOL_LIST,      // 図鑑、他.
    }

    /// <summary>
    /// ソートの種類用の列挙型.
    /// </summary>
    public enum eSORT
    {
        /// <summary>
        /// These values are stored as an int in HpParamCache.s_IDOL_LIST_SORT and cast back in
        /// SortingScrollList and SetSortCondition, so the numbers must stay stable.
        /// </summary>
        ALL = 0
    ,   VOCAL
    ,   DANCE
    ,   VISUAL
    ,   RARITY
    ,   LEVEL
    ,   TRUST
    ,   DATE
    ,   IDOL_ID
    ,   TUTORIAL    = 99    // チュートリアル用.
    }

    // ソートキーとコードのKVP.
    private static readonly Dictionary<eSORT, string> c_pSortCodeDic = new Dictionary<eSORT, string>() {
      { eSORT.ALL,          "deckedit/sort_all_status"}
    , { eSORT.VOCAL,        "deckedit/sort_vocal"     }
    , { eSORT.DANCE,        "deckedit/sort_dance"     }
    , { eSORT.VISUAL,       "deckedit/sort_visual"    }
    , { eSORT.RARITY,       "deckedit/sort_rarity"    }
    , { eSORT.LEVEL,        "deckedit/sort_level"     }
    , { eSORT.TRUST,        "deckedit/sort_trust"     }
    , { eSORT.DATE,         "deckedit/sort_obtain"    }
    , { eSORT.IDOL_ID,      "deckedit/sort_idol"      }    
    };

    /// <summary>
    /// フィルターフラグ. 全員(初期状態)/属性/レアリティ/状態異常の各グループ毎のビットフラグ.
    /// </summary>
    [Flags]
    public enum eFILTER
    {
        /// <summary>
        /// ALL on its own shows everything, and FilteringScrollList ignores every other bit while
        /// ALL is set. Within each group (attribute 2/4/8, rarity 16–128) the set bits are OR-ed,
        /// the groups are AND-ed, and 256/512 each add one more AND condition.
        /// </summary>
        ALL             = 1
    ,   PHYSICAL        = 2
    ,   INTELLIGENCE    = 4
    ,   MENTAL          = 8
    ,   RARITY_SSR      = 16
    ,   RARITY_SR       = 32
    ,   RARITY_R        = 64
    ,   RARITY_N        = 128
    ,   GREATCONDITION  = 256
    ,   SPECIALEFFECT   = 512
    }

    /// <summary>
    /// Deck size: mbrBadgeNumberList is filled with 0..4 from this, matching the five entries of
    /// the badge table in UpdateGUI.
    /// </summary>
    private const int                               c_MAX_SELECT_ITEMS_COUNT = 5;               //!< 選択可能上限.
    /// <summary>
    /// Init returns at once while this is null, so SetInputParam must run before the object's
    /// Start.
    /// </summary>
    private static HpScreenIdolListParameter        s_pParameter             = null;            //!< 画面パラメータのキャッシュ.
    public static  List<long>                      s_pResultList            = new List<long>(); //!< 画面遷移用の結果.
    /// <summary>
    /// Owns every data set built for the screen, including the blank entry; lookups by user card ID
    /// (clicks, previous selection) search this list, so they also find items hidden by the current
    /// filter.
    /// </summary>
    private        List<HpIdolDataSet>              mbrIdolDataSetsAll       = new List<HpIdolDataSet>();    //!< 生成した全スクロールアイテムのデータセット.
    /// <summary>
    /// Filtered and sorted subset whose index is the scroll item index used by SetItem.
    /// FilteringScrollList may replace it with a new list instance, so don't keep references to it.
    /// </summary>
    private        List<HpIdolDataSet>              mbrIdolDataSetsDisp      = new List<HpIdolDataSet>();    //!< 表示したスクロールアイテムのデータセット.    
    /// <summary>
    /// Starts as 0..4 on each UpdateGUI, and the badge number of each deck member found is removed,
    /// leaving the numbers not yet shown.
    /// </summary>
    private        List<int>                        mbrBadgeNumberList       = new List<int>();  //!< 空いてるポジションのバッジ番号.    
    /// <summary>
    /// Set in Awake and cleared in OnDestroy, so it is null before the screen wakes or after it is
    /// destroyed.
    /// </summary>
    public static  HpScreenIdolList                 I                        = null;
    [SerializeField] private HpScrollList           scrollListSingle    = null; //!< 横スクロールのスクロールリスト.
    [SerializeField] private HpScrollList           scrollList2Row      = null; //!< 縦スクロールのスクロールリスト.
    [SerializeField] private HpButton               buttonToggleScrollList  = null; //!< スクロールリストを切り替えるボタン.
    [SerializeField] private HpButton               buttonSwichDisplay      = null; //!< 表示を切り替えるボタン.
    [SerializeField] private HpButton               buttonSort              = null; //!< ソートボタン.
    [SerializeField] private Text                   textSort                = null; //!< ソートテキスト.
    [SerializeField] private Text                   textLimitCardCount      = null; //!< 所有枚数上限テキスト.
    [SerializeField] private Text                   textCurrentCardCount    = null; //!< 所有枚数テキスト.    
    [SerializeField] private Transform              headerParent            = null; //!< ヘッダー(タイトル/ローディング兼用)の親トランスフォーム.
    [SerializeField] private HpSwitchListItem       mbrSwitchListItem       = null; //!< 切り替え可能画面リスト用のアイテム
    [SerializeField] private HpScreenIdolListTutorial idolListTutorialManager = null; //!< アイドル一覧チュートリアル管理クラス
    /// <summary>
    /// false shows scrollListSingle and true shows scrollList2Row; the value is restored from and
    /// written back to HpParamCache.s_IDOL_LIST_SCROLL_TOGGLE.
    /// </summary>
    private          bool                           mbrScrollActiveToggle    = false;    //!< スクロールリストのスクロールが有効かどうかのフラグ.
    /// <summary>
    /// Taken from s_pParameter on each UpdateGUI; may be null in catalogue mode, which the
    /// selection-marking loop checks for.
    /// </summary>
    private          HpUserDeck                     mbrCurrentDeck           = null; //!< 現在のユーザーデッキのキャッシュ.
    /// <summary>
    /// Card in the slot being edited (s_pParameter.sCardIndex); stays null when that index is
    /// negative, which turns off grey marking.
    /// </summary>
    private          HpUserCard                     mbrUserCard              = null; //!< 編成対象のユーザーカードのキャッシュ.

    public void Awake()
    {
        I = this;
    }

    public void OnDestroy()
    {
        I = null;
    }

    private void Start()
    {
        Init();
    }

    /// <summary>
    /// 初期化.
    /// </summary>
    private void Init()
    {
        // Without parameters nothing is wired: no button handlers, no switch-in refresh and no
        // list creation.
        if (s_pParameter == null) { return; }

        // Restore the last list layout before UpdateGUI uses it to pick which list is active.
        mbrScrollActiveToggle = HpParamCache.s_IDOL_LIST_SCROLL_TOGGLE;
        buttonToggleScrollList.OnClickUp(CbToggleScrollList);
        buttonSwichDisplay.OnClickUp(CbSwicthDisplay);
        buttonSort.OnClickUp(CbSort);

        // 画面遷移時の処理をセット.
        mbrSwitchListItem.OnSwitchInStart = () =>
        {
            // Rebuilds everything when this screen is switched back in, so deck changes made
            // elsewhere are reflected.
            UpdateGUI();
        };

        // ボタンの初期状態をセット.
        buttonToggleScrollList.SwitchToggle(false);

        // GUI更新.
        UpdateGUI();

        // Runs after UpdateGUI so the tutorial sees the lists already created and sorted.
        idolListTutorialManager.CheckTutorial();
    }

    /// <summary>
    /// 画面GUI.
    /// </summary>
    private void UpdateGUI()
    {
        // Drops filters that don't apply to the current deck-edit mode before FilteringScrollList
        // reads the filter value.
        ClearFiltering();

        mbrBadgeNumberList  .Clear();
        for (int i = 0; i < c_MAX_SELECT_ITEMS_COUNT; i++) { mbrBadgeNumberList.Add(i); }

        // GUIの描画データの取得.
        HpUserCards           pUserCards = HpUserData.GetUserCards();
        // Every owned card becomes a data set; filtering only narrows the display list later.
        List<HpUserCard> pUserCharacters = pUserCards.cards;

        // Deck slot order is what c_pBadgeNumberList below is indexed by.
        mbrCurrentDeck = s_pParameter.pCurrentUserDeck;
        // Maps deck slot index to badge number: slot 0 gets badge 3, slot 1 → 1, slot 2 (the slot
        // treated as center elsewhere) → 0, slot 3 → 2, slot 4 → 4.
        int[] c_pBadgeNumberList = {3, 1, 0, 2, 4};

        // Both lists are rebuilt from scratch, so bindings from an earlier pass are dropped with
        // the old data sets.
        mbrIdolDataSetsAll  .Clear();
        mbrIdolDataSetsDisp .Clear();

        // Wipes the cached filter, sort and scroll state once when asked; the catalogue branch
        // then resets the flag so a later switch-in keeps the cache.
        if( s_pParameter.bClearCached == true ) { HpParamCache.ClearIdolListCached(); }

        // 各画面独自の処理へ渡す.
        switch( s_pParameter.eScreenMode )
        {
            // 図鑑モード.
            case eSCREEN_MODE.IDOL_LIST:
                {
                    // BGM再生.
                    HpUIAudioPlayer.PlayBgmAfterLoading(
                        HpUIAudioPlayer.eBGM_TYPE.BGM,
                        this.gameObject.name,
                        HpAcbManager.eBGM_CUE_ID.BGM0008_TRAININGMENU,
                        true,
                        0,
                        0.3f);
                    // グローバルメニュー.
                    HpGlobalMenu.Load(transform, null);
                    // ヘッダーとタイトルにローディング.
                    HpUIScreenTitle.Load(headerParent, "idollist/title_select", CbBackToScreen, HpDef.eSCREEN_TITLE_TYPE.STANDARD);
                    // ホームボタンを常時表示のヘッダー.
                    HpUIScreenHeader.Load(headerParent, HpDef.eHEADER_TYPE.STANDARD);

                    // キャッシュのクリアは一度だけ行う.
                    s_pParameter.bClearCached = false;
                }
                break;

            // 編成モード.
            case eSCREEN_MODE.DECK_EDIT:
                {
                    // mbrUserCard設定.
                    if (s_pParameter.sCardIndex >= 0)
                    {
                        // Cached here so RemoveIdol and the grey marking in the loop below can
                        // refer to the slot's current card.
                        mbrUserCard = mbrCurrentDeck.GetCard(s_pParameter.sCardIndex);
                        // 図鑑ではないならば、空欄のスクロールアイテムを0番目に挿入しておく.
                        // 目的としては、他の編成済み情報を引き継がないように空データを挿入しておく為の処理.
                        if( 0 < mbrUserCard.id )
                        {
                            // A data set with no user card; SetItem treats such an entry as the
                            // blank/remove button, and it is only added when the slot already
                            // holds a card (id > 0).
                            HpIdolDataSet pDataSet = new HpIdolDataSet();
                            mbrIdolDataSetsAll.Add(pDataSet);
                            mbrIdolDataSetsDisp.Add(pDataSet);
                        }
                    }
                }
                break;
        }

        // イベント編成かどうか.
        bool isEventDynamicCast = HpScreenDeckEdit.GetScreenMode() == HpScreenDeckEdit.eSCREEN_MODE.EVENT;

        // Each card gets one data set, added to both lists before filtering.
        foreach (HpUserCard pUserCard in pUserCharacters)
        {
            // The event flag is passed in so the data set can prepare event-specific values.
            HpIdolDataSet pDataSet = new HpIdolDataSet(pUserCard, isEventDynamicCast);
            mbrIdolDataSetsAll  .Add(pDataSet);
            mbrIdolDataSetsDisp .Add(pDataSet);

            // 編成モードの場合は、キャラクターカードの選択状態を設定.
            if (mbrCurrentDeck != null)
            {
                // Pairs each deck slot with its index and takes the first non-null slot holding
                // this card, giving its slot position or null when the card is not in the deck.
                var pFoundSet = mbrCurrentDeck.GetCards()
                    .Select( ( HpUserCard pCard, int sIndex ) => new { pCard, sIndex } )
                    .FirstOrDefault( pSet => ( null != pSet.pCard ) && ( pSet.pCard.id == pUserCard.id ) );

                if (null != pFoundSet)
                {
                    pDataSet.SetSelected(true);
                    // Example: a card found at slot 2 gets badge 0, and 0 is removed from
                    // mbrBadgeNumberList.
                    int sBadgeNumber = c_pBadgeNumberList[pFoundSet.sIndex];
                    pDataSet.SetBadge(true, sBadgeNumber);
                    mbrBadgeNumberList.Remove(sBadgeNumber);
                }

                // 編成対象のカードがあればグレー表示を設定.
                if (mbrUserCard != null)
                {
                    // Only the card already in the slot being edited is greyed; every other card
                    // gets SetGray(false).
                    pDataSet.SetGray(pDataSet.pUserCard.id == mbrUserCard.id);
                }
            }
        }

        // Filter before sort, since sorting only reorders mbrIdolDataSetsDisp.
        FilteringScrollList();

        // チュートリアル中はソートを固定し、ソートボタンを非表示に.
        if (HpTutorialManager.IsInTutorial() == true)
        {
            // Forces the tutorial sort into the shared cache, so SortingScrollList takes the
            // TUTORIAL branch and the user has no button to change it.
            HpParamCache.s_IDOL_LIST_SORT = (int)eSORT.TUTORIAL;
            buttonSort.gameObject.SetActive(false);
        }
        else
        {
            SetSortCondition();
        }
            
        // Sorting runs after the sort value is fixed, including the forced tutorial value.
        SortingScrollList();
        
        // スクロールリスト表示用の初期化
        scrollListSingle.itemNumPerGroup = mbrIdolDataSetsDisp.Count;
        // Starts at the item index saved by ReqScreenCardDetail, so returning from the detail
        // screen keeps the scroll position.
        scrollListSingle.Create(HpParamCache.s_IDOL_LIST_SINGLE_INDEX);

        scrollList2Row.itemNumPerGroup = mbrIdolDataSetsDisp.Count;
        scrollList2Row.Create(HpParamCache.s_IDOL_LIST_2ROW_INDEX);

        // Only one list is visible; the display button's toggle state follows the inverse of the
        // layout flag.
        scrollListSingle.gameObject.SetActive(!mbrScrollActiveToggle);
        scrollList2Row.gameObject.SetActive(mbrScrollActiveToggle);
        buttonSwichDisplay.SwitchToggle(!mbrScrollActiveToggle);
    }

    /// <summary>
    /// ボタン : スクロールリストの切り替えボタン.
    /// </summary>
    private void CbToggleScrollList()
    {
        // Visuals are set from the old flag value, which is flipped and then saved, so each tap
        // swaps the active list and keeps the cache in step.
        buttonToggleScrollList.SwitchToggle(!mbrScrollActiveToggle);
        scrollListSingle.gameObject.SetActive( mbrScrollActiveToggle);
        scrollList2Row.gameObject.SetActive(  !mbrScrollActiveToggle);
        buttonSwichDisplay.SwitchToggle(mbrScrollActiveToggle);
        mbrScrollActiveToggle = !mbrScrollActiveToggle;
        HpParamCache.s_IDOL_LIST_SCROLL_TOGGLE = mbrScrollActiveToggle;
    }

    /// <summary>
    /// ボタン : ソートボタン.
    /// </summary>
    private void CbSort()
    {
        // The handler can only be attached when the dialog instance exists right after this
        // request; otherwise the dialog's decision does not reach this list.
        HpUIManager.ReqDialog(HpDef.eDIALOGPATHTYPE.IDOL_LIST_SORT);

        if(( null != HpDialogIdolListSort.I ) )
        {
            HpDialogIdolListSort.I.SetOnDecideClicked(() =>
            {
                // The dialog is expected to have written new filter/sort values to HpParamCache;
                // they are applied in order filter, sort, then label.
                FilteringScrollList();
                SortingScrollList();
                SetSortCondition();

                // バインドを解除してスクロールリストを再生成する.
                foreach( HpIdolDataSet pDataSet in mbrIdolDataSetsAll )
                {
                    // Bindings are cleared on every data set, including filtered-out ones, because
                    // display indexes change and old item bindings would point at the wrong rows.
                    pDataSet.ClearBindComponents();
                }

                scrollListSingle.itemNumPerGroup = mbrIdolDataSetsDisp.Count;
                // After a new sort both lists restart at item 0 instead of the cached index.
                scrollListSingle.Create(0);

                scrollList2Row.itemNumPerGroup = mbrIdolDataSetsDisp.Count;
                scrollList2Row.Create(0);
                
                // Scroll rects are reset to the left edge to match the recreated item 0.
                scrollListSingle.theScrollRect.horizontalNormalizedPosition = 0f;
                scrollList2Row.theScrollRect.horizontalNormalizedPosition = 0f;
            });
        }
    }

    /// <summary>
    /// ボタン : 表示切り替えボタン.
    /// </summary>
    private void CbSwicthDisplay()
    {
        // Runs over all data sets, hidden ones too, so they match when a later filter shows them
        // again.
        foreach (HpIdolDataSet item in mbrIdolDataSetsAll)
        {
            item.SwitchDisplay();
        }
    }

    /// <summary>
    /// 各フィルタリング情報の更新.
    /// 現在の編成モードで使えないフィルターを外し、何も残らなければ全員表示に戻す.
    /// </summary>
    void ClearFiltering()
    {
        // Builds a mask of filters not valid for the current deck-edit mode and clears those bits.
        // If nothing is left, the value falls back to ALL. Example outside live mode: 258
        // (PHYSICAL|GREATCONDITION) becomes 2; 256 alone becomes 0, so it is replaced by 1 (ALL).
        int sHaveToRefreshMask = 0;

            // 絶好調ライブ以外ならば絶好調フィルターを切る.
        bool isSaikoLive = HpScreenDeckEdit.eSCREEN_MODE.SAIKO_LIVE == HpScreenDeckEdit.GetScreenMode();
            if (isSaikoLive == false)
            {
            // The condition filter only makes sense in live mode, so it is cleared in every other
            // mode, catalogue included.
            sHaveToRefreshMask |= (int)eFILTER.GREATCONDITION;
        }

        // イベント以外ならばアイドル対象効果フィルターを切る.
        bool isSaikoMarathon = HpScreenDeckEdit.eSCREEN_MODE.EVENT == HpScreenDeckEdit.GetScreenMode();
        if (isSaikoMarathon == false)
        {
            // The special-effect filter is only kept in event mode.
            sHaveToRefreshMask |= (int)eFILTER.SPECIALEFFECT;
        }

        // 対象の条件のフィルターのみをOFFにする.
        HpParamCache.s_IDOL_LIST_FILTER = 
            ((HpParamCache.s_IDOL_LIST_FILTER & ~sHaveToRefreshMask) != 0) ? 
            ((HpParamCache.s_IDOL_LIST_FILTER) & ~sHaveToRefreshMask) : 
            (int)eFILTER.ALL;
    }

    /// <summary>
    /// フィルタリング.
    /// </summary>
    void FilteringScrollList()
    {
        // Reads the cached filter bits and narrows a copy of all data sets group by group. Each
        // group's predicate list always starts with the blank-entry predicate, so the blank entry
        // survives every group, and a count above 1 means at least one flag of that group is set.
        // Example: PHYSICAL|RARITY_SSR (18) keeps element 0 cards with rarity 3, plus the blank
        // entry.
        eFILTER filterFlags = (eFILTER)HpParamCache.s_IDOL_LIST_FILTER;

        // 全選択ならば全件を表示する.
        if ((filterFlags & eFILTER.ALL) == eFILTER.ALL)
        {
            // The existing list is refilled in place here, while the filtered path below assigns a
            // new list.
            mbrIdolDataSetsDisp.Clear();
            mbrIdolDataSetsDisp.AddRange(mbrIdolDataSetsAll);
            return;
        }

        // Working copy, so each group narrows the previous group's result (AND between groups).
        List<HpIdolDataSet> pFilteringItems = new List<HpIdolDataSet>(mbrIdolDataSetsAll);

        // フィルタ関数郡.
        List<Func<HpIdolDataSet, bool>> pFilters = new List<Func<HpIdolDataSet, bool>>();

        // 空欄用スクロールアイテムは常に表示する.
        pFilters.Add((HpIdolDataSet pIdol) => pIdol.IsRemoveButton());

        // 属性フィルタ執行.
        if ((filterFlags & eFILTER.PHYSICAL) == eFILTER.PHYSICAL)
            pFilters.Add((HpIdolDataSet pIdol) => pIdol.GetElement() == 0);
        // Flag bits and element values are in different orders: MENTAL (8) matches element 1 and
        // INTELLIGENCE (4) matches element 2.
        if ((filterFlags & eFILTER.MENTAL) == eFILTER.MENTAL)
            pFilters.Add((HpIdolDataSet pIdol) => pIdol.GetElement() == 1);
        // Any selected attribute matches (OR within the group) through the Any over pFilters.
        if ((filterFlags & eFILTER.INTELLIGENCE) == eFILTER.INTELLIGENCE)
            pFilters.Add((HpIdolDataSet pIdol) => pIdol.GetElement() == 2);
        
        // 属性フィルタが適用されているなら更新、複数条件ならば絞り込みを行う.
        if ( 1 < pFilters.Count )
            pFilteringItems = pFilteringItems.Where((HpIdolDataSet pIdol) => pFilters.Any((Func<HpIdolDataSet, bool> pCond) => pCond(pIdol))).ToList();

        // フィルタをセット.
        pFilters.Clear();

        // 空欄用スクロールアイテムは常に表示する.
        pFilters.Add((HpIdolDataSet pIdol) => pIdol.IsRemoveButton());

        // レアリティフィルタ執行.
        if ((filterFlags & eFILTER.RARITY_SSR) == eFILTER.RARITY_SSR)
            pFilters.Add((HpIdolDataSet pIdol) => pIdol.GetRarity() == 3);
        // Rarity numbering runs N=0, R=1, SR=2, SSR=3.
        if ((filterFlags & eFILTER.RARITY_SR) == eFILTER.RARITY_SR)
            pFilters.Add((HpIdolDataSet pIdol) => pIdol.GetRarity() == 2);
        if ((filterFlags & eFILTER.RARITY_R) == eFILTER.RARITY_R)
            pFilters.Add((HpIdolDataSet pIdol) => pIdol.GetRarity() == 1);
        // The list is cleared between groups so attribute predicates don't leak into the rarity
        // check.
        if ((filterFlags & eFILTER.RARITY_N) == eFILTER.RARITY_N)
            pFilters.Add((HpIdolDataSet pIdol) => pIdol.GetRarity() == 0);

        // レアリティフィルタが適用されているなら更新、複数条件ならば絞り込みを行う.
        if ( 1 < pFilters.Count )
            pFilteringItems = pFilteringItems.Where((HpIdolDataSet pIdol) => pFilters.Any((Func<HpIdolDataSet, bool> pCond) => pCond(pIdol))).ToList();

        // 絶好調フィルタ.
        if ((filterFlags & eFILTER.GREATCONDITION) == eFILTER.GREATCONDITION)
        {
            // フィルタをセット.
            pFilters.Clear();

            // 空欄用スクロールアイテムは常に表示する.
            pFilters.Add((HpIdolDataSet pIdol) => pIdol.IsRemoveButton());

            // 絶好調アイドルを探す.
            pFilters.Add((HpIdolDataSet pIdol) => HpAPICacheData.GetSaikoLiveCache().GetConditionByCharaID(pIdol.GetCharacterID()) == HpDef.eSAIKO_LIVE_CONDITION.GOOD);

            // 絶好調フィルタが適用されているなら更新、複数条件ならば絞り込みを行う.
            if ( 1 < pFilters.Count )
                pFilteringItems = pFilteringItems.Where((HpIdolDataSet pIdol) => pFilters.Any((Func<HpIdolDataSet, bool> pCond) => pCond(pIdol))).ToList();
        }

        // アイドル対象効果フィルタ.
        if ((filterFlags & eFILTER.SPECIALEFFECT) == eFILTER.SPECIALEFFECT)
        {
            // フィルタをセット.
            pFilters.Clear();

            // 空欄用スクロールアイテムは常に表示する.
            pFilters.Add((HpIdolDataSet pIdol) => pIdol.IsRemoveButton());

            // 対象効果のあるアイドルを探す.
            pFilters.Add((HpIdolDataSet pIdol) => pIdol.IsSpecialEffectTarget());

            // アイドル対象効果フィルタが適用されているなら更新、複数条件ならば絞り込みを行う.
            if ( 1 < pFilters.Count )
                pFilteringItems = pFilteringItems.Where((HpIdolDataSet pIdol) => pFilters.Any((Func<HpIdolDataSet, bool> pCond) => pCond(pIdol))).ToList();
        }

        // 反映.
        mbrIdolDataSetsDisp = pFilteringItems;
    }

    /// <summary>
    /// ソート.
    /// </summary>
    void SortingScrollList()
    {
        // ソート設定.
        int sOrder = (HpParamCache.s_IDOL_LIST_ORDER == 0) ? 1 : -1;


        // sOrder is +1 when s_IDOL_LIST_ORDER is 0 (ascending) and -1 otherwise; each comparison
        // multiplies the key difference by it, so the blank entry still sorts first either way.
        eSORT sortKind = (eSORT)HpParamCache.s_IDOL_LIST_SORT;
        switch (sortKind)
        {
            case eSORT.ALL:
                // ALL compares totals only; it uses DefaultSortCompare with no total tie-break,
                // because the key already is the total.
                mbrIdolDataSetsDisp.Sort(
                    (HpIdolDataSet a, HpIdolDataSet b) =>
                    {
                        return DefaultSortCompare(a, b, 
                            () => { return (sOrder * (a.GetCacheTotal() - b.GetCacheTotal())); }
                        );
                    });
                break;

            case eSORT.VOCAL:
                mbrIdolDataSetsDisp.Sort(
                    (HpIdolDataSet a, HpIdolDataSet b) =>
                    {
                        return SecondSortCompare(a, b,
                            () => { return (sOrder * (a.GetCacheVocal() - b.GetCacheVocal())); }
                        );
                    });
                break;
            
            case eSORT.DANCE:
                mbrIdolDataSetsDisp.Sort(
                    (HpIdolDataSet a, HpIdolDataSet b) =>
                    {
                        return SecondSortCompare(a, b,
                            () =>  { return (sOrder * (a.GetCacheDance() - b.GetCacheDance())); }
                        );
                    });
                break;

            case eSORT.VISUAL:
                mbrIdolDataSetsDisp.Sort(
                    (HpIdolDataSet a, HpIdolDataSet b) =>
                    {
                        return SecondSortCompare(a, b,
                            () => { return (sOrder * (a.GetCacheVisual() - b.GetCacheVisual())); }
                        );
                    });
                break;

            case eSORT.LEVEL:
                mbrIdolDataSetsDisp.Sort(
                    (HpIdolDataSet a, HpIdolDataSet b) =>
                    {
                        return SecondSortCompare(a, b,
                            () => { return (sOrder * (a.GetCardLevel() - b.GetCardLevel())); }
                        );
                    });
                break;

            case eSORT.TRUST:
                mbrIdolDataSetsDisp.Sort(
                    (HpIdolDataSet a, HpIdolDataSet b) =>
                    {
                        return SecondSortCompare(a, b,
                            () =>
                            {
                                // Data sets without a user character count as trust 0, which also
                                // covers the blank entry.
                                int aTrustExp = ( null != a.pUserCharacter ? a.pUserCharacter.GetTrustExp() : 0 );
                                int bTrustExp = ( null != b.pUserCharacter ? b.pUserCharacter.GetTrustExp() : 0 );

                                return ( sOrder * ( aTrustExp - bTrustExp ) );
                            } );
                    });
                break;

            case eSORT.DATE:
                mbrIdolDataSetsDisp.Sort(
                    (HpIdolDataSet a, HpIdolDataSet b) =>
                    {
                        return SecondSortCompare(a, b,
                            () => { return sOrder * Math.Sign(a.GetCreatedAt() - b.GetCreatedAt()); }
                        );
                    });
                break;
            case eSORT.IDOL_ID:
                mbrIdolDataSetsDisp.Sort(
                    (HpIdolDataSet a, HpIdolDataSet b) =>
                    {
                        return SecondSortCompare(a, b,
                            () => { return (int)(sOrder * (a.GetCharacterID() - b.GetCharacterID())); }
                        );
                    });
                break;

            case eSORT.RARITY:
                mbrIdolDataSetsDisp.Sort(
                    (HpIdolDataSet a, HpIdolDataSet b) =>
                    {
                        return SecondSortCompare(a, b,
                            () => { return (int)(sOrder * (a.GetRarity() - b.GetRarity())); }
                        );
                    });
                break;

            // チュートリアル用.
            case eSORT.TUTORIAL:
                // The tutorial scout card is put first, then totals in the chosen order.
                mbrIdolDataSetsDisp.Sort(
                    (HpIdolDataSet a, HpIdolDataSet b) =>
                    {
                        return TutorialSortCompare(a, b,
                            () => { return sOrder * (a.GetCacheTotal() - b.GetCacheTotal()); }
                        );
                    });
                break;
        }
    }

    /// <summary>
    /// ソート条件のテキストをセット.
    /// </summary>
    void SetSortCondition()
    {
        // TUTORIAL has no dictionary entry, so the label keeps its previous text for that value.
        eSORT sortKind = (eSORT)HpParamCache.s_IDOL_LIST_SORT;
        if( c_pSortCodeDic.ContainsKey( sortKind ) )
        {
            textSort.text = HpLocalizeManager.GetMessage( c_pSortCodeDic[ sortKind ] ).message;
        }
    }

    /// <summary>
    /// The blank entry ranks 0 and real cards rank 1, so the blank entry always comes first
    /// regardless of sOrder; only two real cards (or two blanks) reach cbCompare.
    /// </summary>
    private int DefaultSortCompare(HpIdolDataSet a, HpIdolDataSet b, Func<int> cbCompare)
    {
        // 空データは0、そもそもIDがあるならば1を格納して比較する.
        int sCompareIndexA = a.IsRemoveButton() ? 0 : 1;
        int sCompareIndexB = b.IsRemoveButton() ? 0 : 1;

        int sCompare = sCompareIndexA - sCompareIndexB;

        // 引数の比較処理を行う.
        return sCompare != 0 ? sCompare : cbCompare();
    }

    /// <summary>
    /// When the chosen key ties, totals decide in the same direction. Example in descending order
    /// with equal vocal: totals 900 and 800 give -1 * 100 = -100, so the 900 card comes first.
    /// </summary>
    private int SecondSortCompare(HpIdolDataSet a, HpIdolDataSet b, Func<int> cbCompare)
    {
        // 既に設定されているソートを行う.
        int sCompare = DefaultSortCompare(a, b, cbCompare);

        // 同値ならば総合値で比較する.
        return sCompare == 0 ? ((HpParamCache.s_IDOL_LIST_ORDER == 0) ? 1 : -1) * (a.GetCacheTotal() - b.GetCacheTotal()) : sCompare;
    }

    // チュートリアル用ソート.
    private int TutorialSortCompare(HpIdolDataSet a, HpIdolDataSet b, Func<int> cbCompare)
    {
        // IDが一致してるならば0、それ以外ならば1を格納、IDが一致してるならば先頭になるように比較する.
        int sCompareIndexA = ( null != a.pUserCard && a.pUserCard.cardId == HpTutorialManager.GetFirstScoutIdolCardId() ) ? 0 : 1;
        // The tutorial's first scout card ranks 0 and others rank 1, so it sorts ahead of every
        // other entry, including the blank entry.
        int sCompareIndexB = ( null != b.pUserCard && b.pUserCard.cardId == HpTutorialManager.GetFirstScoutIdolCardId() ) ? 0 : 1;

        int sCompare = sCompareIndexA - sCompareIndexB;

        // 引数の比較処理を行う.
        return sCompare != 0 ? sCompare : cbCompare();
    }

    /// <summary>
    /// 画面戻り処理のバインドイベント.
    /// </summary>
    private void CbBackToScreen()
    {
        // Clears cached filter, sort and scroll state before returning to the screen set in the
        // parameters.
        HpParamCache.ClearIdolListCached();
        HpUIManager.ReqScreen(s_pParameter.eBackScreen, HpLoadingManager.eLOADTYPE.SCREEN_SHORT);
    }

    /// <summary>
    /// カード詳細画面へのページ遷移.
    /// </summary>
    private void ReqScreenCardDetail( HpUserCard pUserCard )
    {
        // 現在のページアイテムインデックス保持処理.
        HpParamCache.s_IDOL_LIST_SINGLE_INDEX = GetCachedListIndex(scrollListSingle);
        // Both lists' leftmost visible item indexes are saved so UpdateGUI can recreate the lists
        // at the same place on return.
        HpParamCache.s_IDOL_LIST_2ROW_INDEX = GetCachedListIndex(scrollList2Row);

        // IDOL_LIST is passed as the return path, so the detail screen comes back to this list.
        HpScreenCardDetail.SetInputParam(pUserCard, pUserCard.GetUserCharacter(), HpDef.eSCREENPATHTYPE.IDOL_LIST);
        HpUIManager.ReqScreen(HpDef.eSCREENPATHTYPE.CARD_DETAIL, HpLoadingManager.eLOADTYPE.SCREEN_SHORT);
    }

    /// <summary>
    /// アイドル詳細ダイアログへの遷移.
    /// </summary>
    private void ReqDialogIdolDetail(HpFaceIcon pFaceIcon)
    {
        // The live-condition and event-special sections are shown only in deck mode and only for
        // the matching deck-edit mode.
        HpIdolDetalDialogState pDialogState = new HpIdolDetalDialogState();
        if (s_pParameter.eScreenMode == eSCREEN_MODE.DECK_EDIT)
        {
            pDialogState.isSaikoLiveConditionVisiable = HpScreenDeckEdit.GetScreenMode() == HpScreenDeckEdit.eSCREEN_MODE.SAIKO_LIVE;
            pDialogState.isMarathonSpecialVisiable    = HpScreenDeckEdit.GetScreenMode() == HpScreenDeckEdit.eSCREEN_MODE.EVENT;
        }
        else
        {
            pDialogState.isSaikoLiveConditionVisiable = false;
            pDialogState.isMarathonSpecialVisiable    = false;
        }

        HpDialogIdolDetail.SetInputParam(pFaceIcon, pDialogState);
        HpUIManager.ReqDialog(HpDef.eDIALOGPATHTYPE.DECK_EDIT_CHARA_DETAIL);
    }

    /// <summary>
    /// 選択中の情報と被るキャラか判定.
    /// </summary>
    private bool Validation_SameCharacter(HpScreenIdolListItem pItem, HpIdolDataSet pSelectedCardDataSet, int sSelectedIndex)
    {
        // 自分の部屋は何枚配置でも問題ない.
        if( HpScreenDeckEdit.GetScreenMode() == HpScreenDeckEdit.eSCREEN_MODE.MY_DESK ) { return true; }

        // 同じキャラカードはある時最初の1枚を解除する.
        // なぜならそもそも始めから同じキャラは置くことがないルールなので、二つのポジションにある時は別の編成をしたという結果になる.
        // そのパターンは、どちらか一つを(最初の1枚を)解除する.

        int           sCardIndex       = -1;
        // sCardIndex stays -1 and pReplaceCard null unless another slot holds a different card of
        // the same character.
        HpUserCard pReplaceCard     = null;
        HpMasterCard  pMasterCardOfSelected = pSelectedCardDataSet.GetMasterCard();

        // Scans every slot except the one being edited; there is no break, so if several slots
        // match, the highest index wins.
        HpUserCard[] pAllCards = mbrCurrentDeck.GetCards();
        for( int i = 0; i < pAllCards.Length; ++i )
        {
            // 編成対象(選択中の情報)は比較しない.
            if( i == sSelectedIndex ) { continue; }

            HpUserCard       pCard       = pAllCards[ i ];
            HpMasterCard  pMasterCard = pCard.GetMasterCard();

            // Empty slots have no master card and are skipped.
            if( pMasterCard == null ) { continue; }

            // 指定したユーザーカードIDと、リストで回してるデッキのユーザーカードIDが異なることを前提に、
            // 指定したユーザーカードに割り当たるMasterに紐づいているキャラIDと、リストで回してるデッキのユーザーカードについているキャラIDが一致したらそのポジションは置き換える対象として格納.
            if( pSelectedCardDataSet.pUserCard.id != pCard.id && pMasterCardOfSelected.characterId == pCard.GetMasterCard().characterId )
            {
                sCardIndex         = i;
                pReplaceCard       = pCard;
            }
        }

        if( pReplaceCard != null )
        {
            // A match stops the click and asks whether to clear the other slot first.
            string sTitle   = HpLocalizeManager.GetMessage("idollist/dialog_title"  ).message;
            string sMessage = HpLocalizeManager.GetMessage("idollist/alert_same_card").message;

            // {0} is filled with the card that would be cleared and {1} with the card picked.
            sMessage = string.Format( sMessage, pReplaceCard.GetMasterCard().GetFormattedOneLinedName( pReplaceCard.isChanged ), pMasterCardOfSelected.GetFormattedOneLinedName( pSelectedCardDataSet.pUserCard.isChanged ) );

            HpDialogMessageWindow.SetTexts(sTitle, sMessage);

            // はいいいえ2ボタンのメッセージ.
            HpDialogCommonWindowBase.AddButton(
                false,
                "common/cancel_button",
                () =>
                {
                    HpDialogCommonWindowBase.Close();
                });
            HpDialogCommonWindowBase.AddButton(
                true,
                "common/ok_button",
                () =>
                {
                    // センターのカードは解除できない.
                    if( sCardIndex == 2 )
                    {
                        // Confirming is refused when the duplicate sits in slot 2, the center; a
                        // separate message dialog opens and the confirmation dialog is left open.
                        HpDialogMessageWindow.SetCodes("idollist/dialog_title", "idollist/alert_remove_center");
                        HpUIManager.ReqDialog(HpDef.eDIALOGPATHTYPE.MESSAGE_WINDOW_SS);
                        return;
                    }

                    HpDialogCommonWindowBase.Close();

                    // The slot is cleared locally, then the click is replayed; the replay passes
                    // the duplicate check now that the duplicate is gone and goes on to the change
                    // or swap dialog.
                    mbrCurrentDeck.SetCard(sCardIndex, new HpUserCard());

                    // 後処理でアイテムボタンをタッチしたように扱う.
                    ClickDown_Single(pItem);
                });
            HpUIManager.ReqDialog(HpDef.eDIALOGPATHTYPE.MESSAGE_WINDOW_SM);

            // false stops the caller; the flow continues only through the dialog buttons.
            return false;
        }

        return true;
    }

    /// <summary>
    /// Blocks leaving the center slot empty: returns false only when pUserCard sits in slot 2 and
    /// bIsBlankCard says the result would be an empty slot. In the desk-editing mode it always
    /// passes.
    /// </summary>
    private bool Validation_RemoveCenterCard(HpUserCard pUserCard, bool bIsBlankCard)
    {
        // 自分の部屋ならばOK.
        if( HpScreenDeckEdit.GetScreenMode() == HpScreenDeckEdit.eSCREEN_MODE.MY_DESK ) { return true; }

        // 解除対象のポジションによってメッセージを出す.
        int sCardIndex = -1;
        if( pUserCard != null )
        {
            HpUserCard[] pAllCards = mbrCurrentDeck.GetCards();
            for( int i = 0; i < pAllCards.Length; ++i )
            {
                // First slot holding the same user card ID gives the position; a null pUserCard
                // leaves it at -1, which always passes.
                if( pAllCards[ i ].id == pUserCard.id )
                {
                    sCardIndex = i;
                    break;
                }
            }
        }

        // Example: swapping a card at slot 2 into a slot that was empty (blank card) is refused; a
        // swap with an occupied slot is allowed.
        if( (sCardIndex == 2) && bIsBlankCard )
        {
            HpDialogMessageWindow.SetCodes("idollist/dialog_title", "idollist/alert_remove_center");
            HpUIManager.ReqDialog(HpDef.eDIALOGPATHTYPE.MESSAGE_WINDOW_SS);

            return false;
        }

        return true;
    }

    /// <summary>
    /// Handles a tap in deck mode: finds the card currently in the edited slot and the tapped card,
    /// runs the same-character check, then opens either a change dialog (tapped card not in the
    /// deck) or a swap dialog (already in the deck). Only a confirmed dialog calls cbIdolDecided.
    /// </summary>
    private void ClickDown_Single( HpScreenIdolListItem pItem )
    {
        // 選択されているデータを探索する.
        HpUserCard pTargetCard = s_pParameter.pCurrentUserDeck.GetCard(s_pParameter.sCardIndex);
        // Previous selection is the data set of the card now in the edited slot, searched across
        // all data sets, not only the visible ones.
        HpIdolDataSet pPreSelectedDataSet = mbrIdolDataSetsAll.FirstOrDefault((x) => x.GetUserCardID() == pTargetCard.id);
        if (pPreSelectedDataSet == null || pPreSelectedDataSet.GetUserCardID() == pItem.GetID())
        {
            // An empty slot, or tapping the card already in that slot, compares against a
            // card-less data set, so the dialogs show no previous card.
            pPreSelectedDataSet = new HpIdolDataSet(null, false);
        }

        // クリックしたデータを探索する.
        HpIdolDataSet selectedDataSet = mbrIdolDataSetsAll.FirstOrDefault((x) => x.GetUserCardID() == pItem.GetID());

        // 置き換えられるカードと、置き換えるカードが被らないかチェック.
        if( Validation_SameCharacter( pItem, selectedDataSet, s_pParameter.sCardIndex ) == false ) { return; }

        // true when the edited slot has nothing to swap back, which is what
        // Validation_RemoveCenterCard uses to detect an emptied center.
        bool isBlankCard = ( null == pPreSelectedDataSet.pUserCard );

        // 対象がまだ未選択ならば、切り替え確認.
        if (selectedDataSet.IsSelected() == false)
        {
            // アイドル切り替え確認.
            HpDialogIdolChange.SetInputParam(pPreSelectedDataSet, selectedDataSet);

            // The dialog instance must exist right after the request for the close handler to be
            // attached.
            HpUIManager.ReqDialog(HpDef.eDIALOGPATHTYPE.IDOL_CHANGE);
            if( null != HpDialogIdolChange.I )
            {
                HpDialogIdolChange.I.SetOnPopDownEnd( () =>
                {
                	// Closing without a decision leaves the deck unchanged.
                	if( !HpDialogIdolChange.I.bIsDecide ) { return; }

                    // 編成更新.
                    if(( null != s_pParameter.cbIdolDecided))
                    {
                        s_pParameter.cbIdolDecided(pItem.GetUserCard());
                    }
                } );
            }
        }
        // 対象が選択済みならば、編成済みの位置を切り替え確認.
        else
        {
            // センター解除チェック.
            if( Validation_RemoveCenterCard( selectedDataSet.pUserCard, isBlankCard ) == false ) { return; }

            // アイドル入れ替え確認.
            HpDialogIdolReplace.SetInputParam(pPreSelectedDataSet.pUserCard, selectedDataSet.pUserCard);

            // Swap path: both cards are passed so the dialog can show the exchange of positions.
            HpUIManager.ReqDialog(HpDef.eDIALOGPATHTYPE.IDOL_REPLACE);
            if (null != HpDialogIdolReplace.I)
            {
                HpDialogIdolReplace.I.SetOnPopDownEnd( () =>
                {
                	if( !HpDialogIdolReplace.I.bIsDecide ) { return; }

                    // 編成更新.
                    if(( null != s_pParameter.cbIdolDecided))
                    {
                        s_pParameter.cbIdolDecided(pItem.GetUserCard());
                    }
                } );
            }
        }
    }

    /// <summary>
    /// 現在のリストインデックスを取得する
    /// </summary>
    private int GetCachedListIndex(HpScrollList pList)
    {
        // Works out which item is currently leftmost in view: item x positions are converted to
        // content-space positions, and among those past the scrollable area's left edge, the one
        // with the smallest x is chosen.
        Vector2 tScrollableAreaMinPos;
        Vector2 tScrollableAreaMaxPos;
        pList.GetScrollableArea( out tScrollableAreaMinPos, out tScrollableAreaMaxPos );
        Vector2 tCurrentContentAnchoredPos = pList.theScrollRect.content.anchoredPosition;

        // スクロールアイテムの位置を格納.
        Vector2[] aListItemPositions = new Vector2[pList.GetScrollItems().Count];
        for( int i = 0; i < pList.GetScrollItems().Count; i++ )
        {
            // XY領域のうちX軸だけ.
            aListItemPositions[ i ] = new Vector2( tCurrentContentAnchoredPos.x + pList.GetScrollItems()[ i ].transform.localPosition.x, 0 );
        }

        // 現在のリスト位置から左端の位置を計算する.
        HpScrollItem pScrollItemRefLeft = null;
        for( int i = 0; i < aListItemPositions.Length; i++ )
        {
            // Only items to the right of the area's minimum x count; the nested comparison keeps
            // the smallest such x found so far.
            if( tScrollableAreaMinPos.x < aListItemPositions[ i ].x )
            {
                if( null == pScrollItemRefLeft )
                {
                    pScrollItemRefLeft = pList.GetScrollItems()[ i ];
                }
                else
                {
                    Vector2 pItemPosRef = new Vector2( tCurrentContentAnchoredPos.x + pScrollItemRefLeft.transform.localPosition.x, 0 );

                    if( aListItemPositions[ i ].x < pItemPosRef.x )
                    {
                        pScrollItemRefLeft = pList.GetScrollItems()[ i ];
                    }
                }
            }
        }

        // Returns the item's data index, not its position in GetScrollItems, so recreating the
        // list can jump to it.
        return pScrollItemRefLeft.itemIndex;
    }

    #region public_function

    /// <summary>
    /// 画面遷移用の静的変数へのセット.
    /// </summary>
    public static void SetInputParam(HpScreenIdolListParameter pParameter)
    {
        // Stored statically so the parameters outlive the previous screen and are read by Init on
        // this screen's Start.
        s_pParameter = pParameter;
    }

    /// <summary>
    /// Called by the scroll lists to fill the item at display index sIndex. Out-of-range indexes
    /// hide the item, so a list with more pooled items than data sets shows no leftovers. Negative
    /// indexes leave the item untouched.
    /// </summary>
    public void SetItem(int sIndex, HpScreenIdolListItem pItem, bool isReuse = false)
    {
        if( sIndex < 0 ) { return; }

        if( mbrIdolDataSetsDisp.Count <= sIndex )
        {
            // リストの登録数以上のIndexならば非活性化して対象のアイテムの処理を強制的に終わらせる.
            pItem.gameObject.SetActive(false);
            return;
        }

        if( !pItem.gameObject.activeSelf )
        {
            pItem.gameObject.SetActive( true );
        }

        HpIdolDataSet pDataSet = mbrIdolDataSetsDisp[ sIndex ];
        // Binding is added once per item, so the data set can update the item later; the sort
        // dialog path clears these bindings before recreating the lists.
        if( !pDataSet.IsBindComponents( pItem ) )
        {
            pDataSet.AddBindComponent( pItem );
        }

        // カードの無いデータは空欄(解除ボタン)として扱う.
        bool bIsRemoveButton = ( null == pDataSet.pUserCard );
        // A data set without a user card becomes the remove button; its card is still set (as
        // null) so a reused item doesn't keep a previous card.
        pItem.SetRemoveButtonEnable( bIsRemoveButton );

        // 空欄でも常にデータを格納する.
        pItem.SetUserCard( pDataSet.pUserCard );
        
        // 空欄ならば以降の行はデータが無いので処理しない.
        if( bIsRemoveButton ) { return; }

        // 画面モードごとの表示設定.
        switch (s_pParameter.eScreenMode)
        {
            // 図鑑モード.
            case eSCREEN_MODE.IDOL_LIST:
                // Catalogue mode clears selection and badge on the data set so deck marks never
                // show.
                pDataSet.SetSelected(false);
                pDataSet.SetBadge(false,0);
                break;

            // 編成モードならば、キャラカードの用途に応じて書き換える.
            case eSCREEN_MODE.DECK_EDIT:
                
                // Item visuals are first copied from the data set's stored selection, badge
                // position (negative means no badge) and grey state.
                pItem.SetSelected(pDataSet.IsSelected());
                {
                    int sBadgeNumber = pDataSet.GetPositionNumber();
                    pItem.SetBadge((sBadgeNumber >= 0), sBadgeNumber);
                }
                pItem.SetGray(pDataSet.IsGray());

                // 状態の更新.
                pDataSet.SetSelected(pDataSet.IsSelected());
                // Writing the data set's own values back to it pushes them to every bound item,
                // including this newly bound one.
                pDataSet.SetBadge( pDataSet.IsSelected(), pDataSet.GetPositionNumber() );
                pItem.SetGray(pDataSet.IsGray());

                // 絶好調モードの情報を更新.
                if( HpScreenDeckEdit.GetScreenMode() == HpScreenDeckEdit.eSCREEN_MODE.SAIKO_LIVE )
                {
                    // Live-condition or event information is refreshed only for the matching
                    // deck-edit mode.
                    pDataSet.SetCondition();
                }
                else if( HpScreenDeckEdit.GetScreenMode() == HpScreenDeckEdit.eSCREEN_MODE.EVENT )
                {
                    pDataSet.SetMarathonMode();
                }

                break;

            default:
                break;
        }
    }

    /// <summary>
    /// Catalogue taps open the card detail screen and deck taps go through ClickDown_Single.
    /// </summary>
    public void ClickItem(HpScreenIdolListItem pItem)
    {
        switch (s_pParameter.eScreenMode)
        {
            // 図鑑モード.
            case eSCREEN_MODE.IDOL_LIST:
                {
                    // Matching by user card ID over all data sets; a tap whose ID matches nothing
                    // does nothing.
                    HpIdolDataSet pDataSet = mbrIdolDataSetsAll.FirstOrDefault((pData) => pData.GetUserCardID() == pItem.GetID());

                    if (pDataSet == null) { return; }

                    ReqScreenCardDetail( pDataSet.pUserCard );
                }
                break;

            // 編成モードならば、ポジション選択に移行.
            case eSCREEN_MODE.DECK_EDIT:
                ClickDown_Single( pItem );
                break;
        }
    }
    /// <summary>
    /// Long press opens the detail dialog only for icons that hold a user card, so the blank entry
    /// is ignored.
    /// </summary>
    public void HoldItem(HpFaceIcon pFaceIcon)
    {
        HpUserCard pUserCharacter = pFaceIcon.GetUserCard();
        if( pUserCharacter == null ) { return; }

        ReqDialogIdolDetail( pFaceIcon );
    }

    /// <summary>
    /// Removes the card from the edited slot by reporting an empty HpUserCard through
    /// cbIdolDecided, unless that slot is the center, where the check shows a message and stops.
    /// </summary>
    public void RemoveIdol()
    {
        // センター解除チェック.
        if( Validation_RemoveCenterCard( mbrUserCard, true ) == false ) { return; }

        // 編成されているアイドルを編成解除.
        s_pParameter.cbIdolDecided( new HpUserCard() );
    }
    #endregion
}
