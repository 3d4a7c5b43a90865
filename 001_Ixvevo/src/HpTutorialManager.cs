using UnityEngine;
using System;
using System.Linq;
using System.Collections.Generic;

public class HpTutorialManager : MonoBehaviour
{
	/// <summary>
	/// The values are the server's status numbers. GetNextTutorialScene adds 1 to the current
	/// value, so the numbering, not the declaration order, sets the step sequence.
	/// </summary>
	public enum eTUTORIAL
	{
		TOS = 1,
		OPENING = 2,
		OPENING_STORY = 3,
		IDOL_SELECT = 4,
		OTHER_IDOL_SCOUT = 5,
		UNIT_EDIT = 6,
		MYPAGE = 7,
		PRODUCE_TOP = 8,
		IN_PRODUCE = 9,
		LIVE_PRACTICE = 10,
		LIVE_START = 16,//使用しない
		LIVE_TEST = 11,
		IDOL_STORY = 12,
		SP_LESSON = 13,
		SP_LESSON_SECOND = 14,
		MYPAGE_REGISTER_USER = 15,
	}

	private const string c_OP_MOVIE_PATH = "test_movie_asset_download.mp4";
	private const int c_OP_DRAMA_ID = 980098001;

	private const string c_UI_TOP_LAYER_NAME = "UI_top";
	private const int c_UI_TOP_LAYER_SORT_ORDER = 100;

	private const int c_DUMMY_GASHA_ID = 1;

	public HpTutorialExplanationManager tutorialExplanationManager;
	public HpTutorialFingerPointerManager tutorialFingerPointerManager;

	public bool isInTutorial = false;
	public eTUTORIAL tutorialState = default(eTUTORIAL);
	public bool ignoreUpdateTutorialState = false;
	/// <summary>
	/// Set once the helper objects are built, so they are never created twice.
	/// </summary>
	private bool mbrCreatePrefabFinished = false;
	// インゲームチュートリアルアセットダウンロードが完了している
	private bool mbrIsAssetDownloadFinished = false;
	// すべてのチュートリアルを終了したらこのフラグになる
	private bool mbrIsAllTutorialFinished = false;

	/// <summary>
	/// Static, so it is shared across instances; only the two accessors below read and write it.
	/// </summary>
	static bool s_FORCE_SKIP_TUTORIAL_FLAG = false;

	public static HpTutorialManager I = null;
	private void Awake()
	{
		I = this;
	}
	private void OnDestroy()
	{
		I = null;
	}

	// チュートリアルデータがあり、チュートリアルの対象になったら実行される
	private void OnValidate()
	{
		// Unity calls OnValidate in the editor when serialized values change. This path therefore
		// builds the helpers when isInTutorial is switched on in the inspector during play.
		if (isInTutorial && !mbrCreatePrefabFinished && 
			Application.isPlaying && HpTutorialContainer.I != null)
		{
			CreateTutorialPrefab();
			mbrCreatePrefabFinished = true;
		}
	}

	public HpDef.eSCREENPATHTYPE GetNextTutorialScene()
	{
		// Gives the step after the stored one. For example, a stored LIVE_PRACTICE (10) yields
		// LIVE_TEST (11). The default state 0 maps to TOS, while 15 + 1 = 16 (LIVE_START) falls to
		// the default case.
		eTUTORIAL nextTutorial = tutorialState + 1;

		switch (nextTutorial)
		{
		case eTUTORIAL.TOS:
		case eTUTORIAL.OPENING:
			// TOS and OPENING both lead to the asset download, whose finish handler posts both
			// steps.
			SetTutorialAssetDownloadParams();
			return HpDef.eSCREENPATHTYPE.ASSET_DOWNLOAD;
		case eTUTORIAL.OPENING_STORY:
			SetOPCharagekiParams();
			return HpDef.eSCREENPATHTYPE.CHARAGEKI;
		case eTUTORIAL.IDOL_SELECT:
			return HpDef.eSCREENPATHTYPE.PRODUCE_SELECT;
		case eTUTORIAL.OTHER_IDOL_SCOUT:
			// The scout result screen is given a made-up draw built from the user's first card.
			SetFirstScoutDummyGashaData();
			return HpDef.eSCREENPATHTYPE.GASHA_RESULT;
		case eTUTORIAL.UNIT_EDIT:
			// 下はロード挿入前に入れています(次の画面の初期化で使われるので)
			HpScreenDeckEditGroup.SetInputParam(HpScreenDeckEditGroup.eSCREEN_MODE.NORMAL, HpDef.eSCREENPATHTYPE.MY_PAGE);
			return HpDef.eSCREENPATHTYPE.DECK_EDIT;
		case eTUTORIAL.MYPAGE:
			return HpDef.eSCREENPATHTYPE.MY_PAGE;
		case eTUTORIAL.PRODUCE_TOP:
			return HpDef.eSCREENPATHTYPE.PRODUCE_SELECT;
		case eTUTORIAL.IN_PRODUCE:
			return HpDef.eSCREENPATHTYPE.WORK;
		case eTUTORIAL.LIVE_PRACTICE:
			// Sets where the practice live returns to, before the explanation screen is shown.
			SetPracticeLiveParams();
			return HpDef.eSCREENPATHTYPE.TUTORIAL_EXPLANATION;
		case eTUTORIAL.LIVE_TEST:
			return HpDef.eSCREENPATHTYPE.LIVE_TOP;
		case eTUTORIAL.IDOL_STORY:
			return HpDef.eSCREENPATHTYPE.TUTORIAL_EXPLANATION;
		case eTUTORIAL.SP_LESSON:
		case eTUTORIAL.SP_LESSON_SECOND:
			// Both special lesson steps use the card taken in the first scout.
			var cardId = GetFirstScoutIdolCardId();
			// The user's first card is used if the stored first-scout card is not among the user's cards.
			var userCard = HpUserData.GetUserCards().cards.FirstOrDefault(card => card.cardId == cardId) ?? HpUserData.GetUserCards().cards.First();//!! ここでは古いデータが渡ってくるよ
			HpScreenSpecialLesson.SetInputParam(userCard);

			return HpDef.eSCREENPATHTYPE.SPECIAL_LESSON;
		case eTUTORIAL.MYPAGE_REGISTER_USER:
			return HpDef.eSCREENPATHTYPE.MY_PAGE;
		default:
			return HpDef.eSCREENPATHTYPE.MY_PAGE;
		}
	}

	public void ReqNextScreen()
	{
		HpUIManager.ReqScreen(GetNextTutorialScene(), HpLoadingManager.eLOADTYPE.SCREEN_SHORT);
	}

	public eTUTORIAL GetTutorialState()
	{
		return tutorialState;
	}

	public void SetTutorialState(eTUTORIAL state)
	{
		if(ignoreUpdateTutorialState)
		{
			return;
		}

		tutorialState = state;
	}

	public void ShowTutorialExplanation(int setId, Action onExplanationEnd)
	{
		tutorialExplanationManager.ShowExplanation(setId, onExplanationEnd);
	}

	public void ForceQuitTutorialExplanation()
	{
		tutorialExplanationManager.ForceQuitExplanation();
	}

	public void ShowFocusingPointer(GameObject target, Vector3 pointerDirection)
	{
		tutorialFingerPointerManager.ShowFocusPointer(target.transform.position, pointerDirection);
	}

	public void ShowFocusingPointer(Vector3 targetPosition, Vector3 pointerDirection)
	{
		tutorialFingerPointerManager.ShowFocusPointer(targetPosition, pointerDirection);
	}

	public void ShowDragDropAnimation(Vector3 positionFrom, Vector3 positionTo)
	{
		tutorialFingerPointerManager.ShowDragDropAnimation(positionFrom, positionTo);
	}

	public void HidePointer()
	{
		tutorialFingerPointerManager.HidePointer();
	}

	/// <summary>
	/// Returns false when no manager instance exists.
	/// </summary>
	public static bool IsInTutorial()
	{
		if (I == null)
		{
			return false;
		}

		return I.isInTutorial;
	}

	/// <summary>
	/// Outside the tutorial, buttons are always enabled. Inside it, only the practice live and trim
	/// check live screens enable them.
	/// </summary>
	public static bool GetButtonEnabled()
	{
		if(!IsInTutorial())
		{
			return true;
		}
		else
		{
			if(HpUIManager.GetCurrentScreen() != null)
			{
				HpDef.eSCREENPATHTYPE screenPath = HpUIManager.GetCurrentScreenPathType();
				if (screenPath == HpDef.eSCREENPATHTYPE.PRACTICE_LIVE ||
				    screenPath == HpDef.eSCREENPATHTYPE.TRIM_CHECK_LIVE)
				{
					return true;
				}
			}
		}

		return false;
	}

	public void UpdateTutorialStatus(HpResponseTutorial state)
	{
		UpdateTutorialStatue(state.isTutee, state.status);
	}

	public void UpdateTutorialStatue(bool isTutee, int status = 0)
	{
		if(ignoreUpdateTutorialState)
		{
			return;
		}

		isInTutorial = isTutee;
		// The server's integer status is cast straight to eTUTORIAL, so a number with no matching
		// member is stored as is.
		SetTutorialState((eTUTORIAL)status);

		// The helper objects are created only the first time the user is found to be in the
		// tutorial.
		if (isInTutorial && !mbrCreatePrefabFinished)
		{
			CreateTutorialPrefab();
			mbrCreatePrefabFinished = true;
		}
	}

	public bool IsTutorialDownloadFinish()
	{
		return mbrIsAssetDownloadFinished;
	}

	public static void SetFirstScoutIdolCharacterId(int characterId)
	{
		// Written under the "TUTORIAL" group and saved right away.
		HpLocalDataManager.Set<int>("FIRST_SCOUT_CHARACTER_ID", characterId, "TUTORIAL");
		HpLocalDataManager.Save("TUTORIAL");
	}

	public static void SetFirstScoutIdolCardId(int cardId)
	{
		HpLocalDataManager.Set<int>("FIRST_SCOUT_CARD_ID", cardId, "TUTORIAL");
		HpLocalDataManager.Save("TUTORIAL");
	}

	public static int GetFirstScoutIdolCardId()
	{
		// -1 means nothing is stored. It is also the result when the character-based lookup below
		// finds no card.
		int cardId = HpLocalDataManager.Get<int>("FIRST_SCOUT_CARD_ID", -1, "TUTORIAL");

		if (cardId != -1)
		{
			return cardId;
		}

		// IDKEYによる引き継ぎ等でCardIdを保持していなかった場合、
		// CharacterIdからチュートリアルで取ったカードのCardIdを逆引きして返す
		int characterId = HpLocalDataManager.Get<int>("FIRST_SCOUT_CHARACTER_ID", -1, "TUTORIAL");
		// Looks up the user's card whose character matches the stored character id.
		HpUserCard userCard = HpUserData.GetUserCards().cards.FirstOrDefault((card) => card.GetUserCharacter().characterId == characterId);
		if (userCard != null)
		{
			return userCard.cardId;
		}

		return cardId;
	}

	public static void SetForceTutorialSkipFlag(bool isActive)
	{
		s_FORCE_SKIP_TUTORIAL_FLAG = isActive;
	}
	public static bool IsForceTutorialSkipMode()
	{
		return s_FORCE_SKIP_TUTORIAL_FLAG;
	}

	public static void ActivateTopDialogButtons()
	{
		// The last entry in the current dialog list is treated as the topmost dialog.
		HpDialog topDialog = HpUIManager.GetCurrentDialogs().LastOrDefault();
		if (topDialog != null)
		{
			// Waits one frame and checks again, since the dialog may be destroyed in between. It
			// then enables every HpButtonEX under the dialog's parent.
			HpWait.WaitFrame(1, delegate
			{
				if (topDialog != null)
				{
					HpDef.SetComponentsEnabled<HpButtonEX>(topDialog.transform.parent.gameObject, true);
				}
			});
		}
	}

	public static void ShowTopDiaplogToTopLayer()
	{
		HpDialog topDialog = HpUIManager.GetCurrentDialogs().LastOrDefault();
		if (topDialog != null)
		{
			// The dialog's parent must carry a Canvas. The raycaster lets it take input, and the
			// overriding sort moves it to the UI_top layer at order 100.
			topDialog.transform.parent.gameObject.AddComponent<UnityEngine.UI.GraphicRaycaster>();
			Canvas canvas = topDialog.transform.parent.gameObject.GetComponent<Canvas>();
			canvas.overrideSorting = true;
			canvas.sortingLayerName = c_UI_TOP_LAYER_NAME;
			canvas.sortingOrder = c_UI_TOP_LAYER_SORT_ORDER;
		}
	}

	public void PutTutorialState(HpTutorialManager.eTUTORIAL tutorial, Action onFinish)
	{
		// The dialog loading overlay stays up until the server replies.
		HpLoadingManager.ShowLoading(HpLoadingManager.eLOADTYPE.DIALOG);
		HpRequestTutorialUpdate req = new HpRequestTutorialUpdate();
		req.status = (int)tutorial;
		HpAPIManager.ReqAPI<HpResponseTutorial>(HpAPIDef.eAPITYPE.TUTORIAL_PUT, delegate(HpResponseTutorial res)
			{
				HpLoadingManager.HideLoading(HpLoadingManager.eLOADTYPE.DIALOG);
				// Goes through the static instance, so ignoreUpdateTutorialState also applies to
				// this reply.
				I.UpdateTutorialStatus(res);
				onFinish();
			}, req);
	}

	public void SetPracticeLiveParams()
	{
		HpScreenPracticeLive.SetCallBackOnLiveExit(delegate()
		{
			HpUIManager.ReqScreen(HpDef.eSCREENPATHTYPE.LIVE_TOP, HpLoadingManager.eLOADTYPE.SCREEN_SHORT);
		});
	}

	public static void ResetChangedParameters()
	{
		// Restores two cached list settings to fixed values.
		HpParamCache.s_IDOL_LIST_ORDER = 1;
		HpParamCache.s_IDOL_LIST_SORT = 4;
	}

	/// <summary>
	/// すべてのチュートリアルに目を通して終了した時に呼び出す
	/// </summary>
	public void SetAllTutorialFinished()
	{
		mbrIsAllTutorialFinished = true;
	}

	/// <summary>
	/// すべてのチュートリアルに目を通したか
	/// </summary>
	public bool IsAllTutorialFinished()
	{
		return mbrIsAllTutorialFinished;
	}

	#region Private Method
	private void CreateTutorialPrefab()
	{
		// Both helpers' Start must have run first, so that their containers are set.
		tutorialExplanationManager.CreateNavitagionCharacterObject();
		tutorialFingerPointerManager.CreateFingerPointerOjbect();
	}

	private void SetOPCharagekiParams()
	{
		var charagekiParams = new HpCharagekiInputParam();
		// The scene is picked by drama id alone, so no character id is given.
		charagekiParams.charagekiType = HpScreenCharageki.eCHARAGEKITYPE.DRAMA_ID;
		charagekiParams.characterId = -1;
		charagekiParams.dramaId = c_OP_DRAMA_ID;
		charagekiParams.hasVoice = true;
		charagekiParams.breaktimeInfo = null;
		// Replaces the screen's normal ending. After the drama, the OPENING_STORY step is posted
		// and the produce select screen is requested.
		charagekiParams.AlternativeEndAction = () =>
		{
			PutTutorialState(HpTutorialManager.eTUTORIAL.OPENING_STORY, () =>
			{
				HpUIManager.ReqScreen(HpDef.eSCREENPATHTYPE.PRODUCE_SELECT, HpLoadingManager.eLOADTYPE.SCREEN_SHORT);
			});
		};
		HpScreenCharageki.SetInputParam(charagekiParams);
	}

	private void SetFirstScoutDummyGashaData()
	{
		var gashaRes = new HpResponseGashaDraw();

		//1件のみの情報だけ上書く 他のデータはそのまま
		gashaRes.gashaItems = new HpResponseGashaDrawItem[1] { new HpResponseGashaDrawItem() };

		var gashaCardData = new HpResponseCard();
		// Uses the user's first card, so at least one card must exist. Only its identity, growth
		// and costume fields are copied.
		var dummyCardData = HpUserData.GetUserCards().cards[0];
		gashaCardData.userId = dummyCardData.userId;
		gashaCardData.cardId = dummyCardData.cardId;
		gashaCardData.exp = dummyCardData.exp;
		gashaCardData.level = dummyCardData.level;
		gashaCardData.limitBreakingsCount = dummyCardData.limitBreakingsCount;
		gashaCardData.currentCostume = new HpResponseCardCostume();
		gashaCardData.currentCostume.id = dummyCardData.currentCostume.id;
		gashaCardData.currentCostume.cardCostumeId = dummyCardData.currentCostume.cardCostumeId;

		gashaRes.user = new HpResponseGashaDrawUser();
		gashaRes.user.cards = new HpResponseCard[1] { gashaCardData };
		// Uses an empty reward list rather than null.
		gashaRes.gashaRewardItems = new HpResponseGashaRewardItem[0];

		HpScreenGashaResult.SetInputParam(c_DUMMY_GASHA_ID, gashaRes);
	}

	//チュートリアル一連でアセットダウンロードを行い終了、以降は後退させない
	private void SetTutorialAssetDownloadParams()
	{
		var assetMap = HpMasterManager.GetMasterData<HpMasterTutorialAssets>();

		// Splits the assets into in-game bundles, out-game bundles and plain assets. The plain
		// assets are then combined with the initial-download paths.
		var ingamePaths = assetMap.Values.Where(data => data.IsIngameAssetBundle()).Select(data => data.path).ToArray();
		var outgameAssetPaths = assetMap.Values.Where(data => data.IsOutgameAssetBundle()).Select(data => data.path).ToArray();

		//アセットのサイズ算出が複雑なので、Outgameと同じにしておく
		var assetPaths = assetMap.Values.Where(data => data.IsAsset()).Select(data => data.path).ToList();
		assetPaths.AddRange(HpDef.GenerateAssetPathsToInitialDownload());

		HpScreenAssetDownload.SetDownloadPaths(assetPaths.ToArray(), ingamePaths, outgameAssetPaths);
		// When the download finishes, OnTutorialAssetDownloadFinish posts the next steps.
		HpScreenAssetDownload.SetOnFinishDownload(OnTutorialAssetDownloadFinish);
	}

	// チュートリアル一連の中で必要なアセットのダウンロード処理が終了したら呼び出される
	private void OnTutorialAssetDownloadFinish()
	{
		// Posts TOS, then posts OPENING once the first reply arrives, and only after that opens
		// the opening drama. The nesting keeps the server updates in order.
		PutTutorialState(HpTutorialManager.eTUTORIAL.TOS, () =>
		{
			PutTutorialState(HpTutorialManager.eTUTORIAL.OPENING, () =>
			{
				SetOPCharagekiParams();
				HpUIManager.ReqScreen(HpDef.eSCREENPATHTYPE.CHARAGEKI, HpLoadingManager.eLOADTYPE.SCREEN_SHORT);
			});
		});
	}
	#endregion
}
