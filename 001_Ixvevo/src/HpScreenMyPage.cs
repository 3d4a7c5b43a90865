/*
 * Runs the home screen in two phases. In the first, cbOnLoading is registered in Awake and called
 * repeatedly by the loading manager. Each call advances mbrLoadState through several stages: a
 * front-loading processor, the desk request, a batch of parallel API calls and voice and sprite
 * loads, a work-session check, gratuity, coin exchange and banners. Start then calls Init, which
 * reads the responses stored by those callbacks to set badges, wire buttons, build the swipeable
 * character list and queue dialogs. Update handles swipes between desk characters, releases button
 * state on mouse-up and feeds queued dialogs out one per free frame.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using BestHTTP;

/// <summary>
/// マイページ
/// </summary>
public class HpScreenMyPage : MonoBehaviour {
    /// <summary>
    /// Minimum absolute horizontal swipe in UpdateList before the character changes. For example, x
    /// = -7 goes to the next character and x = 5 does nothing.
    /// </summary>
    public const float c_SWIPETOLERANCE = 6f;
    /// <summary>
    /// A tap on the character item counts only when the last swipe vector's magnitude is below
    /// this. Small finger drift still counts as a tap, but a real swipe does not.
    /// </summary>
    public const float c_TAPTOLERANCE = 5f;
    /// <summary>
    /// Passed to charaInertList.moveDuration in CreateCharaList, so it sets how long one character
    /// slide takes.
    /// </summary>
    public const float c_SWIPEDURATION = 0.5f;

    /// <summary>
    /// ロード状態
    /// </summary>
    public enum eLOADSTATE {
        /// <summary>
        /// Member order is the load order. cbOnLoading reports (int)state against (int)END as
        /// progress, so inserting a member shifts every progress fraction.
        /// </summary>
        REQAPI,

        REQ_PRE_MYPAGE_API,
        /// <summary>
        /// Each *_WAIT value is set before its asynchronous call starts. Later cbOnLoading calls
        /// then match no issuing branch until a callback moves the state on.
        /// </summary>
        REQ_PRE_MYPAGE_API_WAIT,

        REQ_MYPAGE,
        REQ_MYPAGE_WAIT,

        /// <summary>
        /// In this stage the desk deck is copied, every counted request is issued, and
        /// mbrMaxLoadResourceCount is built up.
        /// </summary>
        LOAD_PARALLEL_API_AND_RESOURCE,
        LOAD_PARALLEL_API_AND_RESOURCE_WAIT,

        REQ_WORK_CONFIRM_API,
        REQ_WORK_CONFIRM_API_WAIT,

        REQ_GRATUITY_API,
        REQ_GRATUITY_API_WAIT,

        REQ_PREMIUM_COIN_EXCHANGE,
        REQ_PREMIUM_COIN_EXCHANGE_WAIT,

        /// <summary>
        /// Goes to REQ_BANNER_WAIT when the desk response has banners, and straight to END when it
        /// has none.
        /// </summary>
        REQ_CREATE_BANNER,
        REQ_BANNER_WAIT,

        /// <summary>
        /// The only stage that calls HpLoadingManager.EndLoading, and only when the tutorial checks
        /// do not redirect first.
        /// </summary>
        END
    }

    /// <summary>
    /// 表示モード
    /// </summary>
    public enum eDISPLAY_MODE {
        /// <summary>
        /// ChangeDisplayMode cycles MODE_ALL, then MODE_CUTIN, then MODE_MAINCUT_ONLY, then back to
        /// MODE_ALL.
        /// </summary>
        MODE_ALL,
        MODE_CUTIN,
        MODE_MAINCUT_ONLY,
    }

    /// <summary>
    /// メイン部分で顔の表示状態をどれか表示する為の列挙型
    /// </summary>
    public enum eMAIN_CUT_FACE_TYPE {
        TYPE_RIGHT,
        TYPE_CENTER,
        TYPE_LEFT
    }

    /// <summary>
    /// Set in Awake and cleared in OnDestroy, so it refers to the live screen only while one
    /// exists.
    /// </summary>
    public static HpScreenMyPage I;

    /// <summary>
    /// Provides animSlideIn and animSlideOut, which Init copies into the start and end animation
    /// fields.
    /// </summary>
    public HpScreen screen;

    // ----- カットイン開始アニメーション/終了アニメーション
    public HpAnimPlayer closeDisplaySwitchAnim;
    /// <summary>
    /// Played forward or reversed in ChangeDisplayMode, using the direction set by
    /// SwitchAnimationState.
    /// </summary>
    public HpAnimPlayer closeSwipeButtonAnim;

    // ----- 生産ボタン.
    public HpButtonEX btnPRODUCE;
    /// <summary>
    /// On press it is toggled off, and on release it is toggled back on before the screen request.
    /// Update also resets it on any mouse-up.
    /// </summary>
    public HpButtonEX btnMenuGASHA;

    /// <summary>
    /// Init activates exactly one of these two footers, based on the outwork release time.
    /// </summary>
    public HpUIFooterMenuButtons beforeStartingOutworkMenuButtons;
    /// <summary>
    /// SetButtonEvent gives both footers the same delegates, so the footer that is shown behaves
    /// identically.
    /// </summary>
    public HpUIFooterMenuButtons afterStartingOutworkMenuButtons;

    // ----- まんなかの菓子.
    public HpButtonEX btnMail;
    public HpButtonEX btnPresent;
    public HpButtonEX btnMission;

    // <<<常設ボタン系>>>
    public HpButtonEX btnNEXT;
    public HpButtonEX btnPREV;
    public HpButtonEX btnEXPAND;

    /// <summary>
    /// Parent for the announcement badge that UpdateAnnouncementNewIcon loads lazily.
    /// </summary>
    public Transform newAnnouncementIconParent;
    /// <summary>
    /// Parent for the present badge that UpdatePresentNewIcon creates on first use.
    /// </summary>
    public Transform newPresentIconParent;
    /// <summary>
    /// SetMissionNewIcon toggles this whole object. The cleared-mission badge is loaded under it
    /// once.
    /// </summary>
    public Transform clearedMissionBadgeParent;

    /// <summary>
    /// Shown when a newer gasha exists or when the desk response carries balloon text.
    /// </summary>
    public GameObject newGashaIcon;
    public Text gashaBalloonText;

    /// <summary>
    /// SetProducingIcon toggles this text's parent object, not the text itself. A null reference
    /// makes that method do nothing.
    /// </summary>
    public Text produceStatusBalloon;

    /// <summary>
    /// Shown only when HpScreenMission reports any new mission. It then takes priority over the
    /// cleared-mission badge.
    /// </summary>
    public GameObject newMissionIcon;
    /// <summary>
    /// Every non-null entry receives the same sprite from HpDef.GetMypageSprite during loading.
    /// </summary>
    public Image[] backgrounds;

    //アイドル切り替えリスト処理
    public HpInertList charaInertList;

    // ヘッダー表示.
    public Transform headerParent;

    // 広告表示.
    public Transform gloabalBannerParent;

    //マイページチュートリアルマネージャー
    public HpScreenTutorialMypage mypageTutorialManager;

    // -------------------------------------------

    /// <summary>
    /// 表示モード
    /// </summary>
    private eDISPLAY_MODE mbrDisplayMode;

    /// <summary>
    /// 現在表示されているキャラアイテム
    /// </summary>
    private HpScreenMyPageCharaItem mbrCurrentCharacterItem;

    /// <summary>
    /// カットイン情報リスト
    /// </summary>
    private List<HpScreenMyPageCutinGroup> mbrCutinDataList;

    /// <summary>
    /// マイページ情報レスポンス.
    /// </summary>
    private HpResponseMyDesk mbrResponseMyDesk;

    /// <summary>
    /// データ復帰情報
    /// </summary>
    private HpResponseLiveResume mbrResponseLiveResume;

    /// <summary>
    /// 初心者ミッション情報
    /// </summary>
    private HpResponseBeginnerMissionCurrent mbrResponseBeginnerMission;

    /// <summary>
    /// Filled by the MISSIONS_MYDESK callback during the parallel stage, then read by
    /// SetMissionNewIcon in Init.
    /// </summary>
    private HpResponseMyDeskMissions mbrResponseMyDeskMissions;

    /// <summary>
    /// Filled by the MISSIONS_REWARDS callback. AddMissionAchieveDialog queues a dialog only when
    /// its list is non-empty.
    /// </summary>
    private HpResponseClearedMissions mbrResponseClearedMissions;

    // 表示するバナー.
    private HpGlobalMenuBanner mbrBanner;

    //スクリーン開始演出
    private HpAnimPlayer mbrScreenStartAnim;
    //スクリーン終了演出
    private HpAnimPlayer mbrScreenEndAnim;

    /// <summary>
    /// Created the first time UpdatePresentNewIcon runs. Later calls only change its visibility and
    /// text.
    /// </summary>
    private HpBadge newPresentBagde;

    /// <summary>
    /// Loaded once, with the reward count current at that moment. Its text is set only on creation.
    /// </summary>
    private HpBadge clearedMissionBadge;

    /// <summary>
    /// Loaded lazily on the first UpdateAnnouncementNewIcon call.
    /// </summary>
    private HpBadge newAnnouncementBadge;

    /// <summary>
    /// 読込カウンタ
    /// </summary>
    private int mbrLoadResourceCount;

    /// <summary>
    /// 読込MAXカウンタ
    /// </summary>
    private int mbrMaxLoadResourceCount;

    /// <summary>
    /// 現在のキャラクターの配列上のインデックス
    /// </summary>
    private int mbrCurrentIndex;

    /// <summary>
    /// 前回のキャラクターの配列上のインデックス
    /// </summary>
    private int mbrPrevIndex;

    /// <summary>
    /// 生産中フラグ
    /// </summary>
    private bool mbrIsInProgress;
    
    /// <summary>
    /// ボタン生産クリックフラグ
    /// </summary>
    private bool mbrIsButtonClicking;

    /// <summary>
    /// Static, so it survives screen instances. While true, it allows the login count increment,
    /// the live-resume dialog, the recommendation dialog and the announcement dialog.
    /// AddAnnouncementDialog clears it, and closing the recommendation does too.
    /// ResetFirstVisitFlag sets it back.
    /// </summary>
    private static bool s_IS_FIRST_VISIT = true;
    public static void ResetFirstVisitFlag() { s_IS_FIRST_VISIT = true; }

    /// <summary>
    /// Returns itemNum, which CreateCharaList set to the number of desk cards.
    /// </summary>
    public int GetItemNumInMidleList() {
        return charaInertList.itemNum;
    }

    public void SetCharaItem(HpScreenMyPageCharaItem charaItem) {
        // Swaps only when no item is current or the list index differs. Re-setting the same item
        // therefore does not replay its cutin or re-register its tap.
        if (mbrCurrentCharacterItem == null || (mbrCurrentCharacterItem.selflistItem.itemIndex != charaItem.selflistItem.itemIndex)){
            // The outgoing item is hidden, so only the current character's object stays active.
            if (mbrCurrentCharacterItem != null) mbrCurrentCharacterItem.gameObject.SetActive(false);
            mbrCurrentCharacterItem = charaItem;
            // In MODE_MAINCUT_ONLY the cutins are hidden, so the new item skips its cutin
            // animation.
            if (mbrDisplayMode != eDISPLAY_MODE.MODE_MAINCUT_ONLY) mbrCurrentCharacterItem.PlayCutinAnimation(false);
            mbrCurrentCharacterItem.SetTapEvent(() => {
                // A tap in MODE_ALL does nothing here, because btnEXPAND leaves that mode.
                // mbrSwipeVector comes from the latest UpdateList pass, so a drag that ends on the
                // item is not treated as a tap.
                if (mbrDisplayMode != eDISPLAY_MODE.MODE_ALL && mbrSwipeVector.magnitude < c_TAPTOLERANCE) {
                    ChangeDisplayMode();
                }
            });
        }
    }

    /// <summary>
    /// アイテムの初期化
    /// </summary>
    /// <param name="charaItem"></param>
    public void InitCharaItem(HpScreenMyPageCharaItem charaItem) {
        // Items not at the current index take the current card's background setting and are
        // hidden. The item at the current index takes the previous card's setting. For example,
        // with current 2 and previous 1, item 2 uses card 1's rarity and the other items use card
        // 2's.
        if (mbrCurrentIndex != charaItem.selflistItem.itemIndex) {
            HpMasterCard masterCard = mbrCutinDataList[mbrCurrentIndex].mainCutData.cardData.GetMasterCard();
            charaItem.SetActiveBg(IsDisplayBg(masterCard));
            charaItem.gameObject.SetActive(false);
        } else {
            HpMasterCard masterCard = mbrCutinDataList[mbrPrevIndex].mainCutData.cardData.GetMasterCard();
            charaItem.SetActiveBg(IsDisplayBg(masterCard));
        }
    }

    /// <summary>
    /// The background is shown only for rarity above 1. For example, rarity 1 hides it and rarity 2
    /// shows it.
    /// </summary>
    private bool IsDisplayBg(HpMasterCard pMasterCard) {
        return (pMasterCard.rarity > 1);
    }

    /// <summary>
    /// Holds clones of the desk deck's filled slots, appended by InitMyDeskDeck. Its count sets the
    /// list size and whether the next and previous buttons are shown.
    /// </summary>
    private List<HpUserCard> mbrMyDeskCards = new List<HpUserCard>();
    public List<HpUserCard> GetMyDeskCards() { return mbrMyDeskCards; }
    /// <summary>
    /// Shares the same list instance built during loading, not a copy.
    /// </summary>
    public List<HpScreenMyPageCutinGroup> GetCutinDataList() { return mbrCutinDataList; }
    public HpScreenMyPageCharaItem GetItem() { return mbrCurrentCharacterItem; }

    /// <summary>
    /// Replaced on each UpdateList pass that gets past the dialog, banner, loading and button
    /// checks.
    /// </summary>
    private Vector3 mbrSwipeVector = Vector3.zero;

    /// <summary>
    /// ローディング状態
    /// </summary>
    private eLOADSTATE mbrLoadState = eLOADSTATE.REQ_PRE_MYPAGE_API;

    /// <summary>
    /// ローディング準備プロセス
    /// </summary>
    private HpMyPageFrontLoadingProcessor mbrPreLoadingProcess;
    
    /// <summary>
    /// 会話アニメーションパラメータリスト（メイン前面）
    /// </summary>
    public List<HpScreenMyPageTemplateCutinAnimParam> paramCutinAnimParamList = new List<HpScreenMyPageTemplateCutinAnimParam>();

    /// <summary>
    /// セリフアニメーションパラメータリスト（メイン前面）
    /// </summary>
    public List<HpScreenMyPageTemplateSerifAnimParam> paramSerifAnimParamList = new List<HpScreenMyPageTemplateSerifAnimParam>();

    /// <summary>
    /// 会話アニメーションパラメータリスト（終了のみ。メイン前面）
    /// </summary>
    public List<HpScreenMyPageTemplateCutinAnimParam> paramCutinReverseAnimParamList = new List<HpScreenMyPageTemplateCutinAnimParam>();

    /// <summary>
    /// セリフアニメーションパラメータリスト（終了のみ。メイン前面）
    /// </summary>
    public List<HpScreenMyPageTemplateSerifAnimParam> paramSerifReverseAnimParamList = new List<HpScreenMyPageTemplateSerifAnimParam>();

    /// <summary>
    /// セリフアニメーションパラメータリスト
    /// </summary>
    public List<HpScreenMyPageTemplateSerifAnimParam> paramVoicePlayAnimParamList = new List<HpScreenMyPageTemplateSerifAnimParam>();

    /// <summary>
    /// セリフアニメーションパラメータリスト
    /// </summary>
    public List<HpScreenMyPageTemplateSerifAnimParam> paramVoiceEndAnimParamList = new List<HpScreenMyPageTemplateSerifAnimParam>();

    /// <summary>
    /// Serifフォントサイズ
    /// </summary>
    public int paramSerifFontSize = 50;

    /// <summary>
    /// Serifフォント行感覚
    /// </summary>
    public float paramSerifFontLineSpacing = 0.5f;

    /// <summary>
    /// ボイス再生時間用（CUT～SERIF間の時間）
    /// </summary>
    public float paramStartVoiceTime = 0.3f;

    /// <summary>
    /// ボイス再生時間用（SERIF～画像切り替え間）
    /// </summary>
    public float paramPlaySpeakDelayTime = 1.0f;

    /// <summary>
    /// ボイス再生時間用（画像切り替え～吹き出し初期化間） 
    /// </summary>
    public float paramPlayTalkDelayTime = 0.1f;

    /// <summary>
    /// Cap for the present badge text. For example, 150 presents show "99+" and exactly 99 shows
    /// "99".
    /// </summary>
    public int paramMaxInfoDisplayNum = 99;

    /// <summary>
    /// ダイアログ表示待機キュー
    /// </summary>
    private HpReservedDialogProcessor mbrDialogProcess = new HpReservedDialogProcessor();

    /// <summary>
    /// Set by the package-products callback. It is passed to HpScreenMenu.SetData and
    /// CheckIsUpdateItemPurchase.
    /// </summary>
    private long mbrLatestUpdateItemPurchase;



    public void Awake() {
        I = this;
        // Registers cbOnLoading during Awake, so the loading sequence fills the responses that
        // Start's Init later reads.
        HpLoadingManager.SetLoadingProcessOnAwake(cbOnLoading, false);
    }

    public void OnDestroy() {
        // Releases every loaded voice, including the cutin voices requested in the parallel
        // loading stage.
        HpUIAudioPlayer.UnloadAllVoice();

        // The cutin list exists only after the parallel stage. A screen destroyed earlier skips
        // the sprite unload.
        if ( mbrCutinDataList != null ) {
            for ( int i = 0; i < mbrCutinDataList.Count; ++i ) {
                HpScreenMyPageCutinGroup pCutinGroup = mbrCutinDataList[ i ];
                HpMasterCardCostume pMasterCardCostume = HpDef.GetCardCostumeFromUserCard( pCutinGroup.mainCutData.cardData );
                // Unloads the costume sprites of each cutin group's main card. These are sprites
                // loaded through the costumes during loading.
                pMasterCardCostume.UnloadAllSprites();
            }
        }

        // Cleared after cleanup, so no code reaches a destroyed screen through I.
        I = null;
        HpLocalDataManager.Unload(string.Empty);
    }

    public void Start() {

        ErrorCheckGameObject();

        // Init runs after ErrorCheckGameObject and reads the data stored by the loading callbacks.
        Init();
    }

    public void Update() {
        // Swipe and dialog handling runs before the mouse-up reset. A release in this frame still
        // counts as clicking for UpdateList.
        UpdateList();

        // ボタンを離したらボタン状態を戻す.
        if (Input.GetMouseButtonUp(0)) {
            // Every toggle button is restored on any mouse-up, even when the release happened off
            // the button. This keeps buttons from staying pressed.
            btnPRODUCE.SwitchToggle(true);
            btnMenuGASHA.SwitchToggle(true);
            beforeStartingOutworkMenuButtons.ResetButtonState();
            afterStartingOutworkMenuButtons.ResetButtonState();
            btnPresent.SwitchToggle(true);
            btnMission.SwitchToggle(true);
            btnMail.SwitchToggle(true);
            // Clearing the flag here releases the swipe lock that the press handlers set. This
            // includes the produce and mission buttons, whose release handlers do not clear it.
            mbrIsButtonClicking = false;
        }

        // 係数情報の更新チェック.
        if (!HpTutorialManager.IsInTutorial() && HpAPICacheData.GetQuestCoefficientsCache().CheckUpdate()) {
            // The cache is reset before SetProducingIcon, so the balloon is rebuilt from the
            // cache's current state.
            HpAPICacheData.GetQuestCoefficientsCache().ResetData();
            SetProducingIcon();
        }
    }

    /// <summary>
    /// GameObjectのチェック
    /// </summary>
    void ErrorCheckGameObject() {
    }

    /// <summary>
    /// 初期化
    /// </summary>
    private void Init() {
        // Cached here so ChangeDisplayMode can refuse to switch while either animation is still
        // playing.
        mbrScreenStartAnim = screen.animSlideIn;
        mbrScreenEndAnim = screen.animSlideOut;

        HpUIAudioPlayer.PlayBgm( HpAcbManager.eBGM_CUE_ID.BGM0005_MYDESK_01, true, 0L, 0.3f );
        // Each of these setters reads mbrResponseMyDesk or other loaded responses, so they need
        // loading to have completed.
        SetMenuNewBatch();
        SetPresentNewIcon();
        SetGashaNewIcon();
        SetProducingIcon();
        SetMissionNewIcon();
        SetOutworkBallon();
        SetButtonEvent();

        // System.DateTime.Parse throws on a string it cannot parse, so this master constant must
        // hold a valid date text.
        string dateString = HpMasterManager.GetMasterDataConst()["outwork_release_time"].value;
        DateTime okDateTime = System.DateTime.Parse(dateString);
        // Available once the release time is at or before the client's current time. For example,
        // a release one second in the past makes it available.
        bool isAvailable = (okDateTime <= HpDef.CurrentClientDateTime());

        beforeStartingOutworkMenuButtons.gameObject.SetActive( !isAvailable );
        afterStartingOutworkMenuButtons.gameObject.SetActive( isAvailable );
        SetAnnouncementNewIcon();
        // Uses mbrMyDeskCards, which InitMyDeskDeck filled during the parallel stage.
        CreateCharaList();
        // Gives HpSecureInt a new random key on every Init. Random.Range's integer maximum is
        // exclusive, so int.MaxValue itself is never chosen.
        HpSecureInt.SetCryptoKey( UnityEngine.Random.Range( int.MinValue, int.MaxValue ) );

        mypageTutorialManager.TutorialCheck();

        // Passes the desk response's latest voice drama start and the recorded purchase timestamp
        // to the menu screen.
        HpScreenMenu.SetData( mbrResponseMyDesk.latestVoiceDramaStartAt, mbrLatestUpdateItemPurchase );

        if ( !HpTutorialManager.IsInTutorial() ) {
            // Dialogs are only queued here. mbrDialogProcess shows them later from UpdateList,
            // when no dialog or loading is on screen.
            CreateDialogDisplayedAfterTransition();
        }
    }
 
    /// <summary>
    /// ボタンクリック
    /// </summary>
    private void CbButtonClickDown() {
        // Sets the same flag the button delegates use. While it is set, UpdateList skips swipe
        // detection.
        mbrIsButtonClicking = true;
    }

    private void OnClickUp() {
        mbrIsButtonClicking = false;
    }

    /// <summary>
    /// ボタンクリック　チェック
    /// </summary>
    /// <returns></returns>
    private bool IsButtonClicking() {
       // Swipes are blocked when either this screen or HpScreenMyPageSerif reports a button press
       // in progress.
       return ( HpScreenMyPageSerif.s_BUTTON_CLICKING || mbrIsButtonClicking ) ;
    }

    /// <summary>
    /// ボタンイベントを追加する
    /// </summary>
    void SetButtonEvent() {
        // For each footer action, the press delegate sets the clicking flag and the release
        // delegate clears it before requesting the target screen.
        System.Action pStartClick = () => {
            mbrIsButtonClicking = true;
        };
        System.Action pReleseClick = () => {
            mbrIsButtonClicking = false;
            HpUIManager.ReqScreen(HpDef.eSCREENPATHTYPE.SAIKO_LIVE_TOP, HpLoadingManager.eLOADTYPE.SCREEN_SHORT);
        };
        // The same delegate pair goes to both footers, so the visible footer behaves the same
        // either way.
        beforeStartingOutworkMenuButtons.SetButtonCallbackSaikoLive(pStartClick, pReleseClick);
        afterStartingOutworkMenuButtons.SetButtonCallbackSaikoLive(pStartClick, pReleseClick);

        System.Action pStartClickOutwork = () => {
            mbrIsButtonClicking = true;
        };
        System.Action pReleseClickOutwork = () => {
            mbrIsButtonClicking = false;
            HpUIManager.ReqScreen(HpDef.eSCREENPATHTYPE.OUTWORK, HpLoadingManager.eLOADTYPE.SCREEN_SHORT);
        };
        beforeStartingOutworkMenuButtons.SetButtonCallbackOutwork(pStartClickOutwork, pReleseClickOutwork);
        afterStartingOutworkMenuButtons.SetButtonCallbackOutwork(pStartClickOutwork, pReleseClickOutwork);

        System.Action pStartClickDeck = () => {
            mbrIsButtonClicking = true;
        };
        System.Action pReleseClickDeck = () => {
            mbrIsButtonClicking = false;
            // Enters deck editing in NONE mode, with MY_PAGE as the screen to return to.
            HpScreenDeckEditGroup.SetInputParam(HpScreenDeckEditGroup.eSCREEN_MODE.NONE, HpDef.eSCREENPATHTYPE.MY_PAGE);
            HpUIManager.ReqScreen(HpDef.eSCREENPATHTYPE.DECK_EDIT, HpLoadingManager.eLOADTYPE.SCREEN_SHORT);
        };
        beforeStartingOutworkMenuButtons.SetButtonCallbackDeckEdit(pStartClickDeck, pReleseClickDeck);
        afterStartingOutworkMenuButtons.SetButtonCallbackDeckEdit(pStartClickDeck, pReleseClickDeck);

        btnMenuGASHA.OnClickDown(() => {
            mbrIsButtonClicking = true;
            btnMenuGASHA.SwitchToggle(false);
        });
        btnMenuGASHA.OnClickUp(() => {
            mbrIsButtonClicking = false;
            btnMenuGASHA.SwitchToggle(true);
            HpUIManager.ReqScreen(HpDef.eSCREENPATHTYPE.GASHA, HpLoadingManager.eLOADTYPE.SCREEN_SHORT);
        });

        System.Action pStartClickIdolList = () => {
            mbrIsButtonClicking = true;
        };
        System.Action pReleseClickIdolList = () => {
            mbrIsButtonClicking = false;
            // Deck edit input is set to NORMAL before the idol list is opened, with MY_PAGE as its
            // back screen.
            HpScreenDeckEdit.SetInputParam(HpScreenDeckEdit.eSCREEN_MODE.NORMAL);
            HpScreenIdolListParameter param = new HpScreenIdolListParameter();
            param.eScreenMode = HpScreenIdolList.eSCREEN_MODE.IDOL_LIST;
            param.eBackScreen = HpDef.eSCREENPATHTYPE.MY_PAGE;
            HpScreenIdolList.SetInputParam(param);
            HpUIManager.ReqScreen(HpDef.eSCREENPATHTYPE.IDOL_LIST, HpLoadingManager.eLOADTYPE.SCREEN_SHORT);
        };
        beforeStartingOutworkMenuButtons.SetButtonCallbackIdolList(pStartClickIdolList, pReleseClickIdolList);
        afterStartingOutworkMenuButtons.SetButtonCallbackIdolList(pStartClickIdolList, pReleseClickIdolList);

        System.Action pStartClickMenu = () => {
            mbrIsButtonClicking = true;
        };
        System.Action pReleseClickMenu = () => {
            mbrIsButtonClicking = false;
            HpUIManager.ReqScreen(HpDef.eSCREENPATHTYPE.MENU, HpLoadingManager.eLOADTYPE.SCREEN_SHORT);
        };
        beforeStartingOutworkMenuButtons.SetButtonCallbackMenu(pStartClickMenu, pReleseClickMenu);
        afterStartingOutworkMenuButtons.SetButtonCallbackMenu(pStartClickMenu, pReleseClickMenu);

        btnMail.OnClickDown(() => {
            mbrIsButtonClicking = true;
            btnMail.SwitchToggle(false);
        });
        btnMail.OnClickUp(() => {
            mbrIsButtonClicking = false;
            btnMail.SwitchToggle(true);
            HpUIManager.ReqDialog(HpDef.eDIALOGPATHTYPE.ANNOUNCEMENTS);
            // The announcement badge is hidden as soon as the announcements dialog is requested.
            UpdateAnnouncementNewIcon(false);
        });

        btnPresent.OnClickDown(() => {
            mbrIsButtonClicking = true;
            btnPresent.SwitchToggle(false);
        });
        btnPresent.OnClickUp(() => {
            mbrIsButtonClicking = false;
            btnPresent.SwitchToggle(true);
            // Tells the present box to fetch its list through the API before the dialog opens.
            HpDialogPresentBox.SetUsePresentListApi(true);
            HpUIManager.ReqDialog(HpDef.eDIALOGPATHTYPE.PRESENT_BOX);
        });

        btnPRODUCE.OnClickDown(() => {
            mbrIsButtonClicking = true;
            btnPRODUCE.SwitchToggle(false);
        });
        // This release handler does not clear the flag or restore the toggle itself. Update's
        // mouse-up reset does both.
        btnPRODUCE.OnClickUp(cbOnClickProduceButton);

        btnMission.OnClickDown(() => {
            mbrIsButtonClicking = true;
            btnMission.SwitchToggle(false);
        });
        // Same pattern as the produce button: Update restores the toggle and clears the flag on
        // mouse-up.
        btnMission.OnClickUp(cbOnClickMissionButton);

        // There is no press handler, so the expand button never sets the clicking flag.
        btnEXPAND.OnClickUp(ChangeDisplayMode);

        // The next and previous buttons appear only with two or more desk cards. With one card or
        // none there is nothing to cycle.
        btnNEXT.gameObject.SetActive(mbrMyDeskCards.Count > 1);
        btnNEXT.OnClickDown(() => {
            mbrIsButtonClicking = true;
        });
        btnNEXT.OnClickUp(() => {
            mbrIsButtonClicking = false;
            GoToNextItem();
        });
        btnPREV.gameObject.SetActive(mbrMyDeskCards.Count > 1);
        btnPREV.OnClickDown(() => {
            mbrIsButtonClicking = true;
        });
        btnPREV.OnClickUp(() => {
            mbrIsButtonClicking = false;
            GoToPrevItem();
        });
    }

    /// <summary>
    /// マイデックのアイドルデータ初期化
    /// </summary>
    private void InitMyDeskDeck() {
        // The deck belongs to the user data. Each non-empty card is cloned, so later changes to
        // the list do not touch the deck.
        HpUserDeck myDeskDeck = HpUserData.GetMyDeskDeck();
        HpUserCard[] cards = myDeskDeck.GetCards();
        for (int i = 0; i < cards.Length; i ++)  {
            // Empty slots (null or id 0 and below) are skipped, so the list is compacted. For
            // example, slots [A, empty, C] become [A, C], and C moves to index 1.
            if (cards[i] != null && cards[i].id > 0) {
                mbrMyDeskCards.Add(cards[i].Clone());
            }
        }
    }

    /// <summary>
    /// キャラリストを作成
    /// </summary>
    private void CreateCharaList() {
        var itemCount = mbrMyDeskCards.Count;
        // List settings are assigned before Create so the list is built with the right item count.
        charaInertList.moveDuration = c_SWIPEDURATION;
        charaInertList.itemNum = itemCount;
        // Starts at the index the cutin select manager stored. Both current and previous indexes
        // start equal to it.
        charaInertList.Create(HpScreenMyPageCutinSelectManager.s_PREV_FIRST_VIEW_CARD_INDEX);

        mbrCurrentIndex = HpScreenMyPageCutinSelectManager.s_PREV_FIRST_VIEW_CARD_INDEX;
        // With previous equal to current, InitCharaItem's current-item branch reads the same card
        // as the current index.
        mbrPrevIndex = mbrCurrentIndex;
    }

    /// <summary>
    /// リストの更新
    /// </summary>
    private void UpdateList() {
        // Returns before advancing the dialog queue while a dialog is shown, a banner is being
        // swiped or loading is active. Queued dialogs therefore appear one at a time.
        if (HpUIManager.IsDialogExistOnScreen() || IsBannerSwiped() || HpLoadingManager.IsAnyLoadingObject()) return;
        // Runs before the button check, so holding a button does not stop queued dialogs.
        mbrDialogProcess.Update();
        if (IsButtonClicking()) return;

        mbrSwipeVector = HpUIManager.GetMouseSwipeVector();
        // A swipe needs at least 6 units of horizontal movement, a pointer inside the list area,
        // and no active tutorial.
        if (Mathf.Abs(mbrSwipeVector.x) >= c_SWIPETOLERANCE && charaInertList.IsMouseInsideScrollableArea(HpUIManager.GetMainCanvas()) && !HpTutorialManager.IsInTutorial()) {
            // A positive x (rightward swipe) goes to the previous character. For example, x = 10
            // calls GoToPrevItem and x = -10 calls GoToNextItem.
            if (mbrSwipeVector.x > 0) {
                GoToPrevItem();
            } else {
                GoToNextItem();
            }
        }
    }

    /// <summary>
    /// 前のアイテムへ
    /// </summary>
    private void GoToPrevItem() {
        // Ignored while the list is still sliding. Repeated swipes therefore cannot move the index
        // ahead of the visible list.
        if (!charaInertList.IsTweening()) {
            charaInertList.GoToPrevItem();
            // The index is updated right after the list move starts, with wrap-around handled in
            // UpdateCurrentIndex.
            UpdateCurrentIndex(mbrCurrentIndex - 1);
            if (mbrCurrentCharacterItem != null) {
                // Calls ResetItem on whichever item mbrCurrentCharacterItem refers to at this
                // point, if any.
                mbrCurrentCharacterItem.ResetItem();
            }
        }
    }

    /// <summary>
    /// 次のアイテムへ
    /// </summary>
    private void GoToNextItem() {
        if (!charaInertList.IsTweening()) {
            charaInertList.GoToNextItem();
            // Mirrors GoToPrevItem with a step of +1, which wraps from the last index back to 0.
            UpdateCurrentIndex(mbrCurrentIndex + 1);
            if (mbrCurrentCharacterItem != null) {
                mbrCurrentCharacterItem.ResetItem();
            }
        }
    }

    /// <summary>
    /// バナーがスワイプされているか.
    /// </summary>
    private bool IsBannerSwiped() {
        // 置いてるだけで画面が動かなくなってしまうのを防ぐ.
        if ( mbrBanner == null ) return false;

        // Reports whether the loaded banner is being swiped. UpdateList then ignores the gesture
        // for character switching.
        return mbrBanner.IsBannerSwiped();
    }

    /// <summary>
    /// 現在のインデックスを更新
    /// </summary>
    /// <param name="sIndex"></param>
    private void UpdateCurrentIndex(int sIndex) {
        //循環
        sIndex = sIndex % mbrMyDeskCards.Count;
        // C#'s % keeps the sign of the dividend, so -1 % 3 is -1, which becomes 2. Likewise 3 % 3
        // becomes 0. The method needs a non-empty card list, because % by zero throws.
        if (sIndex < 0) sIndex += mbrMyDeskCards.Count;

        // The old index is kept in mbrPrevIndex before it is overwritten, because InitCharaItem
        // reads it.
        mbrPrevIndex = mbrCurrentIndex;
        mbrCurrentIndex = sIndex;

        // Indexes mbrCutinDataList with the wrapped desk-card index, so that list needs at least
        // as many entries as mbrMyDeskCards.
        HpMasterCard masterCard = mbrCutinDataList[mbrCurrentIndex].mainCutData.cardData.GetMasterCard();
        mbrCurrentCharacterItem.SetActiveBg(IsDisplayBg(masterCard));
    }

    /// <summary>
    /// 全画面表示/通常表示の切り替え
    /// </summary>
    private void ChangeDisplayMode() {
        // No switch happens while the slide-in, the slide-out or any of the current item's cutin
        // animations is still running. A mode change can never start mid-animation.
        if (false == mbrScreenStartAnim.IsEnd() || false == mbrScreenEndAnim.IsEnd() || false == mbrCurrentCharacterItem.IsEndAllCutinAnimation()) {
            return;
        }

        switch (mbrDisplayMode) {
            case eDISPLAY_MODE.MODE_ALL :
                // Going from MODE_ALL to MODE_CUTIN plays the screen slide-out. The animated
                // objects are then hidden once it ends.
                mbrScreenEndAnim.SetOnEndAll(() => {
                    SetAnimationObjectsActiveness(mbrScreenEndAnim, false);
                });
                mbrScreenEndAnim.ResetAll();
                mbrScreenEndAnim.PlayAll();

                mbrDisplayMode = eDISPLAY_MODE.MODE_CUTIN;
                break;
            case eDISPLAY_MODE.MODE_CUTIN:
                // Going from MODE_CUTIN to MODE_MAINCUT_ONLY plays both close animations forward,
                // with their objects deactivated at the end, and reverses the cutins.
                SwitchAnimationState(closeDisplaySwitchAnim, false);
                closeDisplaySwitchAnim.ResetAll();
                closeDisplaySwitchAnim.PlayAll();
                SwitchAnimationState(closeSwipeButtonAnim, false);
                closeSwipeButtonAnim.ResetAll();
                closeSwipeButtonAnim.PlayAll();
                mbrCurrentCharacterItem.PlayReverseCutinAnimation();

                mbrDisplayMode = eDISPLAY_MODE.MODE_MAINCUT_ONLY;
                break;
            case eDISPLAY_MODE.MODE_MAINCUT_ONLY:
                // The slide-in objects were hidden when MODE_ALL was left, so they are reactivated
                // before the slide-in plays.
                SetAnimationObjectsActiveness(mbrScreenStartAnim, true);
                mbrScreenStartAnim.ResetAll();
                mbrScreenStartAnim.PlayAll();
                // Reversed playback reactivates these objects at once and clears any end callback,
                // so they stay visible.
                SwitchAnimationState(closeSwipeButtonAnim, true);
                closeSwipeButtonAnim.ResetAll();
                closeSwipeButtonAnim.PlayAll();
                SwitchAnimationState(closeDisplaySwitchAnim, true);
                closeDisplaySwitchAnim.ResetAll();
                closeDisplaySwitchAnim.PlayAll();
                // The cutins replay because MODE_MAINCUT_ONLY had reversed them.
                mbrCurrentCharacterItem.PlayCutinAnimation(true);

                mbrDisplayMode = eDISPLAY_MODE.MODE_ALL;
                break;
        }
    }

    /// <summary>
    /// お仕事のセッションを削除する
    /// </summary>
    private void CancelQuest() {
        // A dialog-type loading overlay covers the deletion. On completion the in-progress flag is
        // cleared, the produce balloon is refreshed and the overlay is hidden.
        HpLoadingManager.ShowLoading(HpLoadingManager.eLOADTYPE.DIALOG);
        HpScreenWorkGroup.Delete(() => {
            mbrIsInProgress = false;
            SetProducingIcon();
            HpLoadingManager.HideLoading(HpLoadingManager.eLOADTYPE.DIALOG);
        });
    }

    /// <summary>
    /// チュートリアル中に復帰できる状況か
    /// </summary>
    private bool CanResumeLiveForTutorial() {
        // Returns false without a resume response. Otherwise the local work session's quest id
        // must equal the server's resumable quest id.
        if(mbrResponseLiveResume == null)
            return false;

        HpWorkPartInputParam inputParam = HpScreenWorkGroup.LoadInputParamByLocal();
        return ( inputParam != null && mbrResponseLiveResume.main.questId == inputParam.MakeQuestInfo().GetQuestId() );
    }

    /// <summary>
    /// チュートリアル中の復帰
    /// </summary>
    private void ResumeLiveForTutorial() {
        // Restarts the standard live using the difficulty and quest ids from the resume response.
        HpOmniLiveRestarter.RestartStandardLive( mbrResponseLiveResume.main.songDifficultyId, mbrResponseLiveResume.main.questId );
    }



    /// <summary>
    /// お知らせが新着かをチェック
    /// </summary>
    /// <returns></returns>
    private bool CheckIsThereNewAnnouncement() {
        // The stored time defaults to 0, so with nothing stored any positive announcement start
        // counts as new. For example, stored 100 and latest 150 means new.
        long lastOpendAt = HpLocalDataManager.Get<long>("ANNOUNCE_LAST_ACCESSED_TIME", 0L, string.Empty);
        long announceStartAt = mbrResponseMyDesk.latestAnnouncementStartAt;
        // キャンペーンお知らせが新着かをチェック.
        bool isUpdateCampaignAnnounce = HpDef.CheckIsUpdateCampaignAnnouncement( mbrResponseMyDesk.latestCampaignAnnouncementStartAt );
        // 通常お知らせが新着かキャンペーンお知らせが新着かを返す.
        return ( (lastOpendAt < announceStartAt) || isUpdateCampaignAnnounce );
    }

    /// <summary>
    /// お知らせNEWアイコン
    /// </summary>
    private void SetAnnouncementNewIcon() {
        // Called from Init, after the desk response is available.
        UpdateAnnouncementNewIcon( CheckIsThereNewAnnouncement() );
    }

    /// <summary>
    /// お知らせアイコン変更
    /// </summary>
    /// <param name="bIsActive"></param>
    private void UpdateAnnouncementNewIcon(bool bIsActive) {
        if (newAnnouncementBadge == null) {
            // The badge is loaded once, with "!" as its initial text.
            newAnnouncementBadge = HpBadge.Load(newAnnouncementIconParent, "!");
        }

        newAnnouncementBadge.SetActive(bIsActive);
    }

    /// <summary>
    /// プレゼントNEWアイコン
    /// </summary>
    private void SetPresentNewIcon() {
        // Uses the presents count from the desk response.
        UpdatePresentNewIcon( mbrResponseMyDesk.user.presentsCount );
    }

    /// <summary>
    /// プレゼントアイコン通知数の変更
    /// </summary>
    /// <param name="sNum"></param>
    public void UpdatePresentNewIcon(int sNum) {
        if (newPresentBagde == null) {
            newPresentBagde = HpBadge.Load(newPresentIconParent, "!");
        }

        // Hidden at zero. For a positive count the text is the number, or the cap plus "+" above
        // paramMaxInfoDisplayNum.
        newPresentBagde.SetActive(sNum > 0);
        if (sNum > paramMaxInfoDisplayNum) {
            newPresentBagde.SetText(paramMaxInfoDisplayNum.ToString() + "+");
        } else {
            newPresentBagde.SetText(sNum.ToString());
        }
    }

    /// <summary>
    /// ガシャをアイコン
    /// </summary>
    private void SetGashaNewIcon() {
        // Defaults to 0 when the gasha screen has never recorded an open, so any later gasha start
        // shows the icon.
        long lastOpenedAt = HpLocalDataManager.Get<long>("GASHA_LAST_ACCESSED_TIME", 0L, string.Empty);

        // The icon shows when a gasha started after the last open, or when the server supplied
        // balloon text.
        newGashaIcon.SetActive(lastOpenedAt < mbrResponseMyDesk.latestGashaStartAt || !mbrResponseMyDesk.IsNullBalloonText());

        // Without server text the balloon falls back to the localized new label.
        if (mbrResponseMyDesk.IsNullBalloonText()) {
            gashaBalloonText.text = HpLocalizeManager.GetMessage("common/new_label").message;
        } else {
            gashaBalloonText.text = mbrResponseMyDesk.gashaBalloonText;
        }
    }

    /// <summary>
    /// 生産中アイコン表示
    /// </summary>
    private void SetProducingIcon() {
        if(produceStatusBalloon == null)
            return;

        // An in-progress work session takes priority over the cost display. Outside the tutorial,
        // the cost text shows when a coefficient is currently available. Otherwise the balloon is
        // hidden.
        if (mbrIsInProgress) {
            produceStatusBalloon.transform.parent.gameObject.SetActive(true);
            produceStatusBalloon.text = HpLocalizeManager.GetMessage("produce/now_produce").message;
        } else if(!HpTutorialManager.IsInTutorial() && HpAPICacheData.GetQuestCoefficientsCache().IsCoefficientCurrentlyAvailable()){
            produceStatusBalloon.transform.parent.gameObject.SetActive(true);
            // Builds the text as the localized stamina label, a space, then the cache's current
            // fraction string.
            produceStatusBalloon.text = HpLocalizeManager.GetMessage("common/stamina_cost").message + " " + HpAPICacheData.GetQuestCoefficientsCache().GetCurrentFractionString();
        }else{
            produceStatusBalloon.transform.parent.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// ミッションアイコン
    /// </summary>
    private void SetMissionNewIcon() {
        // Priority order: new missions show the new icon. Otherwise receivable beginner rewards
        // show the count badge. Otherwise both are hidden.
        if ( HpScreenMission.CheckIsNewAny( mbrResponseMyDeskMissions ) ) {
            newMissionIcon.SetActive( true );

            clearedMissionBadgeParent.gameObject.SetActive( false );
        } else if ( mbrResponseBeginnerMission.receivableRewardsCount > 0 ) {
            newMissionIcon.SetActive( false );

            clearedMissionBadgeParent.gameObject.SetActive( true );

            if ( clearedMissionBadge == null ) {
                // The count is written only when the badge is first loaded. A later call with a
                // different count leaves the text unchanged.
                clearedMissionBadge = HpBadge.Load( clearedMissionBadgeParent, mbrResponseBeginnerMission.receivableRewardsCount.ToString() );
            }
        } else {
            newMissionIcon.SetActive( false );

            clearedMissionBadgeParent.gameObject.SetActive( false );
        }
    }

    /// <summary>
    /// 出発口上表示
    /// </summary>
    private void SetOutworkBallon() {
        // Both footers get the flag, so the hidden one stays consistent if it is ever shown.
        beforeStartingOutworkMenuButtons.SetOutworkBallon(mbrResponseMyDesk.hasFinishedOutworks);
        afterStartingOutworkMenuButtons.SetOutworkBallon(mbrResponseMyDesk.hasFinishedOutworks);
    }

    /// <summary>
    /// アニメーションの状態を切り替える
    /// </summary>
    /// <param name="pAnimation"></param>
    /// <param name="bIsReverse"></param>
    private void SwitchAnimationState(HpAnimPlayer pAnimation, bool bIsReverse) {
        // Sets the playback direction on every key before the caller resets and plays the
        // animation.
        foreach (var key in pAnimation.animKeys) {
            key.isReverse = bIsReverse;
        }

        // In reverse the object must be visible right away, and any earlier hide-on-end callback
        // is removed.
        if (bIsReverse) {
            pAnimation.gameObject.SetActive(true);
            pAnimation.SetOnEndAll(null);
        } else {
            // Forward playback deactivates the object when all keys end, because bIsReverse is
            // captured as false.
            pAnimation.SetOnEndAll(() => {
                pAnimation.gameObject.SetActive(bIsReverse);
            });
        }
    }

    /// <summary>
    /// アニメーションキーに指定したオブジェクトの表示/非表示を切り替える
    /// </summary>
    /// <param name="pAnimation">アニメーション</param>
    /// <param name="bActive">true:表示</param>
    private void SetAnimationObjectsActiveness(HpAnimPlayer pAnimation,bool bActive) {

        // Sets each key's target object active or inactive directly, without waiting for the
        // animation.
        for ( int i = 0; i < pAnimation.animKeys.Count; i++ ) {
            pAnimation.animKeys[i].theObject.SetActive( bActive );
        }

    }

    private void cbRequestResourceData() {
        // The shared completion callback for BGM, voices and costume sprites. Each call counts one
        // finished unit toward mbrMaxLoadResourceCount.
        mbrLoadResourceCount++;
    }

    #region プロセスを処理するメソッド

    /// <summary>
    /// ローディング
    /// </summary>
    private void cbOnLoading() {
        // Progress starts as the stage's enum value over END. The wait stages then refine it with
        // fractions.
        HpLoadingManager.SetProgress( (int)mbrLoadState, (int)eLOADSTATE.END );

        // This first chain handles only the front-loading stages. The second chain below is
        // separate, so one call can both start front loading and check later stages.
        if ( mbrLoadState == eLOADSTATE.REQ_PRE_MYPAGE_API ) {
            mbrLoadState = eLOADSTATE.REQ_PRE_MYPAGE_API_WAIT;

            // The processor's completion callback moves the machine to REQ_MYPAGE. The next call
            // then sends the desk request.
            mbrPreLoadingProcess = new HpMyPageFrontLoadingProcessor(() => {
                mbrLoadState = eLOADSTATE.REQ_MYPAGE;
            });
            mbrPreLoadingProcess.PlayLoading();
        } else if ( mbrLoadState == eLOADSTATE.REQ_PRE_MYPAGE_API_WAIT ) {
            // Adds the processor's own progress to the stage value, for a smooth bar while
            // waiting.
            HpLoadingManager.SetProgress( (int)mbrLoadState + mbrPreLoadingProcess.GetProgress(), (int)eLOADSTATE.END );
        }

        // マイデスク情報取得
        if (mbrLoadState == eLOADSTATE.REQ_MYPAGE) {
            // Set to WAIT before the request. cbReceived later moves to
            // LOAD_PARALLEL_API_AND_RESOURCE.
            mbrLoadState = eLOADSTATE.REQ_MYPAGE_WAIT;

            RequestMydesk();
        } else if (mbrLoadState == eLOADSTATE.LOAD_PARALLEL_API_AND_RESOURCE) {
            mbrLoadState = eLOADSTATE.LOAD_PARALLEL_API_AND_RESOURCE_WAIT;
            // Must run before the cutin select manager and costume loop below, both of which read
            // mbrMyDeskCards.
            InitMyDeskDeck();
            // Both counters restart at 0. Each counted request raises the maximum synchronously,
            // and its callback raises the count. The package-products, exchange and song-unlock
            // callbacks leave both untouched.
            mbrLoadResourceCount = 0;
            mbrMaxLoadResourceCount = 0;

            // Cached requests are added to the cluster first. ReqAPIParallel then dispatches them
            // together once all have been added.
            HpAPICacheCluster pCluster = new HpAPICacheCluster();
            RequestSaikoLive(pCluster);
            RequestQuestCoefficients(pCluster);
            RequestItemPurchaseList(pCluster);
            RequestLiveResume(pCluster);
            RequestEventDatas(pCluster);
            RequestExchangeList(pCluster);
            HpAPIManager.ReqAPIParallel(pCluster);

            // The purchase product fetch counts as one unit.
            HpPurchaseManager.FetchPurchaseProductData( true , () => {
                mbrLoadResourceCount++;
            } );
            mbrMaxLoadResourceCount++;

            RequestBeginnerMissionCurrent();
            RequestUpdateSongByUserLevel();

            // マイデスク部ミッションを受け取る.
            HpAPIManager.ReqAPI<HpResponseMyDeskMissions>( HpAPIDef.eAPITYPE.MISSIONS_MYDESK, ( HpResponseMyDeskMissions pRes ) => {
                mbrResponseMyDeskMissions = pRes;

                mbrLoadResourceCount++;
            } );
            mbrMaxLoadResourceCount++;

            // ミッション達成時ダイアログ系の為に攻略報酬ミッションを受け取る.
            HpAPIManager.ReqAPI<HpResponseClearedMissions>( HpAPIDef.eAPITYPE.MISSIONS_REWARDS, ( HpResponseClearedMissions pRes ) => {
                mbrResponseClearedMissions = pRes;

                mbrLoadResourceCount++;
                
            } );
            mbrMaxLoadResourceCount++;

            // マラソンイベントの報酬ダイアログに関わるので必要.
            HpAPIManager.ReqAPI<HpResponseEventRankingRewardCollect>( HpAPIDef.eAPITYPE.MARATHON_RANKING_REWARD_COLLECT, (HpResponseEventRankingRewardCollect pRes) => {
                mbrLoadResourceCount++;
            });
            mbrMaxLoadResourceCount++;
            HpAPIManager.ReqAPI<HpResponseEventRankingRewardCollect>( HpAPIDef.eAPITYPE.CYCLE_RANKING_REWARD_COLLECT, (HpResponseEventRankingRewardCollect pRes) => {
                mbrLoadResourceCount++;
            });
            mbrMaxLoadResourceCount++;

            // The BGM request counts one unit, completed through cbRequestResourceData.
            HpUIAudioPlayer.RequestBgm( HpUIAudioPlayer.eBGM_TYPE.BGM, cbRequestResourceData, gameObject.name );
            mbrMaxLoadResourceCount++;

            //最初に表示するキャラを決めるロジック計算
            HpScreenMyPageCutinSelectManager cutinSelectManager = new HpScreenMyPageCutinSelectManager(mbrMyDeskCards);
            // Given the current client time before any increment, so the manager can reset the
            // login count first.
            cutinSelectManager.TryResetLoginCount(HpDef.GetCurrentClientTime());
            // チュートリアル中はログインカウントを上げない
            if ( s_IS_FIRST_VISIT && !HpTutorialManager.IsInTutorial() ) {
                cutinSelectManager.AddLoginCount();
            }

            //カットインリストを作成する
            if (HpTutorialManager.IsInTutorial()) {
                // The tutorial uses the fixed-center variant of the cutin list.
                mbrCutinDataList = cutinSelectManager.CreateCutinDataListFixedCenter();
            }
            else {
                mbrCutinDataList = cutinSelectManager.CreateCutinDataList();
            }

            //中央に表示するキャラをロックする
            cutinSelectManager.SaveLastLoginAt();

            // Each cutin group requests one main voice plus one voice per sub cut, each counted.
            // For example, 3 groups with 2 sub cuts each add 9 units.
            for (int i = 0; i < mbrCutinDataList.Count; i++)  {
                HpScreenMyPageCutinGroup sScreenMyPageCutinGroup = mbrCutinDataList[i];

                mbrMaxLoadResourceCount++;
                HpUIAudioPlayer.RequestVoice(sScreenMyPageCutinGroup.mainCutData.characterWord.fileName, cbRequestResourceData, gameObject.name);

                for (int i2 = 0; i2 < sScreenMyPageCutinGroup.subCutData.Count; i2++) {
                    mbrMaxLoadResourceCount++;
                    HpUIAudioPlayer.RequestVoice(sScreenMyPageCutinGroup.subCutData[i2].characterWord.fileName, cbRequestResourceData, gameObject.name);
                }
            }

            var cardCostumeData = HpMasterManager.GetMasterDataCardCostume();
            for (int i = 0, j = mbrMyDeskCards.Count; i < j; i ++) {
                // Looks up each desk card's current costume in the master data and requests its
                // full-screen sprite. That counts one unit per card.
                HpMasterCardCostume masterCardCostume = cardCostumeData[mbrMyDeskCards[i].currentCostume.cardCostumeId];
                masterCardCostume.GetSpriteFullScreen((sprite) => {
                    cbRequestResourceData();
                });
                mbrMaxLoadResourceCount++;
            }
             
            // One more unit is counted for the shared background sprite requested below.
            mbrMaxLoadResourceCount++;

            HpDef.GetMypageSprite((pSprite) => {

                for (int i = 0; i < this.backgrounds.Length; i++) {
                    if (this.backgrounds[i] != null) {
                        // The same sprite goes to every non-null background, and SetNativeSize
                        // resizes each image to the sprite's pixel size.
                        this.backgrounds[i].sprite = pSprite;
                        this.backgrounds[i].SetNativeSize();
                    }
                }

                mbrLoadResourceCount++;
            });
        }else if (mbrLoadState == eLOADSTATE.LOAD_PARALLEL_API_AND_RESOURCE_WAIT) {
            // For example, 10 of 20 units done in LOAD_PARALLEL_API_AND_RESOURCE_WAIT (value 6)
            // with END at 15 reports 6.5 of 15.
            float pSprite = (float)mbrLoadResourceCount / (float)mbrMaxLoadResourceCount;
            HpLoadingManager.SetProgress( (float)( (int)mbrLoadState + pSprite ), (float)( (int)eLOADSTATE.END ) );

            // Uses >= rather than ==, so extra completions cannot stall the sequence.
            if (mbrLoadResourceCount >= mbrMaxLoadResourceCount) {
                mbrLoadState = eLOADSTATE.REQ_WORK_CONFIRM_API;
            }
        }

        // セッションで復帰チェック
        else if (mbrLoadState == eLOADSTATE.REQ_WORK_CONFIRM_API) {
            mbrLoadState = eLOADSTATE.REQ_WORK_CONFIRM_API_WAIT;

            // RequestWorkConfirm sets mbrIsInProgress before calling back, so SetProducingIcon in
            // Init sees the result.
            RequestWorkConfirm(() => {
                mbrLoadState = eLOADSTATE.REQ_GRATUITY_API;
            });
        }

        // 謝礼金
        else if (mbrLoadState == eLOADSTATE.REQ_GRATUITY_API) {
            mbrLoadState = eLOADSTATE.REQ_GRATUITY_API_WAIT;
            // The next stage starts only after the gratuity request calls back.
            HpDialogReceiveGratuity.RequestReceiveGratuity(() => {
                mbrLoadState = eLOADSTATE.REQ_PREMIUM_COIN_EXCHANGE;
            });
        }

        // プカコイン交換
        else if (mbrLoadState == eLOADSTATE.REQ_PREMIUM_COIN_EXCHANGE) {
            mbrLoadState = eLOADSTATE.REQ_PREMIUM_COIN_EXCHANGE_WAIT;
            // The coin exchange request chains to banner creation in the same way.
            HpDialogExchangePremiumCoin.RequestReceiveTradeCoin(() => {
                mbrLoadState = eLOADSTATE.REQ_CREATE_BANNER;
            });
        }

        else if ( mbrLoadState == eLOADSTATE.REQ_CREATE_BANNER ) {
            // Converts each desk banner's image path and link into banner data. The same list goes
            // to the global menu dialog.
            if ( mbrResponseMyDesk.banners.Count > 0 ) {
                List<HpBannerData> pBannerDataList = new List<HpBannerData>();
                foreach ( HpResponseMyDeskBanner pMyDeskBanner in mbrResponseMyDesk.banners ) {
                    pBannerDataList.Add( new HpBannerData( pMyDeskBanner.imagePath, pMyDeskBanner.linkTo ) );
                }

                // cbReceivedBanner sets END once the banner has loaded.
                mbrBanner = HpGlobalMenuBanner.LoadGlobalBanner( gloabalBannerParent, pBannerDataList, gameObject.name, cbReceivedBanner );
                mbrLoadState = eLOADSTATE.REQ_BANNER_WAIT;

                HpGlobalMenuData pMenuData = new HpGlobalMenuData();
                pMenuData.SetBannerDataList( pBannerDataList );
                HpDialogGlobalMenu.SetData( pMenuData );
            } else {
                // With no banners the sequence skips the wait and ends at once.
                mbrLoadState = eLOADSTATE.END;
            }
        }

        else if ( mbrLoadState == eLOADSTATE.END ) {
            //　チュートリアル中チェック.
            if ( HpTutorialManager.IsInTutorial() ) {
                // At the tutorial's live-start step the sequence either resumes the matching live
                // or deletes the session and restarts the tutorial. Either way it returns without
                // ending loading.
                if ( HpTutorialManager.I.GetTutorialState() == HpTutorialManager.eTUTORIAL.LIVE_START ) {
                    if ( CanResumeLiveForTutorial() ) {
                        ResumeLiveForTutorial();
                    } else {
                        // Returns to a wait value that no branch advances, so later calls only
                        // update progress while the restart runs.
                        mbrLoadState = eLOADSTATE.REQ_PRE_MYPAGE_API_WAIT;
                        // チュートリアル中断処理.
                        HpScreenWorkGroup.Delete(HpTutorialDef.Restart);
                    }
                    return;
                }
                
                HpTutorialDef.DeleteLocalWorkCacheIfNecessary();

                HpDef.eSCREENPATHTYPE nextScene = HpTutorialManager.I.GetNextTutorialScene();
                // When the tutorial's next scene is another screen, that screen is requested and
                // EndLoading is not called here.
                if ( nextScene != HpDef.eSCREENPATHTYPE.MY_PAGE ) {
                    HpUIManager.ReqScreen( nextScene, HpLoadingManager.eLOADTYPE.SCREEN_SHORT );
                    return;
                }
            }

            // 処理を抜けるまで終了しない
            HpLoadingManager.EndLoading();
        }
    }

    /// <summary>
    /// マイデスク情報取得
    /// </summary>
    private void RequestMydesk() {
        // The desk request carries only the user id. cbReceived handles the reply.
        HpRequestGeneric reqest = new HpRequestGeneric();
        reqest.user_id = HpDef.GetUserID();

        HpAPIManager.ReqAPI<HpResponseMyDesk>( HpAPIDef.eAPITYPE.MYDESK, cbReceived, reqest );

    }

    /// <summary>
    /// マイデスク情報取得
    /// </summary>
    /// <param name="pResponse"></param>
    private void cbReceived( HpResponseMyDesk pResponse ) {
        // The response is stored for Init's badge setters before the user fields are copied.
        mbrResponseMyDesk = pResponse;

        // マイページ情報をユーザデータへ.
        HpResponseMyDeskUser pMyDeskUser = pResponse.user;
        HpUserDataCommon pUserDataCommon = HpUserData.GetUserDataCommon();
        // Copies the desk user's status points, name, level, experience, money, produce points and
        // counts into the shared user data.
        pUserDataCommon.SetStatusPoints( pMyDeskUser );
        pUserDataCommon.name = pMyDeskUser.name;
        pUserDataCommon.level = pMyDeskUser.level;
        pUserDataCommon.exp = pMyDeskUser.exp;
        pUserDataCommon.money = pMyDeskUser.money;
        pUserDataCommon.producePoint = pMyDeskUser.producePoint;
        pUserDataCommon.presentsCount = pMyDeskUser.presentsCount;
        pUserDataCommon.announcementsCount = pMyDeskUser.announcementsCount;

        // The full header is loaded after the user data has been updated.
        HpUIScreenHeader.Load( headerParent, HpDef.eHEADER_TYPE.FULL );
        // Switches to the parallel stage, which the next cbOnLoading call starts.
        mbrLoadState = eLOADSTATE.LOAD_PARALLEL_API_AND_RESOURCE;
    }

    /// <summary>
    /// 楽曲のアンロックチェック
    /// </summary>
    private void RequestUpdateSongByUserLevel() {
        HpRequestGeneric request = new HpRequestGeneric();
        request.user_id = HpDef.GetUserID();
        // The response is ignored and not counted, so loading never waits for this request.
        HpAPIManager.ReqAPI<HpResponseUpdateSongsByUserLevel>(HpAPIDef.eAPITYPE.UPDATE_SONG_BY_USER_LEVEL, (HpResponseUpdateSongsByUserLevel pRes) => {
        }, request);
    }

    /// <summary>
    /// アイテム課金表示情報を取得する
    /// </summary>
    private void RequestItemPurchaseList(HpAPICacheCluster pCluster) {
        pCluster.AddCache<HpResponsePackageProducts>(HpAPIDef.eAPITYPE.PACKAGE_PRODUCTS, (HpResponsePackageProducts pRes) => {
            // A new item set records the current client time. Otherwise the stored update time is
            // used.
            if (HpPurchaseItemPackManager.HasNewItemSet(pRes)) {
                mbrLatestUpdateItemPurchase = HpDef.GetCurrentClientTime();
            }else{
                mbrLatestUpdateItemPurchase = HpDef.GetUpdateItemPurchase();
            }
        });
    }

    /// <summary>
    /// True when any exchange item qualifies as new. SetMenuNewBatch reads it for the bottom menu
    /// badge.
    /// </summary>
    private bool mbrHasNewExchangeItem;

    /// <summary>
    /// アイドル強化交換リストを取得する
    /// </summary>
    /// <param name="pCluster"></param>
    private void RequestExchangeList(HpAPICacheCluster pCluster) {
        pCluster.AddCache<HpResponseExchange>(HpAPIDef.eAPITYPE.EXCHANGE, (HpResponseExchange pRes) => {
            // Flattens categories, lists and items, and reports true when any item's last browsed
            // time is at or before its start time. For example, browsed at 100 with a start of 120
            // counts as new.
            mbrHasNewExchangeItem = pRes.categories.SelectMany(pCategory => pCategory.lists).SelectMany(pList => pList.items).Any(pItem => { return HpScreenExchangeDataStore.GetItemLastBrowsedTime(pItem.id) <= pItem.startAt; });
        });
    }

    /// <summary>
    /// イベント情報データを取得する
    /// </summary>
    private void RequestEventDatas(HpAPICacheCluster pCluster) {
        // The event container adds its own requests to the cluster. Its completion counts one
        // unit.
        HpEventContainer.I.RequestEventDatas(pCluster, () => {
            mbrLoadResourceCount++;
        });

        mbrMaxLoadResourceCount++;
    }

    /// <summary>
    /// 最高のライブ情報を取得する
    /// </summary>
    private void RequestSaikoLive(HpAPICacheCluster pCluster) {
        HpRequestSaikoLive request = new HpRequestSaikoLive();
        // The request carries the user id. The reply stores the recommended character ids in the
        // cache before counting.
        request.user_id = HpDef.GetUserID();
        pCluster.AddCache<HpResponseSaikoLive>(HpAPIDef.eAPITYPE.SAIKO_LIVE_GET, (HpResponseSaikoLive pRes) => {
            HpAPICacheData.GetSaikoLiveCache().SetSaikoLiveConditions(pRes.saikoLive.recommendedCharacterSet.characterIds);
            mbrLoadResourceCount++;
        }, request);

        mbrMaxLoadResourceCount++;
    }

    /// <summary>
    /// Cacheデータの取得
    /// </summary>
    private void RequestQuestCoefficients(HpAPICacheCluster pCluster) {
        pCluster.AddCache<HpResponseQuestCoefficients>(HpAPIDef.eAPITYPE.QUEST_COEFFICIENTS, (HpResponseQuestCoefficients pRes) => {
            // Stores the coefficients in the cache that SetProducingIcon and Update read.
            HpAPICacheData.GetQuestCoefficientsCache().SetData(pRes);
            mbrLoadResourceCount++;
        });

        mbrMaxLoadResourceCount++;
    }

    /// <summary>
    /// セッション復帰チェック.
    /// </summary>
    /// <param name="pCallback"></param>
    private void RequestWorkConfirm(System.Action pCallback) {
        //現在プレイヤーがセッション中かチェックをしている
        HpScreenWorkGroup.CheckIsInProgress(bInProgress => {
            // When the server reports no session, only the local session copy is deleted.
            if (!bInProgress) {
                HpScreenWorkGroup.DeleteOnlyOnLocal();
            }
            //セッション中かどうか
            mbrIsInProgress = bInProgress;
            // The flag is stored before the callback, so the next stage runs with it already set.
            pCallback();
        });
    }

    /// <summary>
    /// セッション復帰チェック情報取得
    /// </summary>
    /// <param name="pCluster"></param>
    private void RequestLiveResume(HpAPICacheCluster pCluster) {
        pCluster.AddCache<HpResponseLiveResume>(HpAPIDef.eAPITYPE.LIVE_RESUME, (HpResponseLiveResume pRes) => {
            // Stored for the live-resume dialog and the tutorial resume check.
            mbrResponseLiveResume = pRes;
            mbrLoadResourceCount++;
        });
        mbrMaxLoadResourceCount++;
    }

    /// <summary>
    /// ミッション情報の取得
    /// </summary>
    private void RequestBeginnerMissionCurrent() {
        HpAPIManager.ReqAPI<HpResponseBeginnerMissionCurrent>( HpAPIDef.eAPITYPE.BEGINNER_MISSION_CURRENT, ( HpResponseBeginnerMissionCurrent pRes ) => {
            // Stored for SetMissionNewIcon's receivable reward count.
            mbrResponseBeginnerMission = pRes;

            mbrLoadResourceCount++;
        } );

        mbrMaxLoadResourceCount++;
    }

    /// <summary>
    /// 広告バナーの読込完了.
    /// </summary>
    private void cbReceivedBanner() { mbrLoadState = eLOADSTATE.END; }
    #endregion

    /// <summary>
    /// 生産ボタン処理
    /// </summary>
    void cbOnClickProduceButton() {
        // Opens the produce selection screen. The clicking flag and toggle are reset by Update on
        // mouse-up.
        HpUIManager.ReqScreen( HpDef.eSCREENPATHTYPE.PRODUCE_SELECT, HpLoadingManager.eLOADTYPE.SCREEN_SHORT );
    }

    void cbOnClickMissionButton() {
        // Opens the mission screen, reset the same way by Update.
        HpUIManager.ReqScreen(HpDef.eSCREENPATHTYPE.MISSION, HpLoadingManager.eLOADTYPE.SCREEN_SHORT);
    }

    /// <summary>
    /// マイデスク初回演出後に自動表示されるダイアログを作成する.
    /// </summary>
    private void CreateDialogDisplayedAfterTransition() {
        // Dialogs are added in this order. AddAnnouncementDialog clears s_IS_FIRST_VISIT, so the
        // resume and recommendation steps must stay before it.
        AddLiveResumeDialog();
        AddTempLoginBonusDialog();
        AddMissionAchieveDialog();
        AddReqRecommendDialog();
        AddAnnouncementDialog();
        AddReceiveGratuityDialog();
        AddReciveExchangeDialog();
    }

    /// <summary>
    /// 復帰ダイアログの展開処理を追加する
    /// </summary>
    private void AddLiveResumeDialog() {
        //初回起動時以外はスルー.
        if ( !s_IS_FIRST_VISIT ) {
            // Resume prompts are offered only on the first visit since the flag was last reset.
            return;
        }
        
        // The dialog is queued only if some branch below assigns both actions.
        System.Action pRestartLive  = null;
        System.Action pCancelLive   = null;
        string pDialogTitleCode = null;
        string pDialogTextCode = null;

        // Each live kind is detected by a nonzero id. Later blocks overwrite earlier assignments,
        // so precedence runs cycle, marathon, saiko, standard.
        bool isStandardLive = mbrResponseLiveResume.main.questId != 0;
        bool isSaikoLive    = mbrResponseLiveResume.saikoLive.saikoLiveId != 0;
        bool isMarathonLive = mbrResponseLiveResume.marathon.marathonId != 0;
        bool isCycleLive    = mbrResponseLiveResume.cycle.cycleId != 0;

        if(isStandardLive){
            HpWorkPartInputParam inputParam = HpScreenWorkGroup.LoadInputParamByLocal();
            // The local work session must match the server's quest. On a mismatch the session is
            // cancelled and no dialog is offered for this kind.
            if (inputParam != null && mbrResponseLiveResume.main.questId == inputParam.MakeQuestInfo().GetQuestId()) {
                pRestartLive = () => {
                    // Restarting clears the remaining queued dialogs before leaving the screen.
                    mbrDialogProcess.ClearReservedDialog();
                    HpOmniLiveRestarter.RestartStandardLive(mbrResponseLiveResume.main.songDifficultyId, mbrResponseLiveResume.main.questId);
                };
                pCancelLive = () => {
                    // Cancelling deletes the work session, clears the in-progress flag and
                    // refreshes the produce balloon.
                    HpLoadingManager.ShowLoading(HpLoadingManager.eLOADTYPE.DIALOG);
                    HpScreenWorkGroup.Delete(() => {
                        mbrIsInProgress = false;
                        SetProducingIcon();
                        HpLoadingManager.HideLoading(HpLoadingManager.eLOADTYPE.DIALOG);
                    });
                };
                pDialogTitleCode = "live/confirm_standard_live_resume_title";
                pDialogTextCode = "live/confirm_standard_live_resume_text";
            }else{
                CancelQuest();
            }
        }

        if(isSaikoLive){
            pRestartLive = () => {
                mbrDialogProcess.ClearReservedDialog();
                HpOmniLiveRestarter.RestartSaikoLive(mbrResponseLiveResume.saikoLive.songDifficultyId,
                                                     mbrResponseLiveResume.saikoLive.saikoLiveId,
                                                     mbrResponseLiveResume.saikoLive.deckId,
                                                     mbrResponseLiveResume.saikoLive.guest.id,
                                                     mbrResponseLiveResume.saikoLive.guest.cardId);
            };
            pCancelLive = () => {
                HpLoadingManager.ShowLoading( HpLoadingManager.eLOADTYPE.DIALOG );
                // Cancelling a saiko live sends the delete API and hides the overlay when it
                // returns.
                HpAPIManager.ReqAPI<HpResponseNull>( HpAPIDef.eAPITYPE.SAIKO_LIVE_DELETE, ( HpResponseNull pResp ) => {
                    HpLoadingManager.HideLoading( HpLoadingManager.eLOADTYPE.DIALOG );
                } );
            };
            pDialogTitleCode = "live/confirm_saiko_live_resume_title";
            pDialogTextCode = "live/confirm_saiko_live_resume_text";
        }
        if (isMarathonLive) {
            pRestartLive = () => {
                HpLoadingManager.ShowLoading(HpLoadingManager.eLOADTYPE.DIALOG);
                // 手動でダイアログを出したいのでイベントDataから取らずにリクエスト.
                HpRequestMarathonGeneric pBuffRequest = new HpRequestMarathonGeneric();
                pBuffRequest.user_id = HpDef.GetUserID();
                pBuffRequest.marathonId = mbrResponseLiveResume.marathon.marathonId;
                // The marathon detail is fetched first, so the user's marathon details are set
                // before the restart.
                HpAPIManager.ReqAPI<HpResponseMarathonDetail>(HpAPIDef.eAPITYPE.MARATHON_DETAIL, (HpResponseMarathonDetail pRes) => {
                    HpLoadingManager.HideLoading(HpLoadingManager.eLOADTYPE.DIALOG);
                    HpScreenMarathonEvent.SetMarathonUserDetail(pRes.user.marathon);
                    mbrDialogProcess.ClearReservedDialog();
                    HpOmniLiveRestarter.RestartMarathonLive(mbrResponseLiveResume.marathon.songDifficultyId, mbrResponseLiveResume.marathon.marathonId, mbrResponseLiveResume.marathon.deckId);
                }, pBuffRequest);
            };
            pCancelLive = () => {
                // Cancel sends the marathon id in a delete request.
                HpRequestMarathonEventLiveDelete pBuff = new HpRequestMarathonEventLiveDelete();
                pBuff.marathonId = mbrResponseLiveResume.marathon.marathonId;

                HpLoadingManager.ShowLoading(HpLoadingManager.eLOADTYPE.DIALOG);
                HpAPIManager.ReqAPI<HpResponseNull>(HpAPIDef.eAPITYPE.MARATHON_LIVE_DELETE, (HpResponseNull pResp) => {
                    HpLoadingManager.HideLoading(HpLoadingManager.eLOADTYPE.DIALOG);
                }, pBuff);
            };
            pDialogTitleCode = "live/confirm_marathon_event_live_resume_title";
            pDialogTextCode = "live/confirm_marathon_event_live_resume_text";
        }
        if(isCycleLive){

            bool bShowDialog = false;

            HpEventData eventData = HpEventContainer.I.GetInSessionEvent();
            // Resume is offered only when a cycle event is in session, a local session exists, and
            // its quest is a cycle quest with the same id as the server's and the running event's.
            if(eventData != null && eventData.GetEventType() == eEVENT_TYPE.CYCLE){// サイクルイベント開催中かどうか
                HpWorkPartInputParam inputParam = HpScreenWorkGroup.LoadInputParamByLocal();
                if(inputParam != null){// お仕事セッションがある場合
                    HpWorkPartQuestInfo questInfo = inputParam.MakeQuestInfo();
                    // セッション中の楽曲種類がサイクルイベントで、同じイベントIDで現在開催中のイベントIDと一致した場合
                    bool bIsSameSong = (
                                           questInfo.GetQuestType().IsCycle() 
                                           && mbrResponseLiveResume.cycle.cycleId == questInfo.GetEventId()
                                           && eventData.IsEqualId(mbrResponseLiveResume.cycle.cycleId)
                                       );
                    if(bIsSameSong){
                        bShowDialog = true;
                    }
                }
            }

            if(bShowDialog){
                pRestartLive = () => {
                    HpLoadingManager.ShowLoading(HpLoadingManager.eLOADTYPE.DIALOG);
                    eventData.RequestDetail(() => {
                        HpLoadingManager.HideLoading(HpLoadingManager.eLOADTYPE.DIALOG);
                        mbrDialogProcess.ClearReservedDialog();
                        HpOmniLiveRestarter.RestartCycleLive(mbrResponseLiveResume.cycle.songDifficultyId, mbrResponseLiveResume.cycle.cycleId, mbrResponseLiveResume.cycle.deckId, mbrResponseLiveResume.cycle.isLpBoost);
                    });
                };
                pCancelLive = () => {
                    CancelQuest();
                };
                pDialogTitleCode = "live/confirm_cycle_event_live_resume_title";
                pDialogTextCode = "live/confirm_cycle_event_live_resume_text";
            }else{
                // Any unmet cycle condition cancels the work session instead.
                CancelQuest();
            }
        }
        if(pRestartLive != null && pCancelLive != null){
            mbrDialogProcess.AddDialog(() => {
                // Every button only closes the dialog. The restart button also sets this flag
                // first.
                bool bDoRestart = false;
                System.Action pDoRestart    = () => { bDoRestart = true; HpDialogCommonWindowBase.Close(); };
                System.Action pCancel       = () => { HpDialogCommonWindowBase.Close(); };
                // Runs after the pop-down ends, so the restart or cancel action happens only once
                // the dialog is gone. The back key and the close button count as stop.
                System.Action pLastCancel   = () => {
                    if(bDoRestart){
                        pRestartLive();
                    }else{
                        pCancelLive();
                    }
                };

                HpDialogLiveResume.SetCodes(pDialogTitleCode, pDialogTextCode);
                HpDialogCommonWindowBase.SetOnPressBackKey( pCancel );
                HpDialogLiveResume.SetOnCloseClicked      ( pCancel );
                HpDialogCommonWindowBase.SetOnPopDownEnd  ( pLastCancel );
                HpDialogCommonWindowBase.AddButton(false, "live/stop_btn", pCancel);
                HpDialogCommonWindowBase.AddButton(true, "live/restart_btn", pDoRestart);

                HpUIManager.ReqDialog( HpDef.eDIALOGPATHTYPE.LIVE_RESUME );
            });
        }
    }

    private void AddTempLoginBonusDialog() {
        // Keeps cached login bonuses of the temporary type that actually granted items.
        List<HpResponseLoginBonuses> pCacheLoginBonuses = HpAPICacheData.GetLoginBonusCache().GetData().Where((arg) => {
            return (arg.type == "LoginBonus::Temporary" && arg.receivedItems.Count > 0);
        }).ToList();
        
        for(int ii=0;ii<pCacheLoginBonuses.Count;ii++){
            // Copies the loop variable into a per-iteration local, so each queued dialog captures
            // its own index.
            int sTempIndex = ii;
            mbrDialogProcess.AddDialog(() => {
                List<HpResponseLoginBonusItem> pReceivedItems = pCacheLoginBonuses[sTempIndex].receivedItems;
                for(int jj=0;jj<pReceivedItems.Count;jj++){
                    HpDialogGetPresent.AddItem(pReceivedItems[jj].itemId, pReceivedItems[jj].itemType, pReceivedItems[jj].quantity);
                }
                HpDialogGetPresent.SetText(pCacheLoginBonuses[sTempIndex].title, pCacheLoginBonuses[sTempIndex].description);
                HpDialogGetPresent.SetCloseCallback(() => {
                    // The cache is cleared only when the last bonus dialog closes. For example,
                    // with 3 bonuses, closing the one at index 2 clears it.
                    if((sTempIndex+1) >= pCacheLoginBonuses.Count){
                        HpAPICacheData.GetLoginBonusCache().ClearData();
                    }
                });

                HpUIManager.ReqDialog( HpDef.eDIALOGPATHTYPE.GET_PRESENT );
            });
        }
    }

    /// <summary>
    /// ミッション達成ダイアログを表示する。
    /// </summary>
    private void AddMissionAchieveDialog() {
        // Queued only when the response, its list and at least one cleared mission exist.
        if (  mbrResponseClearedMissions != null && mbrResponseClearedMissions.clearedMissions != null
            && mbrResponseClearedMissions.clearedMissions.Count > 0 ) {
            mbrDialogProcess.AddDialog(() => {
                HpDialogAchieveMission.SetInputParam( mbrResponseClearedMissions.CreateAchieveMissionDetailData(), null );
                HpUIManager.ReqDialog( HpDef.eDIALOGPATHTYPE.MISSION_ACHIEVE );
            });
        }
    }

    /// <summary>
    /// おすすめ情報を取得して、表示する.
    /// </summary>
    private void AddReqRecommendDialog() {
        HpResponseRecommendation responseRecommendation = null;
        // Needs both the recommendation check (which fills the out parameter) and a first visit.
        if ( HpDialogRecommend.CheckDisplayRecommend( out responseRecommendation, mbrResponseMyDesk.recommendations ) && s_IS_FIRST_VISIT ) {
            mbrDialogProcess.AddDialog( () => {
                HpDialogRecommend.SetInputParameter( responseRecommendation, null, () => {
                    // Closing the recommendation drops the remaining queued dialogs and ends the
                    // first visit.
                    mbrDialogProcess.ClearReservedDialog();
                    s_IS_FIRST_VISIT = false;
                });
                HpUIManager.ReqDialog( HpDef.eDIALOGPATHTYPE.RECOMMEND );
            } );
        }
    }

    /// <summary>
    /// アナウンスダイアログを表示する
    /// </summary>
    private void AddAnnouncementDialog() {
        bool isNewAnnouncement = CheckIsThereNewAnnouncement();

        // On a first visit a new announcement queues the dialog. On later visits it only lights
        // the badge.
        if ( isNewAnnouncement ) {
            //初回起動時はお知らせダイアログを表示
            if ( s_IS_FIRST_VISIT ) {
                mbrDialogProcess.AddDialog( () => {
                    HpDialogAnnouncements.SetInputParameter(mbrResponseMyDesk.latestCampaignAnnouncementStartAt);
                    HpUIManager.ReqDialog( HpDef.eDIALOGPATHTYPE.ANNOUNCEMENTS );
                } );
            //お知らせアイコンの変更
            } else {
                UpdateAnnouncementNewIcon( true );
            }
        }

        // Always cleared here, whether or not an announcement was new, so later visits skip the
        // first-visit dialogs.
        s_IS_FIRST_VISIT = false;
    }

    /// <summary>
    /// 謝礼金ダイアログを表示する
    /// </summary>
    private void AddReceiveGratuityDialog() {
        // 受け取りチェックは、ウインドウ表示時に行う.
        if ( HpDialogReceiveGratuity.IsExistGratuity() ) {
            // The gratuity dialog is queued only when a gratuity exists.
            mbrDialogProcess.AddDialog(() => {
                HpUIManager.ReqDialog( HpDef.eDIALOGPATHTYPE.RECEIVE_GRATUITY );
            });
        }
    }

    /// <summary>
    /// プカコイン交換
    /// </summary>
    private void AddReciveExchangeDialog() {
        // Queued only when a coin exchange is pending.
        if (HpDialogExchangePremiumCoin.HasExchange()) {
            mbrDialogProcess.AddDialog(() => {
                HpUIManager.ReqDialog(HpDef.eDIALOGPATHTYPE.EXCHANGE_PREMIUM_COIN);
            });
        }
    }

    /// <summary>
    /// メニューにNewをON
    /// </summary>
    public void SetMenuNewBatch() {
        // The medal and memorial flags are read from the local-data group named in the third
        // argument, defaulting to false.
        bool mediumCheck = HpLocalDataManager.Get<bool>("NEW_MEDAL_ACHIEVED", false, "MYPAGE_NEW_BATCH_FLAGS");
        bool memorialCheck = HpLocalDataManager.Get<bool>("NEW_MEMORIAL_ACHIEVED", false, "MYPAGE_NEW_BATCH_FLAGS");
        // The bottom badge lights if any of five sources reports something new: idol memories,
        // purchase update, medal, memorial or exchange item.
        bool bottomBatch = (HpDef.IsExistNewIdolMemory()||HpDef.CheckIsUpdateItemPurchase(mbrLatestUpdateItemPurchase)) || mediumCheck || memorialCheck || mbrHasNewExchangeItem;
        // The top badge reflects only whether any sale item exists.
        bool topBatch = HpPurchaseManager.HasSaleItem();

        // Both footers receive the same flags, so either footer shows the same badges.
        beforeStartingOutworkMenuButtons.SetMenuNewBatch(topBatch, bottomBatch);
        afterStartingOutworkMenuButtons.SetMenuNewBatch(topBatch, bottomBatch);

    }
}
