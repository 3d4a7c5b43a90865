/*
 * Drives the play screen of a rhythm live on top of OmniRhythmManager, which reads the chart and
 * judges taps. Init clones one lane per chart lane, lays the lanes out evenly across the tap range
 * and prepares a sound-effect cue sheet, loading one itself only when no shared sheet is found.
 * Each LateUpdate then steps the intro object, the performance and result timeline blocks and
 * every lane, and shows judgements and the rank. The static instance I, set in Awake, lets other
 * code pause, resume and exit the live and play effect sounds; slide loop sounds are keyed by the
 * note that started them.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;

/// <summary>
/// OrRhythmView
/// - リズムゲームの画面
/// Owns the canvas and the lanes the rhythm manager draws into. Every frame, after the manager has
/// judged, it moves the notes of each lane, shows the lanes' judgements and the rank, runs the
/// timeline blocks (performance mode, card selection, the result block) and the intro object.
/// It pauses, resumes and exits the live for the live screens and the pause dialogs.
/// </summary>
public class OrRhythmView : MonoBehaviour
{
	//==============================定数定義==============================//

	private const string c_pSE_ACB_NAME			= "or_se";
	/// <summary>
	/// Looped cue played while a slide is held. RegisterAndPlaySE_ForSLIDE starts it, and
	/// StopSE_ForSLIDE or _StopAllSlideSE end it.
	/// </summary>
	private const string c_pSE_SLIDE_LOOP		= "ui_live_01_slide_st_loop";

	/// <summary>
	/// Pause dialog paths. _GetPauseDialogPath checks movie mode first, then trim check, practice
	/// and tutorial, and falls back to the plain pause dialog.
	/// </summary>
	private const string c_pDIALOG_PAUSE			= "Dialog/DialogPauseLive";
	private const string c_pDIALOG_PAUSE_MOVIE		= "Dialog/DialogPauseLiveMovieMode";
	private const string c_pDIALOG_PAUSE_TUTORIAL	= "Dialog/DialogPauseLiveTutorial";
	private const string c_pDIALOG_PAUSE_PRACTICE	= "Dialog/DialogPauseLivePracticeExitConfirm";
	private const string c_pDIALOG_PAUSE_TRIM		= "Dialog/DialogPauseLiveTrimExitConfirm";


	//==============================インスペクタ表示==============================//

	[Header("CANVAS")]
	public Canvas					pCanvas				= null;
	public GameObject				pBG					= null;
	public GameObject				pPauseButton		= null;
	public RectTransform			pShowJudgePosMarker	= null;
	public OrRhythmView_ShowRank	pShowRank			= null;
	public GameObject				pLessonClear		= null;

	[Header("CARDS")]
	public OrSelectCard				pSelectCard			= null;
	public List<Sprite>				pRarityIconList		= new List<Sprite>();
	public List<Sprite>				pElementFrameList	= new List<Sprite>();

	[Header("LANES")]
	public OrRhythmLane				pSrcLane			= null;		// 複製元のレーン（レーン数分複製する）
	public GameObject				pVisualNotesRoot	= null;
	public GameObject				pVisualLongNotesRoot= null;
	public GameObject				pNoteEffRoot		= null;
	public GameObject				pNoteHomingEffRoot	= null;
	public GameObject				pSrcVisualNote		= null;
	public GameObject				pSrcVisualLongNote	= null;
	public GameObject				pSrcVisualLongNoteOutline = null;
	public GameObject				pSrcNoteEff			= null;
	public GameObject				pSrcNoteSpawnEff	= null;
	public List<GameObject>			pSrcNoteFlickEff	= new List<GameObject>();
	public List<GameObject>			pSrcNoteFadeOutEff	= new List<GameObject>();
	public List<GameObject>			pSrcNoteHomingEff	= new List<GameObject>();
	public List<OrUiNoteTexBundler>	pNoteTexBundlers	= new List<OrUiNoteTexBundler>();	// eNOTE_VISUAL_TYPE 順
	/// <summary>
	/// Pool sizes and note timings are passed unchanged to each lane's Init in _CreateLanes.
	/// </summary>
	public int						sNormalNotesPoolCount	= 16;
	public int						sOtherNotesPoolCount	= 8;
	public int						sEffectPoolCount		= 8;
	public int						sNoteSpawnTime			= 300;
	public int						sNoteStayTime			= 500;

	/// <summary>
	/// Share of the screen width, centred, in which taps are judged and the lanes are laid out.
	/// </summary>
	public float					tapRange			= 1.0f;
	/// <summary>
	/// Handed to every lane's Init together with that lane's notes.
	/// </summary>
	public float					fTraceLineLength	= 3.0f;

	[Header("INTRO")]
	public GameObject				pIntroObj			= null;
	/// <summary>
	/// Song time window, in seconds, in which pIntroObj is shown, from the start inclusive to the
	/// end exclusive, so equal values never show it.
	/// </summary>
	public float					fIntroStartTime		= 0.0f;
	public float					fIntroEndTime		= 0.0f;

	//終了時のコールバック
	public Action					cbOnExit			= null;

	//練習ライブ・トリミング確認ライブ
	public bool						bPracticeOrTrimCheckLiveFlag	= false;
	/// <summary>
	/// These choose the pause dialog and are passed to every lane's UpdateTouchTarget each frame.
	/// When both are set, the trim check dialog wins over the practice one.
	/// </summary>
	public bool						bPracticeLiveFlag				= false;
	public bool						bTrimCheckLiveFlg				= false;


	//==============================メンバ変数==============================//

	private List<OrRhythmLane>		m_pLanes			= new List<OrRhythmLane>();
	/// <summary>
	/// Cue sheet for all effect sounds. While it is null, PlaySE and the slide loop do nothing.
	/// </summary>
	private HpAudioAcb				m_pAcbDataSE		= null;
	/// <summary>
	/// True only when _PrepareSE read the sheet from file itself, so Destroy unloads only a sheet
	/// this view owns, not one taken from HpAcbManager.
	/// </summary>
	private bool					m_bOwnAcbDataSE		= false;
	/// <summary>
	/// Playing slide loops keyed by the note that started them. RegisterAndPlaySE_ForSLIDE ignores
	/// a note that is already a key, so each note has at most one loop.
	/// </summary>
	private Dictionary<OrNote, HpAudioSource> m_pSlideSE = new Dictionary<OrNote, HpAudioSource>();

	/// <summary>
	/// Set by CbPause and cleared by Resume, Resume_100ProPractice, Exit, Init and Destroy. While
	/// it is set, a second CbPause does nothing.
	/// </summary>
	private bool					m_bIsPause			= false;
	/// <summary>
	/// _ApplyBG shows the flat background only while it is switched on and Live2D is off.
	/// </summary>
	private bool					m_bBGOn				= false;
	private bool					m_bLive2D			= false;
	/// <summary>
	/// Set once the notes have ended and the result begins. It blocks pausing and lets the result
	/// block run each frame until m_bEndResultBlock is set; Reset clears both.
	/// </summary>
	private bool					m_bResultStarted	= false;
	private bool					m_bEndResultBlock	= false;
	/// <summary>
	/// Keeps repeated Init calls from adding CbPause to the pause button more than once.
	/// </summary>
	private bool					m_bPauseButtonHooked= false;


	//==============================メソッド==============================//

	//インスタンス
	public static OrRhythmView I = null;

	public void Awake()
	{
		I = this;
	}

	public void OnDestroy()
	{
		// Releases the lanes, the slide loops and an owned cue sheet before giving up the
		// instance.
		Destroy();

		if( I == this ) {
			I = null;
		}
	}

	/// <summary>
	/// 初期化：譜面のレーン数だけレーンを作り、SEを用意する
	/// Needs OmniRhythmManager.PreLoad to have read the chart.
	/// </summary>
	public void Init()
	{
		// Lanes from an earlier chart are destroyed first, together with the trace lines, so
		// calling Init again does not stack lanes.
		_DestroyLanes();
		_PrepareSE();

		m_bIsPause = false;
		_HookPauseButton();
		OrDef.GoSetActive( pIntroObj, false );
		OrDef.GoSetActive( pLessonClear, false );

		// With no manager or no notes the view runs without lanes, and the lane loop in LateUpdate
		// does nothing.
		if( OmniRhythmManager.I != null && OmniRhythmManager.I.pTheModel.pNotes != null ) {
			_CreateLanes( OmniRhythmManager.I.pTheModel.pNotes );
		}
	}

	/// <summary>
	/// 表示をリセットする. pPrevSelected (may be null) is the card selection to keep.
	/// </summary>
	public void Reset( List<int> pPrevSelected )
	{
		// Stops every slide loop and clears each lane's judgement and pooled notes before play
		// starts again.
		_StopAllSlideSE();

		m_pLanes.ForEach( ( OrRhythmLane e ) => {
			e.HideJudge();
			e.HidePools();
		} );

		if( pSelectCard != null ) {
			pSelectCard.Reset( pPrevSelected );
		}

		if( pShowRank != null ) {
			// The rank goes back to C. The second argument is true here and when the result
			// reveals the rank, but not in the per-frame update.
			pShowRank.SetRankType( OrDef.eRANK_TYPE.RANK_C, true );
		}

		// Clearing both flags lets the result block run again on the next play.
		m_bResultStarted	= false;
		m_bEndResultBlock	= false;
	}

	/// <summary>
	/// リソースの破棄
	/// </summary>
	public void Destroy()
	{
		_StopAllSlideSE();
		_DestroyLanes();

		// Unloads only a sheet this view loaded itself; a sheet from HpAcbManager is only dropped.
		if( m_bOwnAcbDataSE && m_pAcbDataSE != null && HpAudioManager.I != null ) {
			HpAudioManager.UnloadAudioData( m_pAcbDataSE );
		}
		m_pAcbDataSE	= null;
		m_bOwnAcbDataSE	= false;
		m_bIsPause		= false;
	}

	/// <summary>
	/// 一時停止：曲を止め、ポーズダイアログを開く. Ignored before the game starts, while paused and once
	/// the result is showing.
	/// </summary>
	public void CbPause()
	{
		// A tap on the pause button does nothing when the view is already paused, once the result
		// has started, or before the manager reports the game started.
		if( m_bIsPause || m_bResultStarted || !OmniRhythmManager.GetStartedFlag() ) {
			return;
		}

		m_bIsPause = true;
		OmniRhythmManager.Pause();

		// The pause dialogs read the song title and difficulty from static fields, so these are
		// filled before the dialog is requested. The movie mode dialog gets only the title.
		OmniRhythmModel pModel = OmniRhythmManager.I.pTheModel;
		HpDialogPauseLive.pSongTitleStr				= OmniRhythmManager.GetSongTitle();
		HpDialogPauseLive.eSongDifficulty			= pModel.eDifficulty;
		HpDialogPauseLiveMovieMode.pSongTitleStr	= OmniRhythmManager.GetSongTitle();
		HpDialogPauseLiveTutorial.pSongTitleStr		= OmniRhythmManager.GetSongTitle();
		HpDialogPauseLiveTutorial.eSongDifficulty	= pModel.eDifficulty;

		// Half-transparent black barrier behind the dialog.
		ReqDialog( _GetPauseDialogPath(), new Color( 0.0f, 0.0f, 0.0f, 0.5f ) );
	}

	/// <summary>
	/// 練習ライブのデモ用の一時停止（ダイアログなし）
	/// </summary>
	public void Pause_100ProPractice()
	{
		// Leaves m_bIsPause false, so the static Resume does not end this pause;
		// Resume_100ProPractice does.
		OmniRhythmManager.Pause();
	}

	/// <summary>
	/// 練習ライブのデモ用の再開. A positive fTime restarts the song and the notes from that time (s).
	/// </summary>
	public void Resume_100ProPractice( float fTime )
	{
		// A positive time is a jump: slide loops stop and the lanes hide their judgements and
		// pooled notes before the song restarts there, e.g. 12.5 restarts at 12.5 s. Zero or less
		// skips the clearing, and the time is passed on as it is.
		if( 0.0f < fTime ) {
			_StopAllSlideSE();
			m_pLanes.ForEach( ( OrRhythmLane e ) => {
				e.HideJudge();
				e.HidePools();
			} );
		}

		m_bIsPause = false;
		OmniRhythmManager.Resume_100ProPractice( fTime );
	}


	//==============================外部向け==============================//

	public static Canvas GetCanvas()
	{
		if( I == null ) {
			return null;
		}
		// When no canvas was assigned, the first call finds one among the children and caches it
		// in pCanvas.
		if( I.pCanvas == null ) {
			I.pCanvas = I.GetComponentInChildren<Canvas>();
		}
		return I.pCanvas;
	}

	/// <summary>
	/// Null when there is no view or no lane of that id.
	/// </summary>
	public static OrRhythmLane GetRhythmLane( int sLaneId )
	{
		if( I != null && 0 <= sLaneId && sLaneId < I.m_pLanes.Count ) {
			return I.m_pLanes[sLaneId];
		}
		return null;
	}

	public static bool GetIsPause()
	{
		return I != null && I.m_bIsPause;
	}

	/// <summary>
	/// True once the result block has run to its end.
	/// </summary>
	public static bool GetIsEndResultBlock()
	{
		return I != null && I.m_bEndResultBlock;
	}

	/// <summary>
	/// ポーズ解除：曲を止めた位置から再開する
	/// </summary>
	public static void Resume()
	{
		// Does nothing unless CbPause set m_bIsPause. Here -1 is passed as the time, where
		// Resume_100ProPractice passes its jump times.
		if( I == null || !I.m_bIsPause ) {
			return;
		}
		I.m_bIsPause = false;
		OmniRhythmManager.Resume( -1f );
	}

	/// <summary>
	/// ライブを終了する：曲を止めて終了コールバックを呼ぶ
	/// </summary>
	public static void Exit()
	{
		if( I == null ) {
			return;
		}
		// Slide loops stop and the pause flag clears before the manager stops the game and the
		// play data is deleted. cbOnExit runs last, after the time scale is back to 1.
		I._StopAllSlideSE();
		I.m_bIsPause = false;

		OmniRhythmManager.StopGame();
		if( OmniRhythmManager.I != null ) {
			OmniRhythmManager.I.pTheModel.DeletePlayData();
		}

		// 2D ライブのポーズは時間を止めているので戻す
		Time.timeScale = 1.0f;

		if( I.cbOnExit != null ) {
			I.cbOnExit();
		}
	}

	public static void ReqDialog( string pDialogPath, Color pBarrierColor )
	{
		HpUIManager.ReqDialog( pDialogPath, pBarrierColor );
	}

	/// <summary>
	/// SEを鳴らす. Null when SE is off in the live settings or cannot sound.
	/// </summary>
	public static HpAudioSource PlaySE( string pCueName )
	{
		// Returns null without playing when there is no view, no cue sheet, or the live settings
		// turn effect sounds off.
		if( I == null || I.m_pAcbDataSE == null || !OmniRhythmManager.GetRhythmSeFlag() ) {
			return null;
		}
		return HpAudioManager.PlaySe( I.m_pAcbDataSE, pCueName );
	}

	/// <summary>
	/// スライドのループSEを鳴らし、先頭ノートで登録する
	/// </summary>
	public static void RegisterAndPlaySE_ForSLIDE( OrNote pNote )
	{
		// A null note, a note that already has a loop, or a missing cue sheet does nothing. The
		// looping source is kept only if one came back.
		if( I == null || pNote == null || I.m_pSlideSE.ContainsKey( pNote ) || I.m_pAcbDataSE == null ) {
			return;
		}
		HpAudioSource pSource = HpAudioManager.PlaySe( I.m_pAcbDataSE, c_pSE_SLIDE_LOOP, true, false, 0.0f );
		if( pSource != null ) {
			I.m_pSlideSE[pNote] = pSource;
		}
	}

	/// <summary>
	/// pNote を含むスライドのループSEを止める. The loop was registered with an earlier note of the
	/// same chain; the chain is followed from each registered note.
	/// </summary>
	public static void StopSE_ForSLIDE( OrNote pNote )
	{
		if( I == null || pNote == null ) {
			return;
		}
		// Matching heads are collected first and stopped afterwards, because _StopSlideSE removes
		// entries and a dictionary cannot change while it is being enumerated.
		List<OrNote> pStopList = new List<OrNote>();
		foreach( OrNote pHead in I.m_pSlideSE.Keys ) {
			// Every registered head whose chain reaches pNote is stopped, so stopping on any later
			// note of a slide ends that slide's loop.
			if( _IsInChain( pHead, pNote ) ) {
				pStopList.Add( pHead );
			}
		}
		pStopList.ForEach( ( OrNote e ) => I._StopSlideSE( e ) );
	}

	/// <summary>
	/// 背景の表示切替（2Dで見るとき表示）
	/// </summary>
	public static void SetBGOnOff( bool bOn )
	{
		if( I != null ) {
			I.m_bBGOn = bOn;
			I._ApplyBG();
		}
	}

	/// <summary>
	/// Live2D の背景を使うときは平面背景を隠す
	/// </summary>
	public static void SetLive2D( bool bLive2D )
	{
		if( I != null ) {
			I.m_bLive2D = bLive2D;
			I._ApplyBG();
		}
	}

	/// <summary>
	/// 練習ライブの LessonClear 表示
	/// </summary>
	public static void ShowLessonClear()
	{
		if( I == null || I.pLessonClear == null ) {
			return;
		}
		// The Animation plays only if the object has one, and the object stays shown until Init
		// hides it again.
		I.pLessonClear.SetActive( true );
		Animation pAnim = I.pLessonClear.GetComponent<Animation>();
		if( pAnim != null ) {
			pAnim.Play();
		}
	}

	/// <summary>
	/// 絆ボイス：絆番号 sId を持つ二人のカードの呼び合いボイスを鳴らす
	/// </summary>
	public static void CallKizunaVoice( int sId )
	{
		if( I == null || OmniRhythmManager.I == null || !OmniRhythmManager.GetRhythmVoiceFlag() ) {
			return;
		}
		List<OmniRhythmCardParam> pCards = OmniRhythmManager.I.pTheModel.pCardParamList;
		if( pCards == null ) {
			return;
		}
		// Cards that share the bond index sId form the pair. With three or more, only the first
		// two in card list order are used; with fewer than two, nothing plays.
		List<OmniRhythmCardParam> pPair = pCards.FindAll( ( OmniRhythmCardParam e ) => e != null && e.sKizunaIndex == sId );
		if( 2 <= pPair.Count && HpUIAudioPlayer.I != null ) {
			HpUIAudioPlayer.PlayCallByNameVoice( pPair[0].sCharacterId, pPair[1].sCharacterId, true );
		}
	}


	//==============================更新==============================//

	/// <summary>
	/// Runs after every Update so it sees the judgements the manager made this frame.
	/// </summary>
	public void LateUpdate()
	{
		// Nothing moves before the manager reports that the game has started.
		if( OmniRhythmManager.I == null || !OmniRhythmManager.GetStartedFlag() ) {
			return;
		}
		OmniRhythmModel pModel = OmniRhythmManager.I.pTheModel;

		// Blocks are updated first, so bPerformanceMode is current for this frame's judgement
		// check below.
		_UpdateIntro( pModel );
		_UpdateBlocks( pModel );

		for( int i = 0; i < m_pLanes.Count; i++ ) {
			OrRhythmLane pLane = m_pLanes[i];
			// Each lane updates its touch target and then its notes, and receives the cue sheet
			// for its own sounds.
			pLane.UpdateTouchTarget( bTrimCheckLiveFlg, bPracticeLiveFlag );
			pLane.MainUpdate( m_pAcbDataSE );

			// Judgements show only for lanes that have an entry in pParams4Multi, never during a
			// performance block, and not when the judgement is NONE.
			if( i < pModel.pParams4Multi.Count && !pModel.bPerformanceMode ) {
				OrDef.eNOTE_JUDGE_TYPE eJudge = pModel.GetNowJudge( i );
				if( eJudge != OrDef.eNOTE_JUDGE_TYPE.NONE ) {
					pLane.ShowJudge( eJudge );
				}
			}
		}

		// The rank follows the model every frame, without the second argument that Reset and the
		// result reveal pass.
		if( pShowRank != null ) {
			pShowRank.SetRankType( pModel.eRankType );
		}
	}


	//==============================private==============================//

	private string _GetPauseDialogPath()
	{
		if( OmniRhythmManager.I.bMovieMode ) {
			return c_pDIALOG_PAUSE_MOVIE;
		}
		if( bTrimCheckLiveFlg ) {
			return c_pDIALOG_PAUSE_TRIM;
		}
		if( bPracticeLiveFlag ) {
			return c_pDIALOG_PAUSE_PRACTICE;
		}
		if( HpTutorialManager.IsInTutorial() ) {
			return c_pDIALOG_PAUSE_TUTORIAL;
		}
		return c_pDIALOG_PAUSE;
	}

	//ポーズボタンの押下で一時停止する
	private void _HookPauseButton()
	{
		// Without a Button on pPauseButton, nothing is hooked, and the pause comes only from other
		// callers of CbPause.
		Button pButton = ( pPauseButton != null ) ? pPauseButton.GetComponent<Button>() : null;
		if( pButton != null && !m_bPauseButtonHooked ) {
			pButton.onClick.AddListener( CbPause );
			m_bPauseButtonHooked = true;
		}
	}

	private void _ApplyBG()
	{
		OrDef.GoSetActive( pBG, m_bBGOn && !m_bLive2D );
	}

	//SEのキューシートを用意する（読み込み済みのSEが無ければ自前で読む）
	private void _PrepareSE()
	{
		// A held sheet is kept. Without an audio manager nothing loads, and effect sounds stay
		// off.
		if( m_pAcbDataSE != null || HpAudioManager.I == null ) {
			return;
		}
		if( HpAcbManager.I != null ) {
			// The shared effect sheet from HpAcbManager comes first. Only when that yields nothing
			// is the sheet read from the CRI data folder under persistent storage, and this view
			// then owns it.
			m_pAcbDataSE = HpAcbManager.GetSeAudioAcb( HpAcbManager.s_SE_ACB_NAME );
		}
		if( m_pAcbDataSE == null ) {
			string pPath = Application.persistentDataPath + "/" + OrDef.s_pCRI_DATA_PATH + "/" + c_pSE_ACB_NAME + ".acb";
			m_pAcbDataSE	= HpAudioManager.LoadAcbData( pPath );
			m_bOwnAcbDataSE	= true;
		}
	}

	//レーンを譜面のレーン数だけ複製し、画面幅の判定領域に等間隔で並べる
	private void _CreateLanes( List<List<OrNote>> pNotes )
	{
		// No source lane or an empty chart creates no lanes.
		if( pSrcLane == null || pNotes.Count == 0 ) {
			return;
		}
		int sLaneNum = pNotes.Count;

		Canvas pCvs = GetCanvas();
		// Lane positions come from the canvas width in canvas units. With no canvas the width is
		// 0, and the layout is computed from that.
		float fCanvasWidth = ( pCvs != null ) ? OrDef.GetScreenResInCanvasSpace( pCvs ).x : 0.0f;
		float fMostLeftX, fDistXPerLane;
		OrDef.GetLanePosLeft_and_Distance( fCanvasWidth, tapRange, sLaneNum, out fMostLeftX, out fDistXPerLane, true );

		// The source lane is active only while it is being cloned, so each clone starts active. It
		// is hidden again afterwards and serves only as a template.
		pSrcLane.gameObject.SetActive( true );
		for( int i = 0; i < sLaneNum; i++ ) {
			OrRhythmLane pLane = Instantiate( pSrcLane, pSrcLane.transform.parent, false );
			pLane.name = "lane_" + i;
			Vector3 vPos = pLane.GetLaneUIPos();
			// Lane i sits at leftmost x plus gap times i, e.g. a leftmost x of -300 and a gap of
			// 200 place four lanes at -300, -100, 100 and 300.
			vPos.x = fMostLeftX + fDistXPerLane * i;
			pLane.SetLaneUIPos( vPos );
			m_pLanes.Add( pLane );
		}
		pSrcLane.gameObject.SetActive( false );

		//Bモードは各レーンへ全レーンから曲線で飛んでくる
		if( OmniRhythmManager.GetRhythmMode() == OrDef.eRHYTHM_MODE.B_MODE && OrTraceLineManager.I != null ) {
			// Lane i gets one tracer per lane j, in index order of j, built from the finished lane
			// list, so every lane must exist before this loop runs.
			for( int i = 0; i < sLaneNum; i++ ) {
				List<OrNotesTraceBase> pTracers = new List<OrNotesTraceBase>();
				for( int j = 0; j < sLaneNum; j++ ) {
					pTracers.Add( OrTraceLineManager.GetTraceSpline( i, j, m_pLanes ) );
				}
				m_pLanes[i].m_pLineTracers = pTracers;
			}
		}

		OrUiNoteTexBundler pBundler = null;
		if( pNoteTexBundlers != null && pNoteTexBundlers.Count > 0 ) {
			// The visual type is clamped into the bundler list, so a type past the end uses the
			// last bundler. An empty list passes null.
			int sVisual = Mathf.Clamp( ( int )OmniRhythmManager.GetNoteVisualType(), 0, pNoteTexBundlers.Count - 1 );
			pBundler = pNoteTexBundlers[sVisual];
		}

		// Lanes are initialised only after all of them exist and the tracers are set. Lane i
		// receives its own note list pNotes[i] and its index.
		for( int i = 0; i < sLaneNum; i++ ) {
			m_pLanes[i].Init(
				pVisualNotesRoot, pVisualLongNotesRoot, pNoteEffRoot, pNoteHomingEffRoot,
				pSrcVisualNote, pSrcVisualLongNote, pSrcVisualLongNoteOutline,
				pSrcNoteEff, pSrcNoteSpawnEff,
				pSrcNoteFlickEff, pSrcNoteFadeOutEff, pSrcNoteHomingEff,
				pBundler,
				sNormalNotesPoolCount, sOtherNotesPoolCount, sEffectPoolCount,
				i, pNotes[i], fTraceLineLength, sNoteSpawnTime, sNoteStayTime );
		}
	}

	private void _DestroyLanes()
	{
		// Each lane releases its own resources before its object is destroyed; null entries are
		// skipped.
		m_pLanes.ForEach( ( OrRhythmLane e ) => {
			if( e != null ) {
				e.Destroy();
				GameObject.Destroy( e.gameObject );
			}
		} );
		m_pLanes.Clear();
		// Trace lines built for B mode are released together with the lanes.
		OrTraceLineManager.Destroy();
	}

	//イントロ演出：曲の時間が開始～終了の間だけ表示
	private void _UpdateIntro( OmniRhythmModel pModel )
	{
		if( pIntroObj == null ) {
			return;
		}
		// Sample position divided by the sample rate gives seconds, e.g. sample 96000 at a rate of
		// 48000 is 2.0 s, which is shown if start ≤ 2.0 < end.
		float fSec = ( float )pModel.lNowSample / ( float )OrDef.s_sSampleRate;
		OrDef.GoSetActive( pIntroObj, fIntroStartTime <= fSec && fSec < fIntroEndTime );
	}

	//タイムラインブロック：パフォーマンス中は判定を止め、曲が終わったらリザルトを流す
	private void _UpdateBlocks( OmniRhythmModel pModel )
	{
		// Performance mode is recomputed every frame and holds exactly while the current block is
		// a performance block.
		OrTimeLineBlockPerformance pPerform = pModel.GetNowBlock() as OrTimeLineBlockPerformance;
		pModel.bPerformanceMode = ( pPerform != null );

		// The flag lives on the block, so card selection opens only once per performance block, on
		// the first frame its state reaches SELECTING_CARD or later.
		if( pPerform != null && !pPerform.bSelectCardTrigd
			&& OrDef.eTIMELINE_BLOCK_STATE.SELECTING_CARD <= pPerform.CheckState( pModel.lNowSample ) ) {
			pPerform.bSelectCardTrigd = true;
			// The selector opens only if the model has at least as many cards as the selector has
			// slots. The block is marked as triggered either way. The second Setup argument is
			// true for the block with index 0.
			if( pSelectCard != null && pSelectCard.pCardList != null && pModel.pCardParamList != null
				&& pSelectCard.pCardList.Count <= pModel.pCardParamList.Count ) {
				pSelectCard.gameObject.SetActive( true );
				pSelectCard.Setup( pModel.pCardParamList, pPerform.sIndex == 0 );
				pSelectCard.StartAnimation();
			}
		}

		OrTimeLineBlockResult pResult = pModel.GetResultBlock();
		// Without a result block, or in movie mode, the result never runs.
		if( pResult == null || OmniRhythmManager.I.bMovieMode ) {
			return;
		}

		// The result starts once the notes have ended and either the game has ended or the
		// second-to-last block has reached END. Slide loops stop at that moment.
		if( !m_bResultStarted && OmniRhythmManager.IsNotesEnd() && ( OmniRhythmManager.IsGameEnd() || _IsLastGrooveEnd( pModel ) ) ) {
			m_bResultStarted = true;
			_StopAllSlideSE();
		}

		if( m_bResultStarted && !m_bEndResultBlock ) {
			// Processed every frame until it reports its end.
			pResult.Process();

			// The rank is revealed once, on the first frame that CheckStartRank holds.
			if( !pResult.bStartRankTrgd && pResult.CheckStartRank() ) {
				pResult.bStartRankTrgd = true;
				if( pShowRank != null ) {
					pShowRank.gameObject.SetActive( true );
					pShowRank.SetRankType( pModel.eRankType, true );
				}
			}

			if( pResult.IsBlockEnd() ) {
				// From here the result block is no longer processed, and GetIsEndResultBlock
				// returns true.
				m_bEndResultBlock = true;
			}
		}
	}

	private static bool _IsLastGrooveEnd( OmniRhythmModel pModel )
	{
		// Checks the block before the last, e.g. index 3 of five blocks. With fewer than two
		// blocks, this never holds.
		if( pModel.pBlockList.Count < 2 ) {
			return false;
		}
		OrTimeLineBlock pLast = pModel.pBlockList[pModel.pBlockList.Count - 2];
		return pLast.CheckState( pModel.lNowSample ) == OrDef.eTIMELINE_BLOCK_STATE.END;
	}

	private static bool _IsInChain( OrNote pHead, OrNote pTarget )
	{
		OrNote pNote = pHead;
		// Starting at the head itself, the walk follows the slide link, or the chain link when
		// there is no slide link. It stops after at most 1024 steps, so a looped link cannot hold
		// up the frame.
		for( int i = 0; pNote != null && i < 1024; i++ ) {
			if( pNote == pTarget ) {
				return true;
			}
			pNote = ( pNote.pNextNote_SLIDE != null ) ? pNote.pNextNote_SLIDE : pNote.pNextNote_CHAIN;
		}
		return false;
	}

	private void _StopSlideSE( OrNote pHead )
	{
		HpAudioSource pSource;
		// The entry is removed before the source stops and its object is destroyed, so the map
		// never keeps a stopped source.
		if( m_pSlideSE.TryGetValue( pHead, out pSource ) ) {
			m_pSlideSE.Remove( pHead );
			if( pSource != null ) {
				HpAudioManager.StopSe( pSource, 0.0f );
				GameObject.Destroy( pSource.gameObject );
			}
		}
	}

	private void _StopAllSlideSE()
	{
		// The keys are copied first, because _StopSlideSE removes entries from the dictionary
		// being walked.
		new List<OrNote>( m_pSlideSE.Keys ).ForEach( _StopSlideSE );
	}
}
