/*
 * Drives the top screen of a marathon event and holds the event's data in static fields that other
 * screens read through the public static helpers. Awake registers CbOnLoading with the loading
 * manager. That callback starts several asynchronous jobs: the entry or detail request, the
 * in-progress work check and the description list. The detail response starts two more jobs, the
 * top banner download and the next-reward thumbnail load. Each finished job calls
 * UpdateLoadingProgress, and at the fifth call loading ends or the awards screen opens. Start
 * builds the header, the buttons and the top UI from the static detail data, and then caches the
 * performance coefficients that GetPerformanceCoeffient reads.
 */
using System.Linq;

public class HpScreenMarathonEvent : UnityEngine.MonoBehaviour
{
	//	ランキング有のイベント場合のイベント詳細表示高さ
	private const float c_RANKING_EVENT_INFO_POS_Y = 125f;
	//	ランキング無のイベント場合のイベント詳細表示高さ
	private const float c_NON_RANKING_EVENT_INFO_POS_Y = 55f;
	private const string c_DATA_FORMAT_EVENT_PERIOD = "MM/dd HH:mm";
	/// <summary>
	/// Equals the number of UpdateLoadingProgress calls in one load: the detail response, the top
	/// sprite, the item thumbnail, the work-in-progress check and the description list.
	/// </summary>
	private const int c_PROGRESS_MAX = 5;
	/// <summary>イベント順位データ無しの場合の表示名</summary>
	public const string c_NOT_EXIST_VALUE_TEXT = "-";

	public UnityEngine.UI.Image backgroundIdolImage;
	public UnityEngine.GameObject nonRankingUiParent;
	//	イベント終了告知
	public UnityEngine.GameObject eventEndText;
	public HpButtonEX eventProduceButton;
	public HpButtonEX eventLiveButton;
	public HpButtonEX missionButton;
	public HpScreenMarathonEventNextReward eventNextRewardUI;
	[UnityEngine.Header("Event Info UI")]
	public UnityEngine.GameObject eventInfoUiParent;
	public UnityEngine.UI.Text eventPeriodText;
	public HpButtonEX howToButton;
	[UnityEngine.Header("Ranking UI")]
	public UnityEngine.GameObject rankingUiParent;
	public UnityEngine.UI.Text currentRankText;
	public HpButtonEX rankingButton;
	public UnityEngine.GameObject inSessionRankUi;
	//	集計中告知
	public UnityEngine.GameObject aggregatingText;
	[UnityEngine.Header(" TotalPoint ")]
	public HpButtonEX rewardListButton;
	public UnityEngine.UI.Text currentTotalPointText;
	[UnityEngine.Header("Next Story")]
	public UnityEngine.GameObject nextStoryUiParent;
	public UnityEngine.UI.Text nextStoryPointText;
	public HpButtonEX eventStoryButton;
	[UnityEngine.Header("Parent Object")]
	public UnityEngine.Transform appealTimeWindowParent;

	/// <summary>
	/// Set by CbLoadCompletedEventTopSprite and put on backgroundIdolImage in UpdateEventTopMain.
	/// </summary>
	private UnityEngine.Sprite mbrTopImageSprite;
	/// <summary>
	/// Counts finished loading jobs for this instance; it is never reset, so each instance runs one
	/// load.
	/// </summary>
	private int mbrProgressCount;
	/// <summary>
	/// Together with mbrWorkQuestInfo, filled by the HpScreenWorkGroup.CheckIsInProgress callback;
	/// CbPressProduceButton branches on both.
	/// </summary>
	private bool mbrIsWorkInProgress;
	/// <summary>
	/// Starts empty so OnDestroy and the rule dialog have a list before HpDescriptionSet.CreateList
	/// calls back and replaces it.
	/// </summary>
	private System.Collections.Generic.List<HpDescriptionSet> mbrDescriptionSetList = new System.Collections.Generic.List<HpDescriptionSet>();
	private HpWorkPartQuestInfo mbrWorkQuestInfo = HpWorkPartQuestInfo.c_pInvalid;

	/// <summary>
	/// Static, so it outlives screen instances; while false, CbOnLoading sends the entry request
	/// instead of the detail request, and SetInputParam clears it when the event id changes.
	/// </summary>
	private static bool s_IsEnterMarathonTop = false;

	private static int s_MarathonsId = -1;
	/// <summary>
	/// Replaced as a whole by each detail or entry response; every static helper below reads the
	/// event's set ids and user values from it.
	/// </summary>
	private static HpResponseMarathonDetail s_MarathonDetailData = new HpResponseMarathonDetail();
	/// <summary>
	/// Set in CbResponseMarathonDetail; when true, the last loading step opens the awards screen
	/// instead of ending loading.
	/// </summary>
	private bool mbrPlayEventAwards;

	/// <summary>チャレンジステージの味付け値</summary>
	private static System.Collections.Generic.List<HpMasterMarathonPerformanceCoefficients> s_ChallengePerformanceCoefficients
		= new System.Collections.Generic.List<HpMasterMarathonPerformanceCoefficients>();
	/// <summary>アンコールステージの味付け値</summary>
	private static System.Collections.Generic.List<HpMasterMarathonPerformanceCoefficients> s_EncorePerformanceCoefficients
		= new System.Collections.Generic.List<HpMasterMarathonPerformanceCoefficients>();
	/// <summary>イベントステージの味付け値</summary>
	private static System.Collections.Generic.List<HpMasterMarathonPerformanceCoefficients> s_EventPerformanceCoefficients
		= new System.Collections.Generic.List<HpMasterMarathonPerformanceCoefficients>();

	#region	public property
	/// <summary>
	/// Set in Awake and cleared in OnDestroy, so it is null whenever no top screen exists.
	/// </summary>
	public static HpScreenMarathonEvent I = null;
	#endregion

	#region Unity callback method
	/// <summary>
	/// 起動
	/// </summary>
	public void Awake()
	{
		I = this;
		// CbOnLoading is the entry point of the asynchronous load that fills s_MarathonDetailData
		// and the sprites.
		HpLoadingManager.SetLoadingProcessOnAwake(CbOnLoading, true);
	}

	/// <summary>
	/// 破棄
	/// </summary>
	public void OnDestroy()
	{
		I = null;
		// Each description set owns sprites that are released here when the screen goes away.
		if (mbrDescriptionSetList != null)
		{
			for (int loop = 0; loop < mbrDescriptionSetList.Count; loop++)
			{
				mbrDescriptionSetList[loop].DestroySprite();
			}
		}
	}

	/// <summary>
	/// 初期化
	/// </summary>
	public void Start()
	{
		ErrorCheckObject();

		//
		// 共通設定
		//
		HpUIAudioPlayer.PlayBgmAfterLoading( HpUIAudioPlayer.eBGM_TYPE.EVENT, this.gameObject.name, HpAcbManager.eBGM_CUE_ID.BGM0021_EVENT_01, true, 0, 0.3f );

		HpUIScreenTitle.Load(transform, HpLocalizeManager.GetMessage("marathon/header_title").message, CbPressHeaderBackButton);

		HpUIScreenHeader pHeader =
			HpUIScreenHeader.Load(transform, HpDef.eHEADER_TYPE.EVENT_TOP, null);
		// Rate of progress inside the current live level, passed to the header with the level and
		// the max-level flag.
		float liveLevelExpRate = CalcLiveLevelExpRate(
			s_MarathonDetailData.user.marathon.level,
			s_MarathonDetailData.user.marathon.exp
		);
		bool isMaxLlvie = CheckIsMaxLiveLevel(s_MarathonDetailData.user.marathon.level);
		pHeader.SetLiveLevel(s_MarathonDetailData.user.marathon.level, liveLevelExpRate, isMaxLlvie);

		HpGlobalMenu.Load(transform, null);
		//
		// コールバック設定
		//
		SetButtonCallback();

		//
		// トップ要素のセットアップ
		//
		UpdateEventTopMain();

		//
		// 初回アクセスならイベント解説図を表示
		//
		if (s_MarathonDetailData.user.marathon.isRuleExplanation)
		{
			// Opens the same rule dialog as the how-to button when the response says the rules
			// have not yet been explained.
			CbPressEventRuleButton();
		}

		//	レスポンスから得られた情報をキャッシュ
		int sCoeffientSetId = s_MarathonDetailData.marathon.performanceCoefficientSetId;
		// Runs after the UI setup, so the coefficient lists reflect the set id of the current
		// detail data.
		CachePerformanceCoeffientList(sCoeffientSetId);
	}
	#endregion Unity callback method

	public static HpResponseMarathonDetail GetMarathonDetail()
	{
		return s_MarathonDetailData;
	}
	/// <summary>
	/// Always copies the five point, exp, level, ranking and live fields; appealTime and
	/// clearedQuestIds change only when their flags are true, so a call without flags keeps the old
	/// values.
	/// </summary>
	public static void SetMarathonUserDetail(
		HpResponseMarathonUserDataDetail pUserDetail, bool bIsUpdateAppealTime = false, bool bIsUpdateClearedQuest = false
	)
	{
		s_MarathonDetailData.user.marathon.totalPoint = pUserDetail.totalPoint;
		s_MarathonDetailData.user.marathon.exp = pUserDetail.exp;
		s_MarathonDetailData.user.marathon.level = pUserDetail.level;
		s_MarathonDetailData.user.marathon.ranking = pUserDetail.ranking;
		s_MarathonDetailData.user.marathon.eventLive = pUserDetail.eventLive;

		if (bIsUpdateAppealTime)
		{
			s_MarathonDetailData.user.marathon.appealTime = pUserDetail.appealTime;
		}
		if (bIsUpdateClearedQuest)
		{
			s_MarathonDetailData.user.marathon.clearedQuestIds = pUserDetail.clearedQuestIds;
		}
	}
	public static void SetMarathonAppealTime(HpResponseEventAppealTime pAppealTime)
	{
		s_MarathonDetailData.user.marathon.appealTime = pAppealTime;
	}

	public static int GetMarathonsId()
	{
		return s_MarathonsId;
	}
	/// <summary>
	/// Also forwards the id to the ranking and reward screen, so both screens point at the same
	/// event.
	/// </summary>
	public static void SetInputParam(int sMarathonId)
	{
		if (s_MarathonsId != sMarathonId)
		{
			//	前回と異なるイベント示すなら
			s_IsEnterMarathonTop = false;	//	未エントリと見なして再エントリ処理を行う
		}
		s_MarathonsId = sMarathonId;
		HpScreenEventRankingAndReward.SetInputParameter(sMarathonId, eEVENT_TYPE.MARATHON);
	}

	/// <summary>
	/// Takes the first point master entry of this event whose requiringPoint exceeds the user's
	/// points, in the master dictionary's enumeration order; when there is none, the user is past
	/// every fixed reward and the repeating reward is used.
	/// </summary>
	public static HpEventNextRewardSet FindNextReward(int sMarathonId, int sUserEventPoint)
	{
		//	次のポイント報酬達成時に得られるポイントを取得
		HpMasterMarathonPoints launchPointReward =
			System.Linq.Enumerable.ToList(HpMasterManager.GetMasterDataMarathonPoints().Values)
			.Where(pReward => pReward.marathonId == sMarathonId)
			.Where(pReward => pReward.requiringPoint > sUserEventPoint)
			.FirstOrDefault();
		if (launchPointReward != null)
		{
			return FindNextPointRewardSet(sUserEventPoint, launchPointReward);
		}
		//	反復報酬
		return FindNextIteratingRewardSet(sUserEventPoint, sMarathonId);
	}
	/// <summary>
	/// Builds a repeating-reward set for one reward row, with 0 points remaining, for showing the
	/// item itself.
	/// </summary>
	public static HpEventNextRewardSet FindIteratingPointReward(int sPointId, int sRewardId)
	{
		HpMasterMarathonIteratingPointsRewards iteratingPointReward =
			HpMasterManager.GetMasterData<HpMasterMarathonIteratingPointsRewards>().Values
			.Where(pReward => pReward.pointId == sPointId)
			.Where(pReward => pReward.keyId == sRewardId)
			.FirstOrDefault();
		var iteratingPointAssignObject = new HpEventNextRewardSet(
			HpDef.eREWARD_TYPE.ITERATING_REWARD,
			0,
			iteratingPointReward.itemId,
			iteratingPointReward.itemType,
			iteratingPointReward.quantity
		);
		return iteratingPointAssignObject;
	}

	public static HpResponseEventAppealTime GetAppealTime()
	{
		if (s_MarathonDetailData == null)
		{
			return null;
		}
		return s_MarathonDetailData.user.marathon.appealTime;
	}
	/// <summary>
	/// Returns TimeSpan.Zero when there is no detail data or no active appeal time.
	/// </summary>
	public static System.TimeSpan CalcRemainingAppealTime()
	{
		if (s_MarathonDetailData == null || s_MarathonDetailData.user.marathon.appealTime == null)
		{
			return System.TimeSpan.Zero;
		}
		return HpDef.RemainingTime(s_MarathonDetailData.user.marathon.appealTime.endAt);
	}

	//	生ライブハイスコア報酬関連
	public static int CalcLiveLevelExp(int sLevel)
	{
		HpMasterMarathonLevel liveLevel =
			System.Linq.Enumerable.ToList(HpMasterManager.GetMasterMarathonLevels().Values)
			.Where(pLevel => pLevel.setId == s_MarathonDetailData.marathon.levelSetId)
			.Where(pLevel => pLevel.level == sLevel)
			.FirstOrDefault();
		if (liveLevel == null)
		{
			return 0;
		}
		return liveLevel.exp;
	}
	/// <summary>
	/// Example: level 3 needs 100, level 4 needs 250 and exp is 175, so the rate is (175 - 100) /
	/// (250 - 100) = 0.5; at the top level the next lookup gives 0 and the method returns 1.
	/// </summary>
	public static float CalcLiveLevelExpRate(int sCurrentLevel, int sCurrentExp)
	{
		int currentNecessaryExp = CalcLiveLevelExp(sCurrentLevel);
		int nextLevelNecessaryExp = CalcLiveLevelExp(sCurrentLevel + 1);
		if (nextLevelNecessaryExp <= 0)
		{
			return 1;	//	次レベルが無ければ要求経験値は0以下なので現在値よりこの値が下回る→0 / 0 を見ることになるのでそれをケアする
		}
		return (float)(sCurrentExp - currentNecessaryExp) / (nextLevelNecessaryExp - currentNecessaryExp);
	}

	/// <summary>指定のユーザーカードの、指定ステージ種別におけるイベント味付け係数を取得</summary>
	/// <param name="pUserCard">味付け係数を取得するユーザーカード</param>
	/// <param name="eStageType">味付け係数を取得するステージ種別</param>
	public static float GetPerformanceCoeffient(HpUserCard pUserCard, HpDef.eEVENT_STAGE_TYPE eStageType)
	{
		System.Collections.Generic.List<HpMasterMarathonPerformanceCoefficients> coefficientList =
			new System.Collections.Generic.List<HpMasterMarathonPerformanceCoefficients>();
		if (eStageType == HpDef.eEVENT_STAGE_TYPE.CHALLENGE_STAGE)
		{
			coefficientList = s_ChallengePerformanceCoefficients;
		}
		else if (eStageType == HpDef.eEVENT_STAGE_TYPE.ENCORE_STAGE)
		{
			coefficientList = s_EncorePerformanceCoefficients;
		}
		else if (eStageType == HpDef.eEVENT_STAGE_TYPE.EVENT_STAGE)
		{
			coefficientList = s_EventPerformanceCoefficients;
		}

		var data = coefficientList
			.Where(pData => pData.rarity == pUserCard.GetMasterCard().rarity
							&& pData.IsChenged() == pUserCard.isChanged).FirstOrDefault();
		return data.coefficient;
	}

	/// <summary>
	/// Multiplies each card's vocal, dance and visual values by its event coefficient, rounds up
	/// per card and per stat, and sums; for example 1001 vocal at 1.25 adds 1252, not 1251.
	/// </summary>
	public static HpDeckParam GetDeckTotalParam(HpUserDeck pDeck)
	{
		HpDeckParam deckParam = new HpDeckParam();

		foreach (HpUserCard card in pDeck.GetCards())
		{
			//	味付けを取得
			int eventSpecial = HpDef.GetAllMarathonSpecial(card);
			//	味付け参照
			float specialRsult = HpDef.CalcEventSpecialEffectCoefficient(eventSpecial);

			int vocal, dance, visual;
			card.CalculateParam(card.level
				, out vocal
				, out dance
				, out visual
			);

			deckParam.vocalPoint += UnityEngine.Mathf.CeilToInt(vocal * specialRsult);
			deckParam.dancePoint += UnityEngine.Mathf.CeilToInt(dance * specialRsult);
			deckParam.visualPoint += UnityEngine.Mathf.CeilToInt(visual * specialRsult);
		}
		return deckParam;
	}
	#region Private method
	/// <summary>
	/// Points remaining are requiringPoint minus the user's points; the item comes from the first
	/// point-reward row whose pointId equals the point's keyId.
	/// </summary>
	private static HpEventNextRewardSet FindNextPointRewardSet(
		int sUserEventPoint, HpMasterMarathonPoints pRequiringPoint
	)
	{
		HpMasterMarathonPointRewards eventReward =
			System.Linq.Enumerable.ToList<HpMasterMarathonPointRewards>(HpMasterManager.GetMasterDataMarathonPointRewards().Values)
			.Where(pReward => pReward.pointId == pRequiringPoint.keyId)
			.FirstOrDefault();
		var eventPointAssignObject = new HpEventNextRewardSet(
			HpDef.eREWARD_TYPE.POINT_REWARD,
			pRequiringPoint.requiringPoint - sUserEventPoint,
			eventReward.itemId,
			eventReward.itemType,
			eventReward.quantity
		);
		return eventPointAssignObject;
	}
	/// <summary>
	/// Example: the highest fixed requiringPoint is 10000, iteratingPoint is 2000 and the user has
	/// 13500, so (13500 - 10000) % 2000 = 1500 and 500 remain; at exactly 14000 the remainder is 0,
	/// so a full 2000 remains. The set carries item id -1, an empty type and quantity 0.
	/// </summary>
	private static HpEventNextRewardSet FindNextIteratingRewardSet(int sUserEventPoint, int sMarathonId)
	{
		//	反復報酬設定
		HpMasterMarathonIteratingPoints iteratingPointReward =
			HpMasterManager.GetMasterData<HpMasterMarathonIteratingPoints>().Values
			.Where(pReward => pReward.marathonId == sMarathonId)
			.FirstOrDefault();
		//	最後に取得した報酬のマスタを探す
		int lastRewardPointId = HpMasterManager.GetMasterData<HpMasterMarathonPoints>().Values
			.Where(pPoint => pPoint.marathonId == sMarathonId)
			.Select(pPoint => pPoint.requiringPoint)
			.Max();
		int workEarnedPoint = (sUserEventPoint - lastRewardPointId) % iteratingPointReward.iteratingPoint;
		int remainingIteratingPoints = iteratingPointReward.iteratingPoint - workEarnedPoint;

		var iteratingPointAssignObject = new HpEventNextRewardSet(
			HpDef.eREWARD_TYPE.ITERATING_REWARD,
			remainingIteratingPoints,
			-1,
			string.Empty,
			0
		);
		return iteratingPointAssignObject;
	}

	/// <summary>
	/// Sends the marathons list request at once, while AddMarathonsApiCacheToCluster adds the same
	/// request to a cache cluster for the caller to run.
	/// </summary>
	public static void RequestMarathons(System.Action<HpResponseMarathons> cbCallback)
	{
		HpRequestGeneric requestParam = new HpRequestGeneric();
		requestParam.user_id = HpDef.GetUserID();
		// APIリクエスト
		HpAPIManager.ReqAPI(HpAPIDef.eAPITYPE.MARATHONS, cbCallback, requestParam);
	}
	public static void AddMarathonsApiCacheToCluster(
		HpAPICacheCluster pCluster, System.Action<HpResponseMarathons> cbCallback
	)
	{
		HpRequestGeneric requestParam = new HpRequestGeneric();
		requestParam.user_id = HpDef.GetUserID();
		// APIリクエスト
		pCluster.AddCache(HpAPIDef.eAPITYPE.MARATHONS, cbCallback, requestParam);
	}

	/// <summary>
	/// Word type 1 is the clear line and 0 the other line; the set id comes from the current
	/// event's detail data.
	/// </summary>
	public static string FindCharacterWord(int sCharacterId, bool isClear)
	{
		System.Collections.Generic.List<HpMasterMarathonCharacterWords> wordsTable
			= System.Linq.Enumerable.ToList(HpMasterManager.GetMasterData<HpMasterMarathonCharacterWords>().Values);
		int swordType = isClear ? 1 : 0;
		int sSetId = s_MarathonDetailData.marathon.characterWordSetId;
		return wordsTable.Where(pData => pData.setId == sSetId
			&& pData.characterId == sCharacterId
			&& pData.wordType == swordType).FirstOrDefault().words;
	}
	public static string FindFocusCardWord(int focusCardId, bool isClear)
	{
		System.Collections.Generic.List<HpMasterMarathonFocusCardWords> wordsTable
			= System.Linq.Enumerable.ToList(HpMasterManager.GetMasterData<HpMasterMarathonFocusCardWords>().Values);
		int swordType = isClear ? 1 : 0;
		return wordsTable.Where(pData => pData.focusCardId == focusCardId
			&& pData.wordType == swordType).FirstOrDefault().words;
	}

	/// <summary>
	/// Maps a live level key id to its level number in the event's level set; when the id is not
	/// found, it falls back to the user's current event level.
	/// </summary>
	public static int SearchEventLiveLevel(int sLiveLevelId)
	{
		var liveLevelData = HpMasterManager.GetMasterData<HpMasterMarathonLevel>().Values
			.Where(pLevels => pLevels.setId == s_MarathonDetailData.marathon.levelSetId)
			.Where(pLevel => pLevel.keyId == sLiveLevelId).FirstOrDefault();
		return ((liveLevelData != null) ? liveLevelData.level : GetMarathonDetail().user.marathon.level);
	}
	/// <summary>
	/// The maximum is the highest level in the current event's level set, so any level at or above
	/// it counts as max.
	/// </summary>
	public static bool CheckIsMaxLiveLevel(int sLiveLevel)
	{
		int maxPlayerLevel = HpMasterManager.GetMasterMarathonLevels().Values
			.Where(pLevel => pLevel.setId == s_MarathonDetailData.marathon.levelSetId)
			.Max(pLevel => pLevel.level);

		return (sLiveLevel >= maxPlayerLevel);
	}

	/// <summary>
	/// オブジェクト設定チェック
	/// </summary>
	private void ErrorCheckObject()
	{
	}

	/// <summary>
	/// ボタンにコールバック設定
	/// </summary>
	private void SetButtonCallback()
	{
		// The how-to button shares its handler with the automatic rule display in Start.
		eventProduceButton.OnClickUp(CbPressProduceButton);
		rewardListButton.OnClickUp(CbPressRewardListButton);
		eventStoryButton.OnClickUp(CbPressEventStoryButton);
		rankingButton.OnClickUp(CbPressRankingButton);
		eventLiveButton.OnClickUp(CbPressEventLiveButton);
		missionButton.OnClickUp(CbPressMissionButton);
		howToButton.OnClickUp(CbPressEventRuleButton);
	}

	/// <summary>
	/// シーン表示準備
	/// </summary>
	private void UpdateEventTopMain()
	{
		// Rebuilds the top UI from the static detail data and the mbrTopImageSprite field, which
		// must already hold the banner.
		HpResponseMarathonUserDataDetail pUserMarathonData = s_MarathonDetailData.user.marathon;
		HpDef.eEVENT_STATUS marathonStatus = s_MarathonDetailData.GetMarathonStatus();

		backgroundIdolImage.sprite = mbrTopImageSprite;
		backgroundIdolImage.SetNativeSize();

		//	順位無し表示のリワードのみの場合の表示調整
		bool isAggregating = (marathonStatus == HpDef.eEVENT_STATUS.AGGREGATING);
		bool isMarathonOpen = (marathonStatus == HpDef.eEVENT_STATUS.OPEN);
		inSessionRankUi.SetActive(!isAggregating);	//表示する場合は参加中表記
		rankingButton.gameObject.SetActive(!isAggregating);
		eventNextRewardUI.gameObject.SetActive(isMarathonOpen);
		nextStoryUiParent.SetActive(isMarathonOpen);
		aggregatingText.SetActive(isAggregating);
		eventEndText.SetActive(!isMarathonOpen);
		eventProduceButton.gameObject.SetActive(marathonStatus == HpDef.eEVENT_STATUS.OPEN);
		int pEventLiveLevelKeyId = pUserMarathonData.eventLive.levelId;	//	-1はイベントライブ開催中の解放Lv未達状態
		// The live button needs both an unlocked live level and an open event.
		eventLiveButton.gameObject.SetActive(
			((pEventLiveLevelKeyId != -1) && (marathonStatus == HpDef.eEVENT_STATUS.OPEN))
		);

		// activeSelf reflects the SetActive call above, so the next reward is looked up only while
		// the event is open.
		if (eventNextRewardUI.gameObject.activeSelf)
		{
			eventNextRewardUI.SetRewardData(
				FindNextReward(s_MarathonsId, pUserMarathonData.totalPoint)
			);
		}

		//	ランキング有無のイベント情報表示部分のオフセット
		HpResponseMarathonData pMarathonData = HpAPICacheData.GetMarathonCache().SearchMarathonData(s_MarathonsId);
		float workEventInfoPosY = c_RANKING_EVENT_INFO_POS_Y;	//	ランキング有りの位置で初期化
		if (!pMarathonData.isRanking)
		{
			workEventInfoPosY = c_NON_RANKING_EVENT_INFO_POS_Y;	//	ランキング無しの位置
		}
		eventInfoUiParent.transform.localPosition =
			new UnityEngine.Vector3(eventInfoUiParent.transform.localPosition.x, workEventInfoPosY, 0);
		//	ランキング順位
		rankingUiParent.SetActive(pMarathonData.isRanking);
		nonRankingUiParent.SetActive(!pMarathonData.isRanking);
		if (pUserMarathonData.ranking > 0)
		{
			currentRankText.text = pUserMarathonData.ranking.ToString();
		}
		else
		{
			currentRankText.text = c_NOT_EXIST_VALUE_TEXT;
		}

		//	累計ポイント
		currentTotalPointText.text = pUserMarathonData.totalPoint.ToString();

		//	次のストーリー
		int workRequiringPoint = CalcNextStoryRequiringPoint();
		if (workRequiringPoint > 0)
		{
			nextStoryPointText.text = workRequiringPoint.ToString();
		}
		else
		{
			nextStoryPointText.text = c_NOT_EXIST_VALUE_TEXT;
		}

		//	期間表記
		System.DateTime workEndDateTime =
			HpDef.ConvertUnixTimeToLocalTime(s_MarathonDetailData.marathon.endAt);
		string dataText = HpDef.FormatDateToString(workEndDateTime, c_DATA_FORMAT_EVENT_PERIOD);
		string periodFormat = HpLocalizeManager.GetMessage("marathon/period_format").message;
		eventPeriodText.text = string.Format(periodFormat, dataText);

		//	アピールタイム表示
		if (pUserMarathonData.appealTime != null)
		{
			System.DateTime appealEndTime = HpDef.ConvertUnixTimeToLocalTime(pUserMarathonData.appealTime.endAt);
			System.DateTime currentTime = HpDef.ConvertUnixTimeToLocalTime(HpAPIManager.GetServerTime());
			float workLeftTime = (float)(appealEndTime - currentTime).TotalSeconds;
			HpAppealTimeWindow.ShowAppealTimeWindow(appealTimeWindowParent,
				pUserMarathonData.appealTime.totalAdditionalPercent,
				workLeftTime,
				HpAppealTimeWindow.eWINDOW.LARGE_ONLY_TIME);
		}

		missionButton.gameObject.SetActive(pMarathonData.hasLinkToMission);
	}

	/// <summary>
	/// An empty URL list calls back at once with null; otherwise the sprite manager loads the list
	/// and hands it to the callback.
	/// </summary>
	private void DownloadSprite(System.Collections.Generic.List<string> pImageUrlList
		, System.Action<System.Collections.Generic.List<UnityEngine.Sprite>> cbLoadCompleted
		, bool bVersionControl
	)
	{
		if (pImageUrlList.Count > 0)
		{
			HpSpriteManager.RequestSprites(
				pImageUrlList,
				delegate (System.Collections.Generic.List<UnityEngine.Sprite> pSpriteList)
				{
					cbLoadCompleted(pSpriteList);
				}, "HpScreenMarathonEvent", "", bVersionControl
			);
		}
		else
		{
			cbLoadCompleted(null);
		}
	}

	/// <summary>
	/// The fifth call either hands the event id, points and ranking to the awards screen and
	/// requests it, or ends loading; any later call would repeat that step.
	/// </summary>
	private void UpdateLoadingProgress()
	{
		mbrProgressCount++;
		HpLoadingManager.SetProgress(mbrProgressCount, c_PROGRESS_MAX);
		if (c_PROGRESS_MAX <= mbrProgressCount)
		{
			if (mbrPlayEventAwards)
			{
				HpResponseMarathonUserDataDetail userData = s_MarathonDetailData.user.marathon;
				HpScreenEventAwards.SetInputParam(
					s_MarathonsId, userData.totalPoint, userData.ranking, eEVENT_TYPE.MARATHON);
				HpUIManager.ReqScreen(HpDef.eSCREENPATHTYPE.EVENT_AWARD, HpLoadingManager.eLOADTYPE.SCREEN_SHORT);
			}
			else
			{
				//	ローディング完了
				HpLoadingManager.EndLoading();
			}
		}
	}

	/// <summary>
	/// Keeps only rows of the given set id and sorts them by targetType, compared as an int with
	/// the stage enum; rows of any other type are dropped. The lists are cleared first so rows from
	/// an earlier event don't remain.
	/// </summary>
	private void CachePerformanceCoeffientList(int sCoeffientSetId)
	{
		var dict = HpMasterManager.GetMasterDataMarathonPerformanceCofficient();
		System.Collections.Generic.List<HpMasterMarathonPerformanceCoefficients> workData =
			System.Linq.Enumerable.ToList(dict.Where(pData => pData.Value.setId == sCoeffientSetId).Select(pData => pData.Value));

		s_ChallengePerformanceCoefficients.Clear();
		s_EncorePerformanceCoefficients.Clear();
		s_EventPerformanceCoefficients.Clear();

		for (int loop = 0; loop < workData.Count; loop++)
		{
			if (workData[loop].targetType == (int)HpDef.eEVENT_STAGE_TYPE.CHALLENGE_STAGE)
			{
				s_ChallengePerformanceCoefficients.Add(workData[loop]);
			}
			else if (workData[loop].targetType == (int)HpDef.eEVENT_STAGE_TYPE.ENCORE_STAGE)
			{
				s_EncorePerformanceCoefficients.Add(workData[loop]);
			}
			else if (workData[loop].targetType == (int)HpDef.eEVENT_STAGE_TYPE.EVENT_STAGE)
			{
				s_EventPerformanceCoefficients.Add(workData[loop]);
			}
		}
	}

	/// <summary>
	/// The entry flag is set in the callback before the response is handled, so later loads of the
	/// same event use the detail request.
	/// </summary>
	private void RequestMarathonEntry()
	{
		HpRequestMarathonGeneric requestParam = new HpRequestMarathonGeneric();
		requestParam.user_id = HpDef.GetUserID();
		requestParam.marathonId = s_MarathonsId;

		HpAPIManager.ReqAPI<HpResponseMarathonDetail>(
			HpAPIDef.eAPITYPE.MARATHON_ENTRY,
			delegate (HpResponseMarathonDetail pRes)
			{   //  コールバックスコープ
				s_IsEnterMarathonTop = true;
				CbResponseMarathonDetail(pRes);
			}, requestParam
		);
	}
	private void RequestMarathonDetail()
	{
		HpRequestMarathonGeneric requestParam = new HpRequestMarathonGeneric();
		requestParam.user_id = HpDef.GetUserID();
		requestParam.marathonId = s_MarathonsId;
		HpAPIManager.ReqAPI<HpResponseMarathonDetail>(
			HpAPIDef.eAPITYPE.MARATHON_DETAIL,
			delegate (HpResponseMarathonDetail pRes)
			{   //  コールバックスコープ
				CbResponseMarathonDetail(pRes);
			}, requestParam
		);
	}

	/// <summary>
	/// The episode select group needs its screen index and return screen set before the screen
	/// request.
	/// </summary>
	private void GoToMarathonEpisodeSelect()
	{
		//	イベントエピソード選択画面用の入力パラメータ
		HpScreenMarathonEpisodeSelectGroup.SetScreenIndex(
			HpScreenMarathonEpisodeSelectGroup.eSCREEN_INDEX.EPISODE_SELECT,   // エピソード選択画面
			HpDef.eSCREENPATHTYPE.MARATHON_TOP  //	遷移元画面
		);
		// エピソード選択一覧へ
		HpUIManager.ReqScreen(HpDef.eSCREENPATHTYPE.MARATHON_EPISODE_SELECT, HpLoadingManager.eLOADTYPE.SCREEN_SHORT);
	}

	/// <summary>次に開放されるストーリーまでの必要pt取得</summary>
	/// <returns >次の開放ストーリーまで必要なpt</returns>
	private int CalcNextStoryRequiringPoint()
	{
		int userPoint = s_MarathonDetailData.user.marathon.totalPoint;
		System.Collections.Generic.List<HpMasterMarathonQuest> stageList =
			System.Linq.Enumerable.ToList(HpMasterManager.GetMasterData<HpMasterMarathonQuest>().Values)
			.Where(pQuest => pQuest.marathonId == GetMarathonsId()).ToList();	//	id昇順ソートされている想定

		//	上から順にチェックして、最初に見つかったクエストの必要ptが満たせていない場合はそちらを表示
		for (int loop = 0; loop < stageList.Count; loop++)
		{
			if (stageList[loop].requiringPoint > userPoint)
			{
				return stageList[loop].requiringPoint - userPoint;
			}
		}
		return 0;
	}
	#endregion Private method

	#region Callback method
	private void CbPressRewardListButton()
	{
		//	報酬一覧
		HpScreenEventRankingAndReward.SetDefaultListType(HpScreenEventRankingAndReward.eLISTTYPE.POINTREWARD);
		HpUIManager.ReqScreen(HpDef.eSCREENPATHTYPE.EVENT_REWARD_LIST, HpLoadingManager.eLOADTYPE.SCREEN_SHORT);
	}

	private void CbPressRankingButton()
	{
		//	ランキング
		HpScreenEventRankingAndReward.SetDefaultListType(HpScreenEventRankingAndReward.eLISTTYPE.RANKING);
		HpUIManager.ReqScreen(HpDef.eSCREENPATHTYPE.EVENT_REWARD_LIST, HpLoadingManager.eLOADTYPE.SCREEN_SHORT);
	}

	/// <summary>
	/// With no work in progress it goes straight to episode select; with a normal quest in progress
	/// it asks to end that work first; with any other quest type it opens the work screen.
	/// </summary>
	private void CbPressProduceButton()
	{
		//	プロデュースボタン
		if (mbrIsWorkInProgress)
		{
			if (mbrWorkQuestInfo.GetQuestType().IsNormal())
			{
				//	「通常クエスト」を「イベント遷移」で強制待機終了確認
				HpWorkPartCancelPack pCancelPack
					= HpDef.eQUEST_TYPE.NORMAL.GetWorkCancelPack(HpDef.eCANCEL_WORK_SCENE.EVENT_TOP);
				// The cancel message is formatted with the event title.
				HpDialogMessageWindow.SetTexts(string.Empty, string.Format(HpLocalizeManager.GetMessage(pCancelPack.pMessageCode).message, s_MarathonDetailData.marathon.title));
				HpDialogCommonWindowBase.AddButton(
					true,
					"common/button_yes",
					delegate ()
					{
						HpLoadingManager.ShowLoading(HpLoadingManager.eLOADTYPE.DIALOG);

						// Loading stays shown while the work group is deleted and is hidden only
						// after the dialog closes and the episode select screen is requested.
						HpScreenWorkGroup.Delete(
							delegate ()
							{
								//	強制終了完了後の処理
								HpDialogCommonWindowBase.Close();
								GoToMarathonEpisodeSelect();
								HpLoadingManager.HideLoading(HpLoadingManager.eLOADTYPE.DIALOG);
							}
						);
					}
				);

				// Requested after the texts and the yes button are set up.
				HpUIManager.ReqDialog(pCancelPack.eDialog);
			}
			else
			{
				//	「ストーリー演出や、お風呂ミニゲーム」を伴うので「WorkGroup」から強制入場
				HpUIManager.ReqScreen(HpDef.eSCREENPATHTYPE.WORK, HpLoadingManager.eLOADTYPE.SCREEN_SHORT);
			}
		}
		else
		{
			GoToMarathonEpisodeSelect();
		}
	}

	private void CbPressEventLiveButton()
	{
		int liveLevelId = s_MarathonDetailData.user.marathon.eventLive.levelId;
		// The live screen gets the event id and the user's unlocked live level id.
		HpScreenMarathonEventLiveTop.SetMarathonId(s_MarathonsId, liveLevelId);
		HpUIManager.ReqScreen(HpDef.eSCREENPATHTYPE.MARATHON_EVENT_LIVE_TOP, HpLoadingManager.eLOADTYPE.SCREEN_SHORT);
	}

	private void CbPressMissionButton()
	{
		//	ミッション表示
		HpScreenMission.SetInitialType(HpScreenMission.eMISSION_TYPE.LIMITED);
		HpScreenMission.SetReturnScreen(HpDef.eSCREENPATHTYPE.MARATHON_TOP);
		HpUIManager.ReqScreen(HpDef.eSCREENPATHTYPE.MISSION, HpLoadingManager.eLOADTYPE.SCREEN_SHORT);
	}

	/// <summary>
	/// Starts three independent jobs whose callbacks each advance the loading progress; the detail
	/// response then starts two more.
	/// </summary>
	public void CbOnLoading()
	{
		//	本来はイベントTOP表示時点でイベントエントリー済みのはずだが、万が一ではみ出した時にここで行う
		if (!s_IsEnterMarathonTop)
		{
			RequestMarathonEntry();
		}
		else
		{
			RequestMarathonDetail();
		}

		HpScreenWorkGroup.CheckIsInProgress(
			delegate (bool bIsInProgress, HpWorkPartQuestInfo pWorkQuestInfo)
			{
				//	進行中か状態を取得
				mbrIsWorkInProgress = bIsInProgress;
				mbrWorkQuestInfo = pWorkQuestInfo;
				UpdateLoadingProgress();
			}
		);

		// The list is built for this event's id and replaces the empty list when it arrives.
		HpDescriptionSet.CreateList(
			HpDescriptionSet.eDESCRIPTION_TYPE.MARATHON_TOP,
			s_MarathonsId,
			delegate (System.Collections.Generic.List<HpDescriptionSet> pDescriptionList)
			{
				mbrDescriptionSetList = pDescriptionList;
				UpdateLoadingProgress();
			}
		);
	}

	/// <summary>
	/// イベント解説図表示ボタンが押された際の処理
	/// </summary>
	private void CbPressEventRuleButton()
	{
		//	対象解説図データ取得
		HpUIManager.ReqDialog(HpDef.eDIALOGPATHTYPE.IMAGE_DESCRIPTION);
		// The description list is handed to the dialog's static instance right after the request;
		// before CreateList returns it is the empty initial list.
		HpDialogImageDescription.I.SetImageDescriptionData(mbrDescriptionSetList, true);
	}

	/// <summary>ヘッダーの「戻る」ボタンが押された際の処理</summary>
	private void CbPressHeaderBackButton()
	{
		HpUIManager.ReqScreen(HpDef.eSCREENPATHTYPE.MY_PAGE, HpLoadingManager.eLOADTYPE.SCREEN_SHORT);
	}

	private void CbPressEventStoryButton()
	{
		//	限定ストーリーを「トップバナー」から遷移で入場
		HpScreenEventStorySelect.SetInputParam(null, null, HpDef.eSCREENPATHTYPE.MARATHON_TOP);
		HpUIManager.ReqScreen(HpDef.eSCREENPATHTYPE.EVENT_STORY_SELECT, HpLoadingManager.eLOADTYPE.SCREEN_SHORT);
	}

	private void CbLoadCompletedEventTopSprite(UnityEngine.Sprite pTopImageSprite)
	{
		mbrTopImageSprite = pTopImageSprite;
		UpdateLoadingProgress();
	}

	/// <summary>
	/// Replaces the static detail data and counts one loading step. It flags the awards screen when
	/// rewards are being accepted, this event's awards have not been viewed and the user has
	/// points. It then starts the banner and thumbnail loads, which count the last two steps.
	/// </summary>
	private void CbResponseMarathonDetail(HpResponseMarathonDetail pRes)
	{
		s_MarathonDetailData = pRes;
		UpdateLoadingProgress();

		if (pRes.GetMarathonStatus() == HpDef.eEVENT_STATUS.ACCEPTING_REWARD)
		{
			//	演出としては「経過報告」では演出しない
			if (!HpMarathonAwardsEffectDataStore.IsViewedSetId(pRes.marathon.id)
				&& s_MarathonDetailData.user.marathon.totalPoint > 0)
			{
				//	受け取れる状態の報酬があれば、未演出時に演出する
				mbrPlayEventAwards = true;
			}
		}

		System.Collections.Generic.List<string> workList = new System.Collections.Generic.List<string>();
		//  TOPバナーを取得
		workList.Add(s_MarathonDetailData.marathon.topImagePath);
		// The list always holds exactly one URL, so the sprite manager path runs and index 0 is
		// the banner.
		DownloadSprite(workList
			, delegate (System.Collections.Generic.List<UnityEngine.Sprite> pSpriteList)
			{   //  コールバックスコープ
				CbLoadCompletedEventTopSprite(pSpriteList[0]);
			}, true
		);

		//	次報酬表示更新
		HpEventNextRewardSet eventNextReward
			= FindNextReward(
				s_MarathonsId,
				s_MarathonDetailData.user.marathon.totalPoint
			);

		// The thumbnail is loaded for the next reward found here, and its callback only advances
		// progress, leaving the sprite unused.
		HpItemThumbnail.LoadSprite(eventNextReward.itemId
			, eventNextReward.itemType
			, delegate (UnityEngine.Sprite pSprite)
			{
				UpdateLoadingProgress();
			}
		);
	}
	#endregion Callback method
}
