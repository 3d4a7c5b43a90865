/*
 * Runs one week's work phase on the sub-screen. It lays out work frames with their mini
 * characters, plays a timed working animation, then announces each idol's motivation result. After
 * that it can play an idol scout or item drop reward, then a trust or kizuna level-up effect, and
 * waits for a touch to move on. Initialize builds every frame and effect object once and starts
 * the sprite loads. SetUp resets per-run state, takes a motivation snapshot, sends the server
 * requests and starts the timers. MainUpdate then drives the eSTATE machine each frame and pauses
 * HpWait timers while a dialog is on screen. All loads and server callbacks are registered on one
 * HpWorkPartAsyncLoadHelper, and WORKING does not advance until it reports completion.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// 副画面グループ：「お仕事」：処理中
/// </summary>
public class HpScreenWorkGroupWorking : HpScreenWorkGroupBase
{
	/// <summary>
	/// スキップモード
	/// </summary>
	public enum eSKIP
	{
		/// <summary>
		/// skipModeBefore picks the mode used when work ends or is skipped, and skipModeAfter the
		/// mode used when the announcement is skipped. ONE_BY_ONE staggers each character by
		/// timeAnnounceResults / 5 seconds. EACH_FRAME staggers one whole work frame at a time. ALL
		/// announces every character at once.
		/// </summary>
		ONE_BY_ONE,		///< 一つずつ順に発表
		EACH_FRAME,		///< １枠ずつ同時に発表
		ALL,			///< すべて同時に発表
	}

	/// <summary>
	/// ステート
	/// </summary>
	private enum eSTATE
	{
		/// <summary>
		/// States run in this order: WORKING, then ANNOUNCE_RESULTS, then WAIT_ANNOUNCE_RESULTS.
		/// From there it goes to ACQUIRE_IDOL or ACQUIRE_ITEM, or straight to CHECK_LEVEL_UP.
		/// CHECK_LEVEL_UP leads to LEVEL_UP_TRUST, LEVEL_UP_KIZUNA or END. END stays until the
		/// screen is touched.
		/// </summary>
		WORKING,					///< お仕事中
		ANNOUNCE_RESULTS,			///< 結果発表中
		WAIT_ANNOUNCE_RESULTS,		///< 結果発表中（ペア選択演出待ち）
		ACQUIRE_ITEM,				///< アイテム入手演出
		ACQUIRE_IDOL,				///< アイドル入手演出
		CHECK_LEVEL_UP,				///< 各種レベル上昇チェック
		LEVEL_UP_TRUST,				///< トラスト上昇演出
		LEVEL_UP_KIZUNA,			///< 絆ランク上昇演出
		END,						///< 終了
	}

	/// <summary>
	/// These counts set the length of the three frame arrays. The quarter count is also the
	/// starting capacity of the sorted work index list, whose length (1 to 4) picks the layout.
	/// </summary>
	private const int	c_FRAME_COUNT_FULL		= 1;	///< 枠数（フル）
	private const int	c_FRAME_COUNT_HALF		= 2;	///< 枠数（ハーフ）
	private const int	c_FRAME_COUNT_QUARTER	= 4;	///< 枠数（クオーター）

	/// <summary>
	/// Each prefab must carry the component that Initialize fetches from it with GetComponent.
	/// </summary>
	[SerializeField]
	private GameObject			prefabWorkFrameQuarter		= null;	///< お仕事枠プレハブ：４枠
	[SerializeField]
	private GameObject			prefabWorkFrameHalf			= null;	///< お仕事枠プレハブ：２枠
	[SerializeField]
	private GameObject			prefabWorkFrameFull			= null;	///< お仕事枠プレハブ：１枠
	[SerializeField]
	private GameObject			prefabChibiCharaWorking		= null;	///< お仕事ミニチャラプレハブ
	[SerializeField]
	private GameObject			prefabWasawasa				= null;	///< わさわさ演出プレハブ
	[SerializeField]
	private GameObject			prefabItemDrop				= null;	///< アイテムドロップ
	[SerializeField]
	private GameObject			prefabIdolScout				= null;	///< アイドルスカウト
	[SerializeField]
	private GameObject			prefabLevelUpTrust			= null;	///< トラストレベルアップ
	[SerializeField]
	private GameObject			prefabLevelUpKizuna			= null;	///< 絆レベルアップ

	[SerializeField]
	private Vector2				workFramePositionFull		= Vector3.zero;	///< お仕事枠位置：フル
	/// <summary>
	/// Initialize reads these by frame number, so the quarter array needs at least four entries and
	/// the half array at least two.
	/// </summary>
	[SerializeField]
	private Vector2[]			workFramePositionsQuarter	= null;	///< お仕事枠位置：クオーター
	[SerializeField]
	private Vector2[]			workFramePositionsHalf		= null;	///< お仕事枠位置

	/// <summary>
	/// Offset added to the selected character's local position when the wasawasa effect is placed.
	/// </summary>
	[SerializeField]
	private Vector3				wasawasaPosition			= Vector3.zero;	///< わさわさ演出：相対位置

	[SerializeField]
	private eSKIP	skipModeBefore		= eSKIP.ALL;	///< 結果発表前：スキップモード
	[SerializeField]
	private eSKIP	skipModeAfter		= eSKIP.ALL;	///< 結果発表後：スキップモード

	/// <summary>
	/// The highlight delay comes before StartWork, and timeWork runs after that before FinishWork.
	/// With the defaults, work ends on its own 0.5 + 3 = 3.5 seconds after SetUp.
	/// </summary>
	[SerializeField]
	private float				timeHighlightSelectedIdol	= 0.5f;	///< 選ばれたアイドルの強調時間
	[SerializeField]
	private float				timeWork					= 3f;	///< お仕事時間
	/// <summary>
	/// Divided by the five mini characters to get the announcement step. With the default, 12 / 5 =
	/// 2.4 seconds between steps.
	/// </summary>
	[SerializeField]
	private float				timeAnnounceResults			= 12f;	///< 結果発表時間
	/// <summary>
	/// Minimum gap after a skip or an announcement before another touch counts as a skip.
	/// </summary>
	[SerializeField]
	private float				timeSkipInterval			= 0.25f;	///< スキップの間隔時間

	/// <summary>
	/// Initialize takes these from HpScreenWorkGroup.I. Motivation, trust experience and kizuna
	/// experience are raised on these objects in AcquireByWork.
	/// </summary>
	private HpWorkPartInputParam pMbrInputParam;		///< インプットパラメータ
	private HpWorkPartLog		mbrLog					= null;	///< ログ管理
	private HpWorkPartLogic		mbrLogic				= null;	///< 論理計算
	private HpWorkPartQuestModel mbrQuestModel			= null;	///< クエストモデル
	private HpWorkPartKizunaModels mbrKizunaModels		= null;	///< 絆モデル：複数
	private HpWorkPartIdolModel[] mbrIdolModels			= null;	///< アイドルモデル：複数
	private HpWorkPartWorkModel[] mbrWorkModels			= null;	///< お仕事モデル：複数

	private HpWorkFrame[] mbrWorkFramesQuarter			= null;	///< お仕事枠：複数：クオーター
	private HpWorkFrame[] mbrWorkFramesHalf				= null;	///< お仕事枠：複数：ハーフ
	private HpWorkFrame[] mbrWorkFramesFull				= null;	///< お仕事枠：複数：フル
	private HpChibiCharaWorking[] mbrChibiCharas		= null;	///< お仕事キャラ：複数
	private HpUnityAnimation mbrWasawasa				= null;	///< わさわさ演出
	private HpItemDrop		mbrItemDrop					= null;	///< アイテムドロップ
	private HpIdolScout		mbrIdolScout				= null;	///< アイドルスカウト
	private HpLevelUpTrust	mbrLevelUpTrust				= null;	///< トラストレベルアップ
	private HpLevelUpKizuna	mbrLevelUpKizuna			= null;	///< 絆レベルアップ
	private HpWorkPartAsyncLoadHelper mbrAsyncLoadHelper			= null;	///< 非同期ローディングヘルパー：共通
	/// <summary>
	/// AcquireByWork sets these and SetUp clears them. When both are set, CHECK_LEVEL_UP plays only
	/// the trust effect.
	/// </summary>
	private HpWorkPartIdolModel mbrLevelUppedIdolModel	= null;	///< アイドルモデル：レベルアップしたアイドル
	private HpWorkPartKizunaModel mbrLevelUppedKizunaModel	= null;	///< 絆モデル：レベルアップした絆
	/// <summary>
	/// Motivation snapshot taken in SetUp, before AcquireByWork raises it. CalcAcquiredMotivation
	/// subtracts it to choose the pair character.
	/// </summary>
	private HpMotivation[] mbrPrevMotivations			= null;	///< モチベーション（配列）：アイドル順の過去値

	private HpMasterItems mbrMstDropItem				= null;	///< ドロップアイテム：マスターデータ
	private HpMasterCard mbrMstScoutIdol				= null;	///< スカウトアイドル：マスターデータ
	private HpMasterCardCostume mbrMstScoutIdolCostume	= null;	///< アイドルコスチューム：スタンディング
	private HpMasterWords mbrMstScoutIdolWord			= null;	///< アイドルセリフ：マスターデータ
	/// <summary>
	/// Holds only the first reward of the update response. The item drop and idol scout setup read
	/// its quantity and id.
	/// </summary>
	private HpResponseWorkUpdateReward mbrResponseReward= null;	///< 受け取り報酬：レスポンスデータ

	/// <summary>
	/// Indexed by work index; each entry lists the idols assigned to that work, and each idol's
	/// GetIndex selects its mini character.
	/// </summary>
	private List<HpWorkPartIdolModel>[] mbrAssignInfo	= null;	///< アイドル：配置情報
	private List<Sprite> mbrWorkSpritesFull				= null;	///< お仕事画像：複数：フル
	private List<Sprite> mbrWorkSpritesHalf				= null;	///< お仕事画像：複数：ハーフ
	private List<Sprite> mbrWorkSpritesQuarter			= null;	///< お仕事画像：複数：クオーター
	/// <summary>
	/// Work indices in display order; its length picks the frame layout and its order drives the
	/// announcement order.
	/// </summary>
	private List<int> mbrSortedWorkIndexList			= null;	///< ソートされたお仕事IDインデックスリスト

	private eSTATE mbrState								= eSTATE.END;	///< ステート
	/// <summary>
	/// Set by the FinishWork timer; ProcessWorking treats it like a skip.
	/// </summary>
	private bool mbrFinishedWork						= false;		///< 終了したお仕事フラグ：演出に対して
	/// <summary>
	/// Value of the dialog check from the previous frame. It lets PauseAll and ResumeAll run once
	/// per dialog change instead of every frame.
	/// </summary>
	private bool mbrLastIsDialogExists					= false;		///< ダイアログの有無：直前のフレーム
	/// <summary>
	/// MainUpdate counts this down; CanSkip accepts a touch only once it reaches zero or below.
	/// </summary>
	private float mbrRemainingTimeForNextSkip			= 0f;			///< 次のスキップまでの残り時間

	private Dictionary<int, HpMasterItems>			mbrMstDicItem		= null;	///< アイテム種別：マスターデータ
	private Dictionary<int, HpMasterCard>			mbrMstDicCard		= null;	///< アイドル：マスターデータ
	private Dictionary<int, HpMasterCardCostume>	mbrMstDicCostume	= null;	///< アイドルコスチューム：マスターデータ
	private Dictionary<int, HpMasterWords>			mbrMstDicWord		= null;	///< アイドルセリフ：マスターデータ
	/// <summary>
	/// Collects the file names of scout voices that finished loading.
	/// </summary>
	private List<string> mbrVoiceFiles					= null;	///< ボイスファイル名リスト





	//---------------------------------------------------------------------
	// イベント
	//---------------------------------------------------------------------
	/// <summary>
	/// 破棄されたとき
	/// </summary>
	private void OnDestroy()
	{
		// The three lists hold the sprites delivered by the load callbacks; each sprite and its
		// texture are destroyed here.
		UnloadSprites(mbrWorkSpritesQuarter);
		UnloadSprites(mbrWorkSpritesHalf);
		UnloadSprites(mbrWorkSpritesFull);
	}





	//---------------------------------------------------------------------
	// オーバーライド
	//---------------------------------------------------------------------
	/// <summary>
	/// 初期化
	/// </summary>
	public override void Initialize()
	{
		// Base initialization runs before any group data is fetched.
		base.Initialize();

		// インスタンス
		pMbrInputParam = HpScreenWorkGroup.I.GetWorkParam();
		mbrLog					= HpScreenWorkGroup.I.GetLog();
		mbrLogic				= HpScreenWorkGroup.I.GetLogic();
		mbrQuestModel			= HpScreenWorkGroup.I.GetQuestModel();
		mbrKizunaModels			= HpScreenWorkGroup.I.GetKizunaModels();
		mbrIdolModels			= HpScreenWorkGroup.I.GetIdolModels();
		mbrWorkModels			= HpScreenWorkGroup.I.GetWorkModels();

		//
		mbrWorkFramesQuarter	= new HpWorkFrame[c_FRAME_COUNT_QUARTER];
		// Each frame is parented with worldPositionStays false so its local layout is kept. It is
		// then placed and hidden until SetUpChibiChara turns it on.
		for (int i = 0; i < mbrWorkFramesQuarter.Length; i++)
		{
			mbrWorkFramesQuarter[i] = GameObject.Instantiate(prefabWorkFrameQuarter).GetComponent<HpWorkFrame>();
			mbrWorkFramesQuarter[i].transform.SetParent(transform, false);
			mbrWorkFramesQuarter[i].Initialize();
			mbrWorkFramesQuarter[i].transform.localPosition	= workFramePositionsQuarter[i];
			mbrWorkFramesQuarter[i].gameObject.SetActive(false);
		}

		mbrWorkFramesHalf		= new HpWorkFrame[c_FRAME_COUNT_HALF];
		for (int i = 0; i < mbrWorkFramesHalf.Length; i++)
		{
			mbrWorkFramesHalf[i] = GameObject.Instantiate(prefabWorkFrameHalf).GetComponent<HpWorkFrame>();
			mbrWorkFramesHalf[i].transform.SetParent(transform, false);
			mbrWorkFramesHalf[i].Initialize();
			mbrWorkFramesHalf[i].transform.localPosition	= workFramePositionsHalf[i];
			mbrWorkFramesHalf[i].gameObject.SetActive(false);
		}

		mbrWorkFramesFull		= new HpWorkFrame[c_FRAME_COUNT_FULL];
		mbrWorkFramesFull[0]= GameObject.Instantiate(prefabWorkFrameFull).GetComponent<HpWorkFrame>();
		mbrWorkFramesFull[0].transform.SetParent(transform, false);
		mbrWorkFramesFull[0].Initialize();
		mbrWorkFramesFull[0].transform.localPosition	= workFramePositionFull;
		mbrWorkFramesFull[0].gameObject.SetActive(false);

		//
		mbrChibiCharas			= new HpChibiCharaWorking[5];
		for (int i = 0; i < mbrChibiCharas.Length; i++)
		{
			mbrChibiCharas[i] = GameObject.Instantiate(prefabChibiCharaWorking).GetComponent<HpChibiCharaWorking>();
			mbrChibiCharas[i].transform.SetParent(transform, false);
			// Each character gets its array index, which matches the idol's GetIndex used in
			// SetUpChibiChara.
			mbrChibiCharas[i].Initialize(i);
			mbrChibiCharas[i].gameObject.SetActive(false);
		}
		
		mbrWasawasa				= GameObject.Instantiate(prefabWasawasa).GetComponent<HpUnityAnimation>();
		mbrWasawasa.transform.SetParent(transform, false);
		mbrWasawasa.gameObject.SetActive(false);
		mbrItemDrop				= GameObject.Instantiate(prefabItemDrop).GetComponent<HpItemDrop>();
		mbrItemDrop.transform.SetParent(transform, false);
		mbrItemDrop.Initialize();
		mbrItemDrop.gameObject.SetActive(false);
		mbrIdolScout			= GameObject.Instantiate(prefabIdolScout).GetComponent<HpIdolScout>();
		mbrIdolScout.transform.SetParent(transform, false);
		mbrIdolScout.gameObject.SetActive(false);
		// Both level-up effects call ShowChibiChara when their pop-down starts and HideChibiChara
		// when their pop-up ends.
		mbrLevelUpTrust			= GameObject.Instantiate(prefabLevelUpTrust).GetComponent<HpLevelUpTrust>();
		mbrLevelUpTrust.transform.SetParent(transform, false);
		mbrLevelUpTrust.Initialize();
		mbrLevelUpTrust.SetOnPopDownEnter(ShowChibiChara);
		mbrLevelUpTrust.SetOnPopUpEnd(HideChibiChara);
		mbrLevelUpTrust.gameObject.SetActive(false);
		mbrLevelUpKizuna		= GameObject.Instantiate(prefabLevelUpKizuna).GetComponent<HpLevelUpKizuna>();
		mbrLevelUpKizuna.transform.SetParent(transform, false);
		mbrLevelUpKizuna.Initialize();
		mbrLevelUpKizuna.SetOnPopDownEnter(ShowChibiChara);
		mbrLevelUpKizuna.SetOnPopUpEnd(HideChibiChara);
		mbrLevelUpKizuna.gameObject.SetActive(false);

		// Master data dictionaries keyed by id. Reward lookups use them, and the scout setup scans
		// the word and costume tables.
		mbrMstDicItem			= HpMasterManager.GetMasterData<HpMasterItems>();
		mbrMstDicCard			= HpMasterManager.GetMasterData<HpMasterCard>();
		mbrMstDicCostume		= HpMasterManager.GetMasterData<HpMasterCardCostume>();
		mbrMstDicWord			= HpMasterManager.GetMasterData<HpMasterWords>();

		mbrSortedWorkIndexList	= new List<int>(c_FRAME_COUNT_QUARTER);
		// One motivation slot per idol, starting at 0 and overwritten on every SetUp.
		mbrPrevMotivations		= new HpMotivation[mbrIdolModels.Length];
		for (int i = 0; i < mbrIdolModels.Length; i++)
		{
			mbrPrevMotivations[i] = new HpMotivation(0);
		}

		//
		mbrAsyncLoadHelper 		= new HpWorkPartAsyncLoadHelper();

		//
		List<string> names = new List<string>(mbrWorkModels.Length);
		for (int i = 0; i < mbrWorkModels.Length; i++)
		{
			names.Add(mbrWorkModels[i].GetMstWork().imagePath);
		}
		mbrWorkSpritesFull		= new List<Sprite>(mbrWorkModels.Length);
		HpSpriteManager.RequestSprites(names, mbrAsyncLoadHelper.Register<List<Sprite>>((List<Sprite> pSprites) => {
				mbrWorkSpritesFull = pSprites;
			}),
			"ScreenWorkGroup", "ScreenWorkGroup", true, SpriteMeshType.FullRect, TextureWrapMode.Clamp);

		//
		names					= new List<string>(mbrWorkModels.Length);
		for (int i = 0; i < mbrWorkModels.Length; i++)
		{
			names.Add(mbrWorkModels[i].GetMstWork().imageMPath);
		}
		mbrWorkSpritesHalf		= new List<Sprite>(mbrWorkModels.Length);
		HpSpriteManager.RequestSprites(names, mbrAsyncLoadHelper.Register<List<Sprite>>((List<Sprite> pSprites) => {
				mbrWorkSpritesHalf = pSprites;
			}),
			"ScreenWorkGroup", "ScreenWorkGroup", true, SpriteMeshType.FullRect, TextureWrapMode.Clamp);

		//
		names					= new List<string>(mbrWorkModels.Length);
		for (int i = 0; i < mbrWorkModels.Length; i++)
		{
			names.Add(mbrWorkModels[i].GetMstWork().imageSPath);
		}
		mbrWorkSpritesQuarter	= new List<Sprite>(mbrWorkModels.Length);
		HpSpriteManager.RequestSprites(names, mbrAsyncLoadHelper.Register<List<Sprite>>((List<Sprite> pSprites) => {
				mbrWorkSpritesQuarter = pSprites;
			}),
			"ScreenWorkGroup", "ScreenWorkGroup", true, SpriteMeshType.FullRect, TextureWrapMode.Clamp);

		mbrVoiceFiles			= new List<string>();
	}

	/// <summary>
	/// お仕事処理中のセットアップ
	/// </summary>
	public override void SetUp()
	{
		// Clears last run's level-up targets so an old effect is not replayed when AcquireByWork
		// finds no level-up.
		mbrLevelUppedIdolModel = null;
		mbrLevelUppedKizunaModel = null;

		// 各フラグ系初期化
		mbrFinishedWork = false;

		// ステートを初期化
		mbrState		= eSTATE.WORKING;

		// 配置情報を更新
		mbrAssignInfo	= mbrLogic.GetAssignInfo();

		// お仕事IDインデックスリストを算出
		mbrSortedWorkIndexList = mbrLogic.SortWorkIndex();

		// お仕事枠とチビキャラを初期化
		SetUpWorkFramesAndChibiCharas();

		// 獲得要素表示物を初期化
		mbrItemDrop.SetUp();
		mbrIdolScout.SetUp();
		mbrLevelUpTrust.SetUp();
		mbrLevelUpKizuna.SetUp();

		// Snapshot taken before any announcement raises motivation. Example: 30 here and 45 after
		// AcquireByWork gives an acquired value of 15.
		for (int i = 0; i < mbrIdolModels.Length; i++)
		{
			mbrPrevMotivations[i].Set(mbrIdolModels[i].GetMotivation().Get(false));
		}

		// On a reserved week the update response sets next motivations and prepares rewards.
		// ProcessWorking keeps the results from showing until it arrives.
		if (mbrQuestModel.IsReservedWeek())
		{
			RequestUpdate();
		}

		// On a challenge week the stage response is stored in the quest model. StartChallengeStage
		// reads it at the end of this screen.
		if (mbrQuestModel.IsChallengeWeek())
		{
			RequestChallengeStage();
		}

		// お仕事開始
		StartProduction();
	}

	/// <summary>
	/// 毎フレーム更新
	/// </summary>
	public override void MainUpdate()
	{
		// The countdown keeps running even while a dialog pauses everything else.
		if (mbrRemainingTimeForNextSkip > 0f)
		{
			mbrRemainingTimeForNextSkip -= Time.deltaTime;
		}

		// Characters update every frame, dialog or not.
		for (int i = 0; i < mbrChibiCharas.Length; i++)
		{
			mbrChibiCharas[i].MainUpdate();
		}

		// A dialog pauses every HpWait timer on the frame it first appears. In the tutorial the
		// pause is put off by one frame. While any dialog is shown the state machine does not run.
		if (HpUIManager.IsDialogExistOnScreen())
		{
			if (!mbrLastIsDialogExists)
			{
				if (HpTutorialManager.IsInTutorial())
				{
					HpWait.WaitFrame(1, HpWait.PauseAll);
				}
				else
				{
					HpWait.PauseAll();
				}
			}
		}
		else
		{
			// Timers resume on the first frame without a dialog, and the state machine runs in
			// that same frame.
			if (mbrLastIsDialogExists)
			{
				HpWait.ResumeAll();
			}

			switch (mbrState)
			{
				case eSTATE.WORKING:				{ ProcessWorking();					break; }
				case eSTATE.ANNOUNCE_RESULTS:		{ ProcessAnnnounceResults();		break; }
				case eSTATE.WAIT_ANNOUNCE_RESULTS:	{ ProcessWaitAnnounceResults();		break; }
				case eSTATE.ACQUIRE_ITEM:			{ ProcessAcquireItem();				break; }
				case eSTATE.ACQUIRE_IDOL:			{ ProcessAcquireIdol();				break; }
				case eSTATE.CHECK_LEVEL_UP:			{ ProcessCheckLevelUp();			break; }
				case eSTATE.LEVEL_UP_TRUST:			{ ProcessLevelUpTrust();			break; }
				case eSTATE.LEVEL_UP_KIZUNA:		{ ProcessLevelUpKizuna();			break; }
				case eSTATE.END:					{ ProcessEnd();						break; }
			}
		}

		// Stored for the next frame's comparison.
		mbrLastIsDialogExists = HpUIManager.IsDialogExistOnScreen();
	}

	/// <summary>
	/// 戻るキー入力時のコールバック
	/// </summary>
	public override void OnBackKeyPressed()
	{
		// The menu dialog this opens is picked up by the dialog check in MainUpdate, which pauses
		// the phase.
		HpUIManager.ReqDialog(HpDef.eDIALOGPATHTYPE.WORK_MENU);
	}





	//---------------------------------------------------------------------
	// プライベート
	//---------------------------------------------------------------------
	/// <summary>
	/// お仕事枠をリセット
	/// </summary>
	private void ResetWorkFrames()
	{
		// Hides every frame of every size, so only the layout chosen afterwards is visible.
		for (int i = 0; i < mbrWorkFramesQuarter.Length; i++)
		{
			mbrWorkFramesQuarter[i].Reset();
			mbrWorkFramesQuarter[i].gameObject.SetActive(false);
		}

		for (int i = 0; i < mbrWorkFramesHalf.Length; i++)
		{
			mbrWorkFramesHalf[i].Reset();
			mbrWorkFramesHalf[i].gameObject.SetActive(false);
		}

		mbrWorkFramesFull[0].Reset();
		mbrWorkFramesFull[0].gameObject.SetActive(false);
	}

	/// <summary>
	/// お仕事枠＆チビキャラをセットアップ
	/// </summary>
	private void SetUpWorkFramesAndChibiCharas()
	{
		ResetWorkFrames();

		// Layouts: 4 works fill all quarter frames; 2 works fill both half frames; 1 work uses the
		// full frame. With 3 works, sorted entries 0 and 1 go to quarter frames 0 and 1 and entry
		// 2 goes to half frame 1. Any other count shows no frame.
		int count = mbrSortedWorkIndexList.Count;
		if (count == 4)
		{
			SetUpChibiChara(mbrWorkFramesQuarter, mbrWorkSpritesQuarter);
		}
		else if (count == 3)
		{
			SetUpChibiChara(mbrWorkFramesQuarter, mbrWorkSpritesQuarter, 0, 0);
			SetUpChibiChara(mbrWorkFramesQuarter, mbrWorkSpritesQuarter, 1, 1);
			SetUpChibiChara(mbrWorkFramesHalf, mbrWorkSpritesHalf, 2, 1);
		}
		else if (count == 2)
		{
			SetUpChibiChara(mbrWorkFramesHalf, mbrWorkSpritesHalf);
		}
		else if (count == 1)
		{
			SetUpChibiChara(mbrWorkFramesFull, mbrWorkSpritesFull);
		}
	}

	/// <summary>
	/// お仕事枠＆チビキャラをセットアップ
	/// </summary>
	/// <param name="pWorkFrames">お仕事枠（配列）</param>
	/// <param name="pWorkSprites">お仕事画像（配列）</param>
	private void SetUpChibiChara(HpWorkFrame[] pWorkFrames, List<Sprite> pWorkSprites)
	{
		// Fills every frame in the array in order. The caller only uses this overload when the
		// array length equals the sorted list count (4, 2 or 1).
		for (int i = 0; i < pWorkFrames.Length; i++)
		{
			SetUpChibiChara(pWorkFrames, pWorkSprites, i, i);
		}
	}

	/// <summary>
	/// お仕事枠＆チビキャラをセットアップ
	/// </summary>
	/// <param name="pWorkFrames">お仕事枠（配列）</param>
	/// <param name="pWorkSprites">お仕事画像（配列）</param>
	/// <param name="sSortedWorkIdListIndex">ソート済みお仕事IDリストインデックス</param>
	/// <param name="sWorkFrameIndex">お仕事枠インデックス</param>
	private void SetUpChibiChara(HpWorkFrame[] pWorkFrames,
							 List<Sprite> pWorkSprites,
							 int sSortedWorkIdListIndex,
							 int sWorkFrameIndex)
	{
		// A sorted position maps to a work index, and the work index to its assigned idols. The
		// sprite is looked up by work index, not frame index, because the sprite lists follow
		// mbrWorkModels order.
		int workIndex					= mbrSortedWorkIndexList[sSortedWorkIdListIndex];
		List<HpWorkPartIdolModel> list	= mbrAssignInfo[workIndex];
		HpWorkFrame frame				= pWorkFrames[sWorkFrameIndex];
		for (int j = 0; j < list.Count; j++)
		{
			// チビキャラをセットアップ
			HpChibiCharaWorking chibi		= mbrChibiCharas[list[j].GetIndex()];
			chibi.gameObject.SetActive(true);
			chibi.SetUp();

			// チビキャラをお仕事枠に割り当て
			frame.Assign(chibi);
		}
		
		// お仕事枠をセットアップ
		frame.gameObject.SetActive(true);
		// The frame is activated and filled only after all its characters are assigned.
		frame.SetUp(mbrWorkModels[workIndex], pWorkSprites[workIndex]);
	}

	/// <summary>
	/// リクエスト：アップデート(通常)
	/// </summary>
	private void RequestUpdate()
	{
		// Sends the assignments recorded in the log and adds the event id only for events. The API
		// is picked from the quest type.
		HpDef.eQUEST_TYPE questType	= pMbrInputParam.MakeQuestInfo().GetQuestType();
		HpRequestWorkUpdate req		= new HpRequestWorkUpdate();
		req.assignments				= mbrLog.CreateAssignments();
		if (pMbrInputParam.IsEvent())
		{
			req.eventId = pMbrInputParam.MakeQuestInfo().GetEventId();
		}
		Action<HpResponseWorkUpdate> callback = mbrAsyncLoadHelper.Register<HpResponseWorkUpdate>(CbOnResponseUpdate);
		HpAPIManager.ReqAPI(questType.GetUpdateAPI(), callback, req);
	}

	/// <summary>
	/// チャレンジステージ開始リクエスト
	/// </summary>
	private void RequestChallengeStage()
	{
		// Marathon and cycle use different request and response types. Any other input sends no
		// request.
		if (pMbrInputParam.IsMarathon())
		{
			HpRequestChallengeStageStart req	= new HpRequestChallengeStageStart();
			req.marathonId						= pMbrInputParam.MakeQuestInfo().GetEventId();
			req.weekNum							= mbrQuestModel.CalcWeekNumber();
			Action<HpResponseMarathonChallengeStage> callback = mbrAsyncLoadHelper.Register<HpResponseMarathonChallengeStage>(CbOnResponseChallengeStage);
			HpAPIDef.eAPITYPE apiType = HpAPIDef.eAPITYPE.MARATHON_CHALLENGE_STAGE_POST;
			HpAPIManager.ReqAPI(apiType, callback, req);
		}
		else if (pMbrInputParam.IsCycle())
		{
			HpRequestCycleChallengeStageStart req	= new HpRequestCycleChallengeStageStart();
			req.cycleId								= pMbrInputParam.MakeQuestInfo().GetEventId();
			req.weekNum								= mbrQuestModel.CalcWeekNumber();
			Action<HpResponseCycleChallengeStagePost> callback = mbrAsyncLoadHelper.Register<HpResponseCycleChallengeStagePost>(CbOnResponseChallengeStage);
			HpAPIDef.eAPITYPE apiType = HpAPIDef.eAPITYPE.CYCLE_CHALLENGE_STAGE_POST;
			HpAPIManager.ReqAPI(apiType, callback, req);
		}
	}

	/// <summary>
	/// レスポンス受け取り：アップデート
	/// </summary>
	/// <param name="pResponse">アップデート・レスポンス</param>
	private void CbOnResponseUpdate(HpResponseWorkUpdate pResponse)
	{
		// 次回のモチベーションを設定
		for (int i = 0; i < mbrIdolModels.Length; i++)
		{
			// Only selected idols get a next motivation. The response characters are read at the
			// same index as mbrIdolModels.
			if (!mbrIdolModels[i].GetIsSelected())
			{
				continue;
			}

			mbrIdolModels[i].GetMotivationNext().Set(pResponse.characters[i].motivation);
		}

		// 報酬（先頭のみ）受け取り
		if (pResponse.rewards.Count > 0)
		{
			HpDef.eMAJOR_ITEM itemType = HpDef.SearchItemMajorTypeEnum(pResponse.rewards[0].itemType);
			if (itemType == HpDef.eMAJOR_ITEM.ITEM)
			{
				mbrResponseReward = pResponse.rewards[0];
				mbrMstDropItem = mbrMstDicItem[pResponse.rewards[0].itemId];
				SetDropItemAsync();
			}
			else if (itemType == HpDef.eMAJOR_ITEM.CARD)
			{
				mbrResponseReward = pResponse.rewards[0];
				mbrMstScoutIdol = mbrMstDicCard[pResponse.rewards[0].itemId];
				SetIdolScoutAsync();
			}
		}
	}

	/// <summary>
	/// アイテムドロップ演出をセットアップ：非同期
	/// </summary>
	private void SetDropItemAsync()
	{
		// The icon load is registered on the helper, so WORKING waits for it.
		mbrMstDropItem.GetSpriteIcon(mbrAsyncLoadHelper.Register<Sprite>(CbOnItemImagerLoaded));
	}

	/// <summary>
	/// コールバック：アイテム画像が読み込まれた
	/// </summary>
	private void CbOnItemImagerLoaded(Sprite pSprite)
	{
		if (mbrItemDrop != null)
		{
			// Gives the drop effect the icon, the item name and the quantity from the response.
			mbrItemDrop.SetItem(pSprite, mbrMstDropItem.name, mbrResponseReward.quantity);
		}
	}

	/// <summary>
	/// アイドルスカウト演出をセットアップ：非同期
	/// </summary>
	private void SetIdolScoutAsync()
	{
		if (mbrIdolScout != null)
		{
			// Takes the first word (in dictionary order) that targets this character with scene
			// "Work" and a CHARACTER target type. It then takes the first costume for the card's
			// keyId with costume type id 1. Sprite, then voice, then SetIdol are chained through
			// the helper. Without a costume no sprite is requested, so this chain never sets the
			// idol.
			int keyId		= (int)mbrMstScoutIdol.keyId;
			foreach (var pair in mbrMstDicWord)
			{
				HpMasterWords word = pair.Value;
				if (word.targetId == mbrMstScoutIdol.characterId
					&& word.scene == "Work"
					&& word.EqualsTargetType(HpMasterWords.eTARGET_TYPE.CHARACTER))
				{
					mbrMstScoutIdolWord = word;
					break;
				}
			}

			foreach (var pair in mbrMstDicCostume)
			{
				HpMasterCardCostume costume = pair.Value;
				if (costume.cardId == keyId && costume.GetCostumeTypeId() == 1)
				{
					mbrMstScoutIdolCostume = costume;
					break;
				}
			}

			if (mbrMstScoutIdolCostume != null)
			{
				mbrMstScoutIdolCostume.GetSpriteStanding(mbrAsyncLoadHelper.Register<Sprite>(CbOnCostumeSpriteLoaded));
			}
		}
	}

	/// <summary>
	/// コールバック：コスチューム・スプライトが読み込まれた
	/// </summary>
	private void CbOnCostumeSpriteLoaded(Sprite pSprite)
	{
		// Without a matching word no voice is requested and SetIdol is never reached.
		if (mbrMstScoutIdolWord != null)
		{
			HpUIAudioPlayer.RequestVoice(
				mbrMstScoutIdolWord.fileName,
				mbrAsyncLoadHelper.Register(() => { CbOnIdolVoiceLoaded(pSprite); }),
				gameObject.name
			);
		}
	}

	/// <summary>
	/// コールバック：アイドル音声が読み込まれた
	/// </summary>
	private void CbOnIdolVoiceLoaded(Sprite pSprite)
	{
		// The file name is recorded before the scout is given its idol, word and standing sprite.
		mbrVoiceFiles.Add(mbrMstScoutIdolWord.fileName);

		mbrIdolScout.SetIdol(mbrMstScoutIdol, mbrMstScoutIdolWord, pSprite);
	}

	/// <summary>
	/// コールバック：チャレンジステージリクエスト
	/// </summary>
	/// <param name="pResponse"></param>
	private void CbOnResponseChallengeStage(HpResponseMarathonChallengeStage pResponse)
	{
		// Overload picked by the response type registered in RequestChallengeStage.
		mbrQuestModel.SetResponseChallengeStageMarathon(pResponse);
	}

	/// <summary>
	/// コールバック：チャレンジステージリクエスト
	/// </summary>
	/// <param name="pResponse"></param>
	private void CbOnResponseChallengeStage(HpResponseCycleChallengeStagePost pResponse)
	{
		mbrQuestModel.SetResponseChallengeStageCycle(pResponse);
	}

	/// <summary>
	/// スキップできるか
	/// </summary>
	/// <returns>スキップできたらtrue</returns>
	private bool CanSkip()
	{
		// True once the interval since the last skip or announcement has passed.
		return mbrRemainingTimeForNextSkip <= 0f;
	}

	/// <summary>
	/// スキップしたか
	/// </summary>
	/// <returns>スキップしたらtrue</returns>
	private bool DoesSkip()
	{
		// A skip needs both the elapsed interval and a touch on this frame.
		return CanSkip() && (HpDef.CheckIsScreenTouched() == true);
	}

	/// <summary>
	/// スキップ時間をリセット
	/// </summary>
	private void ResetSkipTime()
	{
		mbrRemainingTimeForNextSkip = timeSkipInterval;
	}

	/// <summary>
	/// スキップ時間をリセット：スキップした時だけ
	/// </summary>
	private void ResetSkipTimeIfSkip()
	{
		// Checks DoesSkip again, so the interval restarts only when a touch caused the step, not
		// when a timer or a finished check did.
		if (DoesSkip())
		{
			ResetSkipTime();
		}
	}

	/// <summary>
	/// お仕事開始
	/// </summary>
	private void StartProduction()
	{
		// Highlights the selected idols, then after timeHighlightSelectedIdol calls StartWork,
		// which schedules FinishWork. The state is set to WORKING right away.
		HightlightSeletectdIdol();
		HpWait.WaitSeconds(timeHighlightSelectedIdol, StartWork);

		mbrState = eSTATE.WORKING;
	}

	/// <summary>
	/// 処理：お仕事中
	/// </summary>
	private void ProcessWorking()
	{
		// 非同期ローディングが終わってるか確認
		if (!mbrAsyncLoadHelper.CheckIsCompleted())
		{
			return;
		}

		// お仕事演出が終わった or スキップしたかどうか
		if (mbrFinishedWork || DoesSkip())
		{
			// Stopping all timers cancels a pending StartWork or FinishWork, so a skip does not
			// start them later.
			HpWait.StopAll();
			AnnounceResultsBySkipMode(skipModeBefore);
			ResetSkipTimeIfSkip();
			mbrState = eSTATE.ANNOUNCE_RESULTS;
		}
	}

	/// <summary>
	/// 処理：結果発表中
	/// </summary>
	private void ProcessAnnnounceResults()
	{
		// 結果発表済みか
		bool started = CheckHaveStartedAnnounced();
		// Moves on once every character has started announcing. A touch before then announces the
		// rest using skipModeAfter. ONE_BY_ONE and EACH_FRAME leave out characters that already
		// started, and ALL uses AnnounceResultIfNotYet.
		if (started == true || DoesSkip())
		{
			ResetSkipTimeIfSkip();

			HpWait.StopAll();
			AnnounceResultsBySkipMode(skipModeAfter);

			if (started == true)
			{
				HpWait.StopAll();
				mbrState = eSTATE.WAIT_ANNOUNCE_RESULTS;
			}
		}
	}

	/// <summary>
	/// 処理：結果発表中（結果発表終了待ち）
	/// </summary>
	private void ProcessWaitAnnounceResults()
	{
		// 結果発表終了 or スキップ
		if (CheckHaveFinishedAnnounced() == true || DoesSkip())
		{
			// Waits for every announcement to finish or for a skip. If both a scout and an item
			// are set, the scout plays. The wasawasa effect plays first and starts the chosen
			// reward effect when it ends.
			ResetSkipTimeIfSkip();

			// アイドルスカウト か アイテム獲得 が存在する
			if (mbrIdolScout.GetIsSet() || mbrItemDrop.GetIsSet())
			{
				// 待機処理を全停止
				HpWait.StopAll();

				Action cb = null;
				if (mbrIdolScout.GetIsSet())
				{
					cb = PlayIdolScout;
					mbrState = eSTATE.ACQUIRE_IDOL;
				}
				else
				{
					cb = PlayDropItem;
					mbrState = eSTATE.ACQUIRE_ITEM;
				}
				PlayWasawasaEffect(cb);
			}
			else
			{
				mbrState = eSTATE.CHECK_LEVEL_UP;
			}
		}
	}

	/// <summary>
	/// 処理：アイテム獲得演出中
	/// </summary>
	private void ProcessAcquireItem()
	{
		// Updates the drop effect each frame until it reports finished, then hides it and goes to
		// the level-up check.
		if (mbrItemDrop != null)
		{
			mbrItemDrop.MainUpdate();
			if (mbrItemDrop.GetIsFinished())
			{
				mbrItemDrop.gameObject.SetActive(false);
				mbrState = eSTATE.CHECK_LEVEL_UP;
			}
		}
	}

	/// <summary>
	/// 処理：アイドル獲得演出中
	/// </summary>
	private void ProcessAcquireIdol()
	{
		// Same flow as the item drop, for the scout effect.
		if (mbrIdolScout != null)
		{
			mbrIdolScout.MainUpdate();
			if (mbrIdolScout.GetIsFinished())
			{
				mbrIdolScout.gameObject.SetActive(false);
				mbrState = eSTATE.CHECK_LEVEL_UP;
			}
		}
	}

	/// <summary>
	/// 処理：レベル上昇チェック
	/// </summary>
	private void ProcessCheckLevelUp()
	{
		// At most one level-up effect plays per run, and trust comes before kizuna.
		HpWait.StopAll();
		
		if (mbrLevelUppedIdolModel != null)
		{
			PlayLevelUpTrust();
			mbrState = eSTATE.LEVEL_UP_TRUST;
		}
		else if (mbrLevelUppedKizunaModel != null)
		{
			PlayLevelUpKizuna();
			mbrState = eSTATE.LEVEL_UP_KIZUNA;
		}
		else
		{
			mbrState = eSTATE.END;
		}
	}

	/// <summary>
	/// 処理：トラスト上昇演出中
	/// </summary>
	private void ProcessLevelUpTrust()
	{
		// Hidden after finishing, then the state goes to END.
		mbrLevelUpTrust.MainUpdate();
		if (mbrLevelUpTrust.GetIsFinished())
		{
			mbrLevelUpTrust.gameObject.SetActive(false);
			mbrState = eSTATE.END;
		}
	}

	/// <summary>
	/// 処理：絆ランク上昇演出中
	/// </summary>
	private void ProcessLevelUpKizuna()
	{
		mbrLevelUpKizuna.MainUpdate();
		if (mbrLevelUpKizuna.GetIsFinished())
		{
			mbrLevelUpKizuna.gameObject.SetActive(false);
			mbrState = eSTATE.END;
		}
	}

	/// <summary>
	/// 処理：終了（画面遷移）
	/// </summary>
	private void ProcessEnd()
	{
		// END waits for a touch, plays the push sound and requests the next screen.
		if (HpDef.CheckIsScreenTouched())
		{
			HpWait.StopAll();
			HpUIAudioPlayer.PlaySe(HpAcbManager.eSE_CUE_ID.UI_PUSH_004);
			RequestNextScreen();
		}
	}

	/// <summary>
	/// セレクターで選ばれたアイドルを強調表示
	/// </summary>
	private void HightlightSeletectdIdol()
	{
		for (int i = 0; i < mbrChibiCharas.Length; i++)
		{
			mbrChibiCharas[i].HighlightSelectedIdol();
		}
	}

	/// <summary>
	/// お仕事開始
	/// </summary>
	private void StartWork()
	{
		// The loop runs over the idol models and starts the mini character at the same index for
		// each. timeWork later sets mbrFinishedWork.
		for (int i = 0; i < mbrIdolModels.Length; i++)
		{
			mbrChibiCharas[i].StartWork();
		}

		HpWait.WaitSeconds(timeWork, FinishWork);
	}

	/// <summary>
	/// お仕事終了
	/// </summary>
	private void FinishWork()
	{
		mbrFinishedWork = true;
	}

	/// <summary>
	/// スキップモードに応じて、結果発表を判定する
	/// </summary>
	/// <param name="eSkip">スキップモード</param>
	private void AnnounceResultsBySkipMode(eSKIP eSkip)
	{
		// Dispatches to one of the three announcement patterns; each one first raises motivation
		// through AcquireByWork.
		switch (eSkip)
		{
			case eSKIP.ONE_BY_ONE:		{ AnnounceResultsOneByOne();	break; }
			case eSKIP.EACH_FRAME:		{ AnnounceResultsEachFrame();	break; }
			case eSKIP.ALL:				{ AnnounceResultsAll();		break; }
		}
	}

	/// <summary>
	/// 結果発表：１枠ずつ順番に
	/// </summary>
	private void AnnounceResultsOneByOne()
	{
		// Only counts characters that have not started, so the stagger restarts at zero after a
		// partial announcement. The default delays are 0, 2.4, 4.8 and so on. Each character is
		// announced with the pair flag true.
		int announceCount = 0;

		// モチベーションを上げる
		AcquireByWork();

		// お仕事枠順に走査
		for (int k = 0; k < mbrSortedWorkIndexList.Count; k++)
		{
			int workIndex = mbrSortedWorkIndexList[k];
			List<HpWorkPartIdolModel> list = mbrAssignInfo[workIndex];
			for (int j = 0; j < list.Count; j++)
			{
				// i is declared inside the loop, so each closure captures its own index.
				int i = list[j].GetIndex();
				if (mbrChibiCharas[i].GetHasStartedAnnounced())
				{
					continue;
				}

				float duration		= announceCount * timeAnnounceResults / mbrChibiCharas.Length;
				HpWait.WaitSeconds(duration,
					() => {
						// 結果発表
						mbrChibiCharas[i].AnnounceResult(true);
						// Each announcement restarts the skip interval, so a touch right after one
						// does not skip the next.
						ResetSkipTime();
					}
				);

				announceCount++;
			}
		}
	}

	/// <summary>
	/// 結果発表：１枠ずつ同時に
	/// </summary>
	private void AnnounceResultsEachFrame()
	{
		// All waiting characters in one frame share a delay, and announceCount rises only for
		// frames that had someone to announce. Example with default timing and frames of 2, 2 and
		// 1 idols: delays are 0, 2.4 and 4.8 seconds.
		int announceCount = 0;

		// モチベーションを上げる
		AcquireByWork();

		// お仕事枠順に走査
		for (int k = 0; k < mbrSortedWorkIndexList.Count; k++)
		{
			int workIndex					= mbrSortedWorkIndexList[k];
			List<HpWorkPartIdolModel> list	= mbrAssignInfo[workIndex];
			bool isAnnouncing 				= false;

			// MAXモチベーションの獲得数を持つキャラを探す
			HpChibiCharaWorking pChibiCharaMax	= null;
			// The >= comparison hands a tie to the later character in the list.
			int maxAcquiredMotivation				= 0;
			for (int j = 0; j < list.Count; j++)
			{
				int i = list[j].GetIndex();
				if (mbrChibiCharas[i].GetHasStartedAnnounced())
				{
					continue;
				}

				if (pChibiCharaMax == null)
				{
					pChibiCharaMax			= mbrChibiCharas[i];
					maxAcquiredMotivation	= CalcAcquiredMotivation(i);
				}
				else
				{
					int acquiredMotivation = CalcAcquiredMotivation(i);
					if (acquiredMotivation >= maxAcquiredMotivation)
					{
						pChibiCharaMax = mbrChibiCharas[i];
						maxAcquiredMotivation = acquiredMotivation;
					}
				}
			}

			// 発表処理
			for (int j = 0; j < list.Count; j++)
			{
				int i = list[j].GetIndex();
				if (mbrChibiCharas[i].GetHasStartedAnnounced())
				{
					continue;
				}

				float duration		= announceCount * timeAnnounceResults / mbrChibiCharas.Length;
				HpWait.WaitSeconds(duration,
					() => {
						// pChibiCharaMax is declared inside the frame loop, so each closure
						// compares against its own frame's best character.
						bool isPair			= pChibiCharaMax == mbrChibiCharas[i];
						mbrChibiCharas[i].AnnounceResult(isPair);
						ResetSkipTime();
					}
				);

				isAnnouncing = true;
			}

			if (isAnnouncing)
			{
				announceCount++;
			}
		}
	}

	/// <summary>
	/// 結果発表：すべて同時に
	/// </summary>
	private void AnnounceResultsAll()
	{
		// モチベーションを上げる
		AcquireByWork();

		// ペアを探す
		HpChibiCharaWorking pChibiCharaMax	= null;
		int maxAcquiredMotivation				= 0;
		for (int i = 0; i < mbrChibiCharas.Length; i++)
		{
			if (pChibiCharaMax == null)
			{
				pChibiCharaMax			= mbrChibiCharas[i];
				maxAcquiredMotivation	= CalcAcquiredMotivation(i);
			}
			else
			{
				int acquiredMotivation = CalcAcquiredMotivation(i);
				if (acquiredMotivation >= maxAcquiredMotivation)
				{
					pChibiCharaMax = mbrChibiCharas[i];
					maxAcquiredMotivation = acquiredMotivation;
				}
			}
		}

		// 結果を発表
		for (int i = 0; i < mbrChibiCharas.Length; i++)
		{
			bool isPair	= (mbrChibiCharas[i] == pChibiCharaMax);
			mbrChibiCharas[i].AnnounceResultIfNotYet(isPair);
		}
	}

	/// <summary>
	/// 獲得したモチベーションを算出
	/// </summary>
	/// <param name="sIdolIndex">アイドルの配列インデックス</param>
	/// <returns>獲得モチベーション</returns>
	private int CalcAcquiredMotivation(int sIdolIndex)
	{
		// Current motivation minus the SetUp snapshot. Example: 50 now and 38 before gives 12.
		return mbrIdolModels[sIdolIndex].GetMotivation().Get(false) - mbrPrevMotivations[sIdolIndex].Get(false);
	}

	/// <summary>
	/// 結果発表済みか
	/// </summary>
	/// <returns>発表済みの場合はtrue</returns>
	private bool CheckHaveStartedAnnounced()
	{
		// True only when all five characters report that their announcement has started.
		for (int i = 0; i < mbrChibiCharas.Length; i++)
		{
			if (!mbrChibiCharas[i].GetHasStartedAnnounced())
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// 結果発表終了しているか
	/// </summary>
	/// <returns>結果発表終了している場合はtrue</returns>
	private bool CheckHaveFinishedAnnounced()
	{
		// True only when all five characters report that their announcement has finished.
		for (int i = 0; i < mbrChibiCharas.Length; i++)
		{
			if (!mbrChibiCharas[i].GetHasFinishedAnnounced())
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// お仕事によってアイドルのモチベーションを上げる
	/// </summary>
	private void AcquireByWork()
	{
		// Raises motivation and trust experience for every idol. If several idols level up, the
		// last one becomes the trust effect's target.
		for (int i = 0; i < mbrIdolModels.Length; i++)
		{
			mbrIdolModels[i].AcquireMotivation();
			bool isLevelUped = mbrIdolModels[i].AcquireTrustExp();
			if (isLevelUped)
			{
				mbrLevelUppedIdolModel = mbrIdolModels[i];
			}
		}

		// Keeps the most recent kizuna seen with positive next experience, and stops at the first
		// one that levels up. The level-up target is this kept model, which may be null. The same
		// kept model is passed to UpdateKizunaPerformance.
		HpWorkPartKizunaModel pKizunaModel	= null;
		HpWorkPartKizunaModel[] pKizunaModels	= mbrKizunaModels.GetKizunas();
		for (int i = 0; i < pKizunaModels.Length; i++)
		{
			if (pKizunaModels[i].GetAcquireKizunaExpNext() > 0)
			{
				pKizunaModel = pKizunaModels[i];
			}

			bool isLevelUped = pKizunaModels[i].AcquireKizunaExp();
			if (isLevelUped)
			{
				mbrLevelUppedKizunaModel = pKizunaModel;
				break;
			}
		}

		// 絆パフォーマンス更新
		mbrLogic.UpdateKizunaPerformance(pKizunaModel);
	}

	/// <summary>
	/// 選ばれたお仕事キャラを見つける
	/// </summary>
	/// <returns>選ばれたお仕事キャラ</returns>
	private HpChibiCharaWorking FindSelectedChibichara()
	{
		// Returns the character of the first selected idol, or null if none is selected.
		for (int i = 0; i < mbrChibiCharas.Length; i++)
		{
			if (mbrIdolModels[i].GetIsSelected())
			{
				return mbrChibiCharas[i];
			}
		}

		return null;
	}

	/// <summary>
	/// わさわさ演出
	/// </summary>
	/// <param name="pCallback">コールバック（わさわさ完了時）</param>
	private void PlayWasawasaEffect(Action pCallback)
	{
		// With a selected idol, the effect is placed at that character plus the offset, and the
		// callback runs when the animation ends. Without one, the callback runs at once, so the
		// reward still plays.
		HpChibiCharaWorking pPair = FindSelectedChibichara();
		if (pPair != null)
		{
			mbrWasawasa.gameObject.SetActive(true);
			mbrWasawasa.transform.localPosition = pPair.transform.localPosition + wasawasaPosition;
			mbrWasawasa.Reset();
			mbrWasawasa.Play(pCallback);
		}
		else
		{
			if (pCallback != null)
			{
				pCallback();
			}
		}
	}

	/// <summary>
	/// ドロップアイテム演出
	/// </summary>
	private void PlayDropItem()
	{
		// Activated before Play so the effect's object is live when it starts.
		if (mbrItemDrop != null)
		{
			mbrItemDrop.gameObject.SetActive(true);
			mbrItemDrop.Play();
		}
	}

	/// <summary>
	/// アイドルスカウト演出
	/// </summary>
	private void PlayIdolScout()
	{
		if (mbrIdolScout != null)
		{
			mbrIdolScout.gameObject.SetActive(true);
			mbrIdolScout.Play();
		}
	}

	/// <summary>
	/// トラストレベルアップ演出
	/// </summary>
	private void PlayLevelUpTrust()
	{
		// Plays for the idol stored by AcquireByWork. ProcessCheckLevelUp only calls this when
		// that idol is set.
		mbrLevelUpTrust.gameObject.SetActive(true);
		mbrLevelUpTrust.Play(mbrLevelUppedIdolModel);
	}

	/// <summary>
	/// 絆ランクアップ演出
	/// </summary>
	private void PlayLevelUpKizuna()
	{
		// Plays for the kizuna model stored by AcquireByWork.
		mbrLevelUpKizuna.gameObject.SetActive(true);
		mbrLevelUpKizuna.Play(mbrLevelUppedKizunaModel);
	}

	/// <summary>
	/// お仕事キャラを隠す
	/// </summary>
	private void HideChibiChara()
	{
		// Called back at the end of a level-up pop-up.
		for (int i = 0; i < mbrChibiCharas.Length; i++)
		{
			mbrChibiCharas[i].Hide();
		}
	}

	/// <summary>
	/// お仕事キャラを表示する
	/// </summary>
	private void ShowChibiChara()
	{
		// Called back when a level-up pop-down starts.
		for (int i = 0; i < mbrChibiCharas.Length; i++)
		{
			mbrChibiCharas[i].Show();
		}
	}

	/// <summary>
	/// 次画面に進むように、リクエストする
	/// </summary>
	private void RequestNextScreen()
	{
		// A challenge week goes to the challenge stage. Otherwise the week advances: a finished
		// quest shows RESULT, and a running one resets the logic, decides feelings and goes back
		// to idol selection.
		if (mbrQuestModel.IsChallengeWeek())
		{
			StartChallengeStage();
		}
		else
		{
			mbrQuestModel.ToNextWeek();
			if (mbrQuestModel.IsFinished())
			{
				HpScreenWorkGroup.I.ChangeScreen(HpScreenWorkGroup.eSCREEN.RESULT);
			}
			else
			{
				mbrLogic.Reset();
				mbrLogic.DecideIdolsFeeling();
				HpScreenWorkGroup.I.ChangeScreen(HpScreenWorkGroup.eSCREEN.SELECT_IDOL);
			}
		}
	}

	/// <summary>
	/// チャレンジステージ開始
	/// </summary>
	private void StartChallengeStage()
	{
		// Uses the challenge response stored by CbOnResponseChallengeStage during SetUp.
		if (pMbrInputParam.IsMarathon())
		{
			HpScreenWorkGroup.I.StartChallengeStage(mbrQuestModel.GetResponseChallengeStageMarathon().user, true);
		}
		else if (pMbrInputParam.IsCycle())
		{
			HpScreenWorkGroup.I.StartChallengeStage(mbrQuestModel.GetResponseChallengeStageCycle().user, true);
		}
	}

	/// <summary>
	/// スプライト群をアンロード
	/// </summary>
	/// <param name="pSprites">アンロードするスプライト郡</param>
	private void UnloadSprites(List<Sprite> pSprites)
	{
		// Null lists and null entries are skipped. Each sprite's texture is destroyed before the
		// sprite itself.
		if (pSprites == null)
		{
			return;
		}

		for (int i = 0; i < pSprites.Count; i++)
		{
			if (pSprites[i] != null)
			{
				GameObject.Destroy(pSprites[i].texture);
				GameObject.Destroy(pSprites[i]);
			}
		}
	}
}
