/*
 * Drives the party-live preparation screen: it shows the selected song, difficulty, deck totals
 * and an LP boost toggle, then hands off to a manual or an auto live. Start runs InitializeScreen,
 * which reads the shared data manager on HpScreenCycleLiveTopGroup.I to fill the UI and then
 * registers the button callbacks. The live-start and auto-live buttons both save resume info and
 * give the starting-effect screen a callback, and that callback later runs StartCycleLive or
 * StartAutoLive. The boost flag lives here and is passed to the live starter, while the deck index
 * is read once during setup and reused by every later callback.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using DG.Tweening;

using UnityEngine;
using UnityEngine.UI;


public class HpScreenPartyLiveTop : MonoBehaviour
{
	/// <summary>
	/// Static instance set in Awake and cleared in OnDestroy; only the most recently awakened
	/// instance is reachable through it.
	/// </summary>
	public static HpScreenPartyLiveTop I = null;
	[Header("Song Info")]
	public Image jacketImage;
	public HpTicker ticker;
	public Text songNameText;
	public Text liveLeveltext;
	[Header("Deck Status")]
	public Text totalAllParamText;
	public Text totalVocalText;
	public Text totalDanceText;
	public Text totalVisualText;
	[Header("Other UI")]
	public HpDeckMemberIconList deckMemberList;
	public GameObject appealTimeParent;
	public Text musicDifficultyText;
	public Text diffcultyLevelText;

	[Header("Buttons")]
	public HpButtonEX performanceButton;
	public HpButtonEX liveStartButton;
	public HpButtonEX autoLiveButton;
	public HpButtonEX boostButton;
	public GameObject disableAutoLive;
	public GameObject lpBoostBadge;

	/// <summary>
	/// Copied from the group's s_DeckIndex in UpdateScreenUi; the performance, live-start and
	/// auto-live paths index marathonDecks with it, so UpdateScreenUi must run before any button is
	/// pressed.
	/// </summary>
	int mbrDeckIndex;
	/// <summary>
	/// Starts false, is changed only by ToggleBoostButton, and is handed to the cycle-event live
	/// starter in StartCycleLive.
	/// </summary>
	bool mbrIsBoost;

	[Header("Boost Buttons")]
	public Text boostButtonText;
	public Text boostButtonPercentTextA;
	public Text boostButtonPercentTextB;
	public Text boostButtonBadgeText;
	/// <summary>
	/// Filled at init from the Outline components on boostButtonText; AddRange appends, so any
	/// entries assigned in the inspector stay and are recolored too.
	/// </summary>
	public List<Outline> boostTextOutlines;
	[SerializeField] private Sprite mbrButtonImageA = null;
	[SerializeField] private Sprite mbrButtonImageB = null;
	/// <summary>
	/// Indexed by the numeric value of eDIFFICULTY, so the enum values must map in order onto these
	/// three entries; a value of 3 or more throws.
	/// </summary>
	readonly string[] diffcultyName = {
		"DEBUT",
		"REGULAR",
		"PRO",
	};

	/// <summary>
	/// Star images; UpdateDifficultyStarsGUI shows the first `level` of them and hides the rest.
	/// </summary>
	public List<Image> musicDifficultyStars = new List<Image>();
	public Color defaultTextColor = new Color();
	public Color pushedTextColor = new Color();
	public Color defaultTextOutLineColor = new Color();
	public Color pushedTextOutLineColor = new Color();






	private void Awake()
	{
		I = this;
	}

	void Start()
	{
		InitializeScreen();
	}

	void OnDestroy()
	{
		I = null;
	}

	public void UpdateSongInformation()
	{
		// Selected song and difficulty come from the group's data manager with no null check, so a
		// song must already be selected.
		HpSongSet pSongSet = HpScreenCycleLiveTopGroup.I.dataManager.selectedSongSet;
		OrDef.eDIFFICULTY difficulty = HpScreenCycleLiveTopGroup.I.dataManager.selectedSongDiffculty;

		//ジャケットセット
		SetSongJacket(pSongSet);
		// The background goes onto the group object, not onto this screen.
		SetSongBackground(pSongSet);
		//曲名セット
		songNameText.text = pSongSet.pMaster.title;
		//曲名がはみ出たらスクロールさせる
		ticker.SetTickerMode(HpTicker.eTickerMode.Auto, true);
		//ゲライブレベルセット
		liveLeveltext.text = HpScreenCycleLiveTopGroup.s_LiveLevel.ToString();
		//難易度セット
		UpdateDifficultyStarsGUI(pSongSet, difficulty);
	}




	/// <summary>
	/// Outlines are gathered before anything recolors them, and UpdateScreenUi sets mbrDeckIndex
	/// before the callbacks that use it are registered. EnableBoostGameObject runs last so the
	/// badge and the auto-live cover match mbrIsBoost, which is false at this point and hides both.
	/// </summary>
	private void InitializeScreen()
	{
		ErrorCheck();
		GetBoostTextOutlines();// ブーストボタンのテキスト色を変更するためのアウトラインをスクリプトで取得する
		UpdateScreenUi();
		UpdateSongInformation();

		LoadMenuHeader();
		HpGlobalMenu.Load(transform, null);	// グローバルメニュー
		SetCallbackActions();

		EnableBoostGameObject();
		EnableAutoLiveButton();
	}

	//============================ヘッダロード============================

	private void LoadMenuHeader()
	{
		HpUIScreenTitle.Load(
			transform,
			HpLocalizeManager.GetMessage("cycle/prepare_live").message,
			CbBackButton,
			HpDef.eSCREEN_TITLE_TYPE.FULL);

		// When the header asks for a screen change, screen switching on the group is enabled first
		// and then the requested action runs.
		HpUIScreenHeader.Load(transform, HpDef.eHEADER_TYPE.EVENT, (pCbReqScreen) =>
		{
			HpScreenCycleLiveTopGroup.EnableSwitchScreen(true, 1);
			pCbReqScreen();
		});
	}



	private void CreateAppealTimeWindow(Transform parent)
	{
		// A null appealTime means no window; a window is also skipped once the end time has
		// passed.
		HpResponseEventLimitedAppealTime pAppealTimeInfo = HpScreenCycleLiveTopGroup.I.GetCurrentCycleEvent().GetDetail().cycle.appealTime;

		if (pAppealTimeInfo != null)
		{
			System.TimeSpan remainingTimeLimitedAppealTime = HpDef.RemainingTime(pAppealTimeInfo.endAt);
			if (HpDef.IsRemaining(remainingTimeLimitedAppealTime))
			{
				HpAppealTimeWindow window = HpAppealTimeWindow.ShowAppealTimeWindow(parent, pAppealTimeInfo.totalAdditionalPercent, remainingTimeLimitedAppealTime.TotalSeconds, HpAppealTimeWindow.eWINDOW.LARGE_TIME_AND_COUNT);
				window.SetLimitCount(pAppealTimeInfo.remainLiveCount);
			}
		}
	}

	/// <summary> ステータス更新 </summary>
	private void UpdateScreenUi()
	{
		mbrDeckIndex = HpScreenCycleLiveTopGroup.s_DeckIndex;

		HpUserDecks userDecks = HpUserData.GetUserDecks();
		// An out-of-range mbrDeckIndex throws here.
		HpUserDeck selectedDeck = userDecks.marathonDecks[mbrDeckIndex];

		deckMemberList.SetDeckMemberDataAndMotivations(selectedDeck, HpScreenCycleLiveTopGroup.s_MotivationList);
		CreateAppealTimeWindow(appealTimeParent.transform);

		//===================================トータルステータスセット===================================
		int vocal = 0, visual = 0, dance = 0;

		HpUserCard[] pCards = selectedDeck.GetCards();
		var allCardMaser = HpMasterManager.GetMasterDataCard();

		// Empty deck slots and cards whose cardId is missing from the master table are skipped;
		// stats use the EVENT status. Example: two cards with vocal 100 and 200 give vocal 300,
		// and the all-param text is vocal + dance + visual.
		for (int idx = 0; idx < pCards.Length; idx++)
		{
			var pCard = pCards[idx];
			if (pCard != null)
			{
				if (allCardMaser.ContainsKey(pCard.cardId))
				{
					HpDef.eCARD_STATUS status = HpDef.eCARD_STATUS.EVENT;

					int currentVocal = pCard.GetVocal(status);
					int currentDance = pCard.GetDance(status);
					int currentVisual = pCard.GetVisual(status);

					vocal += currentVocal;
					dance += currentDance;
					visual += currentVisual;
				}
			}
		}

		//トータル値セット
		totalAllParamText.text = (vocal + dance + visual).ToString();
		totalVocalText.text = vocal.ToString();
		totalDanceText.text = dance.ToString();
		totalVisualText.text = visual.ToString();

		//===================================Message & Parameters===================================

		//LPブーストボタン文言(ON or OFF)
		string message = HpLocalizeManager.GetMessage("cycle/lp_boost_button").message;
		//LPブースト内説明文
		string badgeMessage = HpLocalizeManager.GetMessage("cycle/lp_boost_discription").message;
		//LPブーストボタン・バッチの加算%
		string percentMessage = HpLocalizeManager.GetMessage("cycle/additional_percent").message;

		// Empty string is the OFF wording; ToggleBoostButton fills the same placeholder with "ON"
		// or string.Empty.
		boostButtonText.text = string.Format(message, string.Empty);
		// The same additional percent feeds both percent texts and the badge text.
		boostButtonPercentTextA.text = string.Format(percentMessage, HpScreenCycleLiveTopGroup.I.dataManager.resCyclePartyLiveEntry.lpBoostAdditionalPercent);
		boostButtonPercentTextB.text = string.Format(percentMessage, HpScreenCycleLiveTopGroup.I.dataManager.resCyclePartyLiveEntry.lpBoostAdditionalPercent);
		boostButtonBadgeText.text = string.Format(badgeMessage, HpScreenCycleLiveTopGroup.I.dataManager.resCyclePartyLiveEntry.lpBoostAdditionalPercent);
	}

	private void UpdateDifficultyStarsGUI(HpSongSet pSongSet, OrDef.eDIFFICULTY diffculty)
	{
		// Example: with 10 star images, level 3 shows the first three and hides seven; level 12
		// shows all ten.
		HpSongDifficlty diffcultyInfo = pSongSet.pDifficulties[diffculty];
		int lv = diffcultyInfo.pMaster.level;

		//難易度セット
		musicDifficultyText.text = diffcultyName[(int)diffculty];
		diffcultyLevelText.text = lv.ToString();

		for (int i = 0; i < musicDifficultyStars.Count; i++)
		{
			musicDifficultyStars[i].gameObject.SetActive(i < lv);
		}
	}


	private void GetBoostTextOutlines()
	{
		boostTextOutlines.AddRange(boostButtonText.GetComponents<Outline>());
	}

	private void ErrorCheck()
	{
	}


	// 戻るボタン確定時のコールバック
	private void CbBackButton()
	{
		// Returns to the song list by setting the current screen, then switching to that screen's
		// integer index.
		HpScreenCycleLiveTopGroup.I.SetCurrentScreen(HpScreenCycleLiveTopGroup.eSCREENTYPE.SONGLIST);
		HpScreenCycleLiveTopGroup.I.switchList.SwitchScreen((int)HpScreenCycleLiveTopGroup.I.GetCurrentScreen());
	}

	private void SetCallbackActions()
	{
		liveStartButton.OnClickUp(CbClickLiveStartButton);
		autoLiveButton.OnClickUp(CbAutoLiveButton);
		boostButton.OnClickUp(CbOnClickBoostButton);
		performanceButton.OnClickUp(CbPressPerformanceButton);
	}

	/// <summary>
	/// 「LIVE Start」コールバック
	/// </summary>
	private void CbClickLiveStartButton()
	{
		// Resume screen and song are saved before leaving, so this screen and selection can be
		// restored later.
		HpScreenCycleLiveTopGroup.I.SaveResumeScreenIndex(HpScreenCycleLiveTopGroup.eSCREENTYPE.LIVETOP);
		HpScreenCycleLiveTopGroup.I.SaveResumeSongIndex(
			HpScreenCycleLiveTopGroup.I.dataManager.selectedSongSet.sSongID,
			(int)HpScreenCycleLiveTopGroup.I.dataManager.selectedSongDiffculty
		);

		// StartCycleLive does not run now; the starting-effect screen invokes this callback after
		// it has been shown.
		HpScreenPartyLiveStartingEffect.SetInputParameter(HpScreenCycleLiveTopGroup.I.dataManager.resCyclePartyLiveEntry, mbrDeckIndex, HpScreenCycleLiveTopGroup.I.GetCurrentCycleEvent().GetCycleData().episodeImagePath, () =>
		{
			StartCycleLive();
		});

		HpUIManager.ReqScreen(HpDef.eSCREENPATHTYPE.PARTY_LIVE_STARTING, HpLoadingManager.eLOADTYPE.SCREEN_SHORT);
	}

	private void CbAutoLiveButton()
	{
		HpScreenCycleLiveTopGroup.I.SaveResumeScreenIndex(HpScreenCycleLiveTopGroup.eSCREENTYPE.LIVETOP);
		HpScreenCycleLiveTopGroup.I.SaveResumeSongIndex(
			HpScreenCycleLiveTopGroup.I.dataManager.selectedSongSet.sSongID,
			(int)HpScreenCycleLiveTopGroup.I.dataManager.selectedSongDiffculty
		);

		// Same flow as live start, but the callback starts an auto live instead.
		HpScreenPartyLiveStartingEffect.SetInputParameter(HpScreenCycleLiveTopGroup.I.dataManager.resCyclePartyLiveEntry, mbrDeckIndex, HpScreenCycleLiveTopGroup.I.GetCurrentCycleEvent().GetCycleData().episodeImagePath, () =>
		{
			StartAutoLive();
		});

		HpUIManager.ReqScreen(HpDef.eSCREENPATHTYPE.PARTY_LIVE_STARTING, HpLoadingManager.eLOADTYPE.SCREEN_SHORT);
	}

	/// <summary>
	/// Acts only when the requested state differs from mbrIsBoost; a same-state call changes
	/// nothing except re-applying the badge visibility. Each change plays its sound and sets text,
	/// color, outline and sprite together.
	/// </summary>
	private void ToggleBoostButton(bool bIsBoost)
	{
		string message = HpLocalizeManager.GetMessage("cycle/lp_boost_button").message;
		if (!mbrIsBoost)
		{
			if (bIsBoost)
			{
				// 押されていない状態から押された状態に変更
				HpUIAudioPlayer.PlaySe(HpAcbManager.eSE_CUE_ID.UI_COMBI_LP_001);
				mbrIsBoost = bIsBoost;
				boostButtonText.text = string.Format(message, "ON");
				boostButtonText.color = pushedTextColor;
				SetOutLine(pushedTextOutLineColor);
				// The ON state uses sprite B on objectA's Image; turning off restores sprite A.
				boostButton.objectA.GetComponent<Image>().sprite = mbrButtonImageB;
			}
		}
		else
		{
			if (!bIsBoost)
			{
				// 押された状態から押されていない状態に変更
				HpUIAudioPlayer.PlaySe(HpAcbManager.eSE_CUE_ID.UI_PUSH_002);
				mbrIsBoost = bIsBoost;
				boostButtonText.text = string.Format(message, string.Empty);
				boostButtonText.color = defaultTextColor;
				SetOutLine(defaultTextOutLineColor);
				boostButton.objectA.GetComponent<Image>().sprite = mbrButtonImageA;
			}
		}
		EnableBoostGameObject();
	}

	private void CbOnClickBoostButton()
	{
		// With LP above zero boost turns on at once; otherwise the LP recovery dialog opens and
		// boost turns on only from its recovered callback.
		HpUserDataCommon userData = HpUserData.GetUserDataCommon();

		if (!mbrIsBoost)
		{
			if (userData.lp > 0)
			{
				ToggleBoostButton(true);
			}
			else
			{
				HpDialogStaminaLpRecovery.SetRecoveryType(HpDef.eRECOVERY_TYPE.LP);
				HpDialogStaminaLpRecovery.SetRecoveredCallback(() =>
				{
					ToggleBoostButton(true);
				});

				HpUIManager.ReqDialog(HpDef.eDIALOGPATHTYPE.STAMINA_LP_RECOVERY);
			}
		}
		else
		{
			// ボタンを押して、boostをfalseに戻す
			ToggleBoostButton(false);
		}
	}

	private void CbPressPerformanceButton()
	{
		// The performance dialog receives the same marathon deck that the stats were computed
		// from.
		HpDialogPerformanceList.SetDeckDara(HpUserData.GetUserDecks().marathonDecks[mbrDeckIndex]);
		HpUIManager.ReqDialog(HpDef.eDIALOGPATHTYPE.PERFORMANCE_LIST);
	}

	private void EnableBoostGameObject()
	{
		// The auto-live cover and the boost badge are both shown only while boosted.
		disableAutoLive.SetActive(mbrIsBoost);
		lpBoostBadge.SetActive(mbrIsBoost);
	}

	private void EnableAutoLiveButton()
	{
		// The auto-live button is hidden when the entry response says the user cannot play auto
		// live.
		autoLiveButton.gameObject.SetActive(HpScreenCycleLiveTopGroup.I.dataManager.resCyclePartyLiveEntry.user.canPlayAutoLive);
	}

	private void SetOutLine(Color outLineColor)
	{
		foreach (Outline outLine in boostTextOutlines)
		{
			outLine.effectColor = outLineColor;
		}
	}


	private void StartAutoLive()
	{
		HpUserDeck selectedDeck = HpUserData.GetUserDecks().marathonDecks[mbrDeckIndex];
		HpSongSet pSongSet = HpScreenCycleLiveTopGroup.I.dataManager.selectedSongSet;
		OrDef.eDIFFICULTY difficulty = HpScreenCycleLiveTopGroup.I.dataManager.selectedSongDiffculty;
		// The difficulty's master keyId is a long and is narrowed to int for SetInputParam.
		long difficultyId = pSongSet.pDifficulties[difficulty].pMaster.keyId;

		HpScreenCycleAutoLive.SetInputParam(selectedDeck.id, (int)difficultyId);
		HpUIManager.ReqScreen(HpDef.eSCREENPATHTYPE.CYCLE_AUTO_LIVE, HpLoadingManager.eLOADTYPE.SCREEN_SHORT);
	}

	private void StartCycleLive()
	{
		//CycleID
		int cycleId = HpEventContainer.I.GetInSessionEvent().GetData().id;
		HpScreenCyclePartyLiveDataManager dataManager = HpScreenCycleLiveTopGroup.I.dataManager;

		// The live deck is taken from the locally saved work input param, not from
		// marathonDecks[mbrDeckIndex].
		HpWorkPartInputParam inputParam = HpScreenWorkGroup.LoadInputParamByLocal();
		HpUserDeck selectedDeck = inputParam.FindUserDeck();
		// Motivations are built from the work-end response held by the data manager.
		Dictionary<int, float> motivationDict = HpDef.MakeMotivationDict(dataManager.resWorkEnd);	// モチベーションディクショナリに変換
		List<HpUserKizuna> userKizunaList = HpScreenWorkGroup.LoadKizunaModelsByLocal().GetKizunas().Select((pKizunaModel) =>
		{
			return pKizunaModel.GetUserKizuna();
		}).ToList();

		//リザルト
		HpRhythmResultLiveParams liveParams = new HpRhythmResultLiveParams
		{
			liveType = HpDef.eLIVE_TYPE.CYCLE_EVENT,
			selectedSongSet = dataManager.selectedSongSet,
			deck = selectedDeck
		};

		HpScreenRhythmResultGroup.SetLiveParameters(liveParams);
		HpScreenRhythmResultGroup.SetCycleId(cycleId);
		HpScreenRhythmResultGroup.SetQuestId(HpScreenCycleLiveTopGroup.s_QuestId);
		// After the result screen, the limited appeal time screen opens if one was elected;
		// otherwise the flow returns to the cycle top.
		HpScreenRhythmResultGroup.SetNextAction(() =>
		{
			bool electedAppealTime = HpScreenEventLimitedAppealTime.IsElectedAppealTime();
			if (electedAppealTime)
			{
				HpUIManager.ReqScreen(HpDef.eSCREENPATHTYPE.EVENT_LIMITED_APPEAL_TIME, HpLoadingManager.eLOADTYPE.SCREEN_SHORT);
			}
			else
			{
				HpUIManager.ReqScreen(HpDef.eSCREENPATHTYPE.CYCLE_TOP, HpLoadingManager.eLOADTYPE.SCREEN_SHORT);
			}
		});


		HpScreenOmniLiveParam param = new HpScreenOmniLiveParam
		{
			eLiveDifficulty = dataManager.selectedSongDiffculty,
			pCurrentSong = dataManager.selectedSongSet.pMaster,
			eLiveType = HpDef.eLIVE_TYPE.CYCLE_EVENT,
			pMotivationDict = motivationDict,
			pUserKizunaList = userKizunaList,
			pUserDeck = selectedDeck,
			sEventId = cycleId
		};

		// Saved live-playing data is deleted before the new live starts.
		HpDef.DeleteLivePlayingData();
		//ゲームスタート！
		HpOmniLiveStarter starter = new HpCycleEventOmniLiveStarter(param, cycleId, mbrIsBoost);
		HpOmniLiveStarter.StartOmniLive(starter, HpLoadingManager.eLOADTYPE.SCREEN_LIVE_PREPARATION);
	}

	//==================================================================================
	/// <summary>
	/// 楽曲情報セット
	/// </summary>
	//==================================================================================
	private void SetSongJacket(HpSongSet pSongSet)
	{
		Sprite jacketSprite = pSongSet.pJacketSprite;
		// When the jacket is not cached it loads asynchronously and is assigned in the callback;
		// otherwise it is assigned immediately.
		if (jacketSprite == null)
		{
			pSongSet.LoadJacketSprite((pSprite) =>
			{
				jacketImage.sprite = pSprite;
			});
		}
		else
		{
			jacketImage.sprite = jacketSprite;
		}

	}

	/// <summary>
	/// Screen背景イメージセット
	/// </summary>
	/// <param name="pSongSet"></param>
	private void SetSongBackground(HpSongSet pSongSet)
	{
		Sprite backGroundSprite = pSongSet.pBackgroundSprite;
		if (backGroundSprite == null)
		{
			// Same cached-or-load pattern as the jacket, with the result applied to the group's
			// background.
			pSongSet.LoadBGSprite((pSprite) =>
			{
				HpScreenCycleLiveTopGroup.I.SetBackgroundImage(pSprite);
			});
		}
		else
		{
			HpScreenCycleLiveTopGroup.I.SetBackgroundImage(backGroundSprite);
		}
	}

}
