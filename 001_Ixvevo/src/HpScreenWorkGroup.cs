/*
 * Runs one idol work session as a Unity screen that hosts a set of sub-screens. It also offers
 * static helpers around a session record that is loaded lazily into static memory, persisted
 * locally and reconciled with the server. Awake hands OnLoading to the loading manager, and
 * OnLoading steps a state machine through several stages: load the background sprite, compare
 * local and server progress, resume or start the session through the API, optionally show a
 * charageki screen, build the models, and instantiate the sub-screens. Start then shows the screen
 * saved in the store. ChangeScreen swaps sub-screens behind a whiteout fade, or hands off to
 * InternalQuitWork, which routes to a follow-up screen by quest type. The static fields outlive
 * the instance, and for a fresh session UpdateQuestParam must supply a valid parameter before
 * loading.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;

public class HpScreenWorkGroup : MonoBehaviour
{
	//========================================
	// 定義
	//========================================
	private enum eLOADING_STATE
	{
		WAIT,
		REQUEST_SPRITE,
		CHECK_IS_IN_PROGRESS,
		QUIT_WORK,
		REQUEST_API_WORK_DELETE,
		REQUEST_API_WORK_START,
		REQUEST_API_CHARAGEKI,
		REQUEST_CHARAGEKI_SCREEN,
		INITIALIZE,
		REQUEST_CHALLENGE_STAGE,
		GC,
		END,
		ERROR,
	};

	/// <summary>
	/// Values index workScreens in ChangeScreen, SetUp and OnBackKeyPressed, so the serialized
	/// array must follow this order. END is never used as an index; ChangeScreen treats it as the
	/// signal to quit.
	/// </summary>
	public enum eSCREEN
	{
		REMAINING_WEEKS = 0,
		SELECT_IDOL,
		SELECT_WORK,
		WORKING,
		RESULT,
		END,
	}

	/// <summary>
	/// WAIT covers a whiteout transition, during which Update and the back key are ignored.
	/// </summary>
	enum eSTATE
	{
		WAIT = 0,
		SCREEN,
	}

	/// <summary>
	/// Sizes the idol models and motivation gauges; idol model i is built from deck slot i.
	/// </summary>
	public const int c_IDOL_NUM = 5;
	/// <summary>
	/// Works are indexed 0..3 into colorsWorkMain, colorsWorkOutline and the master quest works, so
	/// each needs at least this many entries.
	/// </summary>
	public const int c_WORK_NUM = 4;
	public const string c_SCREEN_NAME = "ScreenWorkGroup";

	/// <summary>
	/// Set in Awake and cleared in OnDestroy, so it is null whenever no instance of this screen
	/// exists.
	/// </summary>
	public static HpScreenWorkGroup I = null;

	//アイドルの勤務にかかる情報を保存するための記録
	//静的メモリで管理しています。この画面が破棄されても残り続けます。
	public static void UpdateQuestParam(HpWorkPartInputParam pParam)
	{
		// An invalid parameter is ignored and leaves the previous s_WORK_PARAM in place.
		if (pParam == null || pParam.Validate() == false)
		{
			return;
		}

		s_WORK_PARAM = pParam;

		if (s_DATA_STORE == null)
		{
			s_DATA_STORE = HpWorkPartDataStore.Load();
		}

		// If the saved record has no parameter or belongs to another quest, it is wiped so loading
		// starts that quest fresh instead of resuming the old one. For the same quest, the local
		// record is kept for resuming.
		HpWorkPartInputParam store_param = s_DATA_STORE.GetWorkParam();
		if (store_param == null || store_param.IsSameQuest(pParam) == false)
		{
			DeleteOnlyOnLocal();
		}
	}

	//チャレンジステージの結果
	public static void FinishChallengeStage(HpWorkPartChallengeStageResult pChallengeResult = null)
	{
		// With no explicit result and a valid local session, the idols' current motivations become
		// the result. INITIALIZE copies them back, so the challenge counts as settled with
		// unchanged motivations. With no local session, the field becomes null and INITIALIZE
		// falls back to server data.
		if (pChallengeResult == null && CheckIsInProgressByLocal())
		{
			pChallengeResult = new HpWorkPartChallengeStageResult();
			pChallengeResult.motivaions = s_DATA_STORE.GetIdolModels().Select(pIdolModel => pIdolModel.GetMotivation()).ToArray();
		}

		s_CHALLENGE_RESULT = pChallengeResult;
	}

	/// <summary>
	/// These overloads differ only in how much of CheckAndFixProgressState's result they pass on. A
	/// null callback skips the check entirely, including any cleanup it would do.
	/// </summary>
	public static void CheckIsInProgress(System.Action<bool> pCallback)
	{
		if (pCallback == null)
		{
			return;
		}

		CheckAndFixProgressState((bIsInProgress, pQuestInfo, pResponse) => { pCallback(bIsInProgress); });
	}

	public static void CheckIsInProgress(System.Action<bool, HpWorkPartQuestInfo> pCallback)
	{
		if (pCallback == null)
		{
			return;
		}

		CheckAndFixProgressState((bIsInProgress, pQuestInfo, pResponse) => { pCallback(bIsInProgress, pQuestInfo); });
	}

	public static void CheckIsInProgress(System.Action<bool, HpWorkPartQuestInfo, HpResponseWorkConfirm> pCallback)
	{
		if (pCallback == null)
		{
			return;
		}

		CheckAndFixProgressState((bIsInProgress, pQuestInfo, pResponse) => { pCallback(bIsInProgress, pQuestInfo, pResponse); });
	}

	public static HpWorkPartInputParam LoadInputParamByLocal()
	{
		// Each Load*ByLocal helper returns null when there is no valid local record, so callers
		// must handle null.
		if (CheckIsInProgressByLocal() == false)
		{
			return null;
		}

		return s_DATA_STORE.GetWorkParam();
	}

	public static HpWorkPartIdolModel[] LoadIdolModelsByLocal()
	{
		if (CheckIsInProgressByLocal() == false)
		{
			return null;
		}

		return s_DATA_STORE.GetIdolModels();
	}

	public static HpWorkPartKizunaModels LoadKizunaModelsByLocal()
	{
		if (CheckIsInProgressByLocal() == false)
		{
			return null;
		}

		return s_DATA_STORE.GetKizunaModels();
	}

	public static List<HpWorkPartAssignment> CreateAssignments()
	{
		if (CheckIsInProgressByLocal() == false)
		{
			return null;
		}

		return s_DATA_STORE.GetLog().CreateAssignments();
	}

	/// <summary>
	/// Builds the end request from the local record. The eventId is filled only for event quests,
	/// and status is overridden while the tutorial runs.
	/// </summary>
	public static HpRequestWorkEnd CreateRequestEnd()
	{
		if (CheckIsInProgressByLocal() == false)
		{
			return null;
		}

		HpRequestWorkEnd pRequest = new HpRequestWorkEnd();

		HpWorkPartInputParam param = s_DATA_STORE.GetWorkParam();
		if (param.IsEvent())
		{
			pRequest.eventId = param.MakeQuestInfo().GetEventId();
		}

		pRequest.assignments = s_DATA_STORE.GetLog().CreateAssignments();

		// チュートリアル対応
		if (HpTutorialManager.IsInTutorial())
		{
			pRequest.status = (int)HpTutorialManager.eTUTORIAL.IN_PRODUCE;
		}

		return pRequest;
	}

	//終了したかどうか。終了通知を送っていないで、リスタートする問題の対処です。
	public static bool CheckIsCompletedByLocal()
	{
		if (CheckIsInProgressByLocal() == false)
		{
			return false;
		}

		return s_DATA_STORE.GetQuestModel().GetIsCompleted();
	}

	//画面を終了したことだけを記録
	public static bool Completion()
	{
		// Returns false and records nothing unless the quest model reports finished. On success
		// the flag is saved at once.
		if (CheckIsInProgressByLocal() == false)
		{
			return false;
		}

		if (s_DATA_STORE.GetQuestModel().IsFinished() == false)
		{
			return false;
		}

		s_DATA_STORE.GetQuestModel().SetIsCompleted(true);
		s_DATA_STORE.Save();

		return true;
	}

	//アイドルの勤務にかかる情報を破壊しLocalから削除
	public static void DeleteOnlyOnLocal()
	{
		// Loads the store first so a record persisted from an earlier run can be deleted even
		// before anything read it. Nulling the field makes the next access call Load again.
		if (s_DATA_STORE == null)
		{
			s_DATA_STORE = HpWorkPartDataStore.Load();
		}

		s_DATA_STORE.Delete();
		s_DATA_STORE = null;
	}

	//Local, Server削除
	public static void Delete(System.Action pCallback)
	{
		// Interruption data is removed whatever the progress. The server cancel runs only when the
		// server holds a session, and pCallback fires after its response or, otherwise,
		// immediately.
		CheckIsInProgressExactly((progress, pQuestInfo, pResponse) =>
		{
			//マラソンステージ用イベント会話表示中にアプリが中断された場合を考慮し、会話表示用データも削除する
			if (HpScreenCycleAutoLiveDataStore.HasInterruptionData())
			{
				HpScreenCycleAutoLiveDataStore.RemoveInterruptionData();
			}

			if (progress.isInPogressByLocal == true)
			{
				DeleteOnlyOnLocal();
			}

			if (progress.isInPogressByServer == true)
			{
				DeleteOnlyOnServer(pQuestInfo, pCallback);
			}
			else
			{
				if (pCallback != null)
				{
					pCallback();
				}
			}
		});
	}

	//信頼度レベルが上がった場面の確認
	public static bool CheckIsTrustLevelUpped()
	{
		// True as soon as any idol reports a trust level-up; false when there is no local session.
		HpWorkPartIdolModel[] pIdolModels = LoadIdolModelsByLocal();

		if (pIdolModels == null)
		{
			return false;
		}

		for (int i = 0; i < pIdolModels.Length; ++i)
		{
			if (pIdolModels[i].GetIsTrustLevelUpped() == true)
			{
				return true;
			}
		}

		return false;
	}

	private static bool CheckIsInProgressByLocal()
	{
		// Lazily loads the store. Validate decides whether the saved record counts as a session in
		// progress.
		if (s_DATA_STORE == null)
		{
			s_DATA_STORE = HpWorkPartDataStore.Load();
		}

		return s_DATA_STORE.Validate();
	}

	// LocalとServer(見知らぬ部分は省略しながら)を比較している
	private static void CheckIsInProgressExactly(System.Action<HpWorkPartProgressInfo, HpWorkPartQuestInfo, HpResponseWorkConfirm> pCallback)
	{
		// The callback receives separate local and server flags plus a combined isInPogress, the
		// quest info, and the confirm response.
		HpWorkProgressChecker.Check(pCallback);
	}

	private static void CheckAndFixProgressState(System.Action<bool, HpWorkPartQuestInfo, HpResponseWorkConfirm> pCallback)
	{
		if (pCallback == null)
		{
			return;
		}

		// If the combined flag says in progress, reports true so the caller can resume. Otherwise
		// a leftover local record is deleted, and a leftover server session is cancelled before
		// reporting false. In that case the tutorial restart runs only after the caller's
		// callback.
		CheckIsInProgressExactly(
			(progress, pQuestInfo, pResponse) =>
			{
				if (progress.isInPogress == true)
				{
					//鯖には残ってるので、続きからはじまめーる
					pCallback(true, pQuestInfo, pResponse);
				}
				else
				{
					//修正し、終了してる状態に
					if (progress.isInPogressByLocal == true)
					{
						DeleteOnlyOnLocal();
					}

					//修正し、終了してる状態に
					if (progress.isInPogressByServer == true)
					{
						DeleteOnlyOnServer(pQuestInfo,
							() =>
							{
								pCallback(false, pQuestInfo, pResponse);
								// チュートリアル対応
								if (HpTutorialManager.IsInTutorial())
								{
									HpTutorialDef.Restart();
								}
							});
					}
					else
					{
						pCallback(false, pQuestInfo, pResponse);
					}
				}
			});
	}

	private static void DeleteOnlyOnServer(HpWorkPartQuestInfo pQuestInfo, System.Action pCallback)
	{
		// Uses the quest type's cancel API. eventId is set only for event quests, and pCallback
		// runs from the success response.
		HpRequestWorkConfirm pRequest = new HpRequestWorkConfirm();
		if (pQuestInfo.GetQuestType().IsEvent())
		{
			pRequest.eventId = pQuestInfo.GetEventId();
		}

		var pAPIType = pQuestInfo.GetQuestType().GetCancelAPI();

		HpAPIManager.ReqAPI<HpResponseBase>(
			pAPIType,
			pRes =>
			{
				if (pCallback != null)
				{
					pCallback();
				}
			},
			pRequest
		);
	}

	/// <summary>
	/// Sends the confirm API for s_WORK_PARAM, so s_WORK_PARAM must be non-null. The
	/// REQUEST_API_WORK_DELETE state chains this before the start request.
	/// </summary>
	private static void RequestDelete(System.Action pCallback)
	{
		var pQuestType = s_WORK_PARAM.MakeQuestInfo().GetQuestType();
		var pAPIType = pQuestType.GetConfirmAPI();

		HpAPIManager.ReqAPI<HpResponseBase>(
			pAPIType,
			pResponse =>
			{
				if (pCallback != null)
				{
					pCallback();
				}
			},
			s_WORK_PARAM.CreateConfirmRequest()
		);
	}

	//==============================================
	// 外部に公開している結果
	//==============================================
	public HpWorkPartInputParam GetWorkParam()
	{
		return s_DATA_STORE.GetWorkParam();
	}

	public HpWorkPartLog GetLog()
	{
		return s_DATA_STORE.GetLog();
	}

	public HpWorkPartLogic GetLogic()
	{
		return s_DATA_STORE.GetLogic();
	}

	public HpWorkPartQuestModel GetQuestModel()
	{
		return s_DATA_STORE.GetQuestModel();
	}

	public HpWorkPartIdolModel[] GetIdolModels()
	{
		return s_DATA_STORE.GetIdolModels();
	}

	public HpWorkPartWorkModel[] GetWorkModels()
	{
		return s_DATA_STORE.GetWorkModels();
	}

	public HpWorkPartKizunaModels GetKizunaModels()
	{
		return s_DATA_STORE.GetKizunaModels();
	}

	/// <summary>
	/// sIndex is 0..c_IDOL_NUM-1, the same slot order as the deck.
	/// </summary>
	public HpWorkPartIdolModel GetIdolModel(int sIndex)
	{
		HpWorkPartIdolModel[] pIdolModels = s_DATA_STORE.GetIdolModels();
		return pIdolModels[sIndex];
	}

	public HpWorkPartWorkModel GetWorkModel(int sIndex)
	{
		HpWorkPartWorkModel[] pWorkModels = s_DATA_STORE.GetWorkModels();
		return pWorkModels[sIndex];
	}

	/// <summary>
	/// Gauges exist only after InstantiateAllPrefab has run in INITIALIZE.
	/// </summary>
	public HpMotivationGauge GetMotivationGauge(int sIndex)
	{
		return mbrMotivationGauges[sIndex];
	}

	public HpUserDeck GetUserDeck()
	{
		return mbrUserDeck;
	}

	public HpWorkPartAsyncLoadHelper GetAsyncLoadHelper()
	{
		return mbrAsyncLoadHelper;
	}

	/// <summary>
	/// The store records the new screen immediately, but the visual swap is deferred. The outgoing
	/// screen's ProcessBeforeChangeScreen gets WhiteoutFadeIn as its continuation, and
	/// OnWhiteoutFadeInEnd activates the new one. For example, going from SELECT_IDOL to
	/// SELECT_WORK makes workScreens[2] current.
	/// </summary>
	public void ChangeScreen(eSCREEN eNextScreen)
	{
		if (HpUIManager.I != null)
		{
			HpUIManager.I.CloseAllDialogs(true);
		}

		if (eNextScreen != eSCREEN.END)
		{
			mbrPreviousScreen = mbrCurrentScreen;
			mbrCurrentScreen = workScreens[(int)eNextScreen];

			s_DATA_STORE.SetScreen(eNextScreen);

			mbrPreviousScreen.ProcessBeforeChangeScreen(WhiteoutFadeIn);
		}
		else
		{
			// END keeps the current screen and runs its pre-change step, then InternalQuitWork.
			mbrCurrentScreen.ProcessBeforeChangeScreen(InternalQuitWork);
		}
	}

	public void StartChallengeStage(HpResponseMarathonUserData pUserData, bool bIsNew = false)
	{
		HpWorkPartInputParam param = s_DATA_STORE.GetWorkParam();
		HpWorkPartQuestModel pQuestModel = s_DATA_STORE.GetQuestModel();
		HpWorkPartIdolModel[] pIdolModels = s_DATA_STORE.GetIdolModels();

		// The challenging flag is saved before leaving. When this screen loads again, INITIALIZE
		// sees it and resolves the challenge outcome before resuming.
		pQuestModel.SetIsChallenging(true);
		s_DATA_STORE.Save();

		HpDef.eEVENT_STAGE_TYPE pStageType = HpDef.eEVENT_STAGE_TYPE.CHALLENGE_STAGE;
		// Switches to the encore stage type when the marathon data says an encore is under way.
		if (pUserData.marathon.IsChallengingEncoreStage())
		{
			pStageType = HpDef.eEVENT_STAGE_TYPE.ENCORE_STAGE;
		}

		int deckIndex = param.FindUserDeckIndex();
		List<HpMotivation> motivations = pIdolModels.Select(pIdolModel => pIdolModel.GetMotivation()).ToList();

		// bIsNew opens the stage opening screen; otherwise it opens the preparation screen, which
		// is the path REQUEST_CHALLENGE_STAGE uses on resume.
		if (bIsNew)
		{
			HpScreenMarathonStageOpening.SetInputParameter(pUserData, pStageType, deckIndex, motivations);
			HpUIManager.ReqScreen(HpDef.eSCREENPATHTYPE.MARATHON_STAGE_OPENING);
		}
		else
		{
			HpScreenChallengeStagePreparation.SetInputParam(pUserData, deckIndex, motivations, pStageType);
			HpUIManager.ReqScreen(HpDef.eSCREENPATHTYPE.EVENT_CHALLENGE_STAGE_PREPARATION);
		}
	}

	/// <summary>
	/// Cycle-event counterpart of the marathon overload. It differs only in the user data type and
	/// the opening screen it requests.
	/// </summary>
	public void StartChallengeStage(HpResponseCycleUserData pUserData, bool bIsNew = false)
	{
		HpWorkPartInputParam param = s_DATA_STORE.GetWorkParam();
		HpWorkPartQuestModel pQuestModel = s_DATA_STORE.GetQuestModel();
		HpWorkPartIdolModel[] pIdolModels = s_DATA_STORE.GetIdolModels();

		pQuestModel.SetIsChallenging(true);
		s_DATA_STORE.Save();

		HpDef.eEVENT_STAGE_TYPE pStageType = HpDef.eEVENT_STAGE_TYPE.CHALLENGE_STAGE;
		if (pUserData.cycle.IsChallengingEncoreStage())
		{
			pStageType = HpDef.eEVENT_STAGE_TYPE.ENCORE_STAGE;
		}

		int deckIndex = param.FindUserDeckIndex();
		List<HpMotivation> motivations = pIdolModels.Select(pIdolModel => pIdolModel.GetMotivation()).ToList();

		if (bIsNew)
		{
			HpScreenEventStageOpening.SetInputParameter(pUserData, pStageType, deckIndex, motivations);
			HpUIManager.ReqScreen(HpDef.eSCREENPATHTYPE.EVENT_STAGE_OPENING);
		}
		else
		{
			HpScreenChallengeStagePreparation.SetInputParam(pUserData, deckIndex, motivations, pStageType);
			HpUIManager.ReqScreen(HpDef.eSCREENPATHTYPE.EVENT_CHALLENGE_STAGE_PREPARATION);
		}
	}

	//==============================================
	// 内部処理
	//==============================================
	//アイドルの勤務にかかる情報を保存するための記録
	//静的メモリで管理しています。この画面が破棄されても残り続けます。
	static HpWorkPartDataStore s_DATA_STORE;
	/// <summary>
	/// Input for the session: set by UpdateQuestParam, or rebuilt from the store or server quest
	/// info during loading. OnDestroy clears only its charagekiParam.
	/// </summary>
	static HpWorkPartInputParam s_WORK_PARAM;
	/// <summary>
	/// Set by FinishChallengeStage and read in INITIALIZE; OnDestroy clears it so it applies to one
	/// visit only.
	/// </summary>
	static HpWorkPartChallengeStageResult s_CHALLENGE_RESULT;

	//非同期ロードの完了確認用
	HpWorkPartAsyncLoadHelper mbrAsyncLoadHelper;

	//モチべーションゲージのセット済みのプレハブ
	HpMotivationGauge[] mbrMotivationGauges;

	//注目しているカードデッキ
	HpUserDeck mbrUserDeck;

	//仕事の開始で必要な情報
	private HpResponseWorkConfirm mbrResponseWorkConfirm;
	/// <summary>
	/// Comes from the start API, or from the saved quest model when resuming. InitializeAllData
	/// feeds it to a new quest model.
	/// </summary>
	private HpResponseWorkStart mbrResponseWorkStart;

	[SerializeField]
	GameObject prefabMotivatonGauge;
	[SerializeField]
	Image imageWhiteout;
	[SerializeField]
	Image imageBarrier;
	[SerializeField]
	Image imageBgOffice;

	[SerializeField]
	HpScreen screenThis;
	[SerializeField]
	HpScreenWorkGroupBase[] workScreens;
	[SerializeField]
	HpAnimPlayer animWhiteoutFadeIn;
	[SerializeField]
	HpAnimPlayer animWhiteoutFadeOut;

	[SerializeField]
	Color[] colorsWorkMain;	//メインカラー

	[SerializeField]
	Color[] colorsWorkOutline;//アウトラインカラー

	//ページ管理
	eLOADING_STATE mbrLoadingState;
	HpScreenWorkGroupBase mbrPreviousScreen;
	HpScreenWorkGroupBase mbrCurrentScreen;

	//画面状態
	eSTATE mbrState = eSTATE.SCREEN;


	private void RequestStart(System.Action pCallback)
	{
		HpWorkPartQuestInfo questInfo = s_WORK_PARAM.MakeQuestInfo();

		// On success, updates the user's status points, keeps the response, applies any tutorial
		// state, then runs pCallback, which advances OnLoading.
		HpAPIManager.ReqAPI<HpResponseWorkStart>(
			questInfo.GetQuestType().GetStartAPI(),
			pRes =>
			{
				HpUserData.GetUserDataCommon().SetStatusPoints(pRes.user);

				mbrResponseWorkStart = pRes;

				// チュートリアル対応
				if (pRes.isTutee)
				{
					HpTutorialManager.I.SetTutorialState((HpTutorialManager.eTUTORIAL)pRes.status);
				}

				if (pCallback != null)
				{
					pCallback();
				}
			},
			s_WORK_PARAM.CreateStartRequest(),
			error =>
			{
				//解放開始日が変わっているとき
				if (error.action == "FORCE_RELOAD_SCREEN")
				{
					//注意ダイアログ表示のために処理を止める
					HpLoadingManager.InternalPause();

					HpDialogErrorMessageWindow.SetTexts(error.message);
					HpDialogCommonWindowBase.AddButton(false, "common/ok_button", () =>
					{
						//強制的に、準備選択画面を開く
						HpScreenProduceSelectGroup.SetStartIndex(HpScreenProduceSelectGroup.eSCREEN_INDEX.CONFIRM_PREPARE, questInfo.GetQuestId());
						HpUIManager.ReqScreen(HpDef.eSCREENPATHTYPE.PRODUCE_SELECT, HpLoadingManager.eLOADTYPE.SCREEN_SHORT);

						//処理を再開
						HpLoadingManager.InternalResume();
					});
					HpDialogCommonWindowBase.SetOnPressBackKey(() => { });

					HpUIManager.ReqDialog(HpDef.eDIALOGPATHTYPE.ERROR_MESSAGE_WINDOW, null, false);

					return true;
				}

				// Every other error action returns false here.
				return false;
			}
		);
	}

	/// <summary>
	/// If the stage was cleared, adds 5 motivation to the first idol whose card id equals
	/// performanceUserCardId; with no match nothing changes. INITIALIZE calls this for both the
	/// challenge and the encore, so one card named by both cleared stages gains 10.
	/// </summary>
	private void AddMotivation(HpWorkPartIdolModel[] pIdolModels, HpResponseEventStageInfo pRes)
	{
		if (pRes == null || pIdolModels == null)
		{
			return;
		}

		if (pRes.IsCleared() == true)
		{
			for (int i = 0; i < pIdolModels.Length; ++i)
			{
				//アピールボーナスがあるはずなので、その対応アイドルデッキにモチベーション加算
				if (pIdolModels[i].GetUserCard().id == pRes.performanceUserCardId)
				{
					pIdolModels[i].GetMotivation().Add(5);
					break;
				}
			}
		}
	}

	//---------------
	// Unity
	//---------------
	void Awake()
	{
		I = this;

		// OnLoading is called repeatedly while loading. Each state either advances at once, keeps
		// polling (for example, waiting for the UI to be idle), or sets WAIT until its callback
		// chooses the next state.
		mbrLoadingState = eLOADING_STATE.REQUEST_SPRITE;
		HpLoadingManager.SetLoadingProcessOnAwake(OnLoading, false);
	}

	void OnDestroy()
	{
		// The static store survives; only per-visit inputs are cleared, so the charageki screen
		// and challenge result are not applied again on the next visit.
		if (HpCommonBgManager.I != null)
		{
			HpCommonBgManager.I.SetCommonBgActive(false);
		}

		//引数のクリア
		if (s_WORK_PARAM != null)
		{
			s_WORK_PARAM.charagekiParam = null;
		}

		s_CHALLENGE_RESULT = null;

		I = null;
	}

	void Start()
	{
		// SetUp reads s_DATA_STORE and workScreens, so the store must already hold this session's
		// screen.
		SetUp();
	}

	void Update()
	{
		// Nothing runs during a whiteout transition, or while the current screen has doUpdate off.
		if(mbrState == eSTATE.SCREEN && mbrCurrentScreen.doUpdate)
		{
			mbrCurrentScreen.MainUpdate();
		}
	}

	private void ErrorCheckBeforeLoading()
	{
	}

	//---------------
	// ロード
	//---------------
	private void OnLoading()
	{
		if (mbrLoadingState == eLOADING_STATE.REQUEST_SPRITE)
		{
			// WAIT stops the sprite from being requested twice while the callback is pending.
			mbrLoadingState = eLOADING_STATE.WAIT;

			//ロード
			HpDef.GetMypageSprite(
				(sprite) =>
				{
					imageBgOffice.sprite = sprite;
					imageBgOffice.SetNativeSize();
					mbrLoadingState = eLOADING_STATE.CHECK_IS_IN_PROGRESS;
				}
			);
		}
		//別のアプリを開いているときなど、途中でエラーが出ていたら検出してワークデータを削除して戻ろうか
		else if (mbrLoadingState == eLOADING_STATE.CHECK_IS_IN_PROGRESS)
		{
			mbrLoadingState = eLOADING_STATE.WAIT;

			// Local record and server each report progress; the combined flag picks the branch.
			CheckIsInProgressExactly(
				(bProgressState, pQuestInfo, pRes) =>
				{
					bool bIsInPogressByLocal = bProgressState.isInPogressByLocal;
					bool bIsInPogressByServer = bProgressState.isInPogressByServer;
					bool bIsInPogress = bProgressState.isInPogress;

					mbrResponseWorkConfirm = pRes;

					if (bIsInPogress == true)
					{
						// Both agree: restore the parameter, deck and start response from the
						// local record. A session already marked completed goes straight to
						// QUIT_WORK; otherwise it goes to INITIALIZE.
						if (bIsInPogressByLocal == true && bIsInPogressByServer == true)
						{
							s_WORK_PARAM = s_DATA_STORE.GetWorkParam();
							mbrUserDeck = s_WORK_PARAM.FindUserDeck();

							mbrResponseWorkStart = s_DATA_STORE.GetQuestModel().GetResponseWorkStart();

							if (s_DATA_STORE.GetQuestModel().GetIsCompleted() == true)
							{
								mbrLoadingState = eLOADING_STATE.QUIT_WORK;
							}
							else
							{
								mbrLoadingState = eLOADING_STATE.INITIALIZE;
							}
						}
						else if (bIsInPogressByLocal == true && bIsInPogressByServer == false)
						{
							DeleteOnlyOnLocal();

							mbrLoadingState = eLOADING_STATE.ERROR;
						}
						else if (bIsInPogressByLocal == false && bIsInPogressByServer == true)
						{
							s_WORK_PARAM = HpWorkPartInputParam.Create(pQuestInfo, pRes.deckId);

							mbrLoadingState = eLOADING_STATE.REQUEST_API_WORK_START;
						}
						else if (bIsInPogressByLocal == false && bIsInPogressByServer == false)
						{
							mbrLoadingState = eLOADING_STATE.ERROR;
						}
					}
					else
					{
						if (bIsInPogressByLocal == true && bIsInPogressByServer == true)
						{
							DeleteOnlyOnLocal();

							mbrLoadingState = eLOADING_STATE.ERROR;
						}
						else if (bIsInPogressByLocal == true && bIsInPogressByServer == false)
						{
							DeleteOnlyOnLocal();

							mbrLoadingState = eLOADING_STATE.ERROR;
						}
						else if (bIsInPogressByLocal == false && bIsInPogressByServer == true)
						{
							// チュートリアル対応
							if (HpTutorialManager.IsInTutorial())
							{
								mbrLoadingState = eLOADING_STATE.WAIT;
								DeleteOnlyOnServer(pQuestInfo, () => { mbrLoadingState = eLOADING_STATE.ERROR; });
							}
							else
							{
								mbrLoadingState = eLOADING_STATE.ERROR;
							}
						}
						else if (bIsInPogressByLocal == false && bIsInPogressByServer == false)
						{
							// The only normal fresh start: nothing is stored anywhere, and
							// UpdateQuestParam supplied a valid parameter.
							if (s_WORK_PARAM != null && s_WORK_PARAM.Validate() == true)
							{
								mbrLoadingState = eLOADING_STATE.REQUEST_API_WORK_START;
							}
							else
							{
								mbrLoadingState = eLOADING_STATE.ERROR;
							}
						}
					}
				}
			);
		}
		else if (mbrLoadingState == eLOADING_STATE.QUIT_WORK)
		{
			if (HpUIManager.I.InternalIsIdle() == true)
			{
				InternalQuitWork();
			}
		}
		else if (mbrLoadingState == eLOADING_STATE.REQUEST_API_WORK_DELETE)
		{
			mbrLoadingState = eLOADING_STATE.WAIT;
			// Sends the confirm request, then proceeds to the start request.
			RequestDelete(() => { mbrLoadingState = eLOADING_STATE.REQUEST_API_WORK_START; });
		}
		else if (mbrLoadingState == eLOADING_STATE.REQUEST_API_WORK_START)
		{
			mbrLoadingState = eLOADING_STATE.WAIT;
			RequestStart(() => { mbrLoadingState = eLOADING_STATE.REQUEST_API_CHARAGEKI; });
		}
		else if (mbrLoadingState == eLOADING_STATE.REQUEST_API_CHARAGEKI)
		{
			// The charageki screen is shown only when the parameter marks it as new; otherwise
			// loading goes straight to INITIALIZE.
			if (s_WORK_PARAM != null && s_WORK_PARAM.charagekiParam != null)
			{
				if (s_WORK_PARAM.charagekiParam.isNewCharageki == true)
				{
					mbrLoadingState = eLOADING_STATE.REQUEST_CHARAGEKI_SCREEN;
				}
				else
				{
					mbrLoadingState = eLOADING_STATE.INITIALIZE;
				}
			}
			else
			{
				mbrLoadingState = eLOADING_STATE.INITIALIZE;
			}
		}
		else if (mbrLoadingState == eLOADING_STATE.REQUEST_CHARAGEKI_SCREEN)
		{
			// Waits for the UI to go idle, then builds and saves the session before leaving, so
			// the record is on disk while the charageki screen runs. Clearing charagekiParam keeps
			// it from being shown again.
			if (HpUIManager.I.InternalIsIdle() == true)
			{
				if (s_DATA_STORE == null)
				{
					s_DATA_STORE = HpWorkPartDataStore.Load();
				}

				InitializeAllData();
				s_DATA_STORE.Save();

				HpCharagekiInputParam charagekiParam = s_WORK_PARAM.charagekiParam;
				charagekiParam.checkIsNew = false;
				charagekiParam.endLoadingType = HpLoadingManager.eLOADTYPE.SCREEN_PRODUCE;

				HpScreenCharageki.SetInputParam(charagekiParam);
				HpUIManager.ReqScreen(HpDef.eSCREENPATHTYPE.CHARAGEKI, HpLoadingManager.eLOADTYPE.SCREEN_PRODUCE);

				//一度宣言したものは削除
				s_WORK_PARAM.charagekiParam = null;
			}
		}
		else if (mbrLoadingState == eLOADING_STATE.INITIALIZE)
		{
			// The state becomes END first; the unsettled-challenge branch below overrides it.
			mbrLoadingState = eLOADING_STATE.END;

			mbrAsyncLoadHelper = new HpWorkPartAsyncLoadHelper();

			InitializeAllData();

			HpWorkPartQuestModel pQuestModel = s_DATA_STORE.GetQuestModel();
			//チャレンジステージ中だったら、ステージが解けたかどうかを確認したのち、動作を推測後に固定
			if (pQuestModel.GetIsChallenging() == true)
			{
				//ローカルにデータがなく、新規でなければ
				if(s_CHALLENGE_RESULT == null)
				{
					//サーバからの情報による推測
					HpWorkPartIdolModel[] pIdolModels = s_DATA_STORE.GetIdolModels();
					AddMotivation(pIdolModels, mbrResponseWorkConfirm.GetStageInfoChallenge());
					AddMotivation(pIdolModels, mbrResponseWorkConfirm.GetStageInfoEncore());
				}
				else
				{
					//ローカルからの情報による推測
					HpWorkPartIdolModel[] pIdolModels = s_DATA_STORE.GetIdolModels();
					for (int i = 0; i < pIdolModels.Length; ++i)
					{
						pIdolModels[i].GetMotivation().Set(s_CHALLENGE_RESULT.motivaions[i].Get(false));
					}
				}


				// Settled when a local result exists or the server no longer reports a challenge.
				// The week then advances, and the screen becomes RESULT if the quest finished, or
				// SELECT_IDOL after resetting the logic.
				if(s_CHALLENGE_RESULT != null || mbrResponseWorkConfirm.IsChallenging() == false)
				{
					pQuestModel.SetIsChallenging(false);

					pQuestModel.ToNextWeek();

					InstantiateAllPrefab();
					InstantiateAllScreen();
					InitializeAllScreen();

					if (pQuestModel.IsFinished() == true)
					{
						s_DATA_STORE.SetScreen(eSCREEN.RESULT);
					}
					else
					{
						//残り週数が０ではない場合は
						s_DATA_STORE.GetLogic().Reset();

						//カメラを表示しているか表示していないかを決める
						s_DATA_STORE.GetLogic().DecideIdolsFeeling();

						s_DATA_STORE.SetScreen(eSCREEN.SELECT_IDOL);
					}

					//強制変更に成功したら待機終了
					mbrLoadingState = eLOADING_STATE.END;
				}
				else
				{
					//決着ついてないかも？
					mbrLoadingState = eLOADING_STATE.REQUEST_CHALLENGE_STAGE;
				}
			}
			else
			{
				//本来のプロセス
				InstantiateAllPrefab();
				InstantiateAllScreen();
				InitializeAllScreen();

				mbrLoadingState = eLOADING_STATE.END;
			}
		}
		else if (mbrLoadingState == eLOADING_STATE.REQUEST_CHALLENGE_STAGE)
		{
			//可変ではない遅延アニメーションを待つか
			if (HpUIManager.I.InternalIsIdle() == true)
			{
				// Refreshes the saved stage user data with the latest challenge and encore info,
				// then reopens the preparation screen through StartChallengeStage.
				HpWorkPartQuestModel pQuestModel = s_DATA_STORE.GetQuestModel();
				if (s_DATA_STORE.GetWorkParam().IsMarathon() == true)
				{
					HpResponseMarathonUserData pModel = pQuestModel.GetResponseChallengeStageMarathon().user;

					pModel.marathon.challenge = mbrResponseWorkConfirm.GetStageInfoChallenge();
					pModel.marathon.encore = mbrResponseWorkConfirm.GetStageInfoEncore();

					StartChallengeStage(pModel);
				}
				else if (s_DATA_STORE.GetWorkParam().IsCycle() == true)
				{
					HpResponseCycleUserData pModel = pQuestModel.GetResponseChallengeStageCycle().user;
					pModel.cycle.challenge = mbrResponseWorkConfirm.GetStageInfoChallenge();
					pModel.cycle.encore = mbrResponseWorkConfirm.GetStageInfoEncore();

					StartChallengeStage(pModel);
				}
				else
				{
					HpDef.eQUEST_TYPE pQuestType = s_DATA_STORE.GetWorkParam().MakeQuestInfo().GetQuestType();
					mbrLoadingState = eLOADING_STATE.ERROR;
				}
			}
		}
		else if (mbrLoadingState == eLOADING_STATE.END)
		{
			// Loading ends only once the UI is idle and all async loads report done. WAIT
			// afterwards makes further polls do nothing.
			if (HpUIManager.I.InternalIsIdle() == true)
			{
					// 非同期ロードの完了を待つ
					if (mbrAsyncLoadHelper.CheckIsCompleted() == true)
					{
						mbrLoadingState = eLOADING_STATE.WAIT;
						HpLoadingManager.EndLoading();
					}
			}
		}
		else if (mbrLoadingState == eLOADING_STATE.ERROR)
		{
			// Moves to WAIT before throwing so later polls do not throw again.
			mbrLoadingState = eLOADING_STATE.WAIT;

			throw new System.Exception();
		}
	}

	//---------------
	// 初期化
	//---------------
	private void InstantiateAllScreen()
	{
		// Replaces each serialized prefab reference with a child instance, inactive until shown.
		// Running this again would clone the instances themselves.
		for (int serIndex = 0; serIndex < workScreens.Length; ++serIndex)
		{
			GameObject pInstance = Instantiate(workScreens[serIndex].gameObject);
			workScreens[serIndex] = pInstance.GetComponent<HpScreenWorkGroupBase>();
			pInstance.transform.SetParent(transform, false);
			pInstance.SetActive(false);
		}
	}

	private void InstantiateAllPrefab()
	{
		// Gauges are created without a parent and left inactive.
		mbrMotivationGauges = new HpMotivationGauge[c_IDOL_NUM];
		for (int serIndex = 0; serIndex < c_IDOL_NUM; ++serIndex)
		{
			mbrMotivationGauges[serIndex] = Instantiate(prefabMotivatonGauge).GetComponent<HpMotivationGauge>();
			mbrMotivationGauges[serIndex].Initialize();
			mbrMotivationGauges[serIndex].gameObject.SetActive(false);
		}
	}

	private void InitializeAllData()
	{
		// Runs only when there is no valid local session; a resumed session keeps its stored
		// models. The store is non-null here because the check above loads it.
		if (CheckIsInProgressByLocal() == false)
		{
			//クエストモデルを保存しておかないと...。Logあたりが使いたがるので。
			//カードデッキもあればあとは大丈夫のはず。
			HpWorkPartQuestModel pQuestModel = new HpWorkPartQuestModel();
			pQuestModel.Initialize(mbrResponseWorkStart, s_WORK_PARAM);

			HpWorkPartLog pLog = new HpWorkPartLog();
			pLog.Initialize(pQuestModel);

			mbrUserDeck = s_WORK_PARAM.FindUserDeck();

			//カードをアイドルモデルへ変更
			HpUserCard[] pUserCards = mbrUserDeck.GetCards();
			HpWorkPartIdolModel[] pIdolModels = new HpWorkPartIdolModel[c_IDOL_NUM];
			for (int serIndex = 0; serIndex < c_IDOL_NUM; ++serIndex)
			{
				pIdolModels[serIndex] = new HpWorkPartIdolModel();
				pIdolModels[serIndex].Initialize(mbrUserDeck, serIndex);
			}

			//クエストモデルをワークモデルへ変更
			HpMasterQuestWork[] pQuestWorks = s_WORK_PARAM.MakeMasterQuestWorks();
			HpWorkPartWorkModel[] pWorkModels = new HpWorkPartWorkModel[c_WORK_NUM];
			for (int serIndex = 0; serIndex < c_WORK_NUM; ++serIndex)
			{
				pWorkModels[serIndex] = new HpWorkPartWorkModel();
				pWorkModels[serIndex].Initialize(serIndex, colorsWorkMain[serIndex], colorsWorkOutline[serIndex], pQuestWorks[serIndex]);
			}

			HpKizunaSets pKizunaSets = new HpKizunaSets(mbrUserDeck);
			HpWorkPartKizunaModels pKizunaModels = new HpWorkPartKizunaModels();
			pKizunaModels.Initialize(pKizunaSets, pIdolModels);

			//保存するためのデータ
			s_DATA_STORE.SetWorkParam(s_WORK_PARAM);
			// New sessions start on REMAINING_WEEKS. Nothing is saved here; callers save
			// (REQUEST_CHARAGEKI_SCREEN), or SetUp does.
			s_DATA_STORE.SetScreen(eSCREEN.REMAINING_WEEKS);
			s_DATA_STORE.SetLog(pLog);
			s_DATA_STORE.SetIdolModels(pIdolModels);
			s_DATA_STORE.SetWorkModels(pWorkModels);
			s_DATA_STORE.SetQuestModel(pQuestModel);
			s_DATA_STORE.SetKizunaModels(pKizunaModels);

			HpWorkPartLogic pLogic = new HpWorkPartLogic();
			pLogic.Initialize(s_WORK_PARAM.FindMasterQuestMotivation());
			s_DATA_STORE.SetLogic(pLogic);
		}
	}

	private void InitializeAllScreen()
	{
		for (int serIndex = 0; serIndex < workScreens.Length; ++serIndex)
		{
			workScreens[serIndex].Initialize();
		}
	}

	//---------------
	// 準備
	//---------------
	private void SetUp()
	{
		mbrState = eSTATE.SCREEN;

		// Previous and current start as the same screen, the one saved in the store.
		mbrPreviousScreen = workScreens[(int)s_DATA_STORE.GetScreen()];
		mbrCurrentScreen = workScreens[(int)s_DATA_STORE.GetScreen()];

		SetBackGround(s_DATA_STORE.GetScreen());
		PlayBGM(s_DATA_STORE.GetScreen());

		s_DATA_STORE.Save();

		mbrCurrentScreen.gameObject.SetActive(true);
		mbrCurrentScreen.SetUp();

		animWhiteoutFadeIn.SetOnEndAll(OnWhiteoutFadeInEnd);
		animWhiteoutFadeOut.SetOnEndAll(OnWhiteoutFadeOutEnd);

		// Whiteout is moved last so it draws above the barrier. Both stay hidden until a
		// transition.
		imageBarrier.transform.SetAsLastSibling();
		imageWhiteout.transform.SetAsLastSibling();
		imageBarrier.gameObject.SetActive(false);
		imageWhiteout.gameObject.SetActive(false);

		screenThis.OnBackKeyPressed(OnBackKeyPressed);

	   // チュートリアルチェック
		mbrCurrentScreen.TutorialCheck();

	}

	private void WhiteoutFadeIn()
	{
		// Blocks Update and the back key until OnWhiteoutFadeOutEnd.
		mbrState = eSTATE.WAIT;

		imageWhiteout.gameObject.SetActive(true);
		imageBarrier.gameObject.SetActive(true);

		animWhiteoutFadeIn.PlayAll();
	}

	private void OnWhiteoutFadeInEnd()
	{
		// Stops the transition if the local record was deleted while fading.
		if (s_DATA_STORE == null)
		{
			return;
		}

		// Swaps sub-screens, background and BGM under the whiteout, saves the new screen, then
		// fades back out.
		mbrPreviousScreen.gameObject.SetActive(false);

		mbrCurrentScreen.gameObject.SetActive(true);

		SetBackGround(s_DATA_STORE.GetScreen());
		PlayBGM(s_DATA_STORE.GetScreen());

		s_DATA_STORE.Save();

		mbrCurrentScreen.SetUp();

		animWhiteoutFadeOut.PlayAll();
	}

	private void OnWhiteoutFadeOutEnd()
	{
		if (s_DATA_STORE == null)
		{
			return;
		}

		// Anims are reset so the next ChangeScreen can replay both fades.
		mbrState = eSTATE.SCREEN;

		imageWhiteout.gameObject.SetActive(false);
		imageBarrier.gameObject.SetActive(false);

		animWhiteoutFadeIn.ResetAll();
		animWhiteoutFadeOut.ResetAll();

		// チュートリアルチェック
		mbrCurrentScreen.TutorialCheck();
		
	}

	private void SetBackGround(eSCREEN eScreen)
	{
		// WORKING and RESULT use the shared background; every other screen shows the office
		// sprite.
		if (eScreen == eSCREEN.WORKING || eScreen == eSCREEN.RESULT)
		{
			imageBgOffice.enabled = false;
			HpCommonBgManager.I.SetCommonBgActive(true);
		}
		else
		{
			imageBgOffice.enabled = true;
			HpCommonBgManager.I.SetCommonBgActive(false);
		}
	}

	private void PlayBGM(eSCREEN eScreen)
	{
		// RESULT plays the job-end cue; every other screen plays the job-selection cue.
		if (eScreen == eSCREEN.RESULT)
		{
			HpUIAudioPlayer.PlayBgmAfterLoading(HpUIAudioPlayer.eBGM_TYPE.PRODUCE, gameObject.name, HpAcbManager.eBGM_CUE_ID.BGM0024_JOBEND, true, 0L, 0.3f);
		}
		else
		{
			HpUIAudioPlayer.PlayBgmAfterLoading(HpUIAudioPlayer.eBGM_TYPE.PRODUCE, gameObject.name, HpAcbManager.eBGM_CUE_ID.BGM0017_JOBSELECTION, true, 0L, 0.3f);
		}
	}

	//---------------
	// ロード中
	//---------------
	private bool IsScreenLoading()
	{
		return mbrState == eSTATE.WAIT;
	}

	//バックキー
	private void OnBackKeyPressed()
	{
		if (IsScreenLoading() == true)
		{
			return;
		}

		// The range check keeps the saved screen value from indexing past workScreens.
		if(s_DATA_STORE != null && workScreens != null && (int)s_DATA_STORE.GetScreen() < workScreens.Length)
		{
			workScreens[(int)s_DATA_STORE.GetScreen()].OnBackKeyPressed();
		}
	}

	private void InternalQuitWork()
	{
		// After a restart, s_WORK_PARAM is recovered from the store.
		if (s_WORK_PARAM == null)
		{
			// 再起動の時は作成されていないので、ここで復元する
			s_WORK_PARAM = s_DATA_STORE.GetWorkParam();
		}

		var pQuestInfo = s_WORK_PARAM.MakeQuestInfo();
		int questId = pQuestInfo.GetQuestId();
		int eventDeckIndex = s_WORK_PARAM.FindUserDeckIndex();
		bool isCompleted = s_DATA_STORE.GetQuestModel().GetIsCompleted();

		if (s_WORK_PARAM.IsNormal() == true)
		{
			// チュートリアルのチェック
			if (HpTutorialManager.IsInTutorial())
			{
				HpLoadingManager.ShowLoading(HpLoadingManager.eLOADTYPE.DIALOG);
				HpAPIManager.ReqAPI<HpResponseWorkEnd>(
					pQuestInfo.GetQuestType().GetEndAPI(),
					pRes =>
						{
							Completion();

							HpTutorialManager.I.SetTutorialState((HpTutorialManager.eTUTORIAL)pRes.status);

							// 最初のお仕事プレイ終了時だけ専用のローディングを使用
							HpScreenLoadingProduce.SetInstanceTipsType(HpDef.eLOADING_TIPS_TYPE.TUTORIAL_WORK_AFTER);

							// チュートリアル用にパラメータ調整
							HpTutorialManager.I.SetPracticeLiveParams();

							HpUIManager.ReqScreen(HpDef.eSCREENPATHTYPE.TUTORIAL_EXPLANATION, HpLoadingManager.eLOADTYPE.SCREEN_PRODUCE);
							HpLoadingManager.HideLoading(HpLoadingManager.eLOADTYPE.DIALOG);
						},
					CreateRequestEnd()
					);
			}
			else
			{
				// A normal quest outside the tutorial goes to the live top screen without sending
				// an end request here.
				HpUIManager.ReqScreen(HpDef.eSCREENPATHTYPE.LIVE_TOP);
			}
		}
		else if (s_WORK_PARAM.IsMarathon() == true)
		{
			// Event quests pass the end request, deck index and current motivations on to their
			// event stage screen.
			int eventId = pQuestInfo.GetEventId();
			HpWorkPartIdolModel[] motivationInfo = s_DATA_STORE.GetIdolModels();
			List<HpMotivation> motivation = motivationInfo.Select(pIdolModel => pIdolModel.GetMotivation()).ToList();

			HpScreenMarathonEventStage.SetInputParam(isCompleted, CreateRequestEnd(), eventId, questId, eventDeckIndex, motivation);
			HpUIManager.ReqScreen(HpDef.eSCREENPATHTYPE.MARATHON_EVENT_STAGE);
		}
		else if (s_WORK_PARAM.IsCycle() == true)
		{
			int eventId = pQuestInfo.GetEventId();
			HpWorkPartIdolModel[] motivationInfo = s_DATA_STORE.GetIdolModels();
			List<HpMotivation> motivation = motivationInfo.Select(pIdolModel => pIdolModel.GetMotivation()).ToList();

			HpScreenPartyLiveOpeningEffect.SetInputParameter(CreateRequestEnd(), eventId, questId, eventDeckIndex, motivation, eEVENT_TYPE.CYCLE);
			HpUIManager.ReqScreen(HpDef.eSCREENPATHTYPE.PARTY_LIVE_OPENING);
		}
		else
		{
			HpDef.eQUEST_TYPE pQuestType = s_WORK_PARAM.MakeQuestInfo().GetQuestType();
		}
	}
}
