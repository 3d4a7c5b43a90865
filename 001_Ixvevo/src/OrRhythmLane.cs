/*
 * Drives one lane of a rhythm-game note display. Init builds pooled UI objects for each note look,
 * for long-note belts and outlines, and for hit, flick, fade-out, homing and spawn effects. It
 * also stores the lane's note list and timing settings. Each frame the owner calls MainUpdate,
 * which reads the shared OmniRhythmManager model for this lane's current judgment, plays effects
 * and sound cues, then places every visible note along a tracer line by the model's current
 * sample. The pooled objects a note is using are kept on the OrNote itself (pGo, pGoKeyOn,
 * pGoKeyOff, pLongNote, pLongNoteOutline), so the note carries that state from frame to frame.
 * Init must run before MainUpdate or HidePools, because those use the pools without null checks;
 * Destroy checks each pool and can run without Init.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;

/// <summary>
/// Unity's OnDestroy forwards to Destroy, so pooled objects and the hold loop sound are released
/// with the component even if nobody calls Destroy directly.
/// </summary>
public class OrRhythmLane : MonoBehaviour
{
	//Unity IDE 上の設定項目
	public RectTransform	m_pLaneRoot			= null;

	//--------------------------------------------------------------------------

    //ヒットタイミング判定結果表示
	[Header("JUDGE FX")]
	public OrRhythmView_ShowJudge	m_pShowJudge			= null;

	//--------------------------------------------------------------------------

	//タッチターゲット
	[Header("TAP UI")]
	public	GameObject				m_pNotesTouchTarget		= null;

	/// <summary>
	/// Turned on and off in _CallNoteEff, only while the model reports a held note on this lane; if
	/// left unassigned, that step is skipped.
	/// </summary>
	public	GameObject				m_pHoldingEffect		= null;
	/// <summary>
	/// Name of the last touch-target animation started; empty means none yet. UpdateTouchTarget
	/// compares against it so the same clip is not restarted every frame, and Init resets it.
	/// </summary>
	private string					m_pNotesTouchAnimNow	= string.Empty;

	//--------------------------------------------------------------------------

	//トレース用UIライン
	[Header("LINE TRACERS")]
	public List<OrNotesTraceBase>	m_pLineTracers			= null;
	/// <summary>
	/// World-length of the visible trace line; GetTraceLengthInSampleScale turns it into a sample
	/// count that sets how far ahead of now notes appear.
	/// </summary>
	private float					m_fTraceLineLength    	= 3.0f;

	/// <summary>
	/// Overwritten by Init; no method below reads it.
	/// </summary>
	private	int						m_sNoteSpawnTime		= 300;
	/// <summary>
	/// Passed to every tracer GetPosition call as its last argument; the tracer decides what it
	/// does with it.
	/// </summary>
	private	int						m_sNoteStayTime			= 500;

	//--------------------------------------------------------------------------

	private GameObject				m_pVisualNotesRoot			;
	/// <summary>
	/// Both note roots are switched off together in performance mode, which hides every pooled note
	/// and belt without touching the pools.
	/// </summary>
	private GameObject				m_pVisualLongNotesRoot		;

	/// <summary>
	/// Kept after Init so _CallNoteFadeoutEffect can fall back to a sprite by note type when the
	/// note has no visual object left to copy from.
	/// </summary>
	private OrUiNoteTexBundler		m_pVisualNoteTexBundler		;

	//ノーツ
	private OrEffectPool			m_pVisualNormalNotesPool	;
	/// <summary>
	/// Each flick-direction pool serves both the plain flick and the matching long-flick type (see
	/// _GetVisualNote).
	/// </summary>
	private	OrEffectPool			m_pVisualUpNotesPool		;
	private	OrEffectPool			m_pVisualDownNotesPool		;
	private	OrEffectPool			m_pVisualLeftNotesPool		;
	private	OrEffectPool			m_pVisualRightNotesPool		;
	/// <summary>
	/// Supplies the head and tail images of LONG_NORMAL notes; the belt between them comes from
	/// m_pVisualLongNotesPool.
	/// </summary>
	private OrEffectPool			m_pVisualNotesLongPool		;
	private OrEffectPool			m_pVisualNotesDoublePool	;
	private OrEffectPool			m_pVisualNotesTriplePool	;
	/// <summary>
	/// Selected only for FLICK_UP_DOUBLE in _GetVisualNote.
	/// </summary>
	private OrEffectPool			m_pVisualNotesUpDoublePool	;	// MODE_C
	private	OrEffectPool			m_pVisualNotesLeftRightPool	;	// MODE_C
    private OrEffectPool            m_pVisualNotesDoubleLongPool;   // MODE_C
	
	//LongNoteの帯
	private OrEffectPool			m_pVisualLongNotesPool		;
	/// <summary>
	/// Outline instances are always acquired and released together with a belt instance and share
	/// its point, tangent and scale lists.
	/// </summary>
	private OrEffectPool			m_pVisualLongNotesOutlinePool;

	//--------------------------------------------------------------------------

	//音符およびエフェクト類の管理
	private OrEffectPool			m_pNoteEffPool				;
	/// <summary>
	/// One pool per flick source passed to Init, in the same order; _CallNoteEff indexes it by
	/// flick note type minus one.
	/// </summary>
	private List<OrEffectPool>		m_pNoteFlickEff				;
	/// <summary>
	/// Indexed 0 or 1 by _CallNoteEff: 0 for judgments below GOOD and 1 for GOOD and better, so the
	/// source list needs at least two entries.
	/// </summary>
	private List<OrEffectPool>		m_pNoteFadeOutEff			;
	/// <summary>
	/// One of these pools is chosen at random for each GOOD-or-better hit.
	/// </summary>
	private List<OrEffectPool>		m_pNoteHomingEff			;
	/// <summary>
	/// Fired once per note head or tail, at the tracer's end point, the first frame that part
	/// becomes visible.
	/// </summary>
	private OrEffectPool			m_pNoteSpawnEff				;

	//--------------------------------------------------------------------------

	private	HpAudioSource			m_pHoldLoopSE				= null;

	//--------------------------------------------------------------------------

	//自身のレーンインデックス
	private	int						m_sLaneId					= 0;

	//--------------------------------------------------------------------------

	//ノーツの配置モデル
	private	List<OrNote>			m_pTheNotes					= null;

	//--------------------------------------------------------------------------

	//MB破棄
	public void OnDestroy()	{
		// Destroy null-checks each pool, so this is harmless when Init never ran.
		Destroy();
	}

	//--------------------------------------------------------------------------

	public void Init (
		GameObject pVisNotesRoot,			//UIキャンバスでのノーツ親ルート
		GameObject pVisLongNotesRoot,		//UIキャンバスでのロングノーツ親ルート
		GameObject pNoteEffRoot,			//UIキャンバスでのノーツエフェクト親ルート
		GameObject pNoteHomingEffRoot,		//UIキャンバスでのノーツホーミングエフェクト親ルート
		GameObject pSrcVisualNote,			//ノーツ発射点から飛んでくるタップの源泉
		GameObject pSrcVisualLongNote,		//ロングノーツの帯
		GameObject pSrcVisualLongNoteOutline,//ロングノーツの帯の外枠
		GameObject pSrcNoteEff,				//ノーツ判定エフェクトの源泉
		GameObject pSrcNoteSpawnEff,		//ノーツ発射点から判定点までの道に並ぶ判定ガイドエフェクト
		List<GameObject> pSrcNoteFlickEff,	//フリックの方向を判定点で提示するエフェクト（方向数で配列化）
		List<GameObject> pSrcNoteFadeOutEff,//判定点で表示する、ノーツのフェードアウトで表示するエフェクト（判定ランクで配列化）
		List<GameObject> pSrcNoteHomingEff,	//判定点で表示される、吸い込まれるエフェクト（ホーミングエフェクト）(３つ想定)
		OrUiNoteTexBundler	pVisualNoteTexBundler,
		int sNormalNotesPoolCount,			//ノーツプールのインスタンス数
		int sOtherNotesPoolCount,			//フリックノーツプールのインスタンス数
		int sEffectPoolCount,				//エフェクトプールのインスタンス数
		int sLaneId,						//自身のレーンインデックス
		List<OrNote> pNotes,				//このレーンに振り分けられたノーツリスト
		float fTraceLineLength, 			//ライン表示の長さ
		int sNoteSpawnTime,					//ノーツ生成～判定点間の時間
		int sNoteStayTime )					//判定横ガイドエフェクトの数
	{
		// Runs before any field is assigned.
		_ErrorCheck();

		{
			// Both roots are kept because _UpdateVisualizedNotes toggles them each frame and
			// _CreateNotePool parents note instances under m_pVisualNotesRoot, so this must be set
			// before the pools below are built.
			m_pVisualNotesRoot		= pVisNotesRoot			;
			m_pVisualLongNotesRoot	= pVisLongNotesRoot		;

			m_pVisualNoteTexBundler = pVisualNoteTexBundler ;

			// Every note pool is built from the same source object with a different sprite; the
			// name prefix includes the lane id so objects from different lanes can be told apart,
			// e.g. lane 2 gives "note_normal_2_".
			m_pVisualNormalNotesPool =
				_CreateNotePool(
					pSrcVisualNote,
					pVisualNoteTexBundler.pNoteTexList[(int)OrUiNoteTexBundler.eNOTE_ART.NORMAL],
					sNormalNotesPoolCount,
					"note_normal_" + sLaneId.ToString() + "_" );

			// This and the following pools take sOtherNotesPoolCount, while only the normal pool
			// uses sNormalNotesPoolCount.
			m_pVisualUpNotesPool =
				_CreateNotePool( pSrcVisualNote,
				                 pVisualNoteTexBundler.pNoteTexList[(int)OrUiNoteTexBundler.eNOTE_ART.FLICK_UP],
				                 sOtherNotesPoolCount,
				                 "note_flick_up_" + sLaneId.ToString() + "_" );

			m_pVisualDownNotesPool =
				_CreateNotePool( pSrcVisualNote,
				                 pVisualNoteTexBundler.pNoteTexList[(int)OrUiNoteTexBundler.eNOTE_ART.FLICK_DOWN],
				                 sOtherNotesPoolCount,
				                 "note_flick_down_" + sLaneId.ToString() + "_" );

			m_pVisualLeftNotesPool =
				_CreateNotePool( pSrcVisualNote,
				                 pVisualNoteTexBundler.pNoteTexList[(int)OrUiNoteTexBundler.eNOTE_ART.FLICK_LEFT],
				                 sOtherNotesPoolCount,
				                 "note_flick_left_" + sLaneId.ToString() + "_" );

			m_pVisualRightNotesPool =
				_CreateNotePool( pSrcVisualNote,
				                 pVisualNoteTexBundler.pNoteTexList[(int)OrUiNoteTexBundler.eNOTE_ART.FLICK_RIGHT],
				                 sOtherNotesPoolCount,
				                 "note_flick_right_" + sLaneId.ToString() + "_" );

			m_pVisualNotesLongPool =
				_CreateNotePool( pSrcVisualNote, 
				                 pVisualNoteTexBundler.pNoteTexList[(int)OrUiNoteTexBundler.eNOTE_ART.LONG],
				                 sOtherNotesPoolCount,
				                 "note_long_" + sLaneId.ToString() + "_" );

			m_pVisualNotesDoublePool =
				_CreateNotePool( pSrcVisualNote,
				                 pVisualNoteTexBundler.pNoteTexList[(int)OrUiNoteTexBundler.eNOTE_ART.DOUBLE], 
				                 sOtherNotesPoolCount,
				                 "note_double_" + sLaneId.ToString() + "_" );

			m_pVisualNotesTriplePool =
				_CreateNotePool( pSrcVisualNote,
				                 pVisualNoteTexBundler.pNoteTexList[(int)OrUiNoteTexBundler.eNOTE_ART.TRIPLE],
				                 sOtherNotesPoolCount,
				                 "note_triple_" + sLaneId.ToString() + "_" );

            // The DOUBLE_LONG art serves LONG_DOUBLE notes through _GetVisualNote.
            m_pVisualNotesDoubleLongPool =
                _CreateNotePool(pSrcVisualNote,
                                 pVisualNoteTexBundler.pNoteTexList[(int)OrUiNoteTexBundler.eNOTE_ART.DOUBLE_LONG],
                                 sOtherNotesPoolCount,
                                 "note_double_long_" + sLaneId.ToString() + "_");

            m_pVisualNotesUpDoublePool =
				_CreateNotePool( pSrcVisualNote,
				                 pVisualNoteTexBundler.pNoteTexList[(int)OrUiNoteTexBundler.eNOTE_ART.FLICK_UP_DOUBLE],
				                 sOtherNotesPoolCount,
				                 "note_up_double_" + sLaneId.ToString() + "_" );

			m_pVisualNotesLeftRightPool =
				_CreateNotePool( pSrcVisualNote,
				                 pVisualNoteTexBundler.pNoteTexList[(int)OrUiNoteTexBundler.eNOTE_ART.FLICK_LEFT_RIGHT],
				                 sOtherNotesPoolCount,
				                 "note_left_right_" + sLaneId.ToString() + "_" );

			// Belts and outlines use their own sources, not the note source, and are parented
			// under the long-note root so they can be hidden as a group.
			m_pVisualLongNotesPool = new OrEffectPool();
			m_pVisualLongNotesOutlinePool = new OrEffectPool();

			m_pVisualLongNotesPool		.CreatePool( "belt_" + sLaneId.ToString() + "_", pSrcVisualLongNote,		sOtherNotesPoolCount, m_pVisualLongNotesRoot );
			m_pVisualLongNotesOutlinePool.CreatePool( "outline_" + sLaneId.ToString() + "_", pSrcVisualLongNoteOutline,	sOtherNotesPoolCount, m_pVisualLongNotesRoot );
		}

		{
			m_pNoteEffPool = new OrEffectPool();
			// The hit-effect pool is named after its source object plus the lane id, unlike the
			// note pools which use fixed prefixes.
			m_pNoteEffPool.CreatePool( pSrcNoteEff.name + "_" + sLaneId.ToString() + "_", pSrcNoteEff, sEffectPoolCount, pNoteEffRoot );

			m_pNoteFlickEff = new List<OrEffectPool>();
			// Pools are appended in source-list order, which is what lets _CallNoteEff turn a
			// note-type number into a list index.
			pSrcNoteFlickEff.ForEach( delegate( GameObject e ) {
					OrEffectPool newPool = new OrEffectPool();
					newPool.CreatePool( e.name + "_" + sLaneId.ToString() + "_", e, sEffectPoolCount, pNoteEffRoot );
					m_pNoteFlickEff.Add( newPool );
				});

			m_pNoteFadeOutEff = new List<OrEffectPool>();
			pSrcNoteFadeOutEff.ForEach( delegate( GameObject e ) {
					OrEffectPool newPool = new OrEffectPool();
					newPool.CreatePool( e.name + "_" + sLaneId.ToString() + "_", e, sEffectPoolCount, pNoteEffRoot );
					m_pNoteFadeOutEff.Add( newPool );
				});

			m_pNoteHomingEff = new List<OrEffectPool>();
			pSrcNoteHomingEff.ForEach( delegate( GameObject e ) {
					OrEffectPool newPool = new OrEffectPool();
					// Homing effects are parented under their own root, unlike every other effect
					// pool here, which uses pNoteEffRoot.
					newPool.CreatePool( e.name + "_" + sLaneId.ToString() + "_", e, sEffectPoolCount, pNoteHomingEffRoot );
					m_pNoteHomingEff.Add( newPool );
				});

			m_pNoteSpawnEff = new OrEffectPool();
			m_pNoteSpawnEff.CreatePool( "spawn_" + sLaneId.ToString() + "_", pSrcNoteSpawnEff, sEffectPoolCount, pNoteEffRoot );
		}

		{
			m_sLaneId = sLaneId;
			// The list is stored by reference; the visual slots and flags that this class writes
			// onto each OrNote are seen by any other holder of the same notes.
			m_pTheNotes = pNotes;

			m_fTraceLineLength = fTraceLineLength;

			m_sNoteSpawnTime = sNoteSpawnTime;
			m_sNoteStayTime = sNoteStayTime;
			
			m_pNotesTouchAnimNow = string.Empty;

			// The touch target starts hidden; UpdateTouchTarget decides when it appears.
			ShowNotesTouchTarget( false );

			// Only in B mode is the judgment display moved to line up with the shared marker from
			// OrRhythmView.
			if( OmniRhythmManager.GetRhythmMode() == OrDef.eRHYTHM_MODE.B_MODE ) {
				RectTransform showJudgePosMarker = OrRhythmView.I.pShowJudgePosMarker;
				if( showJudgePosMarker != null && m_pShowJudge != null ) {
					Vector3 v = showJudgePosMarker.anchoredPosition3D;
					Vector3 lanePos = GetLaneUIPos();
					// Subtracting the lane's x makes the display's x relative to the lane.
					// Example: marker x 0 and lane x -200 give 200, which added back to the lane's
					// -200 lands on the marker's column; y and z are copied from the marker
					// unchanged.
					v.x -= lanePos.x;
					m_pShowJudge.GetComponent<RectTransform>().anchoredPosition3D = v;
				}
			}
		}
	}

	/// <summary>
	/// Hides every pooled object of this lane without clearing the references stored on the notes,
	/// so a note can still point at a hidden object after this call.
	/// </summary>
	public void HidePools()
	{
		m_pVisualNormalNotesPool.HideAll();
		m_pVisualUpNotesPool.HideAll();
		m_pVisualDownNotesPool.HideAll();
		m_pVisualLeftNotesPool.HideAll();
		m_pVisualRightNotesPool.HideAll();
		m_pVisualNotesLongPool.HideAll();
		m_pVisualNotesDoublePool.HideAll();
		m_pVisualNotesTriplePool.HideAll();
        m_pVisualNotesDoubleLongPool.HideAll();
        m_pVisualNotesUpDoublePool.HideAll();
		m_pVisualNotesLeftRightPool.HideAll();
		m_pVisualLongNotesPool.HideAll();
		m_pVisualLongNotesOutlinePool.HideAll();
		
		m_pNoteSpawnEff.HideAll();
		m_pNoteEffPool.HideAll();
		
		m_pNoteFlickEff.ForEach(     delegate( OrEffectPool e ) { e.HideAll(); } );
		m_pNoteFadeOutEff.ForEach(   delegate( OrEffectPool e ) { e.HideAll(); } );
		m_pNoteHomingEff.ForEach(    delegate( OrEffectPool e ) { e.HideAll(); } );
	}

	/// <summary>
	/// Each pool is null-checked because this also runs from OnDestroy, which can happen before
	/// Init or after a partial Init.
	/// </summary>
	public void Destroy()
	{
		if( m_pVisualNormalNotesPool != null ) {
			m_pVisualNormalNotesPool.DestroyAll();
		}
		if( m_pVisualUpNotesPool != null ) {
			m_pVisualUpNotesPool.DestroyAll();
		}
		if( m_pVisualDownNotesPool != null ) {
			m_pVisualDownNotesPool.DestroyAll();
		}
		if( m_pVisualLeftNotesPool != null ) {
			m_pVisualLeftNotesPool.DestroyAll();
		}
		if( m_pVisualRightNotesPool != null ) {
			m_pVisualRightNotesPool.DestroyAll();
		}
		if( m_pVisualNotesLongPool != null ) {
			m_pVisualNotesLongPool.DestroyAll();
		}
		if( m_pVisualNotesDoublePool != null ) {
			m_pVisualNotesDoublePool.DestroyAll(); 
		}
		if( m_pVisualNotesTriplePool != null ) {
			m_pVisualNotesTriplePool.DestroyAll();
		}
        if (m_pVisualNotesDoubleLongPool != null) {
            m_pVisualNotesDoubleLongPool.DestroyAll();
        }
        if ( m_pVisualNotesUpDoublePool != null ) {
			m_pVisualNotesUpDoublePool.DestroyAll();
		}
		if( m_pVisualNotesLeftRightPool != null ) {
			m_pVisualNotesLeftRightPool.DestroyAll();
		}
		if( m_pVisualLongNotesPool != null ) {
			m_pVisualLongNotesPool.DestroyAll();
		}
		if( m_pVisualLongNotesOutlinePool != null ) {
			m_pVisualLongNotesOutlinePool.DestroyAll();
		}
		if( m_pNoteSpawnEff != null ) {
			m_pNoteSpawnEff.DestroyAll();
		}
		if( m_pNoteEffPool != null ) {
			m_pNoteEffPool.DestroyAll();
		}
		if( m_pNoteFlickEff != null ) {
			m_pNoteFlickEff.ForEach( delegate( OrEffectPool e ) { e.DestroyAll();    } );
		}
		if( m_pNoteFadeOutEff != null ) {
			m_pNoteFadeOutEff.ForEach( delegate( OrEffectPool e ) { e.DestroyAll();  } );
		}
		if( m_pNoteHomingEff != null ) {
			m_pNoteHomingEff.ForEach( delegate( OrEffectPool e ) { e.DestroyAll();   } );
		}

		// The loop sound is stopped at once (fade 0), its object destroyed and the handle cleared
		// so _CallSE could start a new one.
		if( m_pHoldLoopSE != null ) {
			HpAudioManager.StopSe( m_pHoldLoopSE, 0.0f );
			GameObject.Destroy( m_pHoldLoopSE.gameObject );
			m_pHoldLoopSE = null;
		}
	}

	//--------------------------------------------------------------------------

	public void MainUpdate( HpAudioAcb pAcbDataSE )
	{
		// Effects and sounds run before notes are repositioned, so they read the note objects
		// placed in the previous frame; _CallNoteEff takes fade-out positions from those objects
		// before this frame's update can deactivate them.
		_CallNoteEff();
		_CallSE(pAcbDataSE);
		_UpdateVisualizedNotes();
	}

	/// <summary>
	/// Both judgment methods do nothing when no display is assigned.
	/// </summary>
	public void ShowJudge( OrDef.eNOTE_JUDGE_TYPE eJudge )
	{
		if(m_pShowJudge != null) {
			m_pShowJudge.ShowJudge( eJudge );
		}
	}

	public void HideJudge()
	{
		if(m_pShowJudge != null) {
			m_pShowJudge.HideJudge();
		}
	}

	//--------------------------------------------------------------------------

	public List<OrNote> GetNotes() { return m_pTheNotes; }

	//--------------------------------------------------------------------------

	public void ShowNotesTouchTarget( bool bActive )
	{
		// GoSetActive is given a possibly unassigned object; its null handling is its own.
		OrDef.GoSetActive( m_pNotesTouchTarget, bActive );
	}

	/// <summary>
	/// Checks in priority order: movie mode always hides, trim check always shows, then visibility
	/// depends on the type of the model's current timeline block. Afterwards, if the target is
	/// active, its animation is chosen by fever state.
	/// </summary>
	public void UpdateTouchTarget( bool bTrimCheckLiveFlg, bool bPracticeLiveFlag )
	{
		//再生FMVモードの場合は反応しない
		if( OmniRhythmManager.I.bMovieMode ) {
			ShowNotesTouchTarget( false );
			return;
		}
		//トリム再生モードの場合は、反応する入力に制限を付けられないので強制的に表示
		if( bTrimCheckLiveFlg ) {
			ShowNotesTouchTarget( true );
			return;
		}
		OmniRhythmModel			model		= OmniRhythmManager.I.pTheModel;
		OrTimeLineBlock	blockNow	= model.GetNowBlock();
		if( blockNow != null ) {
			if( blockNow.GetType().Equals( typeof(OrTimeLineBlockGroove) ) ) {
				// For a Groove block the window is from lTimingNotice plus 0.8 × s_sSampleRate
				// samples to lTimingBlockTail minus 1.7 × s_sSampleRate samples. Example: with a
				// rate of 48000 and notice 100000, showing starts at 138400.
				long lMinReactTime = (blockNow.lTimingNotice + (long)(0.8f * OrDef.s_sSampleRate));
				long lMaxReactTime = (blockNow.lTimingBlockTail + (long)(-1.7f * OrDef.s_sSampleRate));

				// 入力受付を開始する時間に達していなければ出さない
				bool bActive = ( lMinReactTime <= model.lNowSample && model.lNowSample <= lMaxReactTime );
				ShowNotesTouchTarget( bActive );
			} else if( blockNow.GetType().Equals( typeof(OrTimeLineBlockLastGroove) ) ||
			           blockNow.GetType().Equals( typeof(OrTimeLineBlockGrooveAbsolute) ) ) {
				// For last or absolute Groove blocks only the start bound applies; before it is
				// reached nothing is changed, so the target keeps whatever visibility it had.
				long lMinReactTime = (blockNow.lTimingNotice + (long)(0.8f * OrDef.s_sSampleRate));
				// 入力受付を開始する時間に達していなければ出さない(最終公演GROOVEではタイミングを考慮せず最後までタッチターゲット出現)
				bool bActive = ( lMinReactTime <= model.lNowSample );
				if( bActive ) {
					// Once the start is reached, practice live hides the target and normal play
					// shows it.
					ShowNotesTouchTarget( ! bPracticeLiveFlag );
				}
			} else {
				// 入力受付時間には影響を受けないブロック
				ShowNotesTouchTarget( bTrimCheckLiveFlg );
			}

		} else {
			//既にブロック終了後フェードアウト中なのでタッチターゲットは非表示に
			ShowNotesTouchTarget( false );
		}

		// タッチターゲットアニメーションの切り替え
		if( m_pNotesTouchTarget.activeSelf ) {
			// Fever is on when the model's voltage gauge has reached the manager's fever
			// threshold.
			bool bFeverZone = ( OmniRhythmManager.I.sVoltageFever <= model.sVoltageGauge );
			string animName = bFeverZone ? "notes_touch_target_fever_anm" : "notes_touch_target_normal_anm";
			//同じアニメーション状態を何度も呼ぶと初期化してガタつくので、２フレームにまたがったタイミング限定
			if( m_pNotesTouchAnimNow != animName ) {
				// Assumes an Animation component on the touch target that holds both clip names.
				m_pNotesTouchTarget.GetComponent<Animation>().Play( animName );
				m_pNotesTouchAnimNow = animName;
			}
		}
	}

	//--------------------------------------------------------------------------
	//private:
	//--------------------------------------------------------------------------

	private void _ErrorCheck()
	{
	}

	/// <summary>
	/// The sprite is written onto the shared source object before CreatePool, so whatever
	/// CreatePool builds from it at that moment carries this sprite. The source keeps the sprite of
	/// the last call, FLICK_LEFT_RIGHT.
	/// </summary>
	private OrEffectPool _CreateNotePool( GameObject pSrcVisualNote, Sprite pSpr, int sPoolCount, string pName ) 
	{
		OrEffectPool pool = new OrEffectPool();

		pSrcVisualNote.GetComponentInChildren<Image>().sprite = pSpr;

		pool.CreatePool( pName, pSrcVisualNote, sPoolCount, m_pVisualNotesRoot );

		return pool;
	}

	//--------------------------------------------------------------------------

	public int GetLaneId() { return m_sLaneId; }

	/// <summary>
	/// Returns the lane root's canvas anchored position, or zero when no root is assigned.
	/// </summary>
	public Vector3 GetLaneUIPos()
	{
		if( m_pLaneRoot != null ) {
			return m_pLaneRoot.anchoredPosition3D;
		}
		return Vector3.zero;
	}

	/// <summary>
	/// Does nothing when no lane root is assigned.
	/// </summary>
	public void SetLaneUIPos( Vector3 vPosInCanvasSpace )
	{
		if( m_pLaneRoot != null ) {
			m_pLaneRoot.anchoredPosition3D = vPosInCanvasSpace;
		}
	}

	/// <summary>
	/// The goal point is the lane position plus the touch target's anchored offset. Example: lane
	/// (300,0,0) and target (0,-400,0) give (300,-400,0); with no target it is just the lane
	/// position.
	/// </summary>
	public Vector3 GetGoalUIPos()
	{
		Vector3 vLane =  GetLaneUIPos();
		if( m_pNotesTouchTarget != null ) {
			Vector3 vGoalLocal = m_pNotesTouchTarget.GetComponent<RectTransform>().anchoredPosition3D;
			return vLane + vGoalLocal;
		}
		return vLane;
	}

	//--------------------------------------------------------------------------

	private void _UpdateVisualizedNotes()
	{
		OmniRhythmModel	model 					= OmniRhythmManager.I.pTheModel;
		bool		    bPerformanceMode		= OmniRhythmManager.I.pTheModel.bPerformanceMode;

		// Performance mode hides both roots every frame and skips all placement below.
		m_pVisualNotesRoot.SetActive( !bPerformanceMode );
		m_pVisualLongNotesRoot.SetActive( !bPerformanceMode );
	
		//楽曲開始時刻以前は（プレビューモニタから鑑賞等）
		//実は曲の再生中でもPlayTimeがステップで更新されるので、
		//曲が終わったら、この処理が走り続けないように注意
		if( 0 < model.lNowSample && bPerformanceMode == false ) {
			// Each note goes to the long-note handler first; it returns false only for non-long
			// types, which then take the one-shot path.
			foreach (OrNote n in m_pTheNotes) {
				bool bIsLongNote = _ProcessLongNote( n );

				if( ! bIsLongNote ) {
					_ProcessOneShotNote( n );
				}
			}
		}
	}

	/// <summary>
	/// Maps a note type to its pool and takes an object from it; long flicks share the plain flick
	/// pools. Any type not listed (TRIPLE's long forms, for example) gets null.
	/// </summary>
	private GameObject _GetVisualNote( OrDef.eNOTE_TYPE eType )
	{
		GameObject ret = null;
		if( eType == OrDef.eNOTE_TYPE.NORMAL ) {
			ret = m_pVisualNormalNotesPool.FindObject();
		}
		else if( eType == OrDef.eNOTE_TYPE.FLICK_UP || eType == OrDef.eNOTE_TYPE.LONG_FLICK_UP ) {
			ret = m_pVisualUpNotesPool.FindObject();
		}
		else if( eType == OrDef.eNOTE_TYPE.FLICK_DOWN || eType == OrDef.eNOTE_TYPE.LONG_FLICK_DOWN ) {
			ret = m_pVisualDownNotesPool.FindObject();
		}
		else if( eType == OrDef.eNOTE_TYPE.FLICK_LEFT || eType == OrDef.eNOTE_TYPE.LONG_FLICK_LEFT ) {
			ret = m_pVisualLeftNotesPool.FindObject();
		}
		else if( eType == OrDef.eNOTE_TYPE.FLICK_RIGHT || eType == OrDef.eNOTE_TYPE.LONG_FLICK_RIGHT ) {
			ret = m_pVisualRightNotesPool.FindObject();
		}
		else if( eType == OrDef.eNOTE_TYPE.LONG_NORMAL ) {
			ret = m_pVisualNotesLongPool.FindObject();
		}
		else if( eType == OrDef.eNOTE_TYPE.DOUBLE ) {
			ret = m_pVisualNotesDoublePool.FindObject();
		}
		else if( eType == OrDef.eNOTE_TYPE.TRIPLE ) {
			ret = m_pVisualNotesTriplePool.FindObject();
		}
		else if( eType == OrDef.eNOTE_TYPE.FLICK_UP_DOUBLE ) {
			ret = m_pVisualNotesUpDoublePool.FindObject();
		}
		else if( eType == OrDef.eNOTE_TYPE.FLICK_LEFT_RIGHT ) {
			ret = m_pVisualNotesLeftRightPool.FindObject();
		}
        else if (eType == OrDef.eNOTE_TYPE.LONG_DOUBLE) {
            ret = m_pVisualNotesDoubleLongPool.FindObject();
        }
        return ret;
	}

	private OrVisualizedLongNote _GetVisualLongNote()
	{
		// Assumes each pooled belt carries an OrVisualizedLongNote component; the outline getter
		// below does the same for outlines.
		return m_pVisualLongNotesPool.FindObject().GetComponent<OrVisualizedLongNote>();
	}

	private OrVisualizedLongNoteOutline _GetVisualLongNoteOutline()
	{
		return m_pVisualLongNotesOutlinePool.FindObject().GetComponent<OrVisualizedLongNoteOutline>();
	}

	/// <summary>
	/// Picks the tracer by the note's generate index, clamped into range. Example: with 3 tracers,
	/// index 5 gives tracer 2 and -1 gives tracer 0. Returns null when the list is unassigned or
	/// empty.
	/// </summary>
	private OrNotesTraceBase _GetTracerByGenerateId( int sGenerateId )
	{
		if( m_pLineTracers != null && m_pLineTracers.Count > 0 ) {
			sGenerateId = Mathf.Clamp( sGenerateId, 0, m_pLineTracers.Count - 1 );
			return m_pLineTracers[sGenerateId];
		}
		return null;
	}

	//ロングノーツを配置する
	private bool _ProcessLongNote( OrNote pN )
	{
		// LONG_DOUBLE also counts as a long note here, so it gets a belt and head and tail images.
		bool	bIsLongNote =
			pN.eType == OrDef.eNOTE_TYPE.LONG_NORMAL ||
			pN.eType == OrDef.eNOTE_TYPE.LONG_FLICK_UP ||
			pN.eType == OrDef.eNOTE_TYPE.LONG_FLICK_DOWN ||
			pN.eType == OrDef.eNOTE_TYPE.LONG_FLICK_LEFT ||
		    pN.eType == OrDef.eNOTE_TYPE.LONG_FLICK_RIGHT ||
		    OrDef.eNOTE_TYPE.LONG_DOUBLE == pN.eType;
        {
			if( ! bIsLongNote ) {
				return false;
			}
		}

		OmniRhythmModel	model 					= OmniRhythmManager.I.pTheModel;
		long	lTraceLengthSample		= model.GetTraceLengthInSampleScale( m_fTraceLineLength );
		long	lKeyOn					= pN.lKeyOn;
		long	lKeyOff					= pN.lKeyOff;

		//出現範囲外なら
		if( model.lNowSample + lTraceLengthSample < lKeyOn
			||
			lKeyOff < model.lNowSample ) {

			// Out of range, every visual the note holds is deactivated and its reference cleared,
			// so the next time it comes into range fresh objects are taken from the pools.
			if( null != pN.pLongNote ) {
				pN.pLongNote.gameObject.SetActive( false );
				pN.pLongNote = null;
			}
			if( null != pN.pLongNoteOutline ) {
				pN.pLongNoteOutline.gameObject.SetActive( false );
				pN.pLongNoteOutline = null;
			}
			if( null != pN.pGoKeyOn ) {
				pN.pGoKeyOn.SetActive( false );
				pN.pGoKeyOn = null;
			}
			if( null != pN.pGoKeyOff ) {
				pN.pGoKeyOff.SetActive( false );
				pN.pGoKeyOff = null;
			}
			// Returns true even when nothing is drawn, so the caller never sends a long note down
			// the one-shot path.
			return true;
		}

		OrNotesTraceBase		pTheLine				= _GetTracerByGenerateId( pN.sGenerateIndex );

		//上下位置
		Vector3	vOnVis		= Vector3.zero;
		Vector3 vOffVis 	= Vector3.zero;
		float	fOnScale	= 1.0f;
		float	fOffScale	= 1.0f;

		//タップ押下点と始点に配置するタップ画像

		bool bTrgOn = pTheLine.GetPosition( lKeyOn, model.lNowSample, lTraceLengthSample, false, out vOnVis, out fOnScale, m_sNoteStayTime );
		bool bTrgOff = pTheLine.GetPosition( lKeyOff, model.lNowSample, lTraceLengthSample, false, out vOffVis, out fOffScale, m_sNoteStayTime );

		if( bTrgOn ) {
			if( null == pN.pGoKeyOn ) {
				// The head image comes from GetVisualKeyOnNoteType while the tail below uses
				// eType, so head and tail of one note can differ in look.
				pN.pGoKeyOn = _GetVisualNote( pN.GetVisualKeyOnNoteType() );
			}
			pN.pGoKeyOn.transform.position = vOnVis;
			pN.pGoKeyOn.transform.localScale = Vector3.one * fOnScale;
		
			// bSpawnKeyOn makes the spawn effect fire only the first frame the head is visible,
			// not every frame.
			if( ! pN.bSpawnKeyOn ) {
				pN.bSpawnKeyOn = true;
				GameObject vE = m_pNoteSpawnEff.FindObject();
				vE.transform.position = pTheLine.GetEndPointPos(false);
			}
		}
		else {
			if( null != pN.pGoKeyOn ) {
				pN.pGoKeyOn.SetActive( false );
				pN.pGoKeyOn = null;
			}
		}

		// The tail image stays only until the key-off is judged; after that it is released even if
		// its position is still visible.
		if( bTrgOff && pN.eJudgeKeyOff == OrDef.eNOTE_JUDGE_TYPE.NONE ) {
			
			if( null == pN.pGoKeyOff ) {
				pN.pGoKeyOff = _GetVisualNote( pN.eType );
			}
			pN.pGoKeyOff.transform.position = vOffVis;
			pN.pGoKeyOff.transform.localScale = Vector3.one * fOffScale;
			
			if( ! pN.bSpawnKeyOff ) {
				pN.bSpawnKeyOff = true;
				GameObject vE = m_pNoteSpawnEff.FindObject();
				vE.transform.position = pTheLine.GetEndPointPos(false);
			}
		}
		else {
			if( null != pN.pGoKeyOff ) {
				pN.pGoKeyOff.SetActive( false );
				pN.pGoKeyOff = null;
			}
		}

		//帯の位置用配列
		List<Vector3>	pPoints			= null;
		List<Vector3>	pTangents		= null;
		List<float>		pScales			= null;

		//帯の生成：
		//トレースラインを使ってラインの生成位置を取得

		//トレースラインの延長線上のどの位置に描画するか？

		long lMinMusicTime	= lKeyOn;
		// The belt covers only the part of the hold that is both on screen and not yet passed:
		// from the later of key-on and now to the earlier of key-off and now plus the trace
		// length. Example: now 1000, trace 500, note 800 to 2000 gives 1000 to 1500.
		if( lMinMusicTime < model.lNowSample ) {
			lMinMusicTime = model.lNowSample;
		}
		long lMaxMusicTime	= lKeyOff;
		if( model.lNowSample + lTraceLengthSample < lMaxMusicTime ) {
			lMaxMusicTime	=  model.lNowSample + lTraceLengthSample;
		}

		//生成位置を省略せず取る。これをやらないと生成位置が荒れて帯のアルファ等が不自然になるので。
		bool bIsDynamicPosGeneration = true;
		if( pTheLine.GetLine(
				lMinMusicTime, lMaxMusicTime,
				model.lNowSample, lTraceLengthSample,
				true, bIsDynamicPosGeneration,
				out pPoints, out pTangents, out pScales ) ) {

			// 入力判定ラインよりも上の帯は描かない
			if( pN.eJudgeKeyOn == OrDef.eNOTE_JUDGE_TYPE.NONE 
			    ||
			    pN.eJudgeKeyOn >= OrDef.eNOTE_JUDGE_TYPE.GOOD ) {
				if( pN.eJudgeKeyOff == OrDef.eNOTE_JUDGE_TYPE.NONE
					||
					pN.eJudgeKeyOff >= OrDef.eNOTE_JUDGE_TYPE.GOOD ) {

					if( null == pN.pLongNote ) {
						pN.pLongNote = _GetVisualLongNote();
						//太さ
						pN.pLongNote.fLineWidth = (pN.eType < OrDef.eNOTE_TYPE.LONG_DOUBLE) ? 35.0f : 45.0f;
						pN.pLongNote.gameObject.SetActive( true );
					}
					pN.pLongNote.pPoints   = pPoints;
					pN.pLongNote.pTangents = pTangents;
					pN.pLongNote.pScales   = pScales;
					// New point lists do not redraw the mesh by themselves; marking vertices dirty
					// makes the UI Graphic rebuild it this frame.
					pN.pLongNote.GetComponent<Graphic>().SetVerticesDirty();

					//帯の外枠
					if( null == pN.pLongNoteOutline ) {
						pN.pLongNoteOutline = _GetVisualLongNoteOutline();
						//太さ
						pN.pLongNoteOutline.fLineWidth = (pN.eType < OrDef.eNOTE_TYPE.LONG_DOUBLE) ? 35.0f : 45.0f;
						pN.pLongNoteOutline.gameObject.SetActive( true );
					}
					pN.pLongNoteOutline.pPoints   = pPoints;
					pN.pLongNoteOutline.pTangents = pTangents;
					pN.pLongNoteOutline.pScales   = pScales;
					pN.pLongNoteOutline.GetComponent<Graphic>().SetVerticesDirty();

					return true;
				}
			}

		}
		// Reached when GetLine fails or a judgment is too poor; belt and outline are released as a
		// pair, since they are taken together above.
		if( null != pN.pLongNote ) {
			pN.pLongNote.gameObject.SetActive( false );
			pN.pLongNote = null;
			pN.pLongNoteOutline.gameObject.SetActive( false );
			pN.pLongNoteOutline = null;
		}

		return true;
	}


	/// <summary>
	/// Places a single-hit note at its key-on time on its tracer and takes or releases its one
	/// pooled image in pN.pGo.
	/// </summary>
	private void _ProcessOneShotNote( OrNote pN )
	{
		OmniRhythmModel	model 					= OmniRhythmManager.I.pTheModel;
		long	lTraceLengthSample		= model.GetTraceLengthInSampleScale( m_fTraceLineLength );

		OrNotesTraceBase	pTheLine			= _GetTracerByGenerateId( pN.sGenerateIndex );

		//生成位置
		Vector3	vPosition = Vector3.zero;
		float	fScale = 1.0f;

		bool bIsFlickMissChain = false;
        // Decides whether the note should still be drawn. For a note where IsFlickChainFalse
        // holds, it is drawn only until its key-off is judged; for any other note it is drawn
        // unless the key-off was LOST.
        if (pN.IsFlickChainFalse())
            bIsFlickMissChain = pN.eJudgeKeyOff == OrDef.eNOTE_JUDGE_TYPE.NONE;
        else
            bIsFlickMissChain = pN.eJudgeKeyOff != OrDef.eNOTE_JUDGE_TYPE.LOST;

        // GetPosition is called even when the note will be hidden, because its result is combined
        // with the flag above.
        bool active = pTheLine.GetPosition( pN.lKeyOn, model.lNowSample, lTraceLengthSample, false, out vPosition, out fScale, m_sNoteStayTime );
		//通常ノーツ
		if( active && bIsFlickMissChain )
        {
			if( null == pN.pGo )
            {
				// The object is taken once and kept in pN.pGo on later frames; only its position
				// and scale are updated.
				pN.pGo = _GetVisualNote( pN.eType );
            }
			pN.pGo.transform.position = vPosition;
			pN.pGo.transform.localScale = Vector3.one * fScale;
			
			if( ! pN.bSpawnKeyOn )
            {
				pN.bSpawnKeyOn = true;
				GameObject vE = m_pNoteSpawnEff.FindObject();
				vE.transform.position = pTheLine.GetEndPointPos(false);
			}
		}
		else
        {
			// Releasing here deactivates the object and clears the slot, which also happens once a
			// judged note drops out of the draw condition.
			if( null != pN.pGo )
            {
				pN.pGo.SetActive( false );
				pN.pGo = null;
			}
		}
	}

    //エフェクト
    private void _CallNoteEff()
    {
        // The fever state is computed before the early return, but it is only used when effects
        // are enabled.
        bool effFlag = OmniRhythmManager.GetRhythmEffectFlag();
        OmniRhythmModel model = OmniRhythmManager.I.pTheModel;
        bool bFeverZone = (OmniRhythmManager.I.sVoltageFever <= model.sVoltageGauge);   // フィーバー中か？

        if (!effFlag) {
            return;
        }

        if (m_pHoldingEffect != null) {
            m_pHoldingEffect.SetActive(model.GetNowHoldingNote(m_sLaneId) != null);
        }

        // NONE is excluded separately because its place in the enum is not assumed relative to
        // GOOD; only real GOOD-or-better judgments reach this block.
        if (OrDef.eNOTE_JUDGE_TYPE.GOOD <= model.GetNowJudge(m_sLaneId)
            && model.GetNowJudge(m_sLaneId) != OrDef.eNOTE_JUDGE_TYPE.NONE) {

            OrNote target = OmniRhythmManager.GetTargetNote(m_sLaneId);
            // The flick effect is used only after the target's key-off has been judged; unjudged
            // flicks and non-flicks get the fade effect instead.
            if (OrDef.IsFlickNote(model.GetNowNoteType(m_sLaneId))
                && target.eJudgeKeyOff != OrDef.eNOTE_JUDGE_TYPE.NONE) {

                //フリック方向エフェクト
                int sType = (int)model.GetNowNoteType(m_sLaneId);
                // Long flick types are shifted down by LONG_NORMAL before the minus one, so a long
                // flick and its plain flick select the same pool, provided the enum places them at
                // the same offset.
                if ((int)OrDef.eNOTE_TYPE.LONG_NORMAL <= sType) {  // ロングフリックは通常フリックのエフェクトを使う
                    sType -= (int)OrDef.eNOTE_TYPE.LONG_NORMAL;
                }
                GameObject eff = m_pNoteFlickEff[sType - 1].FindObject();
                eff.transform.position = m_pNotesTouchTarget.transform.position;

            }else {

                //演出：フェードアウトエフェクト
                GameObject fadeEff = m_pNoteEffPool.FindObject();
                if (null != fadeEff) {

                    string[] settings = new string[] {
                        "good1", "good2", "good3",
                        "great1", "great2", "great3",
                        "perfect1", "perfect2", "perfect3",
                        
                        "fever_good1", "fever_good2", "fever_good3",
                        "fever_great1", "fever_great2", "fever_great3",
                        "fever_perfect1", "fever_perfect2", "fever_perfect3"
                    };

                    // The clip index is fever offset plus three per judgment rank plus a random 0
                    // to 2. Example: GREAT in fever gives 9 + 3×1 + r = 12 to 14, which is
                    // "fever_great1" to "fever_great3".
                    int type = (int)model.GetNowJudge(m_sLaneId) - 3; // good:0 great:1 perfect:2
                    type = ( bFeverZone ? 9 : 0 ) + 3 * type + UnityEngine.Random.Range(0, 3);
                    Animator animator = fadeEff.GetComponent<Animator>();
                    animator.Play(settings[type]);
                    fadeEff.transform.position = m_pNotesTouchTarget.transform.position;
                }
            }

            //判定点に向かってアニメするやつ
            int r = UnityEngine.Random.Range(0, m_pNoteHomingEff.Count);
            GameObject effHomingEffect = m_pNoteHomingEff[r].FindObject();
			effHomingEffect.GetComponent<RectTransform>().anchoredPosition3D = GetLaneUIPos();
        }


        ///////////////////////////////////////////////////
        // フェードアウトエフェクト
        ///////////////////////////////////////////////////
        if (model.GetNowJudge(m_sLaneId) != OrDef.eNOTE_JUDGE_TYPE.NONE) {
            Vector3 pos = m_pNotesTouchTarget.transform.position;
            OrNote target = OmniRhythmManager.GetTargetNote(m_sLaneId);
            if (target != null) {
                // The two flags make the first judgment of a note fade from its head or single
                // image and the second fade from its tail; after both, the position stays at the
                // touch target.
                if (!target.bKeyOnFadeoutTrgd) {
                    target.bKeyOnFadeoutTrgd = true;
                    if (null != target.pGo) {
                        pos = target.pGo.transform.position;
                    } else if (null != target.pGoKeyOn) {
                        pos = target.pGoKeyOn.transform.position;
                    }

                } else if (!target.bKeyOffFadeoutTrgd) {
                    target.bKeyOffFadeoutTrgd = true;
                    if (null != target.pGoKeyOff) {
                        pos = target.pGoKeyOff.transform.position;
                    }
                }
                // ミスの場合は表示位置をタッチターゲットにする
                if (model.GetNowJudge(m_sLaneId) == OrDef.eNOTE_JUDGE_TYPE.LOST) {
                    pos = m_pNotesTouchTarget.transform.position;
                }
                // パーフェクトの場合も表示位置をタッチターゲットにする
                if (model.GetNowJudge(m_sLaneId) == OrDef.eNOTE_JUDGE_TYPE.PERFECT) {
                    pos = m_pNotesTouchTarget.transform.position;
                }

                int effectType = (int)model.GetNowJudge(m_sLaneId) - 3;	// good:0 great:1 perfect:2
                // Collapses the judgment into two pool indices. Example: GOOD gives 0 and so 1,
                // while any judgment ordered below GOOD gives a negative value and so 0.
                effectType = effectType < 0 ? 0 : 1; // good以上:1 それ以外:0
                _CallNoteFadeoutEffect(effectType, pos, target);
            }
        }
    }
    
    //演出：ノーツフェードアウトエフェクト
    private void _CallNoteFadeoutEffect( int sId, Vector3 vPos, OrNote pNote )
    {
        // Checked again here because the fade-out effect can also be triggered this way without
        // going through the caller's flag check.
        if (!OmniRhythmManager.GetRhythmEffectFlag()) {
            return;
        }

        GameObject eff = m_pNoteFadeOutEff[sId].FindObject();
        eff.transform.position = vPos;


        //エフェクトにノーツの画像をコピー貼り付け
        Sprite pSpr = null;
        // The icon takes the sprite of whichever visual the note still holds, checked in the order
        // single, head, tail.
        if(null != pNote.pGo) {
            pSpr = pNote.pGo.GetComponentInChildren<Image>().sprite;

        }else if (null != pNote.pGoKeyOn) {
            pSpr = pNote.pGoKeyOn.GetComponentInChildren<Image>().sprite;

        }else if (null != pNote.pGoKeyOff) {
            pSpr = pNote.pGoKeyOff.GetComponentInChildren<Image>().sprite;
        }
        
        if(null == pSpr) {
            // Fallback when the note has no visual left; long types map to their base art. TRIPLE
            // and the flick-double types are not listed, so for them pSpr stays null and the icon
            // is left as it was.
            switch(pNote.eType) {
            case OrDef.eNOTE_TYPE.LONG_NORMAL:       pSpr = m_pVisualNoteTexBundler.pNoteTexList[(int)OrUiNoteTexBundler.eNOTE_ART.NORMAL]; break;
            case OrDef.eNOTE_TYPE.LONG_FLICK_UP:     pSpr = m_pVisualNoteTexBundler.pNoteTexList[(int)OrUiNoteTexBundler.eNOTE_ART.FLICK_UP]; break;
            case OrDef.eNOTE_TYPE.LONG_FLICK_DOWN:   pSpr = m_pVisualNoteTexBundler.pNoteTexList[(int)OrUiNoteTexBundler.eNOTE_ART.FLICK_DOWN]; break;
            case OrDef.eNOTE_TYPE.LONG_FLICK_LEFT:   pSpr = m_pVisualNoteTexBundler.pNoteTexList[(int)OrUiNoteTexBundler.eNOTE_ART.FLICK_LEFT]; break;
            case OrDef.eNOTE_TYPE.LONG_FLICK_RIGHT:  pSpr = m_pVisualNoteTexBundler.pNoteTexList[(int)OrUiNoteTexBundler.eNOTE_ART.FLICK_RIGHT]; break;
            case OrDef.eNOTE_TYPE.LONG_DOUBLE:       pSpr = m_pVisualNoteTexBundler.pNoteTexList[(int)OrUiNoteTexBundler.eNOTE_ART.DOUBLE]; break;
            case OrDef.eNOTE_TYPE.NORMAL:            pSpr = m_pVisualNoteTexBundler.pNoteTexList[(int)OrUiNoteTexBundler.eNOTE_ART.NORMAL]; break;
            case OrDef.eNOTE_TYPE.FLICK_UP:          pSpr = m_pVisualNoteTexBundler.pNoteTexList[(int)OrUiNoteTexBundler.eNOTE_ART.FLICK_UP]; break;
            case OrDef.eNOTE_TYPE.FLICK_DOWN:        pSpr = m_pVisualNoteTexBundler.pNoteTexList[(int)OrUiNoteTexBundler.eNOTE_ART.FLICK_DOWN]; break;
            case OrDef.eNOTE_TYPE.FLICK_LEFT:        pSpr = m_pVisualNoteTexBundler.pNoteTexList[(int)OrUiNoteTexBundler.eNOTE_ART.FLICK_LEFT]; break;
            case OrDef.eNOTE_TYPE.FLICK_RIGHT:       pSpr = m_pVisualNoteTexBundler.pNoteTexList[(int)OrUiNoteTexBundler.eNOTE_ART.FLICK_RIGHT]; break;
            case OrDef.eNOTE_TYPE.DOUBLE:            pSpr = m_pVisualNoteTexBundler.pNoteTexList[(int)OrUiNoteTexBundler.eNOTE_ART.DOUBLE]; break;
            }
        }
        // Only direct children named "icon" are updated; deeper descendants are not searched.
        for (int i = 0; i < eff.transform.childCount; i++) {
            if ("icon" == eff.transform.GetChild(i).name) {
                Image t = eff.transform.GetChild(i).GetComponent<Image>();
                if (null != t && null != pSpr) {
                    t.sprite = pSpr;
                }
            }
        }
    }

	/// <summary>
	/// Builds the judgment sound cue name. Flick takes priority over double, and only GREAT and
	/// PERFECT have fever variants. Other judgments, such as NONE or LOST, return an empty string.
	/// </summary>
	private string _GetSECueName( OrDef.eNOTE_JUDGE_TYPE eJudge, bool bFlick, bool bDouble, bool bFever )
	{
		string seCue = string.Empty;

		switch (eJudge) {
		case OrDef.eNOTE_JUDGE_TYPE.MISS:
			if( bFlick )  { seCue = "ui_live_01_flick_miss"; }
			else if( bDouble )  { seCue = "ui_live_01_dtap_miss"; }
			else        { seCue = "ui_live_01_stap_miss"; }
			break;
		case OrDef.eNOTE_JUDGE_TYPE.GOOD:
			if( bFlick )  { seCue = "ui_live_01_flick_good"; }
			else if( bDouble )  { seCue = "ui_live_01_dtap_good"; }
			else        { seCue = "ui_live_01_stap_good"; }
			break;
		case OrDef.eNOTE_JUDGE_TYPE.GREAT:
			if( bFever ) {
				if( bFlick )  { seCue = "ui_live_01_flick_great_fever"; }
				else if( bDouble )  { seCue = "ui_live_01_dtap_great_fever"; }
				else        { seCue = "ui_live_01_stap_great_fever"; }
			}
			else {
				if( bFlick )  { seCue = "ui_live_01_flick_great"; }
				else if( bDouble )  { seCue = "ui_live_01_dtap_great"; }
				else        { seCue = "ui_live_01_stap_great"; }
			}
			break;
		case OrDef.eNOTE_JUDGE_TYPE.PERFECT:
			if( bFever ) {
				if( bFlick )  { seCue = "ui_live_01_flick_perfect_fever"; }
				else if( bDouble )  { seCue = "ui_live_01_dtap_perfect_fever"; }
				else        { seCue = "ui_live_01_stap_perfect_fever"; }
			}
			else {
				if( bFlick )  { seCue = "ui_live_01_flick_perfect"; }
				else if( bDouble )  { seCue = "ui_live_01_dtap_perfect"; }
				else        { seCue = "ui_live_01_stap_perfect"; }
			}
			break;
		}
		return seCue;
	}

	private void _CallSE( HpAudioAcb pAcbDataSE )
	{
		//オプションの設定に従い、SEの生成要否を制御する。
		if( ! OmniRhythmManager.GetRhythmSeFlag() ) {
			return;
		}

		OmniRhythmModel	model = OmniRhythmManager.I.pTheModel;

		bool bFeverZone = ( OmniRhythmManager.I.sVoltageFever <= model.sVoltageGauge );

		// ノーツ演出の前方SEの発音チェック
		foreach( OrNote n in m_pTheNotes ) {
			// ＠ロスト済み
			if( OrDef.eNOTE_JUDGE_TYPE.LOST == n.eJudgeKeyOff ) {
				continue;
			}

			// ＠スライド
			if( n.IsSlideNote() ) {
				if( n.bPlayedSlideSE ) {
					continue;
				}
				
				// ＠判定ライン付近かつ判定済み
				long timing = n.lKeyOn - model.lNowSample;
				// The window runs from the GOOD range before key-on up to, but not including, the
				// PERFECT range after it. Example: with GOOD 3000 and PERFECT 1000, timings from
				// -3000 to 999 qualify.
				bool bTrgJudgePosPlaySE = ( -OmniRhythmManager.GetJudgeRangeGood() <= timing && timing < OmniRhythmManager.GetJudgeRangePerfect() );
				if( bTrgJudgePosPlaySE && OrDef.eNOTE_JUDGE_TYPE.NONE != n.eJudgeKeyOff ) {
					n.bPlayedSlideSE = true;
					// The cue is chosen from the note's key-off judgment, with flick and double
					// both forced off.
					string seCue = _GetSECueName( n.eJudgeKeyOff, false, false, bFeverZone );
					HpAudioManager.PlaySe( pAcbDataSE, seCue );
					
					//SLIDEノーツはループSEを別に効かせるので放送
					OrRhythmView.RegisterAndPlaySE_ForSLIDE( n );
				}
			}
		}

		//判定SE２種類の再生

		if( OrDef.eNOTE_JUDGE_TYPE.NONE != model.GetNowJudge(m_sLaneId)
			&&
			OrDef.eNOTE_JUDGE_TYPE.LOST != model.GetNowJudge(m_sLaneId) ) {
			OrNote pTarget = OmniRhythmManager.GetTargetNote( m_sLaneId );

			if( pTarget != null ) {

				//スライドループSE停止を要請
				if( pTarget.bStopSlideSE ) {
					// bStopSlideSE is set by an earlier slide note (below), so stopping the slide
					// loop is put off until the note that ends the chain is judged.
					OrRhythmView.StopSE_ForSLIDE( pTarget );
				}

				// ＠スライド終点の発音はこちら
				if( pTarget.IsSlideTail() ) {
					string seCue = _GetSECueName( pTarget.eJudgeKeyOff, false, false, bFeverZone );
					HpAudioManager.PlaySe( pAcbDataSE, seCue );

				    //★スライド中間はループSE停止トリガを管理
				} else if( pTarget.IsSlideNote() ) {
					OrNote pNext = pTarget.pNextNote_SLIDE;
					
					if( pNext != null ) {
						// ≪次が終点 or チェイン止め場所でトレースループSEを止める≫
						if( pNext.IsSlideTail() || ! pNext.IsSlideNote(true) ) {
							pNext.bStopSlideSE = true;
						}
					}
				}

			}
		}

		//【押しっぱSE】
		if( model.GetNowHoldingNote( m_sLaneId ) != null ) {
			if( null == m_pHoldLoopSE ) {
				m_pHoldLoopSE = HpAudioManager.PlaySe( pAcbDataSE, "ui_live_01_longtap_st_loop", true, false, 0.0f );
			}
		}
		else {
			// When the hold ends, the loop is stopped at once and its object destroyed, the same
			// teardown Destroy uses.
			if( null != m_pHoldLoopSE ) {
				//ループSEを停止
				HpAudioManager.StopSe( m_pHoldLoopSE, 0.0f );
				GameObject.Destroy( m_pHoldLoopSE.gameObject );
				m_pHoldLoopSE = null;
			}
		}

		//【判定SE】
		//MISS以外はここで鳴らす
		if( OrDef.eNOTE_JUDGE_TYPE.NONE != model.GetNowJudge(m_sLaneId)
			&&
			OrDef.eNOTE_JUDGE_TYPE.LOST != model.GetNowJudge(m_sLaneId) ) {
			
			bool bFlick = false;
			OrNote pNowNote = OmniRhythmManager.GetTargetNote( m_sLaneId );
			if( pNowNote != null ) {
				// Types before LONG_NORMAL count as flick when they fall between FLICK_UP and
				// FLICK_RIGHT. Long types count as flick only after their key-off is judged and
				// only for LONG_FLICK_UP to LONG_FLICK_RIGHT, so a long flick's key-on uses the
				// tap sound.
				if( pNowNote.eType < OrDef.eNOTE_TYPE.LONG_NORMAL ) {
					bFlick = OrDef.eNOTE_TYPE.FLICK_UP <= pNowNote.eType && pNowNote.eType <= OrDef.eNOTE_TYPE.FLICK_RIGHT;
				}else {
					if( OrDef.eNOTE_JUDGE_TYPE.NONE == pNowNote.eJudgeKeyOff ) {
						bFlick = false;
					}else {
						bFlick = OrDef.eNOTE_TYPE.LONG_FLICK_UP <= pNowNote.eType && pNowNote.eType <= OrDef.eNOTE_TYPE.LONG_FLICK_RIGHT;
					}
				}

				// Double covers both DOUBLE and LONG_DOUBLE, while TRIPLE and the flick doubles
				// use the single-tap cues unless flick applies.
				bool bDouble = pNowNote.eType == OrDef.eNOTE_TYPE.DOUBLE || OrDef.eNOTE_TYPE.LONG_DOUBLE == pNowNote.eType;

				string seCue = _GetSECueName( model.GetNowJudge(m_sLaneId), bFlick, bDouble, bFeverZone );

				//ループ発音のあるタイプは判定SEに含まれないので、スキップ
				if( ! pNowNote.IsSlideNote(true) ) {
					HpAudioManager.PlaySe( pAcbDataSE, seCue );
				}
			}
		}
		
		//【判定なしとなる失敗】

		if( model.GetNowJudge(m_sLaneId) == OrDef.eNOTE_JUDGE_TYPE.LOST ) {
			OrNote pTarget = OmniRhythmManager.GetTargetNote( m_sLaneId );

			if( pTarget != null ) {

                // スライド系ノーツの場合はループSEを停止する
                if (pTarget.IsSlideNote(true)) {
                    OrRhythmView.StopSE_ForSLIDE(pTarget);
                }
            }

		}

	}
}
