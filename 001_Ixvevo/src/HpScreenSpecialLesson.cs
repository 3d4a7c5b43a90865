using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;

/// <summary>
/// 特別レッスン一覧画面
/// </summary>
public class HpScreenSpecialLesson : MonoBehaviour {

    /// <summary>
    /// Key under which the first-visit rule display is tracked; Start passes it to
    /// ShowRuleIfFirstVisit.
    /// </summary>
    private const string c_SCREEN_NAME = "SpecialLesson";

    /// <summary>
    /// Positions in the supporter list: the first supporter in the server reply is played by the
    /// left chibi character, the second by the right one.
    /// </summary>
    private const int c_LEFT_CUTIN_CHARA_INDEX = 0;
    private const int c_RIGHT_CUTIN_CHARA_INDEX = 1;

    /// <summary>
    /// Seconds the skip button stays hidden after each skip before TemporaryDisableSkipButton shows
    /// it again.
    /// </summary>
    private const float c_LESSON_EFFECT_SKIP_DELAY_TIME = 0.8f;
    /// <summary>
    /// Seconds between successive tutorial stamp presses in TutorialPressStamped; Start also passes
    /// this value as the last argument of PlayBgm.
    /// </summary>
    private const float c_TUTORIAL_STAMPED_DELAY_TIME = 0.3f;

    /// <summary>
    /// 文字色取得用
    /// </summary>
    public static readonly string[] c_LessonTypeStringArray = { "vocal", "dance", "visual" };

    /// <summary>
    /// レッスン終了時にチビキャラは少し縮小して表示する、その拡縮後のサイズ
    /// </summary>
    private static readonly Vector2 c_CHIBICHARA_PARENT_SCALE = new Vector2(0.95f, 0.95f);

    /// <summary>
    /// 座標は Prehub から変更する、理由は背景のロゴとスキップボタンが呼応するサイズではないため、ロゴ下にキャラクターが配置されるように変更
    /// </summary>
    private static readonly Vector3 c_CHIBICHARA_DEFAULT_POS = new Vector3(177f, -117f, 0f);
    /// <summary>
    /// Position used while a lesson plays; StartLessonStartEffect moves the target character here
    /// and EndAllLessonEffect moves it back to the default position.
    /// </summary>
    private static readonly Vector3 c_CHIBICHARA_LESSON_POS = new Vector3(0f, -77f, 0f);

    /// <summary>
    /// These colors hold raw 0–255 channel values rather than Unity's 0–1 range; GetTextColor
    /// divides each channel by 255 before use, so the vocal red channel 253 becomes about 0.992.
    /// </summary>
    private static readonly Color c_GRAY_TEXT_COLOR = new Color(93, 93, 93);
    private static readonly Color c_VOCAL_TEXT_COLOR = new Color(253, 71, 114);
    private static readonly Color c_DANCE_TEXT_COLOR = new Color(33, 156, 251);
    private static readonly Color c_VISUAL_TEXT_COLOR = new Color(218, 124, 1);

    /// <summary>
    /// Sprite bundle paths: the stairs background is preloaded in LoadLessonAsset only for
    /// costume-change lessons, and the normal one is loaded in CbOnLoading and assigned to the
    /// background image.
    /// </summary>
    public const string c_STAIR_BACKGROUND_NAME = "SPLesson/BG_stairs.png";
    public const string c_NORMAL_BACKGROUND_NAME = "SPLesson/BG_normal.png";

    #region Enum & Sub Class


    /// <summary>
    /// Stage of the running lesson effect; each stage method sets its value first, so
    /// SkipLessonEffect can tell what to cut short, and NON means no effect is running.
    /// </summary>
    public enum eLESSON_STATE
    {
        NON,
        LESSON_START,               // レッスン開始演出タイム 
        SUPPORT_CUTIN_FIRST,        // 一人目のサポートカットイン
        SUPPORT_CUTIN_SECOND,       // 二人目のサポートカットイン
        LESSON_ANIMATUIN,           // レッスン後のキャラクターアニメーション時間
        LESSON_END,                 // レッスン終了的な時間
        STAMP_AND_COUNTING,         // スタンプ引き数字が増えるアニメーション
    }

    /// <summary>
    /// Progress of CbOnLoading: REQUEST issues the loads, WAIT waits for their callbacks, END lets
    /// the loading screen finish.
    /// </summary>
    private enum eLOADING_STATE
    {
        WAIT, // 読み込み中.
        REQUEST, // 取得リク中.
        END, // 取得完了.
    }

    #endregion

    // サウンドの関連
    [Header("Change Effect")]
    public float bgmFadeOutTime = 1f; // 演出の時に、BGMをフェードアウトする時間

    /// <summary>  自Instance参照用  </summary>
    public static HpScreenSpecialLesson I = null;

    /// <summary>
    /// Screen background; its Image receives the normal sprite during loading, and its scale is
    /// reset to one when the lesson effect ends.
    /// </summary>
    public GameObject background;

    /// <summary> タッチブロック </summary>
    public GameObject touchBlocker;

    /// <summary> スキップボタン </summary>
    public HpButtonEX lessonSkipButton;

    /// <summary> サポート演出を表示する親のRectTransform </summary>
    public RectTransform supportCutInParent;

    #region Lesson UI
    
    // レッスン開始のUI

    [Header("Lesson UI")]
    public GameObject lessonTopUi;
    /// <summary>
    /// Panels are shown one at a time through SetActiveUI: the top panel between lessons, the start
    /// panel during the opening effect, and the end panel after the character animation.
    /// </summary>
    public HpScreenSpecialLessonStartUI lessonStartUi;

    public HpScreenSpecialLessonEndUI lessonEndUi;

    // レッスン画面の左側のUI
    [Header("LessonTop Left UI")]
    public HpScreenSpecialLessonScheduleBook scheduleBookObject;

    // レッスン画面の右側のUI
    [Header("LessonTop Right UI")]
    public HpButtonEX helpButton;
    /// <summary>
    /// Opens the lesson board dialog; the click handler is wired in SetButtonCallback.
    /// </summary>
    public HpButtonEX openLessonBoardButton;

    /// <summary>
    /// Parents for the generated lesson buttons; the limit-break button shares the lower parent
    /// with the visual button, and SetActiveLessonButton keeps only one of the two button sets
    /// visible.
    /// </summary>
    public RectTransform lessonButtonParentUpper;
    public RectTransform lessonButtonParentMiddle;
    public RectTransform lessonButtonParentLower;

    public HpButtonEX possessionMemoButton;

    /// <summary>
    /// Holds the title, header and global menu loaded in Start; hiding it during effects also hides
    /// the title, which cbPressBackButton checks so back presses are ignored mid-effect.
    /// </summary>
    public GameObject systemUiParent;

    /// <summary>
    /// Plays the costume change effect using the sprites and voice gathered in mbrCardChengeSet.
    /// </summary>
    public HpScreenSpecialLessonChangeEffect changeEffect;

    /// <summary>
    /// Lesson buttons are created by CreateLessonButton in Start and must exist before
    /// SetActiveLessonButton or SetButtonCallback run.
    /// </summary>
    private HpSpecialLessonButton mbrLessonButtonVocal;
    private HpSpecialLessonButton mbrLessonButtonDance;
    private HpSpecialLessonButton mbrLessonButtonVisual;
    private HpSpecialLessonButton mbrLessonButtonLimitBreak;

    /// <summary>
    /// The target character is initialized during loading and made visible in Start; the two
    /// supporters are initialized hidden in LoadLessonAsset and appear only when the reply lists
    /// supporters.
    /// </summary>
    [Header("Chibi Chara")]
    public HpScreenSpecialLessonChara lessonTargetchibiChara;
    public HpScreenSpecialLessonChara rightSupporterChibiChara;
    public HpScreenSpecialLessonChara leftSupporterChibiChara;

    /// <summary>
    /// Support cut-in objects; DestorySupportCutIn destroys whichever is set when the character
    /// animation starts or a skip jumps ahead.
    /// </summary>
    private HpScreenSpecialLessonSupportCutIn mbrFirstSupportCutIn;
    private HpScreenSpecialLessonSupportCutIn mbrSecondSupportCutIn;

    /// <summary>
    /// Mission reply stored by cbResponseMission; its ReqMissionAchieveDialog is passed as the
    /// close callback of most reward dialogs or called directly when there is no reward.
    /// </summary>
    private HpResponseClearedMissions mbrClearedMissions;
    /// <summary>
    /// Sound returned by PlayLessonSeByLessonType and stopped when the end effect starts; null for
    /// lesson types without a sound.
    /// </summary>
    private HpAudioSource mbrLessonSe;

    /// <summary> 変身演出に使用するセット。 </summary>
    private HpSpLessonCardChangeSet mbrCardChengeSet;

    /// <summary>
    /// Shown only during the character animation stage, together with the current type icon.
    /// </summary>
    [Header("Now Lesson Right UI")]
    public GameObject nowLessonLabel;
    public Image nowLessonTypeIcon; // 現在レッスン中のタイプアイコン
    /// <summary>
    /// Indexed by the integer value of the selected lesson type in StartChibiCharaLesson.
    /// </summary>
    public Sprite[] nowLessonTypeIconSprites;

    /// <summary>
    /// Lesson type of the running lesson, set in RequestDoSpLesson and read by every effect stage.
    /// </summary>
    private HpDef.eSP_LESSON_TYPE mbrSelectedLessonType;
    /// <summary>
    /// True when the last reply turned an unchanged card into a changed one; it adds change assets
    /// to the load, keeps the system UI hidden after the stamp animation, and routes to the change
    /// effect and the changed-idol dialog.
    /// </summary>
    private bool mbrDoCostumeChangeLesson = false;

    private HpUIScreenTitle mbrScreenTitle;
    /// <summary>
    /// Panel currently shown by SetActiveUI, kept so the next call can hide it.
    /// </summary>
    private GameObject mbrCurrentShowUi;
    /// <summary>
    /// Starts at NON so a skip press before any lesson does nothing.
    /// </summary>
    private eLESSON_STATE mbrLessonState = eLESSON_STATE.NON;

    // チュートリアル用
    [Header("Tutorial")]
    public HpScreenSpecialLessonTutorial specialLessonTutorialManager;
    #endregion

    #region Input Param
    /// <summary>
    /// Card whose lessons this screen runs; SetInputParam must set it before the screen loads,
    /// since loading, counting, requests and dialogs all read it.
    /// </summary>
    static private HpUserCard s_TargetCard = null;

    #endregion

    #region Member

    // 項目一覧
    private List<HpResponseSpLessonSupporters> mbrSupporterList = new List<HpResponseSpLessonSupporters>();
    /// <summary>
    /// Menu master rows for the card; list position is the lesson order within a type, so a type's
    /// completed count indexes its next menu.
    /// </summary>
    private List<HpMasterSpLessonMenus> mbrSpLessonMenuList = new List<HpMasterSpLessonMenus>();
    /// <summary>
    /// Cell master rows for the card; the total completed count indexes the next cell, so cell i
    /// belongs to the (i+1)th lesson overall.
    /// </summary>
    private List<HpMasterSpLessonCells> mbrSpLessonCellList = new List<HpMasterSpLessonCells>();
    /// <summary>
    /// Songs released by the last lesson reply; only the first entry feeds the song release dialog.
    /// </summary>
    private List<HpResponseSongInfo> mbrReleaseSongList = new List<HpResponseSongInfo>();

    /// <summary>
    /// Description sets created during loading and shown by the help button and the first-visit
    /// rule display; OnDestroy releases their sprites.
    /// </summary>
    private List<HpDescriptionSet> mbrDescriptionSetList = new List<HpDescriptionSet>();

    /// <summary>
    /// Starts at REQUEST so the first CbOnLoading call issues the loads.
    /// </summary>
    private eLOADING_STATE mbrLoadingState = eLOADING_STATE.REQUEST;

    /// <summary>
    /// Stamp count the tutorial starts from; TutorialPressStamped raises it by one after each
    /// press.
    /// </summary>
    private int mbrTutorialStampCount = 2;

    #endregion

    /// <summary>
    /// カード詳細画面で使用する
    /// </summary>
    /// <param name="pCardData"></param>
    public static void SetInputParam(HpUserCard pCardData)
    {
        // Kept in a static field so the value is ready when this screen is created and stays
        // readable through every later call.
        s_TargetCard = pCardData;
    }

    #region Unityイベント関数

    /// <summary>
    /// 生成時処理
    /// </summary>
    public void Awake()
    {
        I = this;
        HpLoadingManager.SetLoadingProcessOnAwake(CbOnLoading, false);
    }

    /// <summary>
    /// 破棄時処理
    /// </summary>
    public void OnDestroy()
    {

        // Releases the sprites owned by each loaded description set.
        for (int i = 0; i < mbrDescriptionSetList.Count; ++i )
        {
            mbrDescriptionSetList[i].DestroySprite();
        }

        // ボイスもアンロードしておく
        HpUIAudioPlayer.UnloadAllVoice();

        // Clears the static reference so nothing reaches this destroyed screen through I.
        I = null;
    }

    public void Start()
    {
        // ヘッダー系
        mbrScreenTitle = HpUIScreenTitle.Load(systemUiParent.transform, HpLocalizeManager.GetMessage("common/speciallesson").message, cbPressBackButton, HpDef.eSCREEN_TITLE_TYPE.STANDARD);
        HpUIScreenHeader.Load(systemUiParent.transform, HpDef.eHEADER_TYPE.SHOP, null);
        HpGlobalMenu.Load(systemUiParent.transform, null);

        // 遷移元TopScreenのBGMに合わせます
        HpUIAudioPlayer.PlayBgm(HpAcbManager.eBGM_CUE_ID.BGM0008_TRAININGMENU, true, 0, c_TUTORIAL_STAMPED_DELAY_TIME);

        // ----------------------------------------
        // エラーチェック
        // ----------------------------------------
        ErrorCheckObject();

        // 全レッスン一覧を取得
        InitLessonMenuAndCellList();

        // Shows the top panel and records it as current, so the first effect stage can hide it.
        SetActiveUI(lessonTopUi);
        SetActiveSystemUi(true);

        // Lesson-only elements stay hidden until a lesson starts.
        nowLessonLabel.SetActive(false);
        lessonSkipButton.gameObject.SetActive(false);
        touchBlocker.SetActive(false);

        CreateLessonButton();
        SetActiveLessonButton();
        SetButtonCallback();

        // チビキャラの初期化
        lessonTargetchibiChara.transform.localPosition = c_CHIBICHARA_DEFAULT_POS;
        // Makes the target character visible again after InitChibiChara disabled it.
        SetUpChibiChara(lessonTargetchibiChara);

        lessonTargetchibiChara.PlaySpeakIdleAnim();

        // スペシャチュートリアル
        specialLessonTutorialManager.CheckTutorial();

        // ルール画面を表示
        if ( HpTutorialManager.IsInTutorial() == false )
        {
            // Outside the tutorial, shows the rule descriptions on the first visit to this screen.
            HpCheckWhetherFirstVisit.ShowRuleIfFirstVisit( c_SCREEN_NAME, mbrDescriptionSetList );
        }
    }

    #endregion

    #region Operation Function

    /// <summary>
    /// チュートリアルで一括でスタンプを押す場合に呼び出す
    /// </summary>
    /// <param name="cbCompleted"></param>
    public void TutorialPressStamped(Action cbCompleted)
    {
        // Presses one stamp, then schedules itself every c_TUTORIAL_STAMPED_DELAY_TIME seconds
        // until the count reaches the normal lesson count. With 12 normal menus and a start count
        // of 2, presses run for counts 2 to 11; the press made with 11 sees 12 − 11 = 1 and calls
        // cbCompleted.
        int sNormalLessonNum = FindNormalLessonMenuList(HpDef.eSP_LESSON_TYPE.ALL).Count;
        // Captured before the count is raised, so each callback checks the press it belongs to.
        int sCurrentStampNum = mbrTutorialStampCount;

        // After each stamp animation one of the card's local lesson counts rises by one, checked
        // in the order vocal, dance, visual against each button's remaining count, so stats and
        // buttons refresh without a server reply.
        scheduleBookObject.TutorialStampedAndCountAnim(sCurrentStampNum, () => {

            // 後でカウントするのは無駄なので、ここでカウントを上げる
            if (mbrLessonButtonVocal.GetRemaindLessonCount() > 1)
            {
                s_TargetCard.spLesson.vocalLessonsCount += 1;
            }
            else if (mbrLessonButtonDance.GetRemaindLessonCount() > 0)
            {
                s_TargetCard.spLesson.danceLessonsCount += 1;
            }
            else if (mbrLessonButtonVisual.GetRemaindLessonCount() > 0)
            {
                s_TargetCard.spLesson.visualLessonsCount += 1;
            }            

            // サイリューム数を算出する
            scheduleBookObject.UpdateIdolStatesUi(s_TargetCard, false);

            SetActiveLessonButton();

            // 全てのスタンプ終了しているか確認
            if ( (sNormalLessonNum - sCurrentStampNum) <= 1 )
            {
                cbCompleted();
            }
       });

        // Raised right after the animation starts, not in its callback, so the scheduling check
        // below sees the next count.
        mbrTutorialStampCount++;

        // Schedules the next press while presses remain; with 12 normal menus the last press is
        // made with count 11, after which the count becomes 12 and scheduling stops.
        if ( (sNormalLessonNum - mbrTutorialStampCount) > 0 )
        {
            HpWait.WaitSeconds( c_TUTORIAL_STAMPED_DELAY_TIME, () => TutorialPressStamped(cbCompleted) );
        }
    }

    /// <summary>
    /// 対象カードの情報取得
    /// </summary>
    /// <returns></returns>
    public HpUserCard GetTargetUserCard() { return s_TargetCard; }

    /// <summary>
    /// Exposes the card's cell list; the total completed count indexes the next cell in it.
    /// </summary>
    public List<HpMasterSpLessonCells> GetLessonCellList() { return mbrSpLessonCellList; }

    public HpButtonEX GetTutorialTargetLessonButton()
    {
        // The vocal button is the one the tutorial points at.
        return mbrLessonButtonVocal.GetComponent<HpButtonEX>();
    }

    /// <summary>
    ///  特別レッスンメニュー一覧を取得
    /// </summary>
    /// <param name="eLessonType"></param>
    /// <returns></returns>
    public List<HpMasterSpLessonMenus> FindLessonMenuList(HpDef.eSP_LESSON_TYPE eLessonType)
    {
        // ALL returns the stored list itself, so changes made by a caller affect the screen; every
        // other type returns a new filtered list.
        switch (eLessonType)
        {
            case HpDef.eSP_LESSON_TYPE.ALL:
                return mbrSpLessonMenuList;
            case HpDef.eSP_LESSON_TYPE.LIMITBREAK:
                // LIMITBREAK selects by each menu's own limit-break flag, not by its lesson type.
                return mbrSpLessonMenuList.Where(pMenu => pMenu.CheckLimitBreakingMenu()).ToList();
            default:
                return mbrSpLessonMenuList.Where(pMenu => pMenu.GetLessonType() == eLessonType).ToList();
        }
    }

    /// <summary>
    /// 通常レッスン（リミットブレイクメニュー以外）を取得
    /// </summary>
    /// <param name="eLessonType"></param>
    /// <returns></returns>
    public List<HpMasterSpLessonMenus> FindNormalLessonMenuList(HpDef.eSP_LESSON_TYPE eLessonType)
    {
        //リミットブレイクメニューを取得しない為に、全取得後に弾く
        //（ALLはHpMaster/spLessonMenuにリミットブレイクがないので問題ない）
        var tMenus = FindLessonMenuList(eLessonType);
        // Drops limit-break menus; the count of all normal menus is the number of lessons needed
        // before the limit-break button replaces the type buttons.
        return tMenus.Where(pMenu => pMenu.CheckLimitBreakingMenu() == false).ToList();
    }

    // 特別レッスンの実施回数
    public int GetTotalLessonedCount(HpDef.eSP_LESSON_TYPE eLessonType)
    {
        // Counts come from the card's lesson data, which UpdateSpLessonData refreshes after each
        // reply and the tutorial raises locally.
        switch (eLessonType)
        {
            case HpDef.eSP_LESSON_TYPE.VOCAL:
                return s_TargetCard.spLesson.vocalLessonsCount;
            case HpDef.eSP_LESSON_TYPE.DANCE:
                return s_TargetCard.spLesson.danceLessonsCount;
            case HpDef.eSP_LESSON_TYPE.VISUAL:
                return s_TargetCard.spLesson.visualLessonsCount;
            case HpDef.eSP_LESSON_TYPE.ALL:
                return s_TargetCard.spLesson.vocalLessonsCount + s_TargetCard.spLesson.danceLessonsCount + s_TargetCard.spLesson.visualLessonsCount;
            case HpDef.eSP_LESSON_TYPE.LIMITBREAK:
                // Limit-break lessons are counted as whatever exceeds the normal menu count: with
                // 12 normal menus and 14 lessons in total it returns 2, and before every normal
                // lesson is done it returns 0.
                if (IsCompletedNormalLesson() == true)
                {
                    int tNormalLessonCount = FindNormalLessonMenuList(HpDef.eSP_LESSON_TYPE.ALL).Count;
                    int tTotalLessonCount = GetTotalLessonedCount(HpDef.eSP_LESSON_TYPE.ALL);
                    return (tTotalLessonCount - tNormalLessonCount);
                }
                else
                {
                    return 0;	// リミットブレイクレッスン以外は0を返す
                }
        }
        // Any other type value counts as zero.
        return 0;
    }

    /// <summary>
    /// 現在の選択しているレッスン画面のカードの基本値を取得
    /// </summary>
    /// <param name="eLessonType"></param>
    /// <returns></returns>
    public int GetCurrentCardParam(HpDef.eSP_LESSON_TYPE eLessonType)
    {
        // Base stat of the card at its current level for one type; any other type gives 0.
        switch (eLessonType)
        {
            case HpDef.eSP_LESSON_TYPE.VOCAL:
                return s_TargetCard.CalculateVocal(s_TargetCard.level);
            case HpDef.eSP_LESSON_TYPE.DANCE:
                return s_TargetCard.CalculateDance(s_TargetCard.level);
            case HpDef.eSP_LESSON_TYPE.VISUAL:
                return s_TargetCard.CalculateVisual(s_TargetCard.level);
        }
        return 0;
    }

    /// <summary>
    /// 全通常レッスンが完了しているか
    /// </summary>
    /// <returns></returns>
    public bool IsCompletedNormalLesson()
    {
        // True once the total lesson count reaches the normal menu count, for example 12 lessons
        // against 12 normal menus; this switches the screen to the limit-break button.
        int tNormalLessonCount = FindNormalLessonMenuList(HpDef.eSP_LESSON_TYPE.ALL).Count;
        int tTotalLessonCount = GetTotalLessonedCount(HpDef.eSP_LESSON_TYPE.ALL);

        return tNormalLessonCount <= tTotalLessonCount;
    }

    /// <summary>
    /// 次に開くレッスンに必要な必要メモがメモ所持しているか
    /// </summary>
    /// <param name="eLessonType"></param>
    /// <returns></returns>
    public bool IsEnoughMemoNextLessonMenu(HpDef.eSP_LESSON_TYPE eLessonType)
    {
        // A type's completed count is the index of its next menu: with 3 vocal lessons done, the
        // fourth vocal menu's conditions are checked.
        int tLessonIndex = GetTotalLessonedCount(eLessonType);
        int tLessonMenuCount = FindLessonMenuList(eLessonType).Count;
        // No further menu of this type exists, so there is nothing left to afford.
        if (tLessonMenuCount <= tLessonIndex)    // レッスン終了している場合
        {
            return false;
        }

        HpUserItems tUserItems = HpUserData.GetUserItems();

        List<HpMasterSpLessonMenuCond> tCondList = GetMenuCondList(eLessonType, tLessonIndex);
        // Every condition must be met: one item held in a smaller quantity than required makes the
        // result false, while an empty condition list gives true.
        for (int index = 0; index < tCondList.Count; ++index)
        {
            int tQuantity = tUserItems.GetItemQuantity(tCondList[index].itemId);
            if (tCondList[index].quantity > tQuantity)
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// レッスンの未解放条件の検索
    /// </summary>
    /// <param name="sCellCondSetId"></param>
    /// <returns>未解放条件が1つでもあった場合。Nullを返す際はすべて解放されてる</returns>
    public HpMasterSpLessonCellCond SearchUnReleaseCellConditions(int sCellCondSetId)
    {
        // Conditions are checked in list order and the first unmet one is returned; LEVEL
        // conditions compare the card level, every other type compares the card's limit break
        // count.
        List<HpMasterSpLessonCellCond> pMstSpLessonsCellConds = HpDef.FindCellConditionsList(sCellCondSetId);
        foreach (HpMasterSpLessonCellCond pCellCond in pMstSpLessonsCellConds)
        {
            if (pCellCond.GetCellConditionsType() == HpDef.eCELL_COND_TYPE.LEVEL) // レベル
            {
                // Equal counts as met: level 30 satisfies a required value of 30.
                if (s_TargetCard.level >= pCellCond.requiringValue)
                {
                    continue;
                }
                else
                {
                    return pCellCond;
                }
            }
            else // リミットブレイクカウント
            {
                if (s_TargetCard.limitBreakingsCount >= pCellCond.requiringValue)
                {
                    continue;
                }
                else
                {
                    return pCellCond;
                }
            }
        }
        return null;
    }
    /// <summary>
    /// メニューの必要メモ（条件）一覧を取得
    /// </summary>
    /// <param name="eLessonType"></param>
    /// <param name="sLessonIndex"></param>
    /// <returns></returns>
    public List<HpMasterSpLessonMenuCond> GetMenuCondList(HpDef.eSP_LESSON_TYPE eLessonType, int sLessonIndex)
    {
        // The index must be below the type's menu count, or the list indexer throws;
        // IsEnoughMemoNextLessonMenu checks this before calling.
        List<HpMasterSpLessonMenus> tMenuList = I.FindLessonMenuList(eLessonType);

        int tConditionSetId = tMenuList[sLessonIndex].conditionSetId;
        return GetMenuCondList(tConditionSetId);
    }
    /// <summary>
    ///  メニューの必要メモ（条件）一覧を取得
    /// </summary>
    /// <param name="sCondSetId"></param>
    /// <returns></returns>
    public List<HpMasterSpLessonMenuCond> GetMenuCondList(int sCondSetId)
    {
        // Scans every set-to-condition relation row and collects the condition of each row in the
        // requested set, in relation-list order; a set without rows gives an empty list, and a
        // condition id absent from the dictionary makes its indexer throw.
        Dictionary<int, HpMasterSpLessonMenuCond> tDict = HpMasterManager.GetMasterData<HpMasterSpLessonMenuCond>();
        List<HpMasterSpLessonMenuCondSetRelations> tRelationList = HpMasterManager.GetMasterData<HpMasterSpLessonMenuCondSetRelations>().Values.ToList();
        List<HpMasterSpLessonMenuCond> tCondList = new List<HpMasterSpLessonMenuCond>();
        for (int index = 0; index < tRelationList.Count; ++index)
        {
            if (sCondSetId == tRelationList[index].conditionSetId)
            {
                int tMasterCondId = tRelationList[index].conditionId;
                tCondList.Add(tDict[tMasterCondId]);
            }
        }
        return tCondList;
    }

    /// <summary>
    /// レッスンで獲得できる報酬一覧を取得
    /// </summary>
    /// <param name="sCellId"></param>
    /// <returns></returns>
    public List<HpMasterSpLessonCellRewards> GetRewardList(int sCellId)
    {
        // Filters all reward master rows by cell id; an unknown cell gives an empty list.
        List<HpMasterSpLessonCellRewards> tRewardList = HpMasterManager.GetMasterData<HpMasterSpLessonCellRewards>().Values.ToList();

        return tRewardList.Where(pReward => pReward.cellId == sCellId).ToList();

    }

    /// <summary>
    /// レッスンテキストの色を取得
    /// </summary>
    /// <param name="eLessonType"></param>
    /// <returns></returns>
    public Color GetTextColor(HpDef.eSP_LESSON_TYPE eLessonType)
    {
        // Gray is the fallback for types without their own color, such as LIMITBREAK and ALL.
        Color tColor = c_GRAY_TEXT_COLOR;

        switch (eLessonType)
        {
            case HpDef.eSP_LESSON_TYPE.VOCAL:
                tColor = c_VOCAL_TEXT_COLOR;
                break;
            case HpDef.eSP_LESSON_TYPE.DANCE:
                tColor = c_DANCE_TEXT_COLOR;
                break;
            case HpDef.eSP_LESSON_TYPE.VISUAL:
                tColor = c_VISUAL_TEXT_COLOR;
                break;
        }

        // Scales the 0–255 channels to Unity's 0–1 range; this Color constructor sets alpha to
        // one.
        return new Color(tColor.r / 255f, tColor.g / 255f, tColor.b / 255f);
    }

    /// <summary>
    /// 次のレッスンCellのConditionSetIdを返す
    /// </summary>
    /// <returns></returns>
    public int GetNextLessonCellCondSetId()
    {
        // The next cell is the one at the total completed count; after the last lesson the index
        // is clamped to the last cell, so with 15 cells and 15 lessons done it returns the set of
        // cell index 14.
        int tCurrLessonCount = GetTotalLessonedCount( HpDef.eSP_LESSON_TYPE.ALL );
        if ( tCurrLessonCount >= mbrSpLessonCellList.Count )
        {
            // 最後のレッスンまで到達してて、次のレッスンを開くケースはない
            // レッスン終了後のため、指定されてるConditionSetは放置でよい
            tCurrLessonCount = mbrSpLessonCellList.Count - 1;
        }

        return mbrSpLessonCellList[tCurrLessonCount].conditionSetId;
    }

    #endregion

    #region Private Function

    /// <summary>
    /// エラーチェック
    /// </summary>
    private void ErrorCheckObject()
    {
    }

    /// <summary>
    /// メニューとレッスンセルの一覧を初期化する
    /// </summary>
    private void InitLessonMenuAndCellList()
    {
        // Both lists are replaced: menus come from the card, cells from the lesson id of the
        // card's master row.
        mbrSpLessonMenuList.Clear();
        mbrSpLessonMenuList = s_TargetCard.GetSpLessonMenuList();

        // ユーザーカード = アイドルに紐づける「SPレッスンセルの情報」を取得（マスター）
        mbrSpLessonCellList.Clear();
        mbrSpLessonCellList = HpDef.GetSpLessonCellDictBySpLessonId(s_TargetCard.GetMasterCard().spLessonId).Values.ToList();
    }

    /// <summary>
    /// 表示するUIを切り替える
    /// </summary>
    void SetActiveUI(GameObject pNextUi)
    {
        // Hides the previous panel before showing the next; passing null hides all panels, as
        // between the start effect and the character animation.
        if (mbrCurrentShowUi != null)
        {
            mbrCurrentShowUi.SetActive(false);
        }
        if (pNextUi != null)
        {
            pNextUi.SetActive(true);
        }

        mbrCurrentShowUi = pNextUi;
    }

    /// <summary>
    /// レッスン開始の演出を行う
    /// </summary>
    void StartLessonStartEffect()
    {
        // First stage of the effect chain; the state is set before the panel appears so the skip
        // button acts on this stage.
        mbrLessonState = eLESSON_STATE.LESSON_START;

        lessonTargetchibiChara.transform.localPosition = c_CHIBICHARA_LESSON_POS;

        SetActiveUI(lessonStartUi.gameObject);

        // The skip button is shown for the whole effect chain and removed again before the reward
        // dialog.
        lessonSkipButton.gameObject.SetActive(true);
        // When the opening effect finishes, the panel is hidden and the character animation
        // begins.
        lessonStartUi.PlayLessonStartEffet(mbrSelectedLessonType, () =>
        {
            SetActiveUI(null);

            StartChibiCharaLesson();
        });
    }

    /// <summary>
    /// キャラクターのレッスンアニメーションを開始する
    /// </summary>
    void StartChibiCharaLesson()
    {
        // Any cut-ins still present are destroyed before the animation plays.
        mbrLessonState = eLESSON_STATE.LESSON_ANIMATUIN;

        DestorySupportCutIn();

        nowLessonLabel.SetActive(true);

        // Swaps the type icon, tints it with the type color and resizes it to the new sprite.
        nowLessonTypeIcon.sprite = nowLessonTypeIconSprites[(int)mbrSelectedLessonType];
        nowLessonTypeIcon.color = GetTextColor(mbrSelectedLessonType);
        nowLessonTypeIcon.SetNativeSize();
        
        mbrLessonSe = PlayLessonSeByLessonType(mbrSelectedLessonType);

        // Only the target character's animation end continues the chain; the supporters'
        // animations get no callback.
        lessonTargetchibiChara.PlayLessonAnim(mbrSelectedLessonType, StartLessonEndEffect);
        rightSupporterChibiChara.PlayLessonAnim(mbrSelectedLessonType, null);
        leftSupporterChibiChara.PlayLessonAnim(mbrSelectedLessonType, null);
    }

    /// <summary>
    /// レッスン終了の演出を行う
    /// </summary>
    void StartLessonEndEffect()
    {
        mbrLessonState = eLESSON_STATE.LESSON_END;

        // Null when the lesson type has no sound.
        if (mbrLessonSe != null)
        {
            mbrLessonSe.Stop();
        }

        SetActiveUI(lessonEndUi.gameObject);

        lessonEndUi.PlayLessonEndEffect(mbrSelectedLessonType);

        nowLessonLabel.SetActive(false);

        // The end animation varies with whether the reply listed any supporters.
        bool isExistSupporter = mbrSupporterList.Count > 0;
        lessonTargetchibiChara.PlayLessonEndAnim(isExistSupporter);
        rightSupporterChibiChara.PlayLessonEndAnim(isExistSupporter);
        leftSupporterChibiChara.PlayLessonEndAnim(isExistSupporter);
    }

    /// <summary>
    /// レッスン演出を終了し、レッスン画面に戻す
    /// </summary>
    void EndAllLessonEffect()
    {
        // Returns to the top panel and starts the stamp and count-up animation; SkipLessonEffect
        // calls this in the LESSON_END state.
        mbrLessonState = eLESSON_STATE.STAMP_AND_COUNTING;

        lessonEndUi.StopLessonEndEffect();

        rightSupporterChibiChara.HideChibiChara();
        leftSupporterChibiChara.HideChibiChara();

        SetActiveUI(lessonTopUi);
        // Refreshes the buttons from the counts the reply updated.
        SetActiveLessonButton();
        // For a costume-change lesson the system UI stays hidden until EndCardChangeEffect.
        SetActiveSystemUi(!mbrDoCostumeChangeLesson);

        lessonTargetchibiChara.transform.localPosition = c_CHIBICHARA_DEFAULT_POS;
        lessonTargetchibiChara.PlaySpeakIdleAnim();
        // Shrinks the character's parent to 0.95, the size used once a lesson has ended.
        lessonTargetchibiChara.transform.parent.localScale = c_CHIBICHARA_PARENT_SCALE;

        background.transform.localScale = Vector3.one;

        // サイリューム数を算出
        scheduleBookObject.UpdateIdolStatesUi(s_TargetCard, false);

        // スタンプおしておしてあとの数値をカウントアップするアニメーション
        scheduleBookObject.OrderStampedAndCountingAnim(CbEndStampedAndCountingAnim);
    }


    #region Skip method

    /// <summary>
    /// レッスン演出をスキップする
    /// </summary>
    void SkipLessonEffect()
    {
        // Each press cuts short the current stage and jumps ahead: the start, cut-in and animation
        // stages go to the end effect when no later support cut-in is due, LESSON_END goes to the
        // stamp animation, and STAMP_AND_COUNTING finishes that animation at once.
        switch (mbrLessonState)
        {
            case eLESSON_STATE.LESSON_START:

                lessonStartUi.StopEffect();
                TemporaryDisableSkipButton();

                // サポートカットイン条件を確認
                if (mbrSupporterList.Count <= 0)
                {
                    // With no supporters no cut-in follows, so the chain jumps straight to the end
                    // effect.
                    InitProcessingAtSkipping();
                }

                break;

            case eLESSON_STATE.SUPPORT_CUTIN_FIRST:

                mbrFirstSupportCutIn.StopEffect();
                TemporaryDisableSkipButton();

                // With one supporter no second cut-in follows.
                if (mbrSupporterList.Count <= 1)
                {
                    InitProcessingAtSkipping();
                }

                break;

            case eLESSON_STATE.SUPPORT_CUTIN_SECOND:

                mbrSecondSupportCutIn.StopEffect();
                TemporaryDisableSkipButton();
                InitProcessingAtSkipping();

                break;
            case eLESSON_STATE.LESSON_ANIMATUIN:

                TemporaryDisableSkipButton();

                // キャラクターのアニメーションを止める
                InitProcessingAtSkipping();

                break;
            case eLESSON_STATE.LESSON_END:

                // Does not hide the skip button, so one more press can skip the stamp animation.
                EndAllLessonEffect();

                break;
            case eLESSON_STATE.STAMP_AND_COUNTING:

                // レッスン画面のタップブロックは覆い被さっているので、演出のスキップをしても反応しない

                scheduleBookObject.SkipStampedAndCountingAnim(CbEndStampedAndCountingAnim);
                // Set to NON so a further press does nothing.
                mbrLessonState = eLESSON_STATE.NON;
                break;
        }
    }

    /// <summary>
    /// 多重処理防止で、何回かスキップしたら処理が呼び出されないよう一旦SkipButtonを止める
    /// </summary>
    private void TemporaryDisableSkipButton()
    {
        // Hidden first so rapid presses cannot run the same stage twice.
        lessonSkipButton.gameObject.SetActive(false);

        // 演出スキップボタン菅理の処理もスキップ時間を止める
        HpWait.StopAll();

        // StopAll cancels every pending HpWait, including an earlier re-show of this button and
        // the tutorial stamp chain, before scheduling a new re-show after 0.8 seconds.
        HpWait.WaitSeconds(c_LESSON_EFFECT_SKIP_DELAY_TIME, () =>
        {
            lessonSkipButton.gameObject.SetActive(true);
        });
    }

    /// <summary>
    /// レッスン、サポートカットインをスキップしたときの対応
    /// </summary>
    private void InitProcessingAtSkipping()
    {
        // キャラクター
        if (mbrSupporterList.Count > 0)
        {
            // Shows the supporters the skipped cut-ins would have brought in: the left one for one
            // or more supporters, the right one for two or more.
            SetUpChibiChara(leftSupporterChibiChara);
            leftSupporterChibiChara.PlayIdleAnim();
        }

        if (mbrSupporterList.Count > 1)
        {
            SetUpChibiChara(rightSupporterChibiChara);
            rightSupporterChibiChara.PlayIdleAnim();
        }

        DestorySupportCutIn();

        // Ends with the normal end stage, so a skip joins the chain at the same point as an
        // uninterrupted lesson.
        StartLessonEndEffect();
    }

    #endregion
    
    /// <summary>
    /// 所定の条件を満たしている時、カードを変身させる。
    /// </summary>
    private void StartCardChangeEffect()
    {
        // Fades out the BGM over bgmFadeOutTime seconds before the change effect plays.
        HpUIAudioPlayer.StopBgm( bgmFadeOutTime );
        changeEffect.PlayChangeEffect(s_TargetCard, mbrCardChengeSet, () => {
            EndCardChangeEffect();
        });
    }

    /// <summary>
    /// 変身演出終了時
    /// </summary>
    private void EndCardChangeEffect()
    {
        // Drops the change set once the effect is done; system UI returns and the stat and
        // change-count displays are refreshed with the changed card.
        mbrCardChengeSet = null;
        SetActiveSystemUi( true );
        scheduleBookObject.UpdateIdolStatesUi(s_TargetCard, true);
        scheduleBookObject.UpdateChangeCountUi(s_TargetCard);

        DisplayReceivedPresentDialog();
    }

    /// <summary> 報酬受取ダイアログを表示する </summary>
    private void DisplayReceivedPresentDialog()
    {
        // Lesson-only controls are removed before any dialog opens.
        lessonSkipButton.gameObject.SetActive(false);
        touchBlocker.SetActive(false);

        // チュートリアル用
        if ( HpTutorialManager.IsInTutorial() )
        {
            // In the tutorial, flow continues through the tutorial manager instead of a reward
            // dialog.
            specialLessonTutorialManager.CheckTutorial();
            return;
        }

        // レッスン完了数に応じて限界突破レッスン報酬受取ダイアログの
        // パラメータを設定する
        int releaseUserCardSpLessonCount = GetTotalLessonedCount(HpDef.eSP_LESSON_TYPE.ALL) - 1;
        // Completed count minus one indexes the cell just finished: after the third lesson this is
        // cell index 2.
        int cellId = (int)mbrSpLessonCellList[releaseUserCardSpLessonCount].keyId;
        List<HpMasterSpLessonCellRewards> rewardDataList = GetRewardList(cellId);

        if (rewardDataList != null && rewardDataList.Count > 0)
        {
            // Only the first reward decides the dialog; a song reward opens the release-song
            // dialog when the reply released at least one song.
            HpDef.eMAJOR_ITEM major = HpDef.SearchItemMajorTypeEnum(rewardDataList[0].itemType);

            if ( major == HpDef.eMAJOR_ITEM.SONG )
            {
                if (mbrReleaseSongList.Count > 0)
                {
                    HpDialogReleaseSong.SetInputParam(mbrReleaseSongList[0].id, mbrClearedMissions.ReqMissionAchieveDialog);
                    HpUIManager.ReqDialog(HpDef.eDIALOGPATHTYPE.RELEASE_SONG);
                }
            }
            else if (rewardDataList[0].itemId == 40000)
            {
                // A first reward with item id 40000 opens the SP performance release dialog for
                // the card.
                HpDialogSpPerformanceRelease.SetUserCard(s_TargetCard);
                HpDialogSpPerformanceRelease.SetCloseCallback(mbrClearedMissions.ReqMissionAchieveDialog);
                HpUIManager.ReqDialog(HpDef.eDIALOGPATHTYPE.SP_PERFORMANCE_RELEASE);
            }
            else if ( rewardDataList[0].itemId == 80000 )
            {
                // ライブ衣装報酬の場合
                HpDialogReleaseLiveCostume.SetInputParameter( s_TargetCard );
                // A first reward with item id 80000 opens the live costume release dialog for the
                // card.
                HpUIManager.ReqDialog( HpDef.eDIALOGPATHTYPE.RELEASE_LIVE_COSTUME );
            }
            else if ( mbrDoCostumeChangeLesson == false )
            {
                // Other rewards from a lesson without costume change go to the present dialog; a
                // costume-change lesson shows the changed-idol dialog instead.
                HpDialogSpecialLessonPresent.SetDisplayParam(rewardDataList, HpDialogSpecialLessonPresent.eDIALOG_TYPE.RECEIVE_REWARD, mbrClearedMissions.ReqMissionAchieveDialog);
                HpUIManager.ReqDialog(HpDef.eDIALOGPATHTYPE.SPECIAL_LESSON_PRESENT);
            }
            else
            {
                HpDialogSpecialLessonChangedIdol.SetChangedIdolData(s_TargetCard);
                HpDialogSpecialLessonChangedIdol.SetCloseCallback(mbrClearedMissions.ReqMissionAchieveDialog);
                HpUIManager.ReqDialog(HpDef.eDIALOGPATHTYPE.SPECIAL_LESSON_CHANGED_IDOL);
            }
        }
        else
        {
            // Without rewards the mission dialog is requested directly.
            mbrClearedMissions.ReqMissionAchieveDialog();
        }
    }

    /// <summary>
    /// キャラクターを作成、初期化を行う
    /// </summary>
    /// <param name="sCharacterId">アイドルマスターのID</param>
    /// <param name="pChara">作成したキャラクター格納先</param>
    /// <param name="pCallback">呼び出し処理</param>
    private void InitChibiChara(int sCharacterId, HpScreenSpecialLessonChara pChara, Action pCallback)
    {
        // Loads the character for the given id; once ready it is disabled, and pCallback, when
        // given, reports completion to the caller's load counter.
        pChara.Initialize(sCharacterId, () => {

            // 演出が始まるまでは非表示
            pChara.SetEnabled(false);

            if (pCallback != null)
            {
                pCallback();
            }
        });
    }

    // キャラクターを表示状態にする
    private void SetUpChibiChara( HpScreenSpecialLessonChara pChara )
    {
        // Undoes the hidden state left by InitChibiChara.
        pChara.gameObject.SetActive( true );
        pChara.SetEnabled( true );
    }


    /// <summary>
    /// 受け取ったレッスン報酬を、所持アイテムに加算する
    /// </summary>
    /// <param name="pResItemList">更新内容</param>
    private void UpdateUserItem(List<HpResponseItemSub> pResItemList)
    {
        // Converts each reply item entry and passes the whole list to the user item store in one
        // Update call.
        List<HpUserItem> tList = new List<HpUserItem>();
        foreach (HpResponseItemSub pResItem in pResItemList)
        {
            tList.Add(new HpUserItem(pResItem.id, pResItem.itemId, pResItem.quantity, pResItem.endAt));
        }
        HpUserData.GetUserItems().Update( tList, false );
    }

    /// <summary>
    /// UI表示::HpUIScreenTitle
    /// </summary>
    private void SetActiveSystemUi(bool bActive)
    {
        // The title and the system UI parent are toggled together; the title's active state is
        // what cbPressBackButton checks.
        mbrScreenTitle.gameObject.SetActive(bActive);
        systemUiParent.SetActive(bActive);
    }

    /// <summary>
    /// サポート演出（カットイン）を削除する
    /// </summary>
    private void DestorySupportCutIn()
    {
        // Each cut-in is destroyed only when its field is set.
        if (mbrFirstSupportCutIn != null)
        {
            Destroy(mbrFirstSupportCutIn.gameObject);
        }
        if (mbrSecondSupportCutIn != null)
        {
            Destroy(mbrSecondSupportCutIn.gameObject);
        }
    }

    #region 特別レッスンボタン作成
    /// <summary>
    /// レッスンボタンを生成
    /// </summary>
    private void CreateLessonButton()
    {
        // Each type button is loaded under its own parent; the limit-break button shares the lower
        // parent with visual.
        mbrLessonButtonVocal    = HpSpecialLessonButton.LoadLessonButton(lessonButtonParentUpper, HpDef.eSP_LESSON_TYPE.VOCAL);
        mbrLessonButtonDance    = HpSpecialLessonButton.LoadLessonButton(lessonButtonParentMiddle, HpDef.eSP_LESSON_TYPE.DANCE);
        mbrLessonButtonVisual   = HpSpecialLessonButton.LoadLessonButton(lessonButtonParentLower, HpDef.eSP_LESSON_TYPE.VISUAL);

        // リミットブレイクライブボタン
        mbrLessonButtonLimitBreak = HpSpecialLessonButton.LoadLessonButton(lessonButtonParentLower, HpDef.eSP_LESSON_TYPE.LIMITBREAK);
    }

    /// <summary>
    /// ボタンのコールバック設定
    /// </summary>
    private void SetButtonCallback()
    {
        // HelpButtonクリック時のコールバック処理
        helpButton.OnClickUp(CbPressHelpButton);

        // 演出スキップボタンクリック時のコールバック処理
        lessonSkipButton.OnClickUp(SkipLessonEffect);

        // レッスンボードを開く
        openLessonBoardButton.OnClickUp(() => {
            HpUIManager.ReqDialog(HpDef.eDIALOGPATHTYPE.SPECIAL_LESSON_BOARD);
        });

        // 所持メモ確認ボタンをクリック
        possessionMemoButton.OnClickUp(() =>
        {
            HpUIManager.ReqDialog(HpDef.eDIALOGPATHTYPE.SPECIAL_LESSON_POSSESSION_MEMO);
        });

        // 各レッスン系ボタンをクリック
        mbrLessonButtonVocal.SetOnClickUpCallback(() =>
        {
            cbPressLessonButton(HpDef.eSP_LESSON_TYPE.VOCAL);
        });

        mbrLessonButtonDance.SetOnClickUpCallback(() =>
        {
            cbPressLessonButton(HpDef.eSP_LESSON_TYPE.DANCE);
        });

        mbrLessonButtonVisual.SetOnClickUpCallback(() =>
        {
            cbPressLessonButton(HpDef.eSP_LESSON_TYPE.VISUAL);
        });

        // The limit-break button starts whichever limit-break menu comes next.
        mbrLessonButtonLimitBreak.SetOnClickUpCallback(() => 
        {
            List<HpMasterSpLessonMenus> tMenuList = FindLessonMenuList(HpDef.eSP_LESSON_TYPE.LIMITBREAK);
            int nextIndex = GetTotalLessonedCount(HpDef.eSP_LESSON_TYPE.LIMITBREAK);

            //配列の要素数を超えないよう。配列の要素数-1を最大値としてインデックスを決定。
            nextIndex = Mathf.Min(nextIndex, tMenuList.Count - 1);

            // Clamped index: with 3 limit-break menus and 5 completed, index 2 is used. The
            // request goes through that menu's own lesson type, so cbPressLessonButton checks that
            // type's list and count.
            cbPressLessonButton(tMenuList[nextIndex].GetLessonType());
        });
    }

    /// <summary>
    /// レッスンボタンの表示系
    /// </summary>
    private void SetActiveLessonButton()
    {
        // Normal and limit-break buttons never show together: once the total count reaches the
        // normal menu count, only the limit-break button is shown and updated.
        bool bLimitBreakLessonOpened = IsCompletedNormalLesson();

        // レッスンボタンの更新
        mbrLessonButtonVocal.gameObject.SetActive(!bLimitBreakLessonOpened);
        mbrLessonButtonDance.gameObject.SetActive(!bLimitBreakLessonOpened);
        mbrLessonButtonVisual.gameObject.SetActive(!bLimitBreakLessonOpened);
        mbrLessonButtonLimitBreak.gameObject.SetActive(bLimitBreakLessonOpened);

        if (!bLimitBreakLessonOpened)
        {
            mbrLessonButtonVocal.UpdateButtonUi(false, HpDef.eSP_LESSON_TYPE.VOCAL);
            mbrLessonButtonDance.UpdateButtonUi(false, HpDef.eSP_LESSON_TYPE.DANCE);
            mbrLessonButtonVisual.UpdateButtonUi(false, HpDef.eSP_LESSON_TYPE.VISUAL);
        }
        else
        {
            mbrLessonButtonLimitBreak.UpdateButtonUi(false, HpDef.eSP_LESSON_TYPE.LIMITBREAK);
        }
    }
#endregion

    /// <summary>
    /// レッスンタイプごとに再生する音を再生する
    /// </summary>
    /// <returns>レッスンSE</returns>
    HpAudioSource PlayLessonSeByLessonType(HpDef.eSP_LESSON_TYPE eLessonType)
    {
        // Each normal type has its own sound cue.
        switch (eLessonType)
        {
            case HpDef.eSP_LESSON_TYPE.VOCAL:
                return HpUIAudioPlayer.PlayAnimationSe(HpAcbManager.eANIMATION_SE_CUE_ID.SE_ANI_SPLS_005_3);
            case HpDef.eSP_LESSON_TYPE.DANCE:
                return HpUIAudioPlayer.PlayAnimationSe(HpAcbManager.eANIMATION_SE_CUE_ID.SE_ANI_SPLS_005_2);
            case HpDef.eSP_LESSON_TYPE.VISUAL:
                return HpUIAudioPlayer.PlayAnimationSe(HpAcbManager.eANIMATION_SE_CUE_ID.SE_ANI_SPLS_005);
        }
        // LIMITBREAK and ALL play no sound.
        return null;
    }

    /// <summary>
    /// 特別レッスンを受講要求
    /// </summary>
    /// <param name="eLessonType"></param>
    private void RequestDoSpLesson(HpDef.eSP_LESSON_TYPE eLessonType)
    {
        // Stored before the request so every effect stage shows this type.
        mbrSelectedLessonType = eLessonType;

        // Type name for the request, picked from c_LessonTypeStringArray by the enum's integer
        // value.
        string tLessonType = c_LessonTypeStringArray[(int)eLessonType];

        // The next cell is the one at the total completed count; with 4 lessons done, cell index 4
        // is requested.
        int tLessonIndex = GetTotalLessonedCount(HpDef.eSP_LESSON_TYPE.ALL);
        int tCellId = (int)mbrSpLessonCellList[tLessonIndex].keyId;

        if ( HpTutorialManager.IsInTutorial() )
        {
            HpTutorialManager.eTUTORIAL tTutorial = HpTutorialManager.I.GetTutorialState();
            HpRequestTutorialDoSpLesson tRequest = new HpRequestTutorialDoSpLesson();
            tRequest.userCardId = s_TargetCard.id;
            // Tutorial requests send the next tutorial state and use the first lesson API in the
            // IDOL_STORY state, the second otherwise.
            tRequest.status     = (int)tTutorial+1;
            HpAPIDef.eAPITYPE tAPIType = (tTutorial == HpTutorialManager.eTUTORIAL.IDOL_STORY ? HpAPIDef.eAPITYPE.TUTORIAL_SP_LESSON_FIRST : HpAPIDef.eAPITYPE.TUTORIAL_SP_LESSON_SECOND );
            HpAPIManager.ReqAPI<HpResponseTutorialDoSpLesson>( tAPIType, cbResponseDoSpLesson, tRequest );
        }
        else
        {
            HpRequestDoSpLesson tRequest = new HpRequestDoSpLesson();
            tRequest.user_id = HpDef.GetUserID();
            tRequest.userCardId = s_TargetCard.id;
            tRequest.cell_id = tCellId;
            tRequest.type = tLessonType;
            HpAPIManager.ReqAPI<HpResponseDoSpLesson>(HpAPIDef.eAPITYPE.DO_SP_LESSON, cbResponseDoSpLesson, tRequest);
        }
    }

    #endregion

    #region コールバック処理

    /// <summary>
    /// コールバック処理：ロード
    /// </summary>
    private void CbOnLoading()
    {
        // Handles each loading state: REQUEST issues the four loads once and moves to WAIT, WAIT
        // does nothing, END completes the loading screen.
        if ( mbrLoadingState == eLOADING_STATE.REQUEST )
        {
            mbrLoadingState = eLOADING_STATE.WAIT;

            int sCount = 0;

            // Each load callback decrements the counter and the state becomes END when it reaches
            // zero; the counter is raised before each request and reaches 4 after the last.
            Action pCount = () => {
                sCount--;

                if (sCount == 0) {
                    mbrLoadingState = eLOADING_STATE.END;
                }
            };

            sCount += 1;
            HpUIAudioPlayer.RequestBgm(
                HpUIAudioPlayer.eBGM_TYPE.BGM,
                pCount,
                this.gameObject.name );

            sCount += 1;
            InitChibiChara(s_TargetCard.GetMasterCard().characterId, lessonTargetchibiChara, pCount);

            sCount += 1;
            HpDescriptionSet.CreateList(HpDescriptionSet.eDESCRIPTION_TYPE.SP_LESSON, (List<HpDescriptionSet> pDescriptionSetList) => {
                mbrDescriptionSetList = pDescriptionSetList;
                pCount();
            });

            sCount += 1;
            List<string> reqBundleResources = new List<string>();
            reqBundleResources.Add(c_NORMAL_BACKGROUND_NAME);
            HpSpriteManager.RequestSprites(
                reqBundleResources,
                (sprites) => {
                    // One path is requested, so only the first returned sprite is used.
                    background.GetComponent<Image>().sprite = sprites[0];
                    pCount();
                },
                "HpScreenSpecialLesson",
                string.Empty, true);
        }
        else if ( mbrLoadingState == eLOADING_STATE.END )
        {
            HpLoadingManager.SetProgress(1f, 1f);
            HpLoadingManager.EndLoading();
        }
    }

    /// <summary>
    /// レッスン開始時のコールバック
    /// </summary>
    /// <param name="pResponse">返却値</param>
    private void cbResponseDoSpLesson(HpResponseDoSpLesson pResponse)
    {
        // Both reply types feed the shared handler below; the tutorial variant also updates the
        // tutorial state afterwards.
        cbResponseDoSpLesson(pResponse.card, pResponse.user, pResponse.supporters );
    }

    /// <summary>
    /// レッスン開始時のコールバック
    /// </summary>
    /// <param name="pResponse">返却値</param>
    private void cbResponseDoSpLesson( HpResponseTutorialDoSpLesson pResponse )
    {
        cbResponseDoSpLesson(pResponse.card, pResponse.user, pResponse.supporters );
        HpTutorialManager.I.UpdateTutorialStatue( pResponse.isTutee, pResponse.status );
    }

    private void cbResponseDoSpLesson( HpResponseCard pCard, HpResponseSpLessonUser pUser, List<HpResponseSpLessonSupporters> pSupporters )
    {
        // このレッスンで変身したかどうか
        mbrDoCostumeChangeLesson = !s_TargetCard.isChanged && pCard.isChanged;

        // Must follow the comparison above, which needs the card's old isChanged flag.
        s_TargetCard.UpdateSpLessonData( pCard );
        UpdateUserItem(pUser.items);

        // Songs and supporters are replaced with those of this reply.
        mbrReleaseSongList.Clear();
        mbrReleaseSongList.AddRange(pUser.releasedSongs);

        mbrSupporterList.Clear();
        mbrSupporterList.AddRange(pSupporters);

        // ミッション達成報酬をリクエスト
        HpAPIManager.ReqAPI<HpResponseClearedMissions>(HpAPIDef.eAPITYPE.MISSIONS_REWARDS, cbResponseMission);
    }

    /// <summary>
    /// ミッション達成報酬取得のコールバック
    /// </summary>
    /// <param name="pResponse"></param>
    private void cbResponseMission(HpResponseClearedMissions pResponse)
    {
        // Kept for the reward dialogs, then the lesson assets are loaded.
        mbrClearedMissions = pResponse;
        LoadLessonAsset();
    }

    /// <summary>
    /// サポートアイドルの有無を確認し、変身演出を考慮しつつ読み込む
    /// </summary>
    private void LoadLessonAsset()
    {
        // This counts outstanding asynchronous loads. cbLoadedLessonAsset fires when the last
        // callback brings the count to zero. The count starts at one for the issuing pass itself,
        // released at the end once every load has been requested.
        int sRemainingLoadsCnt = 1;
        Action pLoadCount = () => {
            sRemainingLoadsCnt--;
            if (sRemainingLoadsCnt == 0) {
                cbLoadedLessonAsset();
            }
        };

        // With two supporters and a costume change the count goes 1 + 1 + 1 + 4 = 7, and seven
        // calls bring it to zero: two characters, two card sprites, the voice, the stairs
        // background and the final call.
        if (mbrSupporterList.Count > 0)
        {
            sRemainingLoadsCnt += 1;
            HpResponseSpLessonSupporters pSupporter = mbrSupporterList[c_LEFT_CUTIN_CHARA_INDEX];
            InitChibiChara(pSupporter.characterId, leftSupporterChibiChara, pLoadCount);
        }
        if (mbrSupporterList.Count > 1)
        {
            sRemainingLoadsCnt += 1;
            HpResponseSpLessonSupporters pSupporter = mbrSupporterList[c_RIGHT_CUTIN_CHARA_INDEX];
            InitChibiChara(pSupporter.characterId, rightSupporterChibiChara, pLoadCount);
        }

        // カードを変身させる場合。
        if (mbrDoCostumeChangeLesson)
        {
            // Four loads follow: the before and after card sprites, the change voice and the
            // stairs background.
            sRemainingLoadsCnt += 4;

            mbrCardChengeSet = new HpSpLessonCardChangeSet();
            // レッスン前のカードを取得する。
            HpMasterCardCostume changeBefore = HpDef.GetCardCostumeFromMasterCard(s_TargetCard.GetMasterCard(), HpDef.eCHANGE_STATE.NOT_CHANGE);
            // レッスン後のカードを取得する。
            HpMasterCardCostume changeAfter = HpDef.GetCardCostumeFromMasterCard(s_TargetCard.GetMasterCard(), HpDef.eCHANGE_STATE.CHANGE);
            // Rarity below 2 loads standing sprites for both costumes, otherwise my-desk sprites.
            if (s_TargetCard.GetMasterCard().rarity < 2)
            {
                // レアリティがN or Rの場合は、立ちカードを取ってくる。
                changeBefore.GetSpriteStanding((Sprite pSprite) => {
                    mbrCardChengeSet.changeBeforeCard = pSprite;
                    pLoadCount();
                });
                changeAfter.GetSpriteStanding((Sprite pSprite) => {
                    mbrCardChengeSet.changeAfterCard = pSprite;
                    pLoadCount();
                });
            }
            else
            {
                // レアリティがSR以降の場合は、マイデスクカードを取ってくる。
                changeBefore.GetSpriteMydesk((Sprite pSprite) => {
                    mbrCardChengeSet.changeBeforeCard = pSprite;
                    pLoadCount();
                });
                changeAfter.GetSpriteMydesk((Sprite pSprite) => {
                    mbrCardChengeSet.changeAfterCard = pSprite;
                    pLoadCount();
                });
            }

            // 変身演出用ボイスもあらかじめ、読み込んでおく
            HpMasterCharacter pMstChara = HpDef.GetMasterCharacterByMasterCharacterId(s_TargetCard.GetMasterCard().characterId);
            // The change voice is the word row whose key matches the character's changeWordId.
            mbrCardChengeSet.changeWord = HpMasterManager.GetMasterData<HpMasterWords>().Values.FirstOrDefault(pWord => pWord.keyId == pMstChara.changeWordId);
            HpUIAudioPlayer.RequestVoice(mbrCardChengeSet.changeWord.fileName, pLoadCount, "HpScreenSpecialLesson");

            // 変身演出用の背景
            List<string> reqBundleResources = new List<string>();
            reqBundleResources.Add(c_STAIR_BACKGROUND_NAME);
            HpSpriteManager.RequestSprites(
                reqBundleResources,
                sprites =>
                {
                    // The stairs sprite is only preloaded here; the callback just counts it.
                    pLoadCount();
                },
                "HpScreenSpecialLesson",
                string.Empty, true);
        }

        // 読み込むものが無い場合はここで完了とする
        pLoadCount();
    }

    /// <summary>
    /// 読み込み完了時の処理
    /// </summary>
    private void cbLoadedLessonAsset()
    {
        // Starts the effect chain and hides the dialog loading indicator.
        StartLessonStartEffect();
        HpLoadingManager.HideLoading(HpLoadingManager.eLOADTYPE.DIALOG);
    }

    /// <summary>
    /// バックボタンクリック時のコールバック
    /// </summary>
    private void cbPressBackButton()
    {
        // SPレッスンUI中のバック操作を制限したいので、
        // 演出中はタイトルの戻るボタンを反応しないようにしている
        if (mbrScreenTitle.gameObject.activeSelf == false)
        {
            // A hidden title means a lesson or change effect is running.
            return;
        }

        // Cancels pending waits so none fire after leaving the screen.
        HpWait.StopAll();

        // Returns to the card detail screen for the same card.
        HpScreenCardDetail.SetInputParam(s_TargetCard, s_TargetCard.GetUserCharacter(), HpDef.eSCREENPATHTYPE.IDOL_LIST, true);
        HpUIManager.ReqScreen(HpDef.eSCREENPATHTYPE.CARD_DETAIL, HpLoadingManager.eLOADTYPE.SCREEN_SHORT);
    }

    /// <summary>
    /// 特別レッスンメニューボタンクリック時のコールバック
    /// </summary>
    /// <param name="eLessonType"></param>
    private void cbPressLessonButton(HpDef.eSP_LESSON_TYPE eLessonType)
    {
        List<HpMasterSpLessonMenus> tLessonList = FindLessonMenuList(eLessonType);
        int tLessonIndex = GetTotalLessonedCount(eLessonType);
        // The type's completed count indexes its next menu; a count equal to or above the list
        // size means none remain.
        if (tLessonList.Count <= tLessonIndex) // 全レッスンの受講が終わっているかどうか
        {
            return;
        }

        // A limit-break menu cannot start before every normal lesson is done.
        if ( tLessonList[tLessonIndex].CheckLimitBreakingMenu() == true && IsCompletedNormalLesson() == false )
        {
            return;
        }

        // The confirm dialog calls CbPressLessonStartButton with the type when the player agrees.
        HpDialogSpecialLessonStartConfirm.SetInputParam(eLessonType, CbPressLessonStartButton);
        HpUIManager.ReqDialog(HpDef.eDIALOGPATHTYPE.SPECIAL_LESSON_START_CONFIRM);
    }

    /// <summary>
    /// レッスン開始ボタンクリック時のコールバック
    /// </summary>
    /// <param name="eLessonType"></param>
    private void CbPressLessonStartButton( HpDef.eSP_LESSON_TYPE eLessonType )
    {
        // Touches stay blocked until DisplayReceivedPresentDialog, and the system UI, which also
        // gates the back button, stays hidden until the lesson effect ends.
        touchBlocker.SetActive( true );
        SetActiveSystemUi( false );
        RequestDoSpLesson( eLessonType );
    }

    /// <summary>
    /// スタンプ＆カウントアップアニメーションが終了時に呼ばれる
    /// </summary>
    private void CbEndStampedAndCountingAnim()
    {
        // Reset before branching so a further skip press does nothing.
        mbrLessonState = eLESSON_STATE.NON;

        // カードを変身させるパターンの場合、変身演出を起動し終了したレッスンの受け取り画面を呼ぶ
        // カードを変身させないパターンの場合、終了したレッスンの受け取り画面を呼ぶ
        if (mbrDoCostumeChangeLesson)
        {
            // The change effect shows the reward dialog itself once it ends.
            StartCardChangeEffect();
        }
        else
        {
            DisplayReceivedPresentDialog();
        }
    }

    /// <summary>
    /// ヘルプボタンが押されたときの処理
    /// </summary>
    private void CbPressHelpButton()
    {
        HpUIManager.ReqDialog(HpDef.eDIALOGPATHTYPE.IMAGE_DESCRIPTION);
        HpDialogImageDescription.I.SetImageDescriptionData(mbrDescriptionSetList, true);
    }

    #endregion
}
