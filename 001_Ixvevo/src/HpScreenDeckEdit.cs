/*
 * Drives a Unity screen for editing the player's decks, each holding five units of five card
 * slots, in one of four modes, each with its own background colour, tab sprite and deck icon.
 * Start copies each mode's decks from user data into an HpDeckSet keyed by mode. It restores the
 * selected unit from local data, wires the buttons and builds the swipeable unit list. Card picks
 * from the idol list and recommended formations change the edited decks, and the save button is on
 * while the deck set reports changes. Saving posts the changed decks to the deck-edit API, then
 * replaces the original decks from the response and writes them back into user data. Static fields
 * set by SetInputParam before the screen opens carry the mode and the screen to return to.
 */
using DG.Tweening;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class HpScreenDeckEdit : MonoBehaviour
{
    /// <summary>
    /// Set in Awake and cleared in OnDestroy. IsTweening dereferences it without a check, while
    /// SetProducingDeckId returns early when it is null.
    /// </summary>
    public static HpScreenDeckEdit I;    //自身インスタンス

    /// <summary>
    /// The integer value of each mode indexes bgColorList, unitTabSpriteList and deckIconList, so
    /// those lists need an entry per mode in this order. The mode name also forms part of the
    /// local-data key for the saved unit index.
    /// </summary>
    public enum eSCREEN_MODE
    {
        NORMAL,     //本編
        SAIKO_LIVE, //最高難易度
        EVENT,      //イベント
        MY_DESK,    //マイデスク
    }

    /// <summary>
    /// Assigned to unitInertList.moveDuration in Start.
    /// </summary>
    private const float c_SWIPEDURATION = 0.2f;
    /// <summary>
    /// Minimum absolute horizontal swipe distance, as returned by HpUIManager.GetMouseSwipeVector.
    /// Shorter drags are not treated as swipes by SwipeScroll or IsSwiping.
    /// </summary>
    private const float c_SWIPETOLERANCE = 5.5f;

    /// <summary>
    /// Unit count per mode. UpdateUnitIndex wraps indexes with it, and it is passed to the list as
    /// its item count.
    /// </summary>
    private const int c_UNIT_NUM = 5;
    /// <summary>
    /// Cards per unit. It sizes the array built by SortCardList_OrderByPosition and caps the number
    /// of characters the highest-difficulty recommendation tries to include.
    /// Validation_NumberOfCards requires this many filled slots.
    /// </summary>
    private const int c_UNIT_CARD_MAX = 5;

    private const float c_ICON_SPACING = 150f;

    /// <summary>
    /// A full key looks like "DECK_INDEX_NORMAL", so each mode remembers its own selected unit.
    /// </summary>
    private const string c_KEY_PREFIX_DECK_INDEX = "DECK_INDEX_";

    /// <summary>
    /// After a next or previous scroll, CbGoToIdolList_SingleSelect ignores taps for this many
    /// seconds.
    /// </summary>
    private const float c_TAP_EXCLUSTIVE_SEC = 0.5f;

    /// <summary>
    /// Passed to OpenCloseOnlyDialog by OpenMotivationResetDialog.
    /// </summary>
    private const string c_MOTIVATION_RESET = "モチベーションがリセットされますがよろしいですか？";

    /// <summary>
    /// Static, so it outlives the screen instance. SetInputParam sets it before the screen starts,
    /// and CbChangeScreenMode changes it while the screen is open.
    /// </summary>
    private static eSCREEN_MODE s_eScreenMode;    //スクリーンモード
    /// <summary>
    /// Chooses the switchListItem index used in CbFromIdolList and BackToThisScreen.
    /// </summary>
    private static HpDef.eSCREENPATHTYPE s_eBackScreen;

    [Header("Header GUI")]
    public Transform titleHeaderParent;

    public GameObject unitButtonListObject; //!< ユニットボタンリストゲームオブジェクト
    /// <summary>
    /// Element i belongs to unit i. UpdateUnitIndex turns on only the selected one.
    /// </summary>
    public List<HpButtonEX> unitButtonList;    //!< ユニットボタンリスト
    /// <summary>
    /// Parallel to unitButtonList. SetProducingIcon reads one entry per button, so it needs at
    /// least as many entries.
    /// </summary>
    public List<HpFadeToggle> producingIcon;

    public HpButtonEX buttonUnitNameEdit;  //!< ユニット名編集ボタン
    /// <summary>
    /// Bound to the same handler as buttonUnitNameEdit, so tapping the name background also opens
    /// the rename dialog.
    /// </summary>
    public HpButtonEX buttonUnitNameBg;  //!< ユニット名編集ボタン

    public Text unitNameText;    //!< ユニット名テキスト
    public Image unitTabImage; //!< ユニットタブ画像

    public Image unitTabBg;    //!< ユニットタブ背景
    public Image deckIconImage;    //!< デッキアイコン

    [Header("Middle GUI")]
    public HpInertList unitInertList;  //!< ユニットスクロールビュー

    public HpButtonEX nextUnitButton;  //!< 次のユニットボタン
    public HpButtonEX prevUnitButton;  //!<　前のユニットボタン

    public Image imageBG;

    [Header("Footer GUI")]
    public Text totalText;     //!< 総合力テキスト
    public Text vocalText;     //!< ボーカルテキスト
    public Text danceText;     //!< ダンステキスト
    public Text visualText;    //!< ビジュアルテキスト

    public HpButtonEX performanceListButton;                   //演出付きアイドル一覧ボタン

    public HpButtonEX buttonRecommendEdit;                 //!< おすすめ編成ボタン
    public HpButtonEX buttonSave;                                  //!< 保存ボタン
    public HpButtonEX buttonPerformance; //パフォーマンスボタン

    public GameObject statusGroup;

    public GameObject tipsMyDesk;

    [Header("Othors")]
    public List<Color> bgColorList = new List<Color>();

    public List<Sprite> unitTabSpriteList = new List<Sprite>();
    
    public List<Sprite> deckIconList = new List<Sprite>();

    public HpSwitchListItem switchListItem;

    public HpScreenDeckEditTutorial tutorialManager;

    /// <summary>
    /// Drives the save button. CbSave does nothing while it is false, and a successful
    /// RequestSaveChanges clears it.
    /// </summary>
    private bool mbrIsChanged;    //変更フラグ

    private bool mbrHasCheckedIsProducing = false;

    /// <summary>
    /// Id of the deck recorded as used by a produce in progress, or 0 after ResetProducingIcon.
    /// Editing a deck with this id first goes through OpenExitProduceDialog.
    /// </summary>
    private ulong mbrProduceDeckId = 0UL;

    /// <summary>
    /// Read by OpenExitProduceDialog to get the cancel message and dialog type. It stays null until
    /// SetProducingDeckId records a produce in progress.
    /// </summary>
    private HpWorkPartQuestInfo mbrProduceQuestInfo = null;

    /// <summary>
    /// The list item showing the selected unit, recorded by SetItemData. UpdateListItem does
    /// nothing while it is null.
    /// </summary>
    private HpScreenDeckEditListItem mbrCurrentListItem = null;

    /// <summary>
    /// One deck set per mode, all four filled in Start. Each holds the decks as last saved
    /// (DeckList_Original) and as being edited (DeckList_Edited).
    /// </summary>
    private Dictionary<eSCREEN_MODE, HpDeckSet> mbrUserDeckDic = new Dictionary<eSCREEN_MODE, HpDeckSet>();

    /// <summary>
    /// True from a press inside the scroll area until the next release, which SwipeScroll then
    /// reads as a swipe.
    /// </summary>
    private bool mbrSwiping = false;

    /// <summary>
    /// Countdown in seconds, decreased every frame by Update. Single-select taps are ignored while
    /// it is above zero.
    /// </summary>
    private float mbrTapExclustiveSec = 0f;

    /// <summary>
    /// Explicit switchListItem index for returning to SAIKO_LIVE_TOP. A value of -1, the
    /// SetInputParam default, makes BackToThisScreen fall back to index 2.
    /// </summary>
    private static int s_sBackScreenIndex = -1;
    
    //メソッド

    public void Awake()
    {
        // Static entry points and other screens reach this instance through I.
        I = this;
    }

    public void OnDestroy()
    {
        I = null;
    }

    // Use this for initialization
    public void Start()
    {
        CheckInitObjects();

        // The current mode's integer value selects the theme entries from the parallel inspector
        // lists.
        int sModeIndex = (int)s_eScreenMode;

        //背景
        imageBG.color = bgColorList[sModeIndex];
        //unitTabImage/unitTabBg/icon
        unitTabImage.sprite = unitTabSpriteList[sModeIndex];
        unitTabBg.color = bgColorList[sModeIndex];
        deckIconImage.sprite = deckIconList[sModeIndex];
        deckIconImage.SetNativeSize();

        //ユーザーのデッキを初期化
        HpUserDecks pUserDeck = HpUserData.GetUserDecks();
        // Each mode's deck list is wrapped together with that mode's saved unit index.
        // Dictionary.Add throws on a duplicate key, so this runs once per instance.
        mbrUserDeckDic.Add(eSCREEN_MODE.NORMAL, new HpDeckSet(pUserDeck.mainQuestDecks, GetUnitIndex(eSCREEN_MODE.NORMAL)));
        mbrUserDeckDic.Add(eSCREEN_MODE.SAIKO_LIVE, new HpDeckSet(pUserDeck.saikoLiveDecks, GetUnitIndex(eSCREEN_MODE.SAIKO_LIVE)));
        mbrUserDeckDic.Add(eSCREEN_MODE.EVENT, new HpDeckSet(pUserDeck.marathonDecks, GetUnitIndex(eSCREEN_MODE.EVENT)));
        mbrUserDeckDic.Add(eSCREEN_MODE.MY_DESK, new HpDeckSet(pUserDeck.myDeskDecks, GetUnitIndex(eSCREEN_MODE.MY_DESK)));

        SetCallback();
        SetActiveMyDeskUI();

        // The unit index comes from local data, defaulting to 0 on first use.
        int sIndex = GetUnitIndex();

        // The deck dictionary must already be filled here, because UpdateUnitIndex reads the
        // current deck for the icons and the stats.
        UpdateUnitIndex(sIndex);

        // mbrIsChanged is still false here, so the save button starts off.
        buttonSave.SwitchToggle(mbrIsChanged);

        if (HpTutorialManager.IsInTutorial())
        {
            // Runs before unitInertList.Create and after the GUI has already been filled from the
            // stored deck.
            CreateTutorialDeck();
        }

        unitInertList.moveDuration = c_SWIPEDURATION;

        //要素数とかを渡す
        unitInertList.itemNum = c_UNIT_NUM;

        //create
        unitInertList.Create(sIndex);

        tutorialManager.CheckTutorial();
    }

    // Update is called once per frame
    public void Update()
    {
        // Swiping between units is disabled during the tutorial.
        if (!HpTutorialManager.IsInTutorial())
        {
            SwipeScroll();
        }

        // Never clamped. Once it goes negative, the "0 < " check in CbGoToIdolList_SingleSelect
        // treats the lock as expired.
        mbrTapExclustiveSec -= Time.deltaTime;
    }

    private void CheckInitObjects()
    {
    }

    /// <summary>
    /// 現在のユニットインデックスを更新する
    /// </summary>
    /// <param name="sIndex">セットするインデックス</param>
    private void UpdateUnitIndex(int sIndex)
    {
        //インデックスが範囲外で丸め込まれる(curIndexはためだけに設定)
        sIndex %= c_UNIT_NUM;

        if (sIndex < 0)
            sIndex = unitButtonList.Count - 1;

        // Only matters when there are fewer buttons than c_UNIT_NUM. Any index past the last
        // button wraps to 0.
        if (sIndex >= unitButtonList.Count)
            sIndex = 0;

        //ユニットボタンのアクティブ化
        for (var i = 0; i < unitButtonList.Count; i++)
        {
            unitButtonList[i].SwitchToggle(sIndex == i);
        }

        SetProducingIcon();

        // The index is stored before UpdateGUI because GetCurrentDeck reads it back from local
        // data.
        SetCurrentUnitIndex(sIndex);

        UpdateGUI();
    }

    private void SetProducingIcon()
    {
        // My-desk mode never shows the producing icon.
        if (s_eScreenMode == eSCREEN_MODE.MY_DESK)
        {
            for (var i = 0; i < unitButtonList.Count; i++)
            {
                producingIcon[i].gameObject.SetActive(false);
            }
            return;
        }

        for (var i = 0; i < unitButtonList.Count; i++) 
        {
            HpUserDeck pDeck = mbrUserDeckDic[s_eScreenMode].DeckList_Edited[i];

            // The icon is shown on a unit whose edited deck id equals the recorded produce deck
            // id.
            producingIcon[i].gameObject.SetActive(pDeck.id == mbrProduceDeckId);
        }
    }

    private void ResetProducingIcon(ulong uDeckId = 0UL)
    {
        // Called with no argument after a produce is deleted, which clears the id to 0 and
        // refreshes the icons.
        mbrProduceDeckId = uDeckId;

        SetProducingIcon();
    }

    private void SetCallback()
    {
        // Next and previous both wrap around through UpdateUnitIndex, so the unit carousel has no
        // end.
        nextUnitButton.OnClickUp(CbNextUnitScroll);
        prevUnitButton.OnClickUp(CbPrevUnitScroll);

        for (var i=0; i < unitButtonList.Count; i++) {
            // A per-iteration copy, because a closure over the for variable would see its final
            // value.
            int sIndex = i;

            unitButtonList[sIndex].OnClickUp(

                () => {
                    // Taps during a scroll animation are ignored, so the list and the index cannot
                    // drift apart.
                    if (unitInertList.IsTweening())
                    {
                        return;
                    }

                    // The first argument tells GoToIndex whether the target lies after the item
                    // currently shown.
                    unitInertList.GoToIndex(unitInertList.GetCurrentItemIndex() < sIndex, sIndex);
                    UpdateUnitIndex(sIndex);
                }
            );
        }

        buttonUnitNameEdit.OnClickUp(CbUnitNameEdit);
        buttonUnitNameBg.OnClickUp(CbUnitNameEdit);
        buttonRecommendEdit.OnClickUp(CbRecommendUnit);
        buttonPerformance.OnClickUp(CbOpenPerformanceDialog);

        if (!HpTutorialManager.IsInTutorial()) 
        {
            // During the tutorial the save button gets no handler here; saving there goes through
            // CbSaveForTutorial.
            buttonSave.OnClickUp(CbSave);
        }

        switchListItem.OnSwitchInStart = () =>
        {
            // Re-applies the current mode whenever the switch list brings this screen in, which
            // refreshes the theme, the unit index and the list item.
            CbChangeScreenMode(s_eScreenMode);
        };
    }

    private int CalcMemberCount(HpUserDeck pDeck)
    {
        // Counts the slots whose card id is positive; empty slots carry id 0.
        return pDeck.GetCards().Count(pCard => 0 < pCard.id);
    }

    private void UpdateListItem()
    {
        if (mbrCurrentListItem == null)
        {
            return;
        }

        HpUserDeck pDeck = GetCurrentDeck();

        // Pushes the selected edited deck into the visible list item after a change.
        mbrCurrentListItem.UpdateItemData(pDeck, s_eScreenMode);
    }

    private void UpdateGUI()
    {
        HpUserDeck pDeck = GetCurrentDeck();

        unitNameText.text = pDeck.name;

        UpdateStatusUI(pDeck);
    }

    private void CbChangeScreenMode(eSCREEN_MODE eScreenMode)
    {
        // Changes the static mode first, because every step below reads it.
        s_eScreenMode = eScreenMode;

        int sModeIndex = (int)s_eScreenMode;

        imageBG.color = bgColorList[sModeIndex];
        unitTabImage.sprite = unitTabSpriteList[sModeIndex];
        unitTabBg.color = bgColorList[sModeIndex];
        deckIconImage.sprite = deckIconList[sModeIndex];
        deckIconImage.SetNativeSize();

        SetActiveMyDeskUI();

        // Restores the unit index stored for the new mode, not the index just used in the previous
        // mode.
        UpdateUnitIndex(GetUnitIndex());

        UpdateListItem();
    }

    private void SwipeScroll()
    {
        // My-desk mode has no unit carousel, and an open dialog also blocks swiping.
        if ( eSCREEN_MODE.MY_DESK == GetScreenMode())
        {
            return;
        }

        if (HpUIManager.IsDialogExistOnScreen())
        {
            return;
        }

        bool mouseDown = Input.GetMouseButtonDown(0);
        bool mouseUp = Input.GetMouseButtonUp(0);

        // A press starts a swipe only inside the scroll area, but the release may happen anywhere.
        if (unitInertList.IsMouseInsideScrollableArea(HpUIManager.GetMainCanvas()) && mouseDown)
        {
            mbrSwiping = true;
        }

        else if (mbrSwiping && mouseUp)
        {
            mbrSwiping = false;

            Vector3 swipeVector = HpUIManager.GetMouseSwipeVector();

            // Positive x goes to the previous unit and negative to the next. For example, x = 8
            // gives previous, x = -8 gives next, and x = 3 is below 5.5 and is ignored.
            if (Mathf.Abs(swipeVector.x) >= c_SWIPETOLERANCE)
            {
                if (swipeVector.x > 0)
                {
                    CbPrevUnitScroll();
                }
                else
                {
                    CbNextUnitScroll();
                }
            }
        }
    }

    private void UpdateStatusUI(HpUserDeck pDeck)
    {
        // Null cards and cards whose cardId is missing from master data add nothing to the sums.
        int total = 0;
        int vocal = 0;
        int dance = 0;
        int visual = 0;

        HpUserCard[] uCards = pDeck.GetCards();

        Dictionary<int, HpMasterCard> mmCards = HpMasterManager.GetMasterDataCard();
        for (int i = 0; i < uCards.Length; i++) {
            HpUserCard uCard = uCards[i];
            if (uCard != null)
            {
                if (mmCards.ContainsKey(uCard.cardId))
                {
                    HpDef.eCARD_STATUS status = HpDef.eCARD_STATUS.STANDARD;
                    // Event mode reads each card's event values instead of its standard ones.
                    if (s_eScreenMode == eSCREEN_MODE.EVENT)
                    {
                        status = HpDef.eCARD_STATUS.EVENT;
                    }
                    int v = uCard.GetVocal(status);
                    int d = uCard.GetDance(status);
                    int u = uCard.GetVisual(status);

                    vocal += v;
                    dance += d;
                    visual += u;
                }

            }
        }

        // The total is the sum of the three stat sums. For example, sums of 1200, 900 and 1000
        // show a total of 3100.
        total = vocal + dance + visual;

        totalText.text = total.ToString();
        vocalText.text = vocal.ToString();
        danceText.text = dance.ToString();
        visualText.text = visual.ToString();

    }

    private void SetActiveMyDeskUI()
    {
        // My-desk mode hides the unit buttons, the recommend button's parent, the stats and the
        // arrows, and shows its tip instead.
        bool isActive = eSCREEN_MODE.MY_DESK == s_eScreenMode;

        unitButtonListObject.SetActive(!isActive);
        buttonRecommendEdit.transform.parent.gameObject.SetActive(!isActive);
        statusGroup.SetActive(!isActive);
        nextUnitButton.gameObject.SetActive(!isActive);
        prevUnitButton.gameObject.SetActive(!isActive);
        tipsMyDesk.SetActive(isActive);
    }

    private void RequestTutorialSaveChanges(List<HpUserDeck> pDecks, System.Action cbOnFinish)
    {
        HpRequestTutorialDeckEdit param = new HpRequestTutorialDeckEdit();

        for (int i = 0; i < pDecks.Count; i++)
        {
            var deck = pDecks[i];
            var cards = deck.GetCards();

            // Sends every slot's id, so empty slots go out as 0.
            HpRequestDeckEditSub sub = new HpRequestDeckEditSub
            {
                id = deck.id,
                name = deck.name,
                card_ids = cards.Select(pCard => pCard.id).ToList()
            };

            param.decks.Add(sub);
        }

        // Tells the server which tutorial step this save completes.
        param.status = (int)HpTutorialManager.eTUTORIAL.UNIT_EDIT;

        HpLoadingManager.ShowLoading(HpLoadingManager.eLOADTYPE.DIALOG);

        HpAPIManager.ReqAPI<HpResponseTutorialDeckEdit>(HpAPIDef.eAPITYPE.TUTORIAL_DECK_EDIT,
            (HpResponseTutorialDeckEdit pRes) =>
            {
                HpLoadingManager.HideLoading(HpLoadingManager.eLOADTYPE.DIALOG);

                // The originals must be updated from the response first, so the voice below uses
                // the saved center card.
                UpdateUserDeck(pRes.decks);

                HpDeckSet pDeckSet = mbrUserDeckDic[s_eScreenMode];
                HpUserDeck pDeck = pDeckSet.DeckList_Original[(int)GetUnitIndex()];

                // Slot 2 is the center position, as laid out by SortCardList_OrderByPosition.
                int sCharacterId = pDeck.GetCard(2).GetUserCharacter().characterId;

                //システムボイス再生
                HpUIAudioPlayer.RequestSystemVoice(sCharacterId, () => {
                    HpUIAudioPlayer.PlaySystemVoice(sCharacterId, HpAcbManager.eSYSTEM_VOICE_CUE_ID.SYSTEM05003_DECK_SELECT);
                });

                // The next tutorial step comes from the status in the server response.
                HpTutorialManager.I.SetTutorialState((HpTutorialManager.eTUTORIAL)pRes.status);

                cbOnFinish();
            },
            param);
    }

    private void CreateTutorialDeck()
    {
        int index = GetUnitIndex();
        HpDeckSet pDeckSet = GetCurrentDeckSet();

        var editedCards = pDeckSet.DeckList_Edited[index].GetCards();
        var originCards = pDeckSet.DeckList_Original[index].GetCards();

        // Empties all five slots in both the edited and the original deck of the current unit.
        for (int i = 0; i < c_UNIT_CARD_MAX; i++)
        {
            editedCards[i] = new HpUserCard();
            originCards[i] = new HpUserCard();
        }

        List<HpUserCard> userCards = HpUserData.GetUserCards().cards;

        // Only the original deck gets the first scouted card at the center, so the edited deck
        // stays empty for the tutorial to fill. LINQ First throws if the user owns no such card.
        originCards[2] = userCards.First( card => (card.cardId) == HpTutorialManager.GetFirstScoutIdolCardId());
        pDeckSet.DeckList_Edited[index].SetCards(editedCards);
        pDeckSet.DeckList_Original[index].SetCards(originCards);
    }

    public HpUserDeck GetCurrentDeck()
    {
        // Always reads the edited deck at the unit index stored for the current mode.
        int unitIndex = GetUnitIndex();

        return GetCurrentDeckSet().DeckList_Edited[unitIndex];
    }

    public HpDeckSet GetCurrentDeckSet()
    {
        return mbrUserDeckDic[s_eScreenMode];
    }

    /// <summary>
    /// Builds a recommended unit of up to five cards, one per character, starting from pFixedCards.
    /// Candidates are all owned cards, ranked by cached total in this mode. In highest-difficulty
    /// mode the tail of the result may then be replaced by characters that have a condition in the
    /// cache.
    /// </summary>
    public List<HpUserCard> GetRecommendUserCardList(List<HpUserCard> pFixedCards = null)
    {
        List<HpUserCard> pOriginList = HpUserData.GetUserCards().cards;

        // When pFixedCards is given, that same list is extended and returned.
        List<HpUserCard> pReturn = pFixedCards ?? new List<HpUserCard>();

        // A fixed list with five or more entries is returned untouched.
        if (5 <= pReturn.Count)
        {
            return pFixedCards;
        }

        HpIdolDataSet[] paIdolSet = new HpIdolDataSet[pOriginList.Count];

        for (int i = 0; i < paIdolSet.Length; i++)
        {
            // In event mode the cached totals use the event values.
            bool isEvent = (s_eScreenMode == eSCREEN_MODE.EVENT);

            paIdolSet[i] = new HpIdolDataSet(pOriginList[i], isEvent);
        }

        System.Array.Sort(paIdolSet, (a, b) =>
        {
            // Sorts by total, highest first, with ties going to the lower characterId. For
            // example, totals 1200 and 900 put 1200 first, and two cards at 900 with character ids
            // 3 and 7 put id 3 first.
            int score = b.GetCacheTotal() - a.GetCacheTotal();

            if (score == 0)
            {
                return a.GetMasterCard().characterId - b.GetMasterCard().characterId;
            }
            return score;
        });

        for (int i = 0; i < paIdolSet.Length; i++)
        {
            HpMasterCard pMasterCard = paIdolSet[i].GetMasterCard();

            bool isFixed = false;

            // Skips any character already in the list, so one character never fills two slots.
            // With fewer than five distinct characters the result is shorter than five.
            for (int j = 0; j < pReturn.Count; j++)
            {
                HpMasterCard pFixedMasterCard = pReturn[j].GetMasterCard();

                if (pMasterCard.characterId == pFixedMasterCard.characterId)
                {
                    isFixed = true;
                    break;
                }
            }

            if (isFixed)
            {
                continue;
            }

            pReturn.Add(paIdolSet[i].pUserCard);

            if (5 <= pReturn.Count)
            {
                break;
            }
        }

        if (s_eScreenMode == eSCREEN_MODE.SAIKO_LIVE)
        {
            HpAPICacheSaikoLive pCache = HpAPICacheData.GetSaikoLiveCache();

            int countEquipping = 0;

            for (int j = 0; j < pReturn.Count; j++)
            {
                HpMasterCard pFixedMasterCard = pReturn[j].GetMasterCard();

                HpDef.eSAIKO_LIVE_CONDITION eCondition = pCache.GetConditionByCharaID(pFixedMasterCard.characterId);

                if (eCondition == HpDef.eSAIKO_LIVE_CONDITION.GOOD)
                {
                    countEquipping += 1;
                }
            }
                
            // The number of conditioned characters to aim for is the cache's recommendation,
            // capped at five.
            int shouldEquippingNum = Mathf.Min(pCache.GetSaikoLiveRecommendCharaNum(), c_UNIT_CARD_MAX);
            //どう考えても足らない
            if (countEquipping < shouldEquippingNum)
            {
                // Collects, in rank order, up to that many distinct characters whose condition is
                // anything but NONE.
                List<HpIdolDataSet> pEquippingList = new List<HpIdolDataSet>();
                //装着済みのアイドルを集める
                for (int i = 0; i < paIdolSet.Length; i++)
                {
                    HpMasterCard pMasterCard = paIdolSet[i].GetMasterCard();

                    HpDef.eSAIKO_LIVE_CONDITION eCondition = pCache.GetConditionByCharaID(pMasterCard.characterId);

                    if (eCondition == HpDef.eSAIKO_LIVE_CONDITION.NONE)
                    {
                        continue;
                    }

                    bool hasAlreadyAdded = false;

                    for (int j = 0; j < pEquippingList.Count; j++)
                    {
                        HpMasterCard pEquippingMasterCard = pEquippingList[j].GetMasterCard();

                        if (pMasterCard.characterId == pEquippingMasterCard.characterId) {
                            hasAlreadyAdded = true;
                            break;
                        }
                    }

                    if (hasAlreadyAdded) {
                        continue;
                    }

                    pEquippingList.Add(paIdolSet[i]);

                    if (shouldEquippingNum <= pEquippingList.Count) {
                        break;
                    }
                }

                // How many of the last result entries get overwritten. It is the number of
                // collected characters minus the number of GOOD characters already picked.
                int countShouldRemove = pEquippingList.Count - countEquipping;

                int counter = 0;

                for (int i = 0; i < pEquippingList.Count; i++)
                {
                    HpMasterCard pMasterCard = pEquippingList[i].GetMasterCard();

                    bool isFixed = false;

                    for (int j = 0; j<pReturn.Count; j++)
                    {
                        HpMasterCard pFixedMasterCard = pReturn[j].GetMasterCard();

                        if (pMasterCard.characterId == pFixedMasterCard.characterId)
                        {
                            isFixed = true;
                            break;
                        }
                    }

                    if (isFixed)
                    {
                        continue;
                    }

                    // Overwrites from the back. For example, with five picks, one of them GOOD and
                    // three collected, countShouldRemove is 2, so the first collected character
                    // not already in the list goes to index 3 and the next to index 4. Characters
                    // already in the list do not advance counter.
                    pReturn[pReturn.Count - countShouldRemove + counter] = pEquippingList[i].pUserCard;

                    counter++;
                }
            }
        }

        return pReturn;
    }

    public void SetItemData(int sIndex, HpScreenDeckEditListItem pItem)
    {
        int currentIndex = GetUnitIndex();

        // Only the item for the stored unit index is kept visible and recorded as current; every
        // other item is hidden.
        if (sIndex != currentIndex)
        {
            pItem.gameObject.SetActive(false);
            return;
        }

        mbrCurrentListItem = pItem;

        pItem.SetItemData(GetCurrentDeck(), s_eScreenMode);
    }

    public bool Validation_NumberOfCards(List<HpUserDeck> pUserDecks)
    {
        // My-desk decks may be partly empty, so the check is skipped.
        if (s_eScreenMode == eSCREEN_MODE.MY_DESK) 
        {
            return true;
        }

        List<string> badIndexList = new List<string>();

        for(int i = 0; i < pUserDecks.Count; i++) 
        {
            HpUserDeck pUserDeck = pUserDecks[i];

            HpUserCard[] pCards = pUserDeck.GetCards();

            // Counts the slots with a non-zero card id; a deck passes only with all five filled.
            int countExistinCards = pCards.Count(pCard => pCard.id != 0);

            if (countExistinCards < c_UNIT_CARD_MAX)
            {
                int sDeckIndex = pUserDeck.num;
                // The unit label comes from the deck's num field; for example, num 3 reads
                // "deckedit/unit3".
                HpLocalizeMessage lm = HpLocalizeManager.GetMessage("deckedit/unit" + sDeckIndex);
                badIndexList.Add(lm.message);
            }
        }
            
        bool pRet = badIndexList.Count <= 0;

        if (!pRet) {
            HpLocalizeMessage pTitle = HpLocalizeManager.GetMessage("deckedit/dialog_title");
            HpLocalizeMessage pMession = HpLocalizeManager.GetMessage("deckedit/alert_num_of_cards");

            // Short units are joined with commas into the alert. The text is already localized, so
            // it is passed with bIsLocalize false.
            string message = string.Format (pMession.message, string.Join (",", badIndexList.ToArray ()));

            OpenCloseOnlyDialog(pTitle.message, message, false);
        }

        return pRet;
    }

    public bool Validation_MoreThanOneCard()
    {
        // Only my-desk mode needs this check; every other mode passes.
        if (s_eScreenMode != eSCREEN_MODE.MY_DESK)
        {
            return true;
        }

        HpUserDeck currentDeck = GetCurrentDeck();

        HpUserCard[] pCards = currentDeck.GetCards();

        // A my-desk deck needs at least one non-empty slot.
        bool pRet = pCards.Any(pCard => pCard.id != 0);

        if (!pRet)
        {
            //マイデスクのカスタムダイアログ
            HpDialogCommonWindowBase.SetOnPopUpEnd(
                () => 
            {
                // Registered before the dialog opens, so closing the alert also closes every other
                // dialog.
                HpUIManager.I.CloseAllDialogs(true);
            });

            HpLocalizeMessage pTitle = HpLocalizeManager.GetMessage("deckedit/dialog_title");
            HpLocalizeMessage pMession = HpLocalizeManager.GetMessage("deckedit/alert_more_than_one_card");

            OpenCloseOnlyDialog(pTitle.message, pMession.message, false);
        }

        return pRet;
    }

    public void RequestSaveChanges(List<HpUserDeck> pDecks, System.Action cbCallbackEnd = null, bool bPlayVoice = true) 
    {
        HpRequestDeckEdit param = new HpRequestDeckEdit();

        for (int i = 0; i < pDecks.Count; i++) 
        {
            var deck = pDecks[i];
           
            // Each changed deck is sent with its name and all five slot ids, including 0 for empty
            // slots.
            HpRequestDeckEditSub sub = new HpRequestDeckEditSub
            {
                id = deck.id,
                name = deck.name,
                card_ids = deck.GetCards().Select(pCard => pCard.id).ToList()
            };

            param.decks.Add(sub);
        }

        HpLoadingManager.ShowLoading(HpLoadingManager.eLOADTYPE.DIALOG);
        
        HpAPIManager.ReqAPI<HpResponseDeckEdit>(HpAPIDef.eAPITYPE.DECK_EDIT,
            (HpResponseDeckEdit pRes) =>
            {
                // The originals must be updated before the center card is read for the voice.
                UpdateUserDeck(pRes.decks);

                if (bPlayVoice)
                {
                    // Stops and unloads previous voices so that only the new center's line plays.
                    HpUIAudioPlayer.StopAllVoice();
                    HpUIAudioPlayer.UnloadAllVoice();

                    HpDeckSet pDeckSet = mbrUserDeckDic[s_eScreenMode];
                    HpUserDeck pDeck = pDeckSet.DeckList_Original[(int)GetUnitIndex()];

                    // Plays a voice only when the center slot holds a real card.
                    if (0 < pDeck.GetCard(2).cardId)
                    {
                        int sCharacterId = pDeck.GetCard(2).GetUserCharacter().characterId;

                        //システムボイス再生
                        HpUIAudioPlayer.RequestSystemVoice(sCharacterId, () => {
                            HpUIAudioPlayer.PlaySystemVoice(sCharacterId, HpAcbManager.eSYSTEM_VOICE_CUE_ID.SYSTEM05003_DECK_SELECT);
                        });

                    }
                }

                buttonSave.SwitchToggle(false);

                HpLoadingManager.HideLoading(HpLoadingManager.eLOADTYPE.DIALOG);

                // Cleared only on success; no error handler is passed to ReqAPI.
                mbrIsChanged = false;
                
                if(null != cbCallbackEnd)
                {
                    cbCallbackEnd();
                }

                // Runs after the caller's callback, so every successful save leaves this screen
                // through BackToThisScreen.
                BackToThisScreen();
            },
            param); 
    }

    public void CbSaveForTutorial(System.Action cbOnFinish)
    {
        HpDeckSet pDeckSet = GetCurrentDeckSet();

        List<HpUserDeck> pDecks = pDeckSet.GetChanges();

        RequestTutorialSaveChanges(pDecks, cbOnFinish);
    }

    /// <summary>
    /// Renames the current deck on the server without saving its cards.
    /// </summary>
    public void RequestDeckNameEdit(string pName, 
        System.Action<HpResponseDeckEdit> cbOnSuccess = null,
        System.Func<HpAPIError, bool> cbOnError = null)
    {
        // The deck is captured now, so the response updates this deck even if the unit changes
        // before it arrives.
        HpUserDeck pCurrentDeck = GetCurrentDeck();

        HpRequestDeckEdit param = new HpRequestDeckEdit();

        param.decks.Add(new HpRequestDeckEditSub
        {
            id = pCurrentDeck.id,
            name = pName,
        });

        HpAPIManager.ReqAPI<HpResponseDeckEdit>(HpAPIDef.eAPITYPE.DECK_EDIT,
            (HpResponseDeckEdit pRes) =>
            {
                // Takes the name from the first response deck, as stored by the server.
                pCurrentDeck.name = pRes.decks[0].name;

                unitNameText.text = pCurrentDeck.name;

                if (cbOnSuccess != null)
                {
                    cbOnSuccess(pRes);
                }
            },
            param,
            cbOnError);
    }

    public void OpenSaveChangesDialog(System.Action cbOnFinished)
    {
        HpDialogMessageWindow.SetCodes("deckedit/dialog_title","deckedit/confirm_save_changes");
        // Choosing No discards every edit in the current mode's deck set before continuing.
        HpDialogCommonWindowBase.AddButton(false,"common/button_no",() =>
        {
            // 編集中のデッキを変更前のデッキに戻しておく
            HpDeckSet pDeckSet = GetCurrentDeckSet();
            pDeckSet.ResetAllChanges();

            HpDialogCommonWindowBase.Close();
            cbOnFinished();
        });

        HpDialogCommonWindowBase.AddButton(true,"common/button_yes",() => 
        {
            HpDeckSet pDeckSet = GetCurrentDeckSet();
            List<HpUserDeck> pDecks = pDeckSet.GetChanges();

            // On a failed validation the confirm dialog stays open and cbOnFinished is not called.
            if (!Validation_NumberOfCards(pDecks))
            {
                return;
            }

            if (!Validation_MoreThanOneCard())
            {
                return;
            }

            HpLoadingManager.ShowLoading(HpLoadingManager.eLOADTYPE.DIALOG);

            // Saves without the voice; the callback closes the dialog before continuing.
            I.RequestSaveChanges(pDecks,
                () =>
                {
                    HpDialogCommonWindowBase.Close();
                    cbOnFinished();

                    HpLoadingManager.HideLoading(HpLoadingManager.eLOADTYPE.DIALOG);
                },
                false);
        });

        // The buttons are added before the dialog is requested.
        HpUIManager.ReqDialog(HpDef.eDIALOGPATHTYPE.MESSAGE_WINDOW_SS);
    }

    public bool Validation_BeforeChanegScreen() {
        HpDeckSet pDeckSet = GetCurrentDeckSet();

        List<HpUserDeck> pDecks = pDeckSet.GetChanges();

        // Returns true when there are no pending changes, which allows leaving the screen.
        bool isChanged = pDecks.Count <= 0;

        return isChanged;
    }

    public void CbGoToIdolList_SingleSelect(int sCardIndex)
    {
        // Taps are ignored briefly after a unit scroll.
        if (0 < mbrTapExclustiveSec)
        {
            return;
        }

        // Editing the produce deck first asks to end the produce. After the produce is deleted,
        // the id is reset and this method runs again with the same slot.
        if (GetCurrentDeck().id == mbrProduceDeckId)
        {
            OpenExitProduceDialog(
                () => 
                {
                    CbGoToIdolList_SingleSelect(sCardIndex);
                }
            );

            return;
        }

        HpUserDeck pCurrentDeck = GetCurrentDeck();
        
        // 表示用パラメータ設定
        var param = new HpScreenIdolListParameter();
        param.eScreenMode = HpScreenIdolList.eSCREEN_MODE.DECK_EDIT;
        param.sCardIndex = sCardIndex;
        param.pCurrentUserDeck = pCurrentDeck;
        param.eBackScreen = HpDef.eSCREENPATHTYPE.DECK_EDIT;
        // The idol list reports the chosen card back through this delegate, which writes it into
        // the same slot.
        param.cbIdolDecided = delegate(HpUserCard pUserCardOfChoosen)
        {
            CbFromIdolList(sCardIndex, pUserCardOfChoosen);
        };

        // パラメータキャッシュ削除
        HpParamCache.ClearIdolListCached ();
        HpScreenIdolList.SetInputParam (param);
        switchListItem.SwitchScreen(-1);
    }

    private void CbPressGlobalMenuButton()
    {
        HpUIManager.ReqDialog(HpDef.eDIALOGPATHTYPE.GLOBAL_MENU);
    }

    private void CbNextUnitScroll()
    {
        // Moving past the last unit wraps through UpdateUnitIndex: from 4 the index becomes 5 and
        // then 0. The index is read again afterwards to get the wrapped value.
        var nextIndex = GetUnitIndex() + 1;
        UpdateUnitIndex(nextIndex);

        int sIndex = GetUnitIndex();
        unitInertList.GoToIndex(unitInertList.GetCurrentItemIndex() < sIndex, sIndex);

        // Starts the tap lock that CbGoToIdolList_SingleSelect checks.
        mbrTapExclustiveSec = c_TAP_EXCLUSTIVE_SEC;
    }

    private void CbPrevUnitScroll()
    {
        // From unit 0 this gives -1, which UpdateUnitIndex turns into the last unit.
        var nextIndex = GetUnitIndex() - 1;
        UpdateUnitIndex(nextIndex);

        int sIndex = GetUnitIndex();
        unitInertList.GoToIndex(unitInertList.GetCurrentItemIndex() < sIndex, sIndex);

        mbrTapExclustiveSec = c_TAP_EXCLUSTIVE_SEC;
    }

    private void CbRecommendUnit()
    {
        // The tutorial keeps the current center card and fills the rest around it.
        if (HpTutorialManager.IsInTutorial())
        {
            SetRecommendUnitFixedCenter();
            return;
        }

        if (GetCurrentDeck().id == mbrProduceDeckId)
        {
            // Recommending into the produce deck first asks to end the produce.
            OpenExitProduceDialog(SetRecommendUnit);

            return;
        }

        SetRecommendUnit();
    }

    private void CbUnitNameEdit()
    {
        HpUIManager.ReqDialog(HpDef.eDIALOGPATHTYPE.DECK_EDIT_UNIT_NAME_CHANGE);

        // If the rename dialog instance is not available after the request, the current name is
        // not filled in.
        if (HpDialogUnitNameEdit.I == null)
        {
            return;
        }

        //現在のデッキ名をセット
        HpDialogUnitNameEdit.I.SetUnitName(GetCurrentDeck().name);
    }

    private void CbOpenPerformanceDialog()
    {
        HpDialogPerformanceList.SetDeckDara(GetCurrentDeck());
        HpUIManager.ReqDialog(HpDef.eDIALOGPATHTYPE.PERFORMANCE_LIST);
    }

    private void CbSave()
    {
        if (!mbrIsChanged)   //変更フラグがなければ処理しない
        {
            return;
        }

        // An entirely empty deck is never saved from here.
        HpUserCard[] pCards = GetCurrentDeck().GetCards();

        bool bIsVoidDeck = !pCards.Any(pCard => pCard.id != 0);

        if (bIsVoidDeck)
        {
            return;
        }

        HpDeckSet pDeckSet = GetCurrentDeckSet();
        List<HpUserDeck> pDecks = pDeckSet.GetChanges();

        if (!Validation_NumberOfCards(pDecks))
        {
            return;
        }

        RequestSaveChanges(pDecks);
    }

    private void SetRecommendUnit()
    {
        List<HpUserCard> pCardList = GetRecommendUserCardList();

        int unitIndex = GetUnitIndex();

        HpDeckSet pDeckSet = mbrUserDeckDic[s_eScreenMode];

        // The best card goes to the center slot and the rest spread outward.
        var cards = SortCardList_OrderByPosition(pCardList);

        pDeckSet.DeckList_Edited[unitIndex].SetCards(cards);

        UpdateListItem();

        // The save button follows whether the deck set reports any change.
        mbrIsChanged = pDeckSet.GetChanges().Count > 0;
        buttonSave.SwitchToggle(mbrIsChanged);

        UpdateStatusUI(pDeckSet.DeckList_Edited[unitIndex]);
    }

    private void SetRecommendUnitFixedCenter()
    {
        int unitIndex = GetUnitIndex();

        HpDeckSet pDeckSet = mbrUserDeckDic[s_eScreenMode];
        // The current center card is passed as the fixed first entry, so the sort puts it back at
        // slot 2.
        HpUserCard pCenter = pDeckSet.DeckList_Edited[unitIndex].GetCard(2); 

        List<HpUserCard> pCardList = GetRecommendUserCardList(new List<HpUserCard>() { pCenter });

        var cards = SortCardList_OrderByPosition(pCardList);

        pDeckSet.DeckList_Edited[unitIndex].SetCards(cards);

        UpdateListItem();

        mbrIsChanged = pDeckSet.GetChanges().Count > 0;
        buttonSave.SwitchToggle(mbrIsChanged);

        UpdateStatusUI(pDeckSet.DeckList_Edited[unitIndex]);
    }

    private void CbFromIdolList(int sCardIndex, HpUserCard pAfterCard)
    {
        //デッキ情報を上書き
        HpUserDeck pDeck = GetCurrentDeck();

        HpUserCard[] pCards = pDeck.GetCards();

        // A picked card already in the deck is swapped rather than duplicated. For example, with
        // card A in slot 0 and card B in slot 3, picking B for slot 0 moves A to slot 3. If
        // several slots match, the last one wins.
        if (0 < pAfterCard.id) {
            int replaceableIndex = -1;
            for (int i=0; i < pCards.Length; i++) {
                if (pCards [i].id == pAfterCard.id) {
                    replaceableIndex = i;
                }
            }

            if (replaceableIndex != -1) {
                pDeck.SetCard (replaceableIndex, pDeck.GetCard (sCardIndex));
            }
        }

        // An empty card (id 0) skips the swap and simply clears the slot.
        pDeck.SetCard (sCardIndex, pAfterCard);

        //編集済みの変更
        int unitIndex = GetUnitIndex();

        HpDeckSet pDeckSet = mbrUserDeckDic[s_eScreenMode];

        pDeckSet.DeckList_Edited[unitIndex] = pDeck;
        
        // Brings the switch list back to an index chosen by the back screen. Each index here is
        // one higher than the one BackToThisScreen uses for the same back screen.
        switch (s_eBackScreen)
        {
            case HpDef.eSCREENPATHTYPE.PRODUCE_SELECT:
                switchListItem.SwitchScreen(4);
                break;
            case HpDef.eSCREENPATHTYPE.SAIKO_LIVE_TOP:
                switchListItem.SwitchScreen(3);
                break;
            case HpDef.eSCREENPATHTYPE.MARATHON_EPISODE_SELECT:
            case HpDef.eSCREENPATHTYPE.CYCLE_EPISODE_SELECT:
                switchListItem.SwitchScreen(2);
                break;
            default:
                switchListItem.SwitchScreen(1);
                break;
        }

        bool bIsVoidDeck = !GetCurrentDeck().GetCards().Any(pCard => pCard.id != 0);

        mbrIsChanged = pDeckSet.GetChanges().Count > 0;
        // Stays off for an empty deck even when something changed.
        buttonSave.SwitchToggle(mbrIsChanged && (!bIsVoidDeck));

        tutorialManager.CheckTutorial();
    }
 
    private HpUserCard[] SortCardList_OrderByPosition(List<HpUserCard> pCardList)
    {
        // Maps list position to slot: list [a,b,c,d,e] gives slots [d,b,a,c,e]. The first entry
        // takes the center, then the entries alternate left and right. With fewer than five cards,
        // the remaining slots stay null.
        int[] order = { 2, 1, 3, 0, 4 };
        HpUserCard[] pCards = new HpUserCard[ c_UNIT_CARD_MAX];

        for(int i = 0; i < pCardList.Count; i++)
        {
            int sPosition = order[i];

            pCards[sPosition] = pCardList[i];
        }

        return pCards;
    }

    private void OpenCloseOnlyDialog(string pTitle, string pText, bool bIsLocalize = true)
    {
        // When true, both strings are localization codes; when false, they are shown as given.
        if (bIsLocalize)
        {
            HpDialogMessageWindow.SetCodes(pTitle, pText);
        }
        else
        {
            HpDialogMessageWindow.SetTexts(pTitle, pText);
        }
        HpUIManager.ReqDialog(HpDef.eDIALOGPATHTYPE.MESSAGE_WINDOW_SS);
    }

    private void OpenMotivationResetDialog(System.Action cbAction)
    {
        OpenCloseOnlyDialog(string.Empty, c_MOTIVATION_RESET);

        // Cancel only closes the dialog, while OK runs cbAction before closing.
        HpDialogCommonWindowBase.AddButton(false, "common/cancel_button", 
            () =>
            {
                HpDialogCommonWindowBase.Close();
            });

        HpDialogCommonWindowBase.AddButton(true, "common/ok_button",
            () =>
            {
                cbAction();

                HpDialogCommonWindowBase.Close();
            });
    }

    private void BackToThisScreen()
    {
        // Picks where to go after a successful save, based on the back screen passed to
        // SetInputParam.
        switch (s_eBackScreen)
        {
            case HpDef.eSCREENPATHTYPE.PRODUCE_SELECT:
                switchListItem.SwitchScreen(3);
                break;
            case HpDef.eSCREENPATHTYPE.SAIKO_LIVE_TOP:
                // Uses the explicit index given to SetInputParam when it is zero or more, and
                // index 2 otherwise.
                if (0 <= s_sBackScreenIndex)
                {
                    switchListItem.SwitchScreen(s_sBackScreenIndex);
                }
                else
                {
                    switchListItem.SwitchScreen(2);
                }
                break;
            case HpDef.eSCREENPATHTYPE.MARATHON_EPISODE_SELECT:
                switchListItem.SwitchScreen(1);
                break;
            case HpDef.eSCREENPATHTYPE.CYCLE_EPISODE_SELECT:
                switchListItem.SwitchScreen(1);
                break;
            case HpDef.eSCREENPATHTYPE.BEGINNER_MISSION:
                // The beginner-mission route leaves this screen entirely for the home page.
                HpUIManager.ReqScreen(HpDef.eSCREENPATHTYPE.MY_PAGE);
                break;
            default:
                switchListItem.SwitchScreen(0);
                break;
        }
    }

    private void OpenExitProduceDialog(System.Action cbAction)
    {
        // The quest type's cancel pack for the deck-edit scene supplies the message code and the
        // dialog to open.
        HpWorkPartCancelPack pCancelPack = mbrProduceQuestInfo.GetQuestType().GetWorkCancelPack(HpDef.eCANCEL_WORK_SCENE.DECK_EDIT);

        HpDialogMessageWindow.SetCodes("common/confirm_produce_exit", pCancelPack.pMessageCode);
        HpDialogCommonWindowBase.AddButton(false, "common/button_exit_produce",
            () =>
            {
                HpLoadingManager.ShowLoading(HpLoadingManager.eLOADTYPE.DIALOG);

                // After the produce is deleted on the server, the recorded produce deck is cleared
                // before the pending action runs.
                HpScreenWorkGroup.Delete(
                    () =>
                    {
                        ResetProducingIcon();
                        HpDialogCommonWindowBase.Close();

                        cbAction();

                        HpLoadingManager.HideLoading(HpLoadingManager.eLOADTYPE.DIALOG);
                    });
            });

        HpUIManager.ReqDialog(pCancelPack.eDialog);
    }

    private void UpdateUserDeck(List<HpResponseDecksSub> pDecks)
    {
        HpDeckSet pDeckSet = GetCurrentDeckSet();

        List<HpUserDeck> pOriginList = pDeckSet.DeckList_Original;

        // Each original deck whose id appears in the response is replaced with the server's
        // version; decks missing from the response are kept.
        for (int i = 0; i < pOriginList.Count; i++) //　デッキ数
        {
            for (int j = 0; j < pDecks.Count; j++)  // レスポンス受けっとたもの
            {
                if (pOriginList[i].id == pDecks[j].id) {
                    pOriginList[i] = new HpUserDeck(pDecks[j]);
                    break;
                }
            }
        }

        // Rebuilds the current mode's deck set from the updated originals, keeping the selected
        // index.
        mbrUserDeckDic[s_eScreenMode] = new HpDeckSet(pOriginList, GetCurrentDeckSet().SelectedIndex);

        HpUserDecks pUserDeck = HpUserData.GetUserDecks();

        // Writes the updated list back into the shared user data field for the current mode.
        switch (s_eScreenMode)
        {
            case eSCREEN_MODE.NORMAL:
                pUserDeck.mainQuestDecks = pOriginList;
                break;
            case eSCREEN_MODE.SAIKO_LIVE:
                pUserDeck.saikoLiveDecks = pOriginList;
                break;
            case eSCREEN_MODE.EVENT:
                pUserDeck.marathonDecks = pOriginList;
                break;
            case eSCREEN_MODE.MY_DESK:
                pUserDeck.myDeskDecks = pOriginList;
                break;
        }
    }

    public static eSCREEN_MODE GetScreenMode()
    {
        return s_eScreenMode;
    }

    public static void SetInputParam(eSCREEN_MODE eMode)
    {
        // Defaults the return screen to the home page.
        SetInputParam(eMode, HpDef.eSCREENPATHTYPE.MY_PAGE);
    }

    public static void SetInputParam(eSCREEN_MODE eMode, HpDef.eSCREENPATHTYPE eBackScreen)
    {
        // An index of -1 makes BackToThisScreen use its default index.
        SetInputParam(eMode, eBackScreen, -1);
    }

    public static void SetInputParam(eSCREEN_MODE eMode, HpDef.eSCREENPATHTYPE eBackScreen, int sBackScreenIndex)
    {
        s_eScreenMode = eMode;
        s_eBackScreen = eBackScreen;
        s_sBackScreenIndex = sBackScreenIndex;
    }

    /// <summary>
    /// 現在のユニットインデックスを設定する
    /// </summary>
    /// <param name="sIndex"></param>
    public static void SetCurrentUnitIndex(int sIndex)
    {
        SetCurrentUnitIndex(s_eScreenMode, sIndex);
    }

    /// <summary>
    /// スクリーンモードに合わせて、現在のユニットインデックスを設定する
    /// </summary>
    /// <param name="eScreenMode"></param>
    /// <param name="sIndex"></param>
    public static void SetCurrentUnitIndex(eSCREEN_MODE eScreenMode, int sIndex)
    {
        //ローカル保存
        HpLocalDataManager.Set(c_KEY_PREFIX_DECK_INDEX + eScreenMode.ToString(), sIndex);
        // Saved to disk at once, so the selected unit survives a restart.
        HpLocalDataManager.Save();
    }

    /// <summary>
    /// 現在のモードに合わせて、ユニットインデックスを取得する
    /// </summary>
    /// <returns></returns>
    public static int GetUnitIndex()
    {
        return GetUnitIndex(s_eScreenMode);
    }

    /// <summary>
    /// ユニットインデックスを取得する
    /// </summary>
    /// <param name="eScreenMode">スクリーンモード</param>
    /// <returns></returns>
    public static int GetUnitIndex(eSCREEN_MODE eScreenMode)
    {
        // Returns 0 when nothing is stored yet for this mode.
        int sIndex = HpLocalDataManager.Get(c_KEY_PREFIX_DECK_INDEX + eScreenMode.ToString(), 0);

        return (sIndex);
    }

    public static bool IsTweening()
    {
        return I.unitInertList.IsTweening();
    }

    public static bool IsSwiping()
    {
        // Uses the same tolerance as SwipeScroll, so both agree on what counts as a swipe.
        return (Mathf.Abs(HpUIManager.GetMouseSwipeVector().x) >= c_SWIPETOLERANCE);
    }

    public static void SetProducingDeckId(bool bIsInProgress, ulong uDeckId, HpWorkPartQuestInfo pQuestInfo)
    {
        // Does nothing when the screen does not exist.
        if(I == null)
        {
            return;
        }

        // Only a produce in progress is recorded. Otherwise any previously recorded id and quest
        // info are kept.
        if (bIsInProgress)
        {
            I.mbrProduceDeckId = uDeckId;
            I.mbrProduceQuestInfo = pQuestInfo;
        }

        I.mbrHasCheckedIsProducing = true;
    }
}
