/*
 * Drives the preparation screen shown before a challenge or encore stage: remaining time, voltage
 * progress, the deck with each member's motivation, the AP boost choices and the expected appeal,
 * plus start, cancel and rule-explanation actions. A static SetInputParam must run first, because
 * it stores the stage data set that Awake already reads for the deck index, and it sets the end
 * screen to WORK. Loading is a state machine in cbLoading: REQ_SPRITE starts three asynchronous
 * requests whose callbacks each call UpdateProcess, and when the count reaches mbrMaxLoadingCount
 * the voice for a random deck member is loaded before END. Start then builds the UI and Update
 * counts the time down. Choosing a performance card or an AP button recomputes the expected
 * appeal.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using DG.Tweening;

public class HpScreenChallengeStagePreparation : MonoBehaviour
{
	enum eLOADING_PROCESS
	{
		REQ_SPRITE,
		WAIT_SPRITE,
        REQ_VOICE,
        WAIT_VOICE,
		END
	}

	public static HpScreenChallengeStagePreparation I = null;

	static HpDef.eSCREENPATHTYPE s_endScreen = HpDef.eSCREENPATHTYPE.MY_PAGE;
	/// <summary>
	/// Holds actions that run once, just before moving to the matching screen; the static ReqScreen
	/// runs an entry and then removes it.
	/// </summary>
	static Dictionary<HpDef.eSCREENPATHTYPE, Action> s_endActionTable = new Dictionary<HpDef.eSCREENPATHTYPE, Action>();	// 終了画面遷移アクションテーブル

	static HpChallengeStageDataSet s_STAGE_DATA_SET = null;

	/// <summary>
	/// -1 means no performance card is chosen, and UpdateAppealParameter then adds no performance
	/// bonus; on first play InitUnitMemberList sets it to 2, the third card.
	/// </summary>
	int mbrSelectPerfomanceIndex = -1;
	HpUserDeck mbrEventDeck = new HpUserDeck();
	List<HpDescriptionSet> mbrDescriptionSets = new List<HpDescriptionSet>();
	/// <summary>
	/// Matches the three callbacks started in the REQ_SPRITE branch of cbLoading (descriptions,
	/// focus idol, background), each of which calls UpdateProcess once.
	/// </summary>
	int mbrMaxLoadingCount = 3;
	List<HpScreenChallengeStageAPButton> mbrApButtonList = new List<HpScreenChallengeStageAPButton>();
	List<HpMasterEventBoosts> mbrApDataList;

	#region Game Object

	[Header("Game Object")]
	public HpScreen thisScreen = null;

	public HpButton buttonPlayNow;
	public HpButton buttonCancel;
	public HpButtonEX buttonHowTo;
	public HpCenteredList eventDeckList;
	public Transform apButtonListParent;
	public GameObject apButtonClone;
	public GameObject firstAppealEffect;
	public Text staminaMinusText;
	public Image focusIdolImage;
	public Text liveNameTextObject;
	public Text limitTextObject;
	public HpUIGauge voltageGauge;
	public Text scoreTextObject;
	public Text restVoltageText;
	public Text spectatorsNum;
	public Text expectedAppeal;
	public Transform bonusTimeWindowParent;
	public GameObject PerformanceSelectTab;
	#endregion

	Sprite mbrFocusIdolSprite;

	int mbrLimitSeconds;
	int mbrSelectApIndex = 0;
	eLOADING_PROCESS mbrLoadingProcess;
	int mbrCurrentLoadingCount;
	int mbrVoiceCharacterId = 0;

	#region Callback

	public void Awake()
	{
		I = this;

		// Reads s_STAGE_DATA_SET.deckIndex, so SetInputParam has to be called before this screen
		// is created.
		this.mbrEventDeck = HpUserData.GetUserDecks().marathonDecks[s_STAGE_DATA_SET.deckIndex];
		HpLoadingManager.SetLoadingProcessOnAwake(cbLoading, false);
	}

	public void OnDestroy()
	{
		// Releases the description sprites that were loaded in cbLoading.
		if (this.mbrDescriptionSets != null)
		{
			for (int i = 0; i < this.mbrDescriptionSets.Count; i++)
			{
				this.mbrDescriptionSets[i].DestroySprite();
			}
		}

		HpCommonBgManager.I.HideImageBackground();
        I = null;
	}

	void OnApplicationPause(bool isPause)
	{
		// On resume from pause, shows the dialog loading indicator, asks the server for
		// CHECK_CHANGE_SERVER, and hides the indicator when the response arrives.
		if (!isPause)
		{
			HpLoadingManager.ShowLoading(HpLoadingManager.eLOADTYPE.DIALOG);
			HpAPIManager.ReqAPI<HpResponseChangeServer>(HpAPIDef.eAPITYPE.CHECK_CHANGE_SERVER,
				(pRes) =>
				{
					HpLoadingManager.HideLoading(HpLoadingManager.eLOADTYPE.DIALOG);
				});
		}
	}

	public void Start()
	{
		ErrorCheckPublicObject();
		HpUIAudioPlayer.PlayBgmAfterLoading(HpUIAudioPlayer.eBGM_TYPE.EVENT, name, HpAcbManager.eBGM_CUE_ID.BGM0027_EVENTLIVE, true);

		// チャレンジライブ初期化処理
		string subStageTypeMessage = string.Empty;
		string screenTitleMessage = string.Empty;
		if (s_STAGE_DATA_SET.stageType == HpDef.eEVENT_STAGE_TYPE.CHALLENGE_STAGE)
		{
			subStageTypeMessage = "marathon/challenge_stage";
			screenTitleMessage = "marathon/challenge_stage_request";
		}
		else if (s_STAGE_DATA_SET.stageType == HpDef.eEVENT_STAGE_TYPE.ENCORE_STAGE)
		{
			subStageTypeMessage = "marathon/encore_stage";
			screenTitleMessage = "marathon/encore_stage_request";
		}

		// The remaining time is measured against server time and clamped at 0; for example endAt
		// 1000 with server time 940 gives 60 seconds, while a time 5 seconds past endAt gives 0
		// and leads to ReqTimeOutStage at the end of Start.
		mbrLimitSeconds = (int)(s_STAGE_DATA_SET.stageData.endAt - HpAPIManager.GetServerTime());
		mbrLimitSeconds = Mathf.Max(mbrLimitSeconds, 0);

		UpdateUI();

		string liveNameFormat = HpLocalizeManager.GetMessage("marathon/challenge_stage_name").message;
		string subStageText = HpLocalizeManager.GetMessage(subStageTypeMessage).message;
		liveNameTextObject.text = string.Format(liveNameFormat, subStageText, s_STAGE_DATA_SET.stageData.stage.level);
		focusIdolImage.sprite = mbrFocusIdolSprite;
		focusIdolImage.SetNativeSize();

		// 提供ブーストの作成
		s_STAGE_DATA_SET.CreateAppealTimeWindow(bonusTimeWindowParent);
		// Progress is totalScore divided by requiringScore: 750 of 1000 gives a gauge value of
		// 0.75, a displayed 75, and a rest of 250; the cast to int truncates, so 0.999 shows as
		// 99.
		float voltagePercent = (float)s_STAGE_DATA_SET.stageData.totalScore / (float)s_STAGE_DATA_SET.stageData.stage.requiringScore;
		voltageGauge.UpdateGauge(voltagePercent);

		string restVoltageFormat = HpLocalizeManager.GetMessage("common/percentage").message;
		int killResult = (int)(voltagePercent * 100);
		scoreTextObject.text = string.Format(restVoltageFormat, killResult);

		string restFormat = HpLocalizeManager.GetMessage("marathon/challenge_stage_rest_voltage").message;
		restVoltageText.text = string.Format(restFormat, s_STAGE_DATA_SET.stageData.stage.requiringScore - s_STAGE_DATA_SET.stageData.totalScore);

		string spectatorsFormat = HpLocalizeManager.GetMessage("marathon/audience_recruitment_unit").message;
		spectatorsNum.text = string.Format(spectatorsFormat, s_STAGE_DATA_SET.stageData.stage.acquireCompetitionExp);

		// デッキ情報初期化
		this.eventDeckList.itemNum = this.mbrEventDeck.GetCards().Length;
		this.eventDeckList.Create();
		InitUnitMemberList();

		// ステージ選択初期化
		CreateApButtonList();

		// ステージAP減少表示設定
		UpdateAppealParameter();
		// The first-play effect shows only when playsCount is 0 or less and the first-time AP
		// decrement is positive.
		this.firstAppealEffect.SetActive(IsFirstPlay() && s_STAGE_DATA_SET.stageData.firstTimeApDecrement > 0);
		string stminaMinus = HpLocalizeManager.GetMessage("marathon/challenge_stage_stamina_minus").message;
		this.staminaMinusText.text = string.Format(stminaMinus, s_STAGE_DATA_SET.stageData.firstTimeApDecrement);

		buttonPlayNow.OnClickUp(cbPlayChallengeStage);
		buttonCancel.OnClickUp(cbConfirmCancel);
		buttonHowTo.OnClickUp(cbDescription);

		// 画面タイトル
		string screenTitle = HpLocalizeManager.GetMessage(screenTitleMessage).message;
		HpUIScreenTitle.Load(this.transform, screenTitle, null, HpDef.eSCREEN_TITLE_TYPE.TITLE_AND_HELP);
		HpUIScreenHeader.Load(this.transform, HpDef.eHEADER_TYPE.EVENT);
		HpGlobalMenu.Load(this.transform);

		// If time has already run out, the time-out dialog takes over; otherwise the rule
		// explanation opens on its own only for a challenge stage whose flag asks for it.
		if (this.mbrLimitSeconds <= 0)
		{
			ReqTimeOutStage();
		}
		else if (s_STAGE_DATA_SET.isRuleExplanation && s_STAGE_DATA_SET.stageType == HpDef.eEVENT_STAGE_TYPE.CHALLENGE_STAGE)
		{
			cbDescription();
		}

		this.thisScreen.OnBackKeyPressed(() =>
		{
			//　 何も処理しない
		});
	}

	public void Update()
	{
		// Once the time reaches 0, it is no longer recomputed. Unlike Start, this uses the client
		// clock. At 0, the play and cancel buttons send the player to the time-out dialog.
		if (mbrLimitSeconds > 0)
		{
			mbrLimitSeconds = (int)(s_STAGE_DATA_SET.stageData.endAt - HpDef.GetCurrentClientTime());
			mbrLimitSeconds = Mathf.Max(mbrLimitSeconds, 0);
			UpdateUI();
		}
	}

	#endregion

	/// <summary>
	/// チャレンジライブユニット情報初期化処理
	/// </summary>
	public void InitUnitMemberList()
	{
		this.eventDeckList.itemNum = this.mbrEventDeck.GetCards().Length;
		this.eventDeckList.Create();
		List<HpScrollItem> itemList = this.eventDeckList.GetListItems();
		// The performance tab is shown only on first play, and only then is a performance card
		// preselected.
		this.PerformanceSelectTab.SetActive(IsFirstPlay());
		if(IsFirstPlay())
		{
			this.mbrSelectPerfomanceIndex = 2;
		}
		{
			HpUserCard[] cardArray = this.mbrEventDeck.GetCards();
			for (int i = 0; i < cardArray.Length; i++)
			{
				HpUserCard cardData = cardArray[i];
				// Cards, list items and motivationList are read with the same index, so each list
				// must hold at least as many entries as there are cards.
				HpScreenChallengeStagePreparationItem unitItem = itemList[i].GetComponent<HpScreenChallengeStagePreparationItem>();
				unitItem.UpdateItemUi(cardData, s_STAGE_DATA_SET.motivationList[i], IsFirstPlay());
				unitItem.SetPerformanceSkill(this.mbrSelectPerfomanceIndex);
			}
		}
	}

	/// <summary>
	/// Called when a list item's face icon is clicked; it moves the highlight to the chosen card on
	/// every item and recomputes the expected appeal.
	/// </summary>
	public void SetPerformanceSkill(int sItemIndex)
	{
		List<HpScrollItem> itemList = this.eventDeckList.GetListItems();
		this.mbrSelectPerfomanceIndex = sItemIndex;
		for (int i = 0; i < itemList.Count; i++)
		{
			HpScreenChallengeStagePreparationItem unitItem = itemList[i].GetComponent<HpScreenChallengeStagePreparationItem>();
			unitItem.SetPerformanceSkill(this.mbrSelectPerfomanceIndex);
		}
		UpdateAppealParameter();
	}
	public static void SetInputParam(HpResponseMarathonUserData pUserData, int sDeckIndex, List<HpMotivation> pMotivations, HpDef.eEVENT_STAGE_TYPE eStageType)
	{
		// Wraps marathon user data in its data set type; the overload below does the same for
		// cycle user data, and both then use the common setter.
		HpChallengeStageDataSet challengeData = new HpMarathonChallengeStageDataSet(pUserData, eStageType, sDeckIndex, pMotivations);
		SetInputParam(challengeData);
	}

	public static void SetInputParam(HpResponseCycleUserData pUserData, int sDeckIndex, List<HpMotivation> pMotivations, HpDef.eEVENT_STAGE_TYPE eStageType)
	{
		HpChallengeStageDataSet challengeData = new HpCycleChallengeStageDataSet(pUserData, eStageType, sDeckIndex, pMotivations);
		SetInputParam(challengeData);
	}

	public static void SetInputParam(HpChallengeStageDataSet pStageDataSet)
	{
		s_STAGE_DATA_SET = pStageDataSet;
		// Because the end screen is WORK, the public ReqScreen reports the motivations to the work
		// group before the screen changes.
		s_endScreen = HpDef.eSCREENPATHTYPE.WORK;
	}

	/// <summary>
	/// Used to leave this flow; when the end screen is WORK, the current motivation list is passed
	/// to HpScreenWorkGroup first.
	/// </summary>
	public static void ReqScreen()
	{
		if (s_endScreen == HpDef.eSCREENPATHTYPE.WORK)
		{
			HpScreenWorkGroup.FinishChallengeStage(new HpWorkPartChallengeStageResult { motivaions = s_STAGE_DATA_SET.motivationList.ToArray() });
		}
		ReqScreen(s_endScreen);
	}

	public int GetEventId()
	{
		return s_STAGE_DATA_SET.eventId;
	}

	void  UpdateAppealParameter()
	{
		// 情熱、センス、理解度
		int scorePassion = 0;
		int scoreSense = 0;
		int scoreUnderstanding = 0;

		// 各カードごとのパラメータ追加
		HpUserCard[] cardArray = this.mbrEventDeck.GetCards();
		for (int i = 0; i < cardArray.Length; ++i)
		{
			HpUserCard cardData = cardArray[i];

			// イベント特効倍率の取得
			var spPercent = s_STAGE_DATA_SET.GetSpecialPercent(cardData);
			var spCoef = HpDef.CalcEventSpecialEffectCoefficient(spPercent);

			scorePassion += Mathf.CeilToInt(cardData.CalculateVocal(cardData.level) * spCoef);
			scoreSense += Mathf.CeilToInt(cardData.CalculateDance(cardData.level) * spCoef);
			scoreUnderstanding += Mathf.CeilToInt(cardData.CalculateVisual(cardData.level) * spCoef);
		}
		int score = scorePassion + scoreSense + scoreUnderstanding;
		// The chosen performance card counts a second time, scaled by motivation and the stage
		// performance coefficient: a base of 300 with motivation 20 and coefficient 1.5 adds
		// ceil(300 × 1.2 × 1.5) = 540.
		if (mbrSelectPerfomanceIndex != -1)
		{
			HpUserCard target = cardArray[mbrSelectPerfomanceIndex];
			var spPercent = s_STAGE_DATA_SET.GetSpecialPercent(target);
			var spCoefT = HpDef.CalcEventSpecialEffectCoefficient(spPercent);
			int baseValue = Mathf.CeilToInt(target.CalculateVocal(target.level) * spCoefT) +
								Mathf.CeilToInt(target.CalculateDance(target.level) * spCoefT) +
								Mathf.CeilToInt(target.CalculateVisual(target.level) * spCoefT);
			float motivationChange = 1 + (s_STAGE_DATA_SET.motivationList[mbrSelectPerfomanceIndex].Get(true) / 100f);
			float performance = s_STAGE_DATA_SET.GetPerformanceCoeffient(target, s_STAGE_DATA_SET.stageType);
			score += Mathf.CeilToInt(baseValue * motivationChange * performance);
		}

		HpScreenChallengeStageAPButton selectApButton = this.mbrApButtonList[this.mbrSelectApIndex];
		// The total is multiplied by the selected AP button's additional factor and rounded up
		// again, so a factor of 2 turns 1000 into 2000.
		score = Mathf.CeilToInt(score * selectApButton.GetAdditinal()); 

		this.expectedAppeal.text = score.ToString();
	}

	/// <summary>
	/// Creates one button per entry in apBoostList. The first button is flagged as the one with the
	/// decrement and the last as the bonus-time button. The first-time AP decrement is passed only
	/// on first play, and 0 otherwise.
	/// </summary>
	void CreateApButtonList()
	{
		this.mbrApDataList = s_STAGE_DATA_SET.apBoostList;
		int apDecrement = 0;
		if (IsFirstPlay())
		{
			apDecrement = s_STAGE_DATA_SET.stageData.firstTimeApDecrement;
		}

		for (int i = 0; i < this.mbrApDataList.Count; i++)
		{

			var button = Instantiate(this.apButtonClone);
			button.SetActive(true);
			button.transform.SetParent(this.apButtonListParent, false);

			var apButton = button.GetComponentInChildren<HpScreenChallengeStageAPButton>();
			bool isDecrement = (i == 0);
			bool isOnBonusTime = (i == this.mbrApDataList.Count - 1);
			apButton.SetInputParam(i, this.mbrApDataList[i], apDecrement, isDecrement, isOnBonusTime);

			this.mbrApButtonList.Add(apButton);
		}

		SetApButtonChecked(this.mbrSelectApIndex);
	}

	/// <summary>
	/// Every button gets the selected index, so each can set its own checked state; the index is
	/// stored before the appeal is recomputed.
	/// </summary>
	public void SetApButtonChecked(int buttonIndex)
	{
		for (int i = 0; i < this.mbrApButtonList.Count; i++)
		{
			var apButton = this.mbrApButtonList[i];
			apButton.SetCheckState(buttonIndex);
		}

		this.mbrSelectApIndex = buttonIndex;

		UpdateAppealParameter();
	}

	void UpdateUI()
	{
		int minute = 0;
		int second = 0;
		HpDef.DevideSecondToMinuteAndSeconds(this.mbrLimitSeconds, out minute, out second);
		string limitTimeFormat = HpLocalizeManager.GetMessage("marathon/limit_tile").message;
		this.limitTextObject.text = string.Format(limitTimeFormat, minute, second);
	}

	bool IsFirstPlay()
	{
		// Counts as a first play while playsCount is 0 or less.
		return (s_STAGE_DATA_SET.stageData.playsCount <= 0);
	}

	void cbDescription()
	{
		HpUIManager.ReqDialog(HpDef.eDIALOGPATHTYPE.IMAGE_DESCRIPTION);
		HpDialogImageDescription.I.SetImageDescriptionData(this.mbrDescriptionSets, true);
	}

	/// <summary>
	/// The stamina needed is the selected boost's AP, minus the first-time decrement on first play:
	/// AP 30 with a decrement of 10 needs 20, so a player with 15 gets the recovery dialog instead
	/// of starting.
	/// </summary>
	void cbPlayChallengeStage()
	{
		if (mbrLimitSeconds > 0)
		{
			// スタミナ不足表示
			int currentStamina = HpUserData.GetUserDataCommon().ap;
			int needStamina = this.mbrApDataList[this.mbrSelectApIndex].ap;
			if (IsFirstPlay())
			{
				needStamina -= s_STAGE_DATA_SET.stageData.firstTimeApDecrement;
			}
			if (currentStamina < needStamina)
			{
				HpDialogStaminaLpRecovery.SetRecoveryType(HpDef.eRECOVERY_TYPE.STAMINA);
				HpUIManager.ReqDialog(HpDef.eDIALOGPATHTYPE.STAMINA_LP_RECOVERY);
				return;
			}

			// Plays a voice for the character chosen and loaded in the REQ_VOICE step of
			// cbLoading.
			HpUIAudioPlayer.PlayLiveVoice(this.mbrVoiceCharacterId, s_STAGE_DATA_SET.GetVoiceId());

			// The live screen gets the data set, the chosen boost and the performance index
			// through its static setter before the screen changes.
			HpScreenChallengeStageLive.SetInputParam(s_STAGE_DATA_SET, this.mbrApDataList[mbrSelectApIndex], mbrSelectPerfomanceIndex);
			ReqScreen(HpDef.eSCREENPATHTYPE.EVENT_CHALLENGE_STAGE);
		}
		else
		{
			ReqTimeOutStage();
		}
	}

	void cbConfirmCancel()
	{
		if (mbrLimitSeconds > 0)
		{
			HpDialogChallengeStageCancelConfirm.SetInputParameter(s_STAGE_DATA_SET);
			HpUIManager.ReqDialog(HpDef.eDIALOGPATHTYPE.EVENT_CHALLENGE_STAGE_CANCEL_CONFIRM);
		}
		else
		{
			ReqTimeOutStage();
		}
	}

	/// <summary>
	/// Shows the stage-ended message; when the dialog closes, the challenge stage is finished
	/// without a result and the WORK screen is requested.
	/// </summary>
	void ReqTimeOutStage()
	{
		string subStageTypeMessage = string.Empty;
		string subStageExpiredMessage = string.Empty;
		if (s_STAGE_DATA_SET.stageType == HpDef.eEVENT_STAGE_TYPE.CHALLENGE_STAGE)
		{
			subStageTypeMessage = "marathon/challenge_stage";
			subStageExpiredMessage = "marathon/challenge_stage_end";
		}
		else if (s_STAGE_DATA_SET.stageType == HpDef.eEVENT_STAGE_TYPE.ENCORE_STAGE)
		{
			subStageTypeMessage = "marathon/encore_stage";
			subStageExpiredMessage = "marathon/encore_stage_end";
		}

		HpDialogMessageWindow.SetCodes(subStageTypeMessage, subStageExpiredMessage);
		HpDialogCommonWindowBase.SetOnPopDownEnd(() =>
		{
			HpScreenWorkGroup.FinishChallengeStage(null);
			HpUIManager.ReqScreen(HpDef.eSCREENPATHTYPE.WORK);
		});
		HpUIManager.ReqDialog(HpDef.eDIALOGPATHTYPE.MESSAGE_WINDOW_SS);
	}

	/// <summary>
	/// Public オブジェクトのエラーチェック
	/// </summary>
	private void ErrorCheckPublicObject()
	{

	}

	void cbLoading()
	{
		if (this.mbrLoadingProcess == eLOADING_PROCESS.REQ_SPRITE)
		{
			// Switching to WAIT_SPRITE at once keeps repeated loading calls from starting the
			// three requests again.
			this.mbrLoadingProcess = HpScreenChallengeStagePreparation.eLOADING_PROCESS.WAIT_SPRITE;

			// 説明文スプライトを取得する
			HpDescriptionSet.CreateList(s_STAGE_DATA_SET.desctiptionType, s_STAGE_DATA_SET.eventId, (pDescriptionList) =>
			{
				this.mbrDescriptionSets = pDescriptionList;
				UpdateProcess();
			});

			// フォーカスアイドル
			var focusCostume = s_STAGE_DATA_SET.GetLevelFocusCardCostume();
			focusCostume.GetSpriteStanding((pSprite) =>
			{
				this.mbrFocusIdolSprite = pSprite;
				UpdateProcess();
			});

			// 共通背景
			HpSpriteManager.RequestSprites(new List<string>() { s_STAGE_DATA_SET.bgPath }, (pSpriteList) =>
			{
				// Only the first sprite of the returned list is used as the background.
				HpCommonBgManager.I.ShowImageBackground(pSpriteList[0]);
				UpdateProcess();
			}, name);
		}
		else if(this.mbrLoadingProcess == eLOADING_PROCESS.REQ_VOICE)
		{
			mbrLoadingProcess = eLOADING_PROCESS.WAIT_VOICE;
			// Random.Range with int bounds excludes the upper bound, so any deck card from index 0
			// to Length-1 can supply the voice character.
			mbrVoiceCharacterId = this.mbrEventDeck.GetCards()[UnityEngine.Random.Range(0,this.mbrEventDeck.GetCards().Length)].GetUserCharacter().characterId;
			HpUIAudioPlayer.RequestLiveVoice(this.mbrVoiceCharacterId, () =>
			{
				this.mbrLoadingProcess = eLOADING_PROCESS.END;
			});
		}
		else if(mbrLoadingProcess == eLOADING_PROCESS.END)
		{
			// Loading ends only when the UI manager is idle; otherwise the check repeats on the
			// next call.
			if (HpUIManager.I.InternalIsIdle())
			{
				HpLoadingManager.SetProgress(1.0f, 1.0f);

				HpLoadingManager.EndLoading();
			}
		}
	}

	private void UpdateProcess()
	{
		// Each finished request adds one; the third moves the state machine on to loading the
		// voice.
		this.mbrCurrentLoadingCount++;

		if (this.mbrCurrentLoadingCount >= this.mbrMaxLoadingCount)
		{
			this.mbrLoadingProcess = HpScreenChallengeStagePreparation.eLOADING_PROCESS.REQ_VOICE;
		}
	}

	static void ReqScreen(HpDef.eSCREENPATHTYPE endScreen)
	{
		// 遷移前アクションがある場合は処理を実行
		if (s_endActionTable.ContainsKey(endScreen) && (s_endActionTable[endScreen] != null))
		{
			s_endActionTable[endScreen]();

			s_endActionTable.Remove(endScreen);
		}

		HpUIManager.ReqScreen(endScreen);
	}
}
