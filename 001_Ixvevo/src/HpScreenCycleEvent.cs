/*
 * Drives the top screen of a cycle event. It loads the event's data and images, then shows rank,
 * total points, the next reward, points to the next story, the end time and any appeal time, and
 * sends each button to another screen. Loading is counted in steps: Awake registers CbOnLoading,
 * whose asynchronous callbacks each call UpdateLoadingProgress, and the fifth call either ends
 * loading or moves on to the awards screen. CbOnLoading and several handlers read the cycle id
 * that SetInputParam stores in a static field. Start then reads the data that CbOnLoading stored
 * in fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class HpScreenCycleEvent : MonoBehaviour
{
    /// <summary>
    /// Vertical local position of the event info block for ranking events; UpdateEventTopMain uses
    /// the non-ranking value below otherwise.
    /// </summary>
    private const float c_RANKING_EVENT_INFO_POS_Y = 125.0f;
    private const float c_NON_RANKING_EVENT_INFO_POS_Y = 55.0f;

    private const string c_DATA_FORMAT_EVENT_PERIOD = "MM/dd HH:mm";
    /// <summary>
    /// Equals the number of UpdateLoadingProgress calls in one load: the detail response, the top
    /// image, the reward thumbnail, the work check and the description list.
    /// </summary>
    private const int c_PROGRESS_MAX = 5;

	/// <summary>
	/// Shown in place of a rank or story point value that is not positive.
	/// </summary>
	public const string c_NOT_EXIST_VALUE_TEXT = "-";

    //EventTop Main
    public Image backgroundIdolImage;
    public GameObject nonRankingUiParent;
    public GameObject eventEndText;

    public HpButtonEX eventProduceButton;
    public HpButtonEX eventLiveButton;
    public HpButtonEX missionButton;
    public HpButtonEX friendButton;

    public HpScreenMarathonEventNextReward eventNextRewardUI;

    [Header("Event Info UI")]
    public GameObject eventInfoUiParent;

    public Text eventPeriodText;

    public HpButtonEX howToButton;

    [Header("Ranking UI")]
    public GameObject rankingUiParent;

    public Text currentRankText;
    public HpButtonEX rankingButton;

    public GameObject inSessionRankUi;
    public GameObject aggregatingText;

    [Header("TotalPoint")]
    public HpButtonEX rewardListButton;

    public Text currentTotalPointText;

    [Header("Next Story")]
    public GameObject nextStoryUiParent;

    public Text nextStoryPointText;
    public HpButtonEX eventStoryButton;

    //親オブジェクト
    [Header("Parent Object")]
    public Transform appealTimeWindowParent;

    //プライベート変数
    private Sprite mbrTopImageSprite;
    private int mbrProgressCount;
    private bool mbrIsWorkInProgress;
    /// <summary>
    /// Set during loading when the awards screen should come up; read once the progress count
    /// reaches c_PROGRESS_MAX.
    /// </summary>
    private bool mbrPlayEventAwards = false;

    private HpCycleEventData mbrCycleData;
    private HpResponseCycleData mbrResCycleData;
    private HpResponseCycleUserData mbrResCycleUserData;
    private List<HpDescriptionSet> mbrDescriptionSetList = new List<HpDescriptionSet>();
    /// <summary>
    /// Holds the invalid value until the work check callback in CbOnLoading replaces it;
    /// CbPressProduceButton reads it.
    /// </summary>
    private HpWorkPartQuestInfo mbrWorkQuestInfo = HpWorkPartQuestInfo.c_pInvalid;

    //staticパラメータ
    static int s_CycleId = -1;
    /// <summary>
    /// Filled by CachePerformanceCoeffientList, one list per stage type; as static fields they
    /// outlive this screen instance.
    /// </summary>
    private static List<HpMasterCyclePerformanceCoefficients> s_ChallengePerformanceCoefficients = new List<HpMasterCyclePerformanceCoefficients>();
    private static List<HpMasterCyclePerformanceCoefficients> s_EncorePerformanceCoefficients = new List<HpMasterCyclePerformanceCoefficients>();
    private static List<HpMasterCyclePerformanceCoefficients> s_EventPerformanceCoefficients = new List<HpMasterCyclePerformanceCoefficients>();

    //実体
    public static HpScreenCycleEvent I = null;


    void Awake()
    {
        // Static access to the live screen; OnDestroy sets it back to null.
        I = this;

        // CbOnLoading starts the requests whose completion UpdateLoadingProgress counts.
        HpLoadingManager.SetLoadingProcessOnAwake(CbOnLoading, true);
    }

    void OnDestroy()
    {
        I = null;
        //開放
        if(mbrDescriptionSetList != null)
        {
            // Frees the sprites held by each description set when the screen is destroyed.
            for (int i = 0; i < mbrDescriptionSetList.Count; i++)
            {
                mbrDescriptionSetList[i].DestroySprite();
            }
        }
    }

    // Use this for initialization
    void Start()
    {
        //エラーチェック
        ErrorCheckObject();

        HpUIAudioPlayer.PlayBgmAfterLoading(HpUIAudioPlayer.eBGM_TYPE.EVENT, this.gameObject.name, HpAcbManager.eBGM_CUE_ID.BGM0021_EVENT_01, true);

        //タイトルロード
        HpUIScreenTitle.Load(transform, HpLocalizeManager.GetMessage("marathon/header_title").message, CbPressHeaderBackButton, HpDef.eSCREEN_TITLE_TYPE.FULL);

        //ヘッダーメニューの表示
        HpUIScreenHeader _pHeader = HpUIScreenHeader.Load(transform, HpDef.eHEADER_TYPE.EVENT_TOP);
		//イベントライブのレベルアップ分
		float _sLiveLevelExpRate = mbrCycleData.CalcLiveLevelExpRate(mbrResCycleUserData.cycle.level, mbrResCycleUserData.cycle.exp);
		// mbrCycleData and mbrResCycleUserData used here are set during CbOnLoading.
		bool _bIsMaxLiveLevel = mbrCycleData.CheckIsMaxLiveLevel(mbrResCycleUserData.cycle.level);

        _pHeader.SetLiveLevel(mbrResCycleUserData.cycle.level, _sLiveLevelExpRate, _bIsMaxLiveLevel);

        //グローバルメニューを表示
        HpGlobalMenu.Load(transform);

        //ボタンコールバックを設定
        SetButtonCallback();

        //メイン画面の更新
        UpdateEventTopMain();

        //初回閲覧時にダイアログを表示
        if(mbrResCycleUserData.cycle.isRuleExplanation == true)
        {
            // Opens the rule dialog on its own when the server sets isRuleExplanation, using the
            // description sets CbOnLoading built.
            CbPressEventRuleButton();
        }

        //抽象パフォーマンスキャッシュ
		int _sTargetId = mbrResCycleData.performanceCoefficientSetId;
        // The coefficients are stored in static lists. Each visit to the screen clears them and
        // adds the matching master rows again.
        CachePerformanceCoeffientList(_sTargetId);

        //セッション中はフレンド管理ボタンを表示
        bool _bCheckInSessionEvent = mbrCycleData.CheckInSessionEvent();
        friendButton.gameObject.SetActive(_bCheckInSessionEvent);
    }

    public static void SetInputParam(int sCycleId)
    {
        // Read by CbOnLoading, CalcNextStoryRequiringPoint and the live and awards transitions;
        // its default is -1.
        s_CycleId = sCycleId;

        // Passes the same id and the cycle event type on to the ranking and reward screen, which
        // the reward list and ranking buttons open.
        HpScreenEventRankingAndReward.SetInputParameter(sCycleId, eEVENT_TYPE.CYCLE);
    }

    private void ErrorCheckObject()
    {
    }

    private void SetButtonCallback()
    {
        // Each button fires its handler on OnClickUp; howToButton reuses the handler that Start
        // calls for the first-visit rule dialog.
        eventProduceButton.OnClickUp(CbPressProduceButton);
        rewardListButton.OnClickUp(CbPressRewardListButton);
        eventStoryButton.OnClickUp(CbPressEventStoryButton);
        rankingButton.OnClickUp(CbPressRankingButton);
        eventLiveButton.OnClickUp(CbPressEventLiveButton);
        missionButton.OnClickUp(CbPressMissionButton);
        friendButton.OnClickUp(CbPressFriendButton);
        howToButton.OnClickUp(CbPressEventRuleButton);
    }

    /// <summary>
    /// イベントトップ（メイン部）の更新
    /// </summary>
    void UpdateEventTopMain()
    {
        HpResponseCycleUserDataDetail _pDetail = mbrResCycleUserData.cycle;

        //トップ用牌
        backgroundIdolImage.sprite = mbrTopImageSprite;
        // Resizes the image to the pixel size of the loaded top sprite.
        backgroundIdolImage.SetNativeSize();

        //集計中かどうかを判定
        bool _bInAggregation = mbrCycleData.CheckInAggregation();

        //セッション中かどうかを判定
        bool _bCheckInSessionEvent = mbrCycleData.CheckInSessionEvent();

        //集計中は表示を変える
        inSessionRankUi.SetActive(!_bInAggregation);
        // During aggregation the rank block and ranking button are hidden, and aggregatingText is
        // shown instead.
        rankingButton.gameObject.SetActive(!_bInAggregation);

        //ランキング中はポイント報酬を表示
        eventNextRewardUI.gameObject.SetActive(_bCheckInSessionEvent);

        //ランキング中はストーリーを表示
        nextStoryUiParent.SetActive(_bCheckInSessionEvent);

        aggregatingText.SetActive(_bInAggregation);
        // The end message is simply the inverse of the in-session flag, set apart from the
        // aggregation flag.
        eventEndText.SetActive(!_bCheckInSessionEvent);

        //出撃ボタンの表示
        eventProduceButton.gameObject.SetActive(_bCheckInSessionEvent);

        //イベントライブボタンの表示
        int _sLiveId = _pDetail.eventLive.levelId;
        // The live button is hidden when levelId is -1 or the event is not in session.
        eventLiveButton.gameObject.SetActive((_sLiveId != -1) && _bCheckInSessionEvent);


        // activeSelf was set from the in-session flag just above, so the next reward is looked up
        // only while the event runs.
        if (eventNextRewardUI.gameObject.activeSelf)
        {
            //次ポイント報酬の検索
            HpEventNextRewardSet _pReward = mbrCycleData.FindNextReward(_pDetail.totalPoint);
            eventNextRewardUI.SetRewardData(_pReward);
        }

        //イベント情報の表示位置
        HpResponseCycleData _pData = mbrCycleData.GetCycleData();
        float _sEventInfoPosY = c_RANKING_EVENT_INFO_POS_Y;
        // Ranking events place the info block at y 125, others at y 55; x is kept and z is reset
        // to 0.
        if(_pData.isRanking == false)
        {
            _sEventInfoPosY = c_NON_RANKING_EVENT_INFO_POS_Y;
        }
        eventInfoUiParent.transform.localPosition = new Vector3(eventInfoUiParent.transform.localPosition.x, _sEventInfoPosY, 0.0f);

        //ランキング情報
        rankingUiParent.SetActive(_pData.isRanking);
        nonRankingUiParent.SetActive(!_pData.isRanking);

        //現在ランキング処理
        if (_pDetail.ranking > 0)//期間中に取得済みの場合のみ○位と表示
        {
            currentRankText.text = _pDetail.ranking.ToString();
        }
        else
        {
            currentRankText.text = c_NOT_EXIST_VALUE_TEXT;
        }
        currentTotalPointText.text = _pDetail.totalPoint.ToString();

        int _sNextStoryRequiringPoint = CalcNextStoryRequiringPoint();
        // Zero means no quest of this cycle needs more than the current points (see
        // CalcNextStoryRequiringPoint), and the dash is shown.
        if(_sNextStoryRequiringPoint > 0)
        {
            nextStoryPointText.text = _sNextStoryRequiringPoint.ToString();
        }
        else
        {
            nextStoryPointText.text = c_NOT_EXIST_VALUE_TEXT;
        }

        // イベント期間テキストの表示
        DateTime _dtEndTime = HpDef.ConvertUnixTimeToLocalTime(mbrResCycleData.endAt);
        string _sEndAt = HpDef.FormatDateToString(_dtEndTime, c_DATA_FORMAT_EVENT_PERIOD);
        string _sPeriodBase = HpLocalizeManager.GetMessage("marathon/period_format").message;
        // The localized period format gets only the end time, formatted as month/day hour:minute.
        eventPeriodText.text = string.Format(_sPeriodBase, _sEndAt);

        //アピールタイムの表示
        HpResponseEventLimitedAppealTime _pTime = _pDetail.appealTime;
        if(_pTime != null)
        {
            DateTime _dtAppealEndAt = HpDef.ConvertUnixTimeToLocalTime(_pTime.endAt);
            DateTime _dtServerTime = HpDef.ConvertUnixTimeToLocalTime(HpAPIManager.GetServerTime());

            // Remaining seconds from server time to the appeal end; an end 90 s after server time
            // gives 90. Both values go through the same conversion, so the time zone cancels out.
            float _sAppealSec = (float)((_dtAppealEndAt - _dtServerTime).TotalSeconds);

            HpAppealTimeWindow _pAppealTime = HpAppealTimeWindow.ShowAppealTimeWindow(appealTimeWindowParent, _pTime.totalAdditionalPercent, _sAppealSec, HpAppealTimeWindow.eWINDOW.LARGE_TIME_AND_COUNT);
            _pAppealTime.SetLimitCount(_pTime.remainLiveCount);
        }

        //ミッションボタンの表示
        missionButton.gameObject.SetActive(_pData.hasLinkToMission);
    }

    /// <summary>
    /// 画像群をダウンロード
    /// </summary>
    /// <param name="cbLoadCompleted"></param>
    void DownloadSprite(List<string> pImageUrlList, Action<List<Sprite>> cbLoadCompleted, bool bVersionControl)
    {
        //ロード系
        if (pImageUrlList.Count <= 0)
        {
            // With no URLs the callback is still called, with null in place of a list.
            cbLoadCompleted(null);

            return;
        }

        //通常画像のロード
        HpSpriteManager.RequestSprites(pImageUrlList, delegate (List<Sprite> pSpriteList)
        {
            //次へ
            cbLoadCompleted(pSpriteList);
        }, "HpScreenCycleEvent", string.Empty, bVersionControl, SpriteMeshType.FullRect, TextureWrapMode.Clamp);
    }

    private void UpdateLoadingProgress()
    {
        mbrProgressCount++;

        // Updates the loading bar as the count out of c_PROGRESS_MAX, e.g. 3 of 5 after three
        // finished steps.
        HpLoadingManager.SetProgress(mbrProgressCount, c_PROGRESS_MAX);

        // On the fifth step, with mbrPlayEventAwards set, the event's points and ranking go to the
        // awards screen and that screen is requested; otherwise loading simply ends.
        if (mbrProgressCount >= c_PROGRESS_MAX)
        {
            if (mbrPlayEventAwards)
            {
                HpResponseCycleUserDataDetail _pDetail = mbrResCycleUserData.cycle;

                //報酬遷移。ロード表示は切っておく
                HpScreenEventAwards.SetInputParam(s_CycleId, _pDetail.totalPoint, _pDetail.ranking, eEVENT_TYPE.CYCLE);
                HpUIManager.ReqScreen(HpDef.eSCREENPATHTYPE.EVENT_AWARD, HpLoadingManager.eLOADTYPE.SCREEN_SHORT);
            }
            else
            {
                HpLoadingManager.EndLoading();
            }
        }
    }

    /// <summary>
    /// パフォーマンス影響度キャッシュ
    /// </summary>
    /// <param name="sCoeffientSetId"></param>
    private void CachePerformanceCoeffientList(int sCoeffientSetId)
    {
        // Collects every master row whose setId matches the event's coefficient set id.
        var _pDataList = HpMasterManager.GetMasterData<HpMasterCyclePerformanceCoefficients>().Where(pData => { return pData.Value.setId == sCoeffientSetId; }).Select(pData => { return pData.Value; }).ToList();

        s_ChallengePerformanceCoefficients.Clear();
        s_EncorePerformanceCoefficients.Clear();
        s_EventPerformanceCoefficients.Clear();

        //対象IDで分類する
        for(int i = 0; i < _pDataList.Count; ++i)
        {
            // Rows whose targetType matches none of the three stage types are left out of every
            // list.
            if(_pDataList[i].targetType == (int)HpDef.eEVENT_STAGE_TYPE.CHALLENGE_STAGE)
            {
                s_ChallengePerformanceCoefficients.Add(_pDataList[i]);
            }
            else if(_pDataList[i].targetType == (int)HpDef.eEVENT_STAGE_TYPE.ENCORE_STAGE)
            {
                s_EncorePerformanceCoefficients.Add(_pDataList[i]);
            }
            else if(_pDataList[i].targetType == (int)HpDef.eEVENT_STAGE_TYPE.EVENT_STAGE)
            {
                s_EventPerformanceCoefficients.Add(_pDataList[i]);
            }
        }
    }

    /// <summary>
    /// サイクルイベントのエピソード選択に移動する
    /// </summary>
    private void GoToCycleEpisodeSelect()
    {
        // Sets the episode select page and CYCLE_TOP as the group's index and return path before
        // the screen is requested.
        HpScreenCycleEpisodeSelectGroup.SetScreenIndex(HpScreenCycleEpisodeSelectGroup.eSCREEN_INDEX.EPISODE_SELECT, HpDef.eSCREENPATHTYPE.CYCLE_TOP);
        HpUIManager.ReqScreen(HpDef.eSCREENPATHTYPE.CYCLE_EPISODE_SELECT, HpLoadingManager.eLOADTYPE.SCREEN_SHORT);
    }

    /// <summary>
    /// 次に解放されるストーリーまでに必要なポイントを計算する
    /// </summary>
    /// <returns></returns>
    private int CalcNextStoryRequiringPoint()
    {
        int _sCurrentTotalPoint = mbrResCycleUserData.cycle.totalPoint;
        // Quests of this cycle are kept in the order the master data yields them; nothing here
        // sorts them.
        List<HpMasterCycleQuest> _pCycleQuestList = HpMasterManager.GetMasterData<HpMasterCycleQuest>().Values.Where(pQuest => pQuest.cycleId == s_CycleId).ToList();

        for (int i = 0; i < _pCycleQuestList.Count; i++)
        {
            // The first quest above the current points wins: with 1200 points and quests needing
            // 500, 1000 and 2000, this returns 2000 − 1200 = 800.
            if (_pCycleQuestList[i].requiringPoint > _sCurrentTotalPoint)
            {
                return _pCycleQuestList[i].requiringPoint - _sCurrentTotalPoint;
            }
        }

        return 0;
    }

    /// <summary>
    /// ボタンコールバック
    /// </summary>

    /// <summary>
    /// ポイント報酬リストボタンをおした時
    /// </summary>
    private void CbPressRewardListButton()
    {
        // Both list buttons open the same screen and differ only in the list type it starts on.
        HpScreenEventRankingAndReward.SetDefaultListType(HpScreenEventRankingAndReward.eLISTTYPE.POINTREWARD);
        HpUIManager.ReqScreen(HpDef.eSCREENPATHTYPE.EVENT_REWARD_LIST, HpLoadingManager.eLOADTYPE.SCREEN_SHORT);
    }

    private void CbPressRankingButton()
    {
        HpScreenEventRankingAndReward.SetDefaultListType(HpScreenEventRankingAndReward.eLISTTYPE.RANKING);
        HpUIManager.ReqScreen(HpDef.eSCREENPATHTYPE.EVENT_REWARD_LIST, HpLoadingManager.eLOADTYPE.SCREEN_SHORT);
    }

    /// <summary>
    /// イベントライブ開始ボタンを押したときのコールバック
    /// </summary>
    private void CbPressProduceButton()
    {
        // Three paths: work in progress on a normal quest asks to delete the work first; work in
        // progress on another quest type resumes the live top from a saved screen index; no work
        // in progress starts fresh at episode select.
        if (mbrIsWorkInProgress)
        {
            if (HpQuestTypeExtensions.IsNormal(mbrWorkQuestInfo.GetQuestType()))
            {
                HpWorkPartCancelPack _workCancelPack = HpQuestTypeExtensions.GetWorkCancelPack(HpDef.eQUEST_TYPE.NORMAL, HpDef.eCANCEL_WORK_SCENE.EVENT_TOP);
                // The confirmation text is the cancel pack's message formatted with the event
                // title.
                HpDialogMessageWindow.SetTexts(string.Empty, string.Format(HpLocalizeManager.GetMessage(_workCancelPack.pMessageCode).message, mbrResCycleData.title));
                HpDialogCommonWindowBase.AddButton(true, "common/button_yes", () =>
                {
                    // The loading overlay covers the work deletion; the dialog closes and the
                    // screen changes only after HpScreenWorkGroup.Delete calls back.
                    HpLoadingManager.ShowLoading(HpLoadingManager.eLOADTYPE.DIALOG);
                    HpScreenWorkGroup.Delete(() =>
                    {
                        HpDialogCommonWindowBase.Close();
                        GoToCycleEpisodeSelect();
                        HpLoadingManager.HideLoading(HpLoadingManager.eLOADTYPE.DIALOG);
                    });
                });
                HpUIManager.ReqDialog(_workCancelPack.eDialog);
            }
            else
            {
                //遷移だけ記録があるサイクルイベントのデータからやる
                int _sLastScreenIndex = HpLocalDataManager.Get<int>("CYCLE_LIVE_TOP_INDEX", -1, "CYCLE_LIVE_TOP");
                //保存されていなければスキップ
                if (_sLastScreenIndex >= 0)
                {
                    HpCycleEventData _pCycleData = (HpCycleEventData)HpEventContainer.I.GetInSessionEvent();
                    //サイクルイベント
                    HpResponseCycleUserDataDetail _pCycleDetail = _pCycleData.GetDetail().cycle;

                    // Restores the live top from locally stored work: live level, cycle id, the
                    // quest id from the work check, the saved deck index and each idol's
                    // motivation.
                    HpScreenCycleLiveTopGroup.SetInputParam(_pCycleDetail.level, HpScreenWorkGroup.CreateRequestEnd(), _pCycleDetail.cycleId, mbrWorkQuestInfo.GetQuestId(), HpScreenWorkGroup.LoadInputParamByLocal().FindUserDeckIndex(), HpScreenWorkGroup.LoadIdolModelsByLocal().Select(pIdolModel => pIdolModel.GetMotivation()).ToList());
                    // The saved index chooses which sub screen the live top group opens.
                    HpScreenCycleLiveTopGroup.EnableSwitchScreen(true, _sLastScreenIndex);
                    //ライブトップに移動するがセットされたインデックスに基づいて画面遷移する
                    HpUIManager.ReqScreen(HpDef.eSCREENPATHTYPE.PARTY_LIVE_TOP, HpLoadingManager.eLOADTYPE.SCREEN_SHORT);
                }
                else
                {
                    //エラー状態。保険。
                    HpUIManager.ReqScreen(HpDef.eSCREENPATHTYPE.WORK, HpLoadingManager.eLOADTYPE.SCREEN_SHORT);
                }

                //遷移したら削除
                HpLocalDataManager.Delete("CYCLE_LIVE_TOP_INDEX", "CYCLE_LIVE_TOP");
                // The saved index is deleted and saved on both branches, so it serves one resume
                // only.
                HpLocalDataManager.Save("CYCLE_LIVE_TOP");
            }
        }
        else
        {
            // A fresh start resets the live top group's screen index to 0 before going to episode
            // select.
            HpScreenCycleLiveTopGroup.EnableSwitchScreen(true, 0);
            GoToCycleEpisodeSelect();
        }
    }

    private void CbPressEventLiveButton()
    {
        int _sLiveId = mbrResCycleUserData.cycle.eventLive.levelId;
        // The event live opens the marathon live top screen with the cycle id and the event live
        // level id.
        HpScreenMarathonEventLiveTop.SetMarathonId(s_CycleId, _sLiveId);
        HpUIManager.ReqScreen(HpDef.eSCREENPATHTYPE.MARATHON_EVENT_LIVE_TOP, HpLoadingManager.eLOADTYPE.SCREEN_SHORT);
    }

    private void CbPressMissionButton()
    {
        HpScreenMission.SetInitialType(HpScreenMission.eMISSION_TYPE.LIMITED);
        // The mission screen starts on limited missions and returns to the cycle top.
        HpScreenMission.SetReturnScreen(HpDef.eSCREENPATHTYPE.CYCLE_TOP);
        HpUIManager.ReqScreen(HpDef.eSCREENPATHTYPE.MISSION, HpLoadingManager.eLOADTYPE.SCREEN_SHORT);
    }

    private void CbPressFriendButton()
    {
        HpScreenFriendList.ResetParameter();
        HpScreenFriendList.SetInputParameter(HpDef.eSCREENPATHTYPE.CYCLE_TOP);
        HpUIManager.ReqScreen(HpDef.eSCREENPATHTYPE.FRIEND_LIST, HpLoadingManager.eLOADTYPE.SCREEN_SHORT);
    }

    /// <summary>
    /// 初期読み込み処理
    /// </summary>
    public void CbOnLoading()
    {
        //EventTopデータの取得
        HpCycleEventDataList _pList = HpEventContainer.I.GetCycleDataList();

        //引数データを検索し、メニューデータとして再取得する
        mbrCycleData = _pList.GetEventData(s_CycleId);

        //リストデータで再取得
        mbrCycleData.RequestDetail(() =>
        {
            // Both responses are stored once the detail request returns; Start and the handlers
            // read them from these fields.
            mbrResCycleData = mbrCycleData.GetCycleData();
            mbrResCycleUserData = mbrCycleData.GetDetail();

            // First of the five loading steps.
            UpdateLoadingProgress();

            //ポイント受け取り可能か判定 獲得ポイント数が0なら既読処理もしない
            if (mbrCycleData.CheckRewardReceivingPossibility() && !HpCycleAwardsEffectDataStore.IsViewedSetId(mbrResCycleData.id) && mbrResCycleUserData.cycle.totalPoint > 0)
            {
                mbrPlayEventAwards = true;
            }

            //看板の画像パス取得
            List<string> _pURLlist = new List<string>();
            _pURLlist.Add(mbrResCycleData.topImagePath);

            //看板絵をダウンロード
            DownloadSprite(_pURLlist, delegate (List<Sprite> pSpriteList)
            {
                // Only the first sprite is used, since exactly one URL was requested.
                CbLoadCompletedEventTopSprite(pSpriteList[0]);
            }, true);


            //次ポイント報酬の検索
            HpEventNextRewardSet _pReward = mbrCycleData.FindNextReward(mbrResCycleUserData.cycle.totalPoint);

            //報酬アイテム画像
            HpItemThumbnail.LoadSprite(_pReward.itemId, _pReward.itemType, pSprite => { UpdateLoadingProgress(); });
        });

        //作業中で更新処理
        HpScreenWorkGroup.CheckIsInProgress(delegate (bool bIsInProgress, HpWorkPartQuestInfo pWorkQuestInfo)
        {
            // Started alongside the detail request; records whether work is in progress and on
            // which quest, for CbPressProduceButton.
            mbrIsWorkInProgress = bIsInProgress;
            mbrWorkQuestInfo = pWorkQuestInfo;

            UpdateLoadingProgress();
        });

        //今回のイベントの説明データを作成
        HpDescriptionSet.CreateList(HpDescriptionSet.eDESCRIPTION_TYPE.CYCLE_TOP, s_CycleId, delegate (List<HpDescriptionSet> pDescriptionList)
        {
            // This list feeds the rule dialog, and OnDestroy frees its sprites.
            mbrDescriptionSetList = pDescriptionList;

            UpdateLoadingProgress();
        });
    }

    /// <summary>
    /// イベントルールボタンの処理
    /// </summary>
    private void CbPressEventRuleButton()
    {
        // The dialog is requested first, then filled through its static instance.
        HpUIManager.ReqDialog(HpDef.eDIALOGPATHTYPE.IMAGE_DESCRIPTION);
        HpDialogImageDescription.I.SetImageDescriptionData(mbrDescriptionSetList, true);
    }

    /// <summary>
    /// ヘッダーの戻るボタンを押したとき
    /// </summary>
    private void CbPressHeaderBackButton()
    {
        HpUIManager.ReqScreen(HpDef.eSCREENPATHTYPE.MY_PAGE, HpLoadingManager.eLOADTYPE.SCREEN_SHORT);
    }

    /// <summary>
    /// ボタンの処理系
    /// </summary>
    private void CbPressEventStoryButton()
    {
        // Story select gets no preset values, only CYCLE_TOP as the screen to return to.
        HpScreenEventStorySelect.SetInputParam(null, null, HpDef.eSCREENPATHTYPE.CYCLE_TOP);
        HpUIManager.ReqScreen(HpDef.eSCREENPATHTYPE.EVENT_STORY_SELECT, HpLoadingManager.eLOADTYPE.SCREEN_SHORT);
    }

    void CbLoadCompletedEventTopSprite(Sprite pTopImageSprite)
    {
        // Kept for UpdateEventTopMain, which assigns it to the background image.
        mbrTopImageSprite = pTopImageSprite;

        UpdateLoadingProgress();
    }
};
