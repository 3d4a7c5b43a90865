using UnityEngine;
using System;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Linq;

public class HpScreenCycleEpisodeSelectGroup : MonoBehaviour 
{
    //遷移画面タイプ
    public enum eSCREEN_INDEX
    {
        EPISODE_SELECT,
        CONFIRM_PREPARE,
        DECK_EDIT,
        IDOL_LIST,
    }

    /// <summary>
    /// Set in Awake and cleared in OnDestroy. The scroll items and confirm items call through it,
    /// so it is valid only while this screen exists.
    /// </summary>
    public static HpScreenCycleEpisodeSelectGroup 		I	= null;
    /// <summary>
    /// Static, so SetScreenIndex can set it before this screen is built; it keeps its last value
    /// for later visits.
    /// </summary>
    static eSCREEN_INDEX s_ScreenIndex						= eSCREEN_INDEX.EPISODE_SELECT;
    static HpDef.eSCREENPATHTYPE s_BackScreen				= HpDef.eSCREENPATHTYPE.CYCLE_TOP;
    
    /// <summary>
    /// LoadFocusIdolSprite rebuilds it as this cycle's quests in ascending priority, and it stays
    /// null until that has run.
    /// </summary>
    static List<HpMasterCycleQuest> s_QuestList				= null;

	//====================================================================================================
	//---'Screen Level'-------------------------------

	//SwitchList
	[SerializeField] public HpSwitchList					switchList;
	//左右のUIグループ
	[SerializeField] public GameObject						groupLeftUi;
	[SerializeField] public GameObject						groupRightUi;
    //背景画像
    [SerializeField] public Image                           eventBackground;
    //フォーカスアイドル表示用Image
    [SerializeField] public Image                           focusIdolImage;
    //ポイント表示用のText
    [SerializeField] public Text                            currentPointText;
    //アピールタイムを表示するエリアのParent
    [SerializeField] public Transform                       appealTimeParent;

    //'Inspector : Ranking UI'-----------
    [Space(15)]
    [Header("Ranking UI")]
	[SerializeField] public GameObject						rankingUiParent;
    //マラソンの順位を表示するためのText
    [SerializeField] public Text                            currentRankingText;	//順位

    //'Inspector : Non Ranking UI'-----------
    [Space(15)]
    [Header("Non Ranking UI")]
	[SerializeField] public GameObject						nonRankingUiParent;

    [SerializeField]
    public HpScreenMarathonEventNextReward nextReward = null;

	//------------------

	HpUIScreenTitle											mbrScreenTitle			= null;

	//====================================================================================================

	//データ群
    HpCycleEventData										mbrCycleEventData;
    HpResponseCycleDetail									mbrCycleDetail			= new HpResponseCycleDetail();
    HpMasterCardCostume										mbrFocusIdolCostume		= null;
    HpAppealTimeWindow										mbrAppealTimeWindow		= null;
    HpResponseUserDramas									mbrResponseUserDramas	= null;

    void Awake()
    {
        I = this;
        //事前に保持しているリストから生成する
        mbrCycleEventData = (HpCycleEventData)HpEventContainer.I.GetInSessionEvent();
        // Later reads of ranking, points, cleared ids and appeal time all go through this object
        // rather than the event container.
        mbrCycleDetail = new HpResponseCycleDetail();
        mbrCycleDetail.cycle = mbrCycleEventData.GetCycleData();
        mbrCycleDetail.user = mbrCycleEventData.GetDetail();

        //loadingの通知を受け取るための追加
        HpLoadingManager.SetLoadingProcessOnAwake(CbLoading);
    }
    public void OnDestroy()
    {
        // The costume is set only after LoadFocusIdolSprite has run, so it may still be null here.
        if ( mbrFocusIdolCostume != null )
        {
            mbrFocusIdolCostume.UnloadSpriteFullScreen();
        }
        I = null;
    }

    // Use this for initialization
    void Start()
    {
        //'SCREEN SEQUENCE'-------------------

        //---'Step01'---------------------------

        //'BGM'-----------
		HpUIAudioPlayer.PlayBgmAfterLoading( HpUIAudioPlayer.eBGM_TYPE.EVENT, this.gameObject.name, HpAcbManager.eBGM_CUE_ID.BGM0021_EVENT_01, true, 0, 0.3f );

        //'UIParts'-------

		//Title
		mbrScreenTitle = HpUIScreenTitle.Load( this.transform, "marathon/screen_episode_title", ()=>{ CbPressBackButton(); } );

		//Header
		HpUIScreenHeader.Load( this.transform, HpDef.eHEADER_TYPE.EVENT );

		//OtherMenuBar
		HpGlobalMenu.Load (transform, ( eScreenPathType, cbGlobalMenuProcess ) => {
			// The callback returns whether navigation may go ahead, and only the deck edit page is
			// checked. If its validation fails, the save-changes dialog opens, its callback
			// requests the chosen screen, and returning false holds the move until then.
			if ( switchList.GetIndex() == (int)eSCREEN_INDEX.DECK_EDIT )
			{
				bool bIsValidation = HpScreenDeckEdit.I.Validation_BeforeChanegScreen();
				//バトン未設定確認ダイアログ
				if ( !bIsValidation )
				{
					HpScreenDeckEdit.I.OpenSaveChangesDialog( ()=>{ HpUIManager.ReqScreen( eScreenPathType, HpLoadingManager.eLOADTYPE.SCREEN_SHORT ); } );
				}
				//確認ダイアログが表示されたらfalse
				return bIsValidation;
			}
			return true;
        } );

        //---'Step99'---------------------------
        ErrorCheckObject();
        // Runs after the title, header and menu setup above. It picks the start page from
        // s_ScreenIndex and hooks the switch callbacks.
        InitScreenUi();
    }

    public List<HpMasterCycleQuest> GetQuestList()
    {
        return s_QuestList;
    }

    public int GetFocusCardId()
    {
        // Valid only after LoadFocusIdolSprite has set the costume; before that the field is null.
        return mbrFocusIdolCostume.cardId;
    }
    //クエストをクリアしているか？
    public bool CheckClearedQuest(HpMasterCycleQuest pQuest)
    {
        List<int> clearedQuests = mbrCycleDetail.user.cycle.clearedQuestIds;
        // Linear search of the cleared ids by the quest's keyId; -1 means not cleared.
        int index = clearedQuests.FindIndex(sQuestId => sQuestId == pQuest.keyId);
        return index != -1;
    }
    
    //新しいドラマか？
    public bool CheckIsNewDrama(int sDramaId)
    {
        // mbrResponseUserDramas is set only when the USER_DRAMAS request at the end of loading
        // returns.
        return mbrResponseUserDramas.CheckIsNewProduceDrama(sDramaId);
    }

    //'Screen Initialize'-------------------------------

    void ErrorCheckObject()
    {
    }
    void SetHeaderTitle()
    {
        string title = string.Empty;
        // Casts the page index to eSCREEN_INDEX, so the switch list pages must follow the enum
        // order; an index with no case leaves the title empty.
        switch ((eSCREEN_INDEX)switchList.GetIndex())
        {
            case eSCREEN_INDEX.EPISODE_SELECT:
                title = "marathon/screen_episode_title";
                break;
            case eSCREEN_INDEX.CONFIRM_PREPARE:
                title = "common/deck_info";
                break;
            case eSCREEN_INDEX.DECK_EDIT:
                title = "deckedit/title_event_live";
                break;
            case eSCREEN_INDEX.IDOL_LIST:
                title = "idollist/title_list";
                break;
            default:
                break;
        }
        mbrScreenTitle.SetTitle(title);
    }
    //画面初期化
    void InitScreenUi()
    {
        //表示用にセットする便利変数
        HpResponseCycleUserDataDetail userDetail = mbrCycleDetail.user.cycle;

        // Sets the start page before the callbacks are attached. OnSwitchInStart loads the focus
        // idol on entering the confirm page, and OnSwitchOutEnd refreshes the title and side
        // frames after each switch.
        switchList.SetIndex((int)s_ScreenIndex);
        switchList.OnSwitchInStart = RefreshFocusIdolSprite;
        switchList.OnSwitchOutEnd = UpdateScreenUi;

        // Exactly one of the ranking and non-ranking parents is shown, chosen by the cycle's
        // isRanking flag.
        bool isDispRankingUI = mbrCycleDetail.cycle.isRanking;
        rankingUiParent.SetActive(isDispRankingUI);
        nonRankingUiParent.SetActive(!isDispRankingUI);

        int userRank = userDetail.ranking;
        // A rank of zero or below shows as "-"; for example, 0 gives "-" and 12 gives "12".
        if (userRank <= 0)
        {
            currentRankingText.text = "-";
        }
        else
        {
            currentRankingText.text = userRank.ToString();
        }

        currentPointText.text = userDetail.totalPoint.ToString();

        HpEventNextRewardSet nextRewardSet = mbrCycleEventData.FindNextReward( userDetail.totalPoint );
        nextReward.SetRewardData( nextRewardSet );

        UpdateAppealTimeWindow(userDetail.appealTime);
        // Moves the appeal time area's parent to the end of its siblings so it draws above the
        // other UI in that parent.
        appealTimeParent.parent.GetComponent<RectTransform>().SetAsLastSibling();
    }
    //画面更新
    void UpdateScreenUi()
    {
        SetHeaderTitle();
        eSCREEN_INDEX sCurrentScreen = (eSCREEN_INDEX)switchList.GetIndex();
        // Side frames show only on the episode select and confirm pages; deck edit and idol list
        // hide both groups.
        bool bIsActiveSideFrame = (sCurrentScreen != eSCREEN_INDEX.DECK_EDIT && sCurrentScreen != eSCREEN_INDEX.IDOL_LIST);
        //外枠ShowHideの判定
        if (!groupRightUi.activeSelf && bIsActiveSideFrame)
        {
            // The appeal time is recomputed only when the right frame goes from hidden to shown,
            // so the remaining time is fresh when it reappears.
            UpdateAppealTimeWindow(mbrCycleDetail.user.cycle.appealTime);
        }
        groupRightUi.SetActive(bIsActiveSideFrame);
        groupLeftUi.SetActive(bIsActiveSideFrame);
    }
    //アピールタイムウィンドウの更新
    void UpdateAppealTimeWindow(HpResponseEventLimitedAppealTime pAppealTime)
    {
        if (pAppealTime == null)
        {
            return;
        }

        // Remaining time is endAt minus the current client time, truncated to int; for example,
        // endAt 1000 and now 940 gives 60.
        int leftTime = (int)(pAppealTime.endAt - HpDef.GetCurrentClientTime());

        // An expired window is destroyed and no new one is made.
        if (leftTime <= 0)
        {
            if (mbrAppealTimeWindow != null)
            {
                Destroy(mbrAppealTimeWindow.gameObject);
            }
            return;
        }

        // The first call creates the large time-and-count window. Later calls reuse it and only
        // update the percent, time and remaining live count.
        if (mbrAppealTimeWindow == null)
        {
            mbrAppealTimeWindow = HpAppealTimeWindow.ShowAppealTimeWindow(appealTimeParent, pAppealTime.totalAdditionalPercent, leftTime, HpAppealTimeWindow.eWINDOW.LARGE_TIME_AND_COUNT);
            mbrAppealTimeWindow.SetLimitCount( pAppealTime.remainLiveCount );
        }
        else
        {
            mbrAppealTimeWindow.ShowWindow(pAppealTime.totalAdditionalPercent, leftTime);
            mbrAppealTimeWindow.SetLimitCount( pAppealTime.remainLiveCount );
        }
    }

    HpMasterCycleQuest FindLatestClearedQuest()
    {
        HpResponseCycleUserDataDetail detail = mbrCycleDetail.user.cycle;
        int userTotalPoint = detail.totalPoint;
        int clearedQuest = detail.clearedQuestIds.Count;

        // Walks from the highest priority quest down and returns the first one whose index is
        // within the cleared count and whose point requirement is met. With five affordable quests
        // and two cleared, indices 4 and 3 are skipped and quest 2 is returned; if none qualify,
        // quest 0 is used.
        for (int i = s_QuestList.Count - 1; i >= 0; --i)
        {
            if (i > clearedQuest || s_QuestList[i].requiringPoint > userTotalPoint)
            {
                continue;
            }
            //階層クエストを跨いだ場合はすぐにreturnするのでここで見るのは同一クエスト階層のみ
            return s_QuestList[i];
        }

        return s_QuestList[0];
    }

    //フォーカスアイドルの画像をきりかえる
    void RefreshFocusIdolSprite()
    {
        // Loads only on entering the confirm page while no sprite is set, so later visits reuse
        // the loaded sprite.
        if (switchList.GetIndex() == (int)eSCREEN_INDEX.CONFIRM_PREPARE && focusIdolImage.sprite == null)
        {
            LoadFocusIdolSprite();
        }
    }
    void LoadFocusIdolSprite(Action cbCompleted = null)
    {
        int sCycleId = mbrCycleDetail.cycle.id;
        // Rebuilds the static list from master data on each call, keeping this cycle's quests
        // sorted by ascending priority. FindLatestClearedQuest and the episode list depend on that
        // order.
        s_QuestList = HpMasterManager.GetMasterData<HpMasterCycleQuest>().Values.Where(pQuest => pQuest.cycleId == sCycleId).ToList<HpMasterCycleQuest>();

        s_QuestList.Sort(delegate(HpMasterCycleQuest a, HpMasterCycleQuest b)
        {
            return a.priority - b.priority;
        });

        HpMasterCycleQuest latestQuest = FindLatestClearedQuest();
        //フォーカスアイドルのSpriteをロードおよび遅延表示
        focusIdolImage.gameObject.SetActive(false);
        // The focus idol follows the latest reachable quest's focusCardNumber. The image stays
        // hidden until the sprite callback sets it and restores its native size.
        mbrFocusIdolCostume = mbrCycleEventData.GetFocusCardCostume(latestQuest.focusCardNumber );

        mbrFocusIdolCostume.GetSpriteStanding((pFocusSprite) =>
        {
            focusIdolImage.sprite = pFocusSprite;
            focusIdolImage.SetNativeSize();
            focusIdolImage.gameObject.SetActive(true);
            // When called from CbLoading, cbCompleted continues the loading chain;
            // RefreshFocusIdolSprite passes none.
            if (cbCompleted != null)
            {
                cbCompleted();
            }
        });
    }
    void DownloadBackgroundSprite()
    {
        string cycleBackgroundPath = mbrCycleDetail.cycle.episodeImagePath;
        // Requests only the episode image, and the user dramas request starts only after it
        // arrives.
        HpSpriteManager.RequestSprites(new List<string>() { cycleBackgroundPath }, (pSpriteList) =>
        {
            eventBackground.sprite = pSpriteList[0];
            eventBackground.SetNativeSize();
            RequestUserDramas();
        });
    }
    void RequestUserDramas()
    {
        HpAPIManager.ReqAPI<HpResponseUserDramas>( HpAPIDef.eAPITYPE.USER_DRAMAS, ( HpResponseUserDramas pResponse ) => {
            mbrResponseUserDramas = pResponse;
            // Sets progress to full before EndLoading closes the loading.
            HpLoadingManager.SetProgress( 1.0f, 1.0f );
            HpLoadingManager.EndLoading();
        } );
    }
    //'Button Callback'---------------------------------
    public static void SetScreenIndex(eSCREEN_INDEX eScreenIndex = eSCREEN_INDEX.EPISODE_SELECT, HpDef.eSCREENPATHTYPE eBackScreenPath = HpDef.eSCREENPATHTYPE.CYCLE_TOP)
    {
        s_ScreenIndex = eScreenIndex;
        s_BackScreen = eBackScreenPath;
    }

    void CbLoading()
    {
        // Loading order is focus sprite, then background, then user dramas, then EndLoading.
        LoadFocusIdolSprite(DownloadBackgroundSprite);
    }
    //戻る時の動作コールバック
    void CbPressBackButton()
    {
        int currentIndex = switchList.GetIndex();
        // Back steps one page down the enum order; for example, IDOL_LIST (3) goes to DECK_EDIT
        // (2). Episode select leaves for s_BackScreen. Deck edit goes to CONFIRM_PREPARE either
        // way, but when validation fails it does so only through the save-changes dialog's
        // callback.
        switch ((eSCREEN_INDEX)currentIndex)
        {
            case eSCREEN_INDEX.EPISODE_SELECT:
                HpUIManager.ReqScreen(s_BackScreen, HpLoadingManager.eLOADTYPE.SCREEN_SHORT);
                break;
            case eSCREEN_INDEX.DECK_EDIT:
                bool bIsValidation = HpScreenDeckEdit.I.Validation_BeforeChanegScreen();
                if (!bIsValidation)
                {
                    //バトン未設定確認ダイアログを通過(デッキに変更を加えないで終了）
                    HpScreenDeckEdit.I.OpenSaveChangesDialog(() => { switchList.SwitchScreen((int)eSCREEN_INDEX.CONFIRM_PREPARE); });
                }
                else
                {
                    switchList.SwitchScreen(currentIndex - 1);
                }
                break;
            default:
                switchList.SwitchScreen(currentIndex - 1);
                break;
        }
    }
}
