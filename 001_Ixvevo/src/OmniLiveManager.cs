/*
 * Runs a live stage show as a scene-wide singleton. StartLive loads and instantiates the manager
 * prefab when no instance exists, and Awake then sets I. It calls _Init, which fixes the frame
 * rate, builds controllers for the camera, the render-target camera, the characters, the stage
 * pieces, the floor circles and the particle effects, starts every animation at the given start
 * time and forces one update pass. Once m_bIsInitialized is set, Update advances a live clock
 * converted at 30 or 60 fps, drives the command timeline, characters and camera, and steps a MAIN,
 * OUTRO_INIT, OUTRO, END flow that plays the center character's outro once the clock reaches the
 * longest camera or dance animation. Each frame the characters' perform states are merged into one
 * state, and when it changes, registered movers are sent to or brought back from a performance
 * position. Static methods give other code the clock and the state, and let it start, stop or
 * rewind performances.
 */
using UnityEngine;
using System.Collections.Generic;

public class OmniLiveManager : MonoBehaviour
{
	//=============================================================================
	// [public]
	//=============================================================================
	[HideInInspector]
	public bool isPaused = false;
	/// <summary>
	/// Handed to the camera controller and the frustum board in _Init, and returned by
	/// GetLiveCamera.
	/// </summary>
	public Camera theMainCamera = null;
	/// <summary>
	/// Passed only to the BASE stage controllers in _Init, and returned by GetLiveLight.
	/// </summary>
	public Light theMainLight = null;
	/// <summary>
	/// Focus target for the camera controller's depth-of-field setup, which _Init skips on low
	/// hardware specs.
	/// </summary>
	public Transform cameraDofFocus = null;
	public Shader shaderForBackscreen = null;

	/// <summary>
	/// The render-target controller is only built when both cameraRenderTarget and cameraFilter are
	/// assigned; SCREEN stage pieces take their render textures from that controller.
	/// </summary>
	public Camera cameraRenderTarget = null;
	public Camera cameraFilter = null;

	/// <summary>
	/// Passed into the render-target controller's Init together with the two cameras.
	/// </summary>
	public Texture2D textureFilter = null;
	public Material matFilter = null;

	/// <summary>
	/// Parents used by _Init: characters and floor circles go under rootCHARA, stage prefabs under
	/// rootSTAGE, the camera prefab and frustum board under rootCAMERA, the two effect containers
	/// under rootFX, and performance cuts under rootPERFORMANCE.
	/// </summary>
	public GameObject rootCHARA = null;
	public GameObject rootSTAGE = null;
	public GameObject rootCAMERA = null;
	/// <summary>
	/// Activated in _Init and handed to the render-target controller as its parent transform.
	/// </summary>
	public GameObject rootRENDERTARGET = null;
	public GameObject rootFX = null;
	public GameObject rootPERFORMANCE = null;

	public Material matShadow = null;
	public Material matFloorCircle = null;

	/// <summary>
	/// Particle sources for the circling and falling effect controllers that _Init creates on new
	/// containers.
	/// </summary>
	public OlFloorCirclingFXParticle particleCirclingFX = null;
	public ParticleSystem particleFallingFX = null;

	//=============================================================================
	// [private]
	//=============================================================================
	private bool m_bIsInitialized		= false;
	/// <summary>
	/// Sets both the target frame rate fixed in _Init and the fps used to convert the live clock.
	/// It comes from the spec mode when that is one of the four 30/60 modes, and from the init
	/// parameter otherwise.
	/// </summary>
	private bool m_bFixToFps30		= false;
	/// <summary>
	/// Saved in _Init before the frame rate is fixed, and put back by _ResetFps in OnDestroy.
	/// </summary>
	private int m_sOriginalVSync		= 0;
	private int m_sOriginalFps		= 0;
	/// <summary>
	/// Time scale in effect when _Init ran; _ProcessPause restores it whenever the live is not
	/// paused.
	/// </summary>
	private float m_fOriginalTimeScale = 1.0f;
	/// <summary>
	/// Set true near the end of _Init; the clock in _MainUpdate only advances while it is true.
	/// </summary>
	private bool m_bLivePlay			= false;
	/// <summary>
	/// Raw sum of frame times. m_fLiveTime is its converted copy and is what GetLiveTime returns,
	/// so each frame adds deltaTime to the unconverted value.
	/// </summary>
	private float m_fLiveTimeAnalog			= 0.0f;
	private float m_fLiveTime				= 0.0f;
	/// <summary>
	/// Length of the live. It starts as the camera animation's duration and is raised to the
	/// longest dance animation; the MAIN flow ends once the clock reaches it.
	/// </summary>
	private float m_fLiveDuration		= 0.0f;
	/// <summary>
	/// Current step of the MAIN, OUTRO_INIT, OUTRO, END sequence advanced by _ProcessFlow;
	/// _ForceSetLiveTime puts it back to MAIN.
	/// </summary>
	private eFLOW m_eFlow = eFLOW.MAIN;
	
	/// <summary>
	/// Null when no camera prefab is given. Update and the performance steps check for null before
	/// calling it.
	/// </summary>
	private OlCameraControllerEx m_pControlCamera = null;
	private OlCameraControllerRT m_pControlCameraRT = null;
	/// <summary>
	/// One entry per character prefab slot. Null is kept for a missing prefab, so index i lines up
	/// with charaPosList, the motion and performance lists, and m_sCharaIdPerforming.
	/// </summary>
	private List<OlModelController> m_pControlModels = new List<OlModelController>();
	/// <summary>
	/// One list of stage controllers per OlDef.eSTAGETYPE. The array slots stay null until _Init
	/// fills them, so nothing may walk them earlier.
	/// </summary>
	private List<OlStageControllerBase>[] m_pControlStages = new List<OlStageControllerBase>[(int)OlDef.eSTAGETYPE.MAX];
	/// <summary>
	/// One circle per character position, created even for slots without a character.
	/// </summary>
	private List<OlFloorControllerCircle> m_pControlFloorCirc = new List<OlFloorControllerCircle>();
	/// <summary>
	/// Effect controllers created in _Init; _ForceSetLiveTime fades and stops them when a
	/// performance command is restored.
	/// </summary>
	private OlFloorControllerCirclingFX m_pControlFloorCirclingFX = null;
	private OlEffectControllerFallingFX m_pControlFallingFX = null;
	private bool m_bCharaPosFlipped = false;

	/// <summary>
	/// Created in _Init before the performance cuts, since every cut receives this pointer.
	/// </summary>
	private OlFrustumBoard m_pFrustumBoard = null;

	/// <summary>
	/// Every OlParticleStartHack found under the stage controllers. They are set to the start time
	/// in _Init and to the new time in _ForceSetLiveTime.
	/// </summary>
	private List<OlParticleStartHack> m_pParticleHacks = new List<OlParticleStartHack>();

	/// <summary>
	/// Objects that get moved during a performance, grouped by eMOVERTYPE. _ProcessPerformanceMode
	/// moves the STAGE_FX and CHARA groups, while the CAM group is only registered.
	/// </summary>
	private List<OlMover>[] m_pObjMovers = new List<OlMover>[(int)eMOVERTYPE.MAX];

	//-----------------------------------------------------------------------------
	// パフォーマンス
	//-----------------------------------------------------------------------------
	private OlDef.ePERFORMSTATE m_ePerformStateNow	= OlDef.ePERFORMSTATE.DANCE;
	/// <summary>
	/// Starts at MAX so it differs from any real state. _ProcessPerformanceMode compares against it
	/// so that it only reacts on the frame the state changes.
	/// </summary>
	private OlDef.ePERFORMSTATE m_ePerformStatePrev	= OlDef.ePERFORMSTATE.MAX;
	/// <summary>
	/// Index of a character whose perform state is not DANCE, or -1. _UpdatePerformState sets it,
	/// and only _ProcessPerformanceMode clears it, when it sees the return to DANCE.
	/// </summary>
	private int m_sCharaIdPerforming					= -1;

	//-----------------------------------------------------------------------------
	// イントロ用の2Dエフェクト
	//-----------------------------------------------------------------------------
	Ol2DEffect m_pEffect2D_INTRO = null;

	//-----------------------------------------------------------------------------
	// その他
	//-----------------------------------------------------------------------------
	OlDef.eSPEC_MODE m_eHwSpecMode = OlDef.eSPEC_MODE.FULL_60;

	//=============================================================================
	// [static]
	//=============================================================================
	public static OmniLiveManager I = null; // Instance

	//=============================================================================
	// [public]
	//=============================================================================
	public enum eFLOW {
		/// <summary>
		/// MAIN plays the live; OUTRO_INIT lasts a single frame to start the outro; OUTRO waits for
		/// the outro cut to end; END is final and makes IsEnd return true.
		/// </summary>
		MAIN = 0,
		OUTRO_INIT,
		OUTRO,
		END
	};

	//=============================================================================
    // [Function] Awake
    //=============================================================================
    public void Awake()
	{
		// Set here so that StartLive can call _Init right after Instantiate on the loaded prefab,
		// because Unity runs Awake during Instantiate for an active object.
		I = this;
	}
	
	//=============================================================================
	// [Function] OnDestroy
	//=============================================================================
	public void OnDestroy()
	{
		// Stops any running performance on each character before the manager goes away.
		for(int i = 0; i < m_pControlModels.Count; i++)
		{
			if(m_pControlModels[i] != null)
			{
				m_pControlModels[i].StopPerformance(true);
			}
		}

		// Restores the saved vSync and frame rate and sets the time scale back to 1, undoing both
		// _Init and any pause.
		_ResetFps();

		m_bIsInitialized = false;
		I = null;

		// Puts the shared debug mode back to ALL, which is also StartLive's default.
		OlDebug.s_IsDebug = OlDebug.eDEBUGTYPE.ALL;
	}
	
	//=============================================================================
	// [Function] Start
	//=============================================================================
	public void Start()
	{
	}

	//=============================================================================
	// [Function] Update
	//=============================================================================
	public void Update()
	{
		// Nothing runs until _Init has finished, because the mover and stage lists it walks are
		// only created there.
		if(m_bIsInitialized == false)
			return;

		_ProcessPause();
		// In MAIN this advances the clock and the command timeline; in the outro steps it starts
		// or waits for the outro cut.
		_ProcessFlow();

		_IntroUpdateFX2D();

		// Characters update before the state merge, so any state change made in their own update
		// is seen by _UpdatePerformState in the same frame.
		for(int i = 0; i < m_pControlModels.Count; i++)
		{
			if(m_pControlModels[i] != null)
			{
				m_pControlModels[i].MainUpdate();
			}
		}

		// パフォーマンスの状態チェック(SetPerformStateの直後に使わないとだめゝ)
		_UpdatePerformState();
		// The merge, the camera update and the performance handling run in this order;
		// _UpdatePerformanceStateImmediately repeats the same three steps in the same order.
		if(m_pControlCamera != null) m_pControlCamera.MainUpdate();
		_ProcessPerformanceMode();
	}

	//=============================================================================
	// [Function] _ProcessFlow
	//=============================================================================
	private void _ProcessFlow()
	{
		if(m_eFlow == eFLOW.MAIN)
		{
			// Liveを終了させる状態を作る
			if(m_fLiveTime >= m_fLiveDuration && GetPerformState() == OlDef.ePERFORMSTATE.DANCE)
			{
				// The outro waits while any character is out of DANCE. For example, with a 120 s
				// duration and a skill cut still playing when the clock reaches 120 s, the flow
				// stays in MAIN until the cut returns to DANCE.
				m_eFlow = eFLOW.OUTRO_INIT;
			}
			// _MainUpdate still runs on the frame the switch happens, so the clock and the
			// commands get one last update.
			_MainUpdate();
		}
		else if(m_eFlow == eFLOW.OUTRO_INIT)
		{
			// Runs exactly once, because the flow leaves OUTRO_INIT in the same frame.
			_OutroInit();
			m_eFlow = eFLOW.OUTRO;
		}
		else if(m_eFlow == eFLOW.OUTRO)
		{
			// ダメだったら終わる
			bool bOutroEnd = _OutroUpdate();
			if(bOutroEnd == true)
			{
				// END does no further work; IsEnd reports it to callers.
				m_eFlow = eFLOW.END;
			}
		}
		else if(m_eFlow == eFLOW.END)
		{
		}
	}

	//=============================================================================
	// [Function] _ComputeLiveTimeDigital
	//
	//		最適化したlivetimeを計算
	//
	//=============================================================================
	private float _ComputeLiveTimeDigital(float fTimeAnalog)
	{
		// Uses 60 unless the live is fixed to 30, so the conversion matches the target frame rate
		// that _Init set.
		float fOptFps	= (m_bFixToFps30 == true) ? 30.0f : 60.0f;
		float fResult	= OlDef.DigitalizeTimeByFps(fTimeAnalog, fOptFps);
		return fResult;
	}

	//=============================================================================
	// [Function] _MainUpdate
	//=============================================================================
	private void _MainUpdate()
	{
		if(m_bLivePlay == true)
		{
			// Below the duration, this frame's deltaTime is added to the raw time and the sum
			// converted. A pause sets Time.timeScale to 0, which makes deltaTime 0 and stops the
			// clock.
			if(m_fLiveTime < m_fLiveDuration)
			{
				m_fLiveTimeAnalog += Time.deltaTime;
				m_fLiveTime = _ComputeLiveTimeDigital(m_fLiveTimeAnalog);
			}
			else
			{
				// Once reached, the clock is pinned to the exact duration, which keeps the end
				// test in _ProcessFlow true.
				m_fLiveTime = m_fLiveDuration;
			}
		}

		if(OlCommandManager.I != null)
		{
			// Frame updates only reach the command timeline from here, so it advances only in the
			// MAIN flow; _Init and _ForceSetLiveTime also call it directly.
			OlCommandManager.I.MainUpdate();
		}
	}

	//=============================================================================
	// [Function] _UpdatePerformState
	//
	//		パフォーマンスのステートの更新
	//		オールdanceならdanceのステートにそれ以外なら
	//		ダンス以外で一番優先度の高いステートに切り替える
	//
	//=============================================================================
	private void _UpdatePerformState()
	{
		// Defaults to DANCE. Every non-DANCE character overrides it, so the last such index wins:
		// if characters 1 and 3 are both out of DANCE, index 3 and its state are kept.
		OlDef.ePERFORMSTATE ePerformState = OlDef.ePERFORMSTATE.DANCE;

		for(int i = 0; i < m_pControlModels.Count; i++)
		{
			if(m_pControlModels[i] != null)
			{
				if(m_pControlModels[i].GetPerformState() != OlDef.ePERFORMSTATE.DANCE)
				{
					// Only written when a non-null, non-DANCE character is found. A frame where
					// all characters dance leaves the old index in place for
					// _ProcessPerformanceMode to see and clear.
					m_sCharaIdPerforming = i;
					ePerformState = m_pControlModels[i].GetPerformState();	
				}
			}
		}

		// Written every frame, so a value set through InternalSetPerformState from elsewhere only
		// lasts until the next merge.
		InternalSetPerformState(ePerformState);
	}

	//=============================================================================
	// [Function] _ProcessPerformanceMode
	//
	//		パフォーマンスの演出の調整
	//		カットのbool値から各演出の発動を調整。
	//
	//=============================================================================
	private void _ProcessPerformanceMode()
	{
		// Relies on the mover lists from _Init; both callers only run once m_bIsInitialized is
		// true.
		OlDef.ePERFORMSTATE ePerformStateNow	= GetPerformState();
		
		List<OlMover> pMoversStage		= m_pObjMovers[(int)eMOVERTYPE.STAGE_FX];
		List<OlMover> pMoversChara		= m_pObjMovers[(int)eMOVERTYPE.CHARA];

			// Acts only while a performer is recorded. After the return to DANCE clears it, later
			// calls only update m_ePerformStatePrev.
			if(m_sCharaIdPerforming >= 0)
			{
				// The recorded index always holds a non-null controller, because
				// _UpdatePerformState only records non-null entries.
				OlModelController pCharaActive	= m_pControlModels[m_sCharaIdPerforming];
				OlPerformanceCut pCutActive		= pCharaActive.GetActivePerformanceCut();
				OlKizunaCut		 pKizunaCutACtive = pCharaActive.GetActiveKizunaCut();

				// Both flags come from the active performance cut, or from the KIZUNA cut when no
				// performance cut is active, and in that case other characters are always hidden.
				// With neither cut active, nothing is moved.
				bool bHideStagesEtc		= false;
				bool bHideOtherCharas	= false;
				if(pCutActive != null)
				{
					bHideStagesEtc	= pCutActive.bHideStagesEtc;
					bHideOtherCharas	= pCutActive.bHideOtherCharas;
				}
				//Kizunaカットに入ったら別の処理を通す
				else if (pKizunaCutACtive != null)
				{
					bHideStagesEtc	= pKizunaCutACtive.bHideStagesEtc;
					bHideOtherCharas	= true;
				}

				//Danceステートに戻ったときは、とりあえず再配置
				if(ePerformStateNow == OlDef.ePERFORMSTATE.DANCE)
				{
					// On the first DANCE frame, the flags are read from whatever cut the character
					// still reports, moved objects are put back with ResetPos, and the performer
					// index is cleared so later frames skip this block.
					if(ePerformStateNow	!= m_ePerformStatePrev)
					{
						if(bHideStagesEtc == true)
						{
							for(int i = 0; i < pMoversStage.Count; i++)
							{	
								pMoversStage[i].ResetPos();
							}
						}

						if(bHideOtherCharas == true)
						{
							for(int i = 0; i < pMoversChara.Count; i++)
							{
								// The performing character stays where it is; only the other
								// registered characters are moved.
								if(pMoversChara[i].gameObject != pCharaActive.gameObject)
								{
									pMoversChara[i].ResetPos();

									OlModelController pModelController = pMoversChara[i].GetComponent<OlModelController>();
									// Characters that are back in place get their shadows on the
									// constant floor height mode again.
									pModelController.GetShadowComponent().SetYPosMode(OlModelShadow.eYPOS_MODE.CONST_FLOOR, true);
								}
							}
						}

						m_sCharaIdPerforming = -1;
					}
				}
				//それ以外ステートの場合
				else
				{
					// On the first frame of a non-DANCE state, stage pieces and the other
					// characters are sent with SetPos to OlDef.s_PERFORMANCE_POS.
					if(ePerformStateNow	!= m_ePerformStatePrev)
					{
						if(bHideStagesEtc == true)
						{
							for(int i = 0; i < pMoversStage.Count; i++)
							{	
								pMoversStage[i].SetPos(OlDef.s_PERFORMANCE_POS, true, false);
							}
						}
						
						if(bHideOtherCharas == true)
						{
							for(int i = 0; i < pMoversChara.Count; i++)
							{
								if(pMoversChara[i].gameObject != pCharaActive.gameObject)
								{
									pMoversChara[i].SetPos(OlDef.s_PERFORMANCE_POS, true, false);

									OlModelController pModelController = pMoversChara[i].GetComponent<OlModelController>();
									// Shadows of the moved characters switch to following a bone.
									pModelController.GetShadowComponent().SetYPosMode(OlModelShadow.eYPOS_MODE.FOLLOW_BONE, true);
								}
							}
						}
					}
				}
				//Kizunaカットのタイムラインを毎ループごと実行する
				if (pKizunaCutACtive != null)
				{
					// Unlike the repositioning, which happens only on a state change, the KIZUNA
					// cut's timeline is stepped on every call while it is active.
					pKizunaCutACtive.MainUpdate();
				}
			}

		// Stored on every call, so the next call only reacts to a further change.
		m_ePerformStatePrev = GetPerformState();
	}

	//=============================================================================
	// [Function] _ErrorCheck
	//=============================================================================
	private void _ErrorCheck()
	{
	}

	//=============================================================================
	// [Function] _ProcessPause
	//=============================================================================
	private void _ProcessPause()
	{
		if(isPaused == true)
		{
			// A time scale of 0 makes deltaTime 0, which halts the live clock in _MainUpdate and
			// anything else scaled by time.
			Time.timeScale = 0.0f;
		}
		else
		{
			// Unpausing restores the scale captured in _Init rather than 1.
			Time.timeScale = m_fOriginalTimeScale;
		}
	}
	
	//=============================================================================
	// [Function] _FixFps
	//=============================================================================
	private void _FixFps(int sFPS = 30)
	{
		// vSync is switched off so that targetFrameRate is what governs the frame rate.
		QualitySettings.vSyncCount = 0;
		Application.targetFrameRate = sFPS;
	}
	
	//=============================================================================
	// [Function] _ResetFps
	//=============================================================================
	private void _ResetFps()
	{
		// Puts back what _Init saved. The time scale is set to 1, not to the value kept in
		// m_fOriginalTimeScale.
		QualitySettings.vSyncCount		= m_sOriginalVSync;
		Application.targetFrameRate		= m_sOriginalFps;
		Time.timeScale = 1.0f;
	}

	//=============================================================================
	// [Function] _AddRegisterMover
	//
	//		mover登録しておく
	//
	//=============================================================================
	private void _AddRegisterMover(GameObject pObj, eMOVERTYPE eType)
	{
		// OlDef.GameObjectAddComponent supplies the OlMover. The list for eType must already
		// exist, so this only works after _Init has created the mover lists.
		OlMover pMover = OlDef.GameObjectAddComponent<OlMover>(pObj);

		m_pObjMovers[(int)eType].Add(pMover);
	}

	//=============================================================================
	// [Function] _InitPerformanceCut
	//
	//		CharaDataから読みだしたファイルの初期化
	//
	//=============================================================================
	private void _InitPerformanceCut(List<OlPerformanceCut> pCuts)
	{
		// A null list, such as a character with no outro cuts, is skipped.
		if(pCuts != null)
		{
			for(int i = 0; i < pCuts.Count; i++)
			{
				// With worldPositionStays false, the cut keeps its local position, rotation and
				// scale, now relative to rootPERFORMANCE.
				pCuts[i].transform.SetParent(rootPERFORMANCE.transform, false);
				pCuts[i].SetFrustumBoardPointer(m_pFrustumBoard);
				// Every cut starts inactive until a performance plays it.
				pCuts[i].SetActive(false);
			}
		}
	}
		
	//=============================================================================
	// [Function] _InitKizunaCut
	//
	//		CharaDataから読みだしたファイルの初期化 KIZUNA用
	//
	//=============================================================================
	private void _InitKizunaCut(OlKizunaCut pCut)
	{
		// Gives the single KIZUNA cut the same setup that _InitPerformanceCut gives each
		// performance cut.
		if(pCut != null)
		{
			pCut.transform.SetParent(rootPERFORMANCE.transform,false);
			pCut.SetFrustumBoardPointer(m_pFrustumBoard);
			pCut.SetActive(false);
		}
	}

	//=============================================================================
	// [Function] _Init
	//=============================================================================
	private void _Init(OmniLiveInitParam pInitParam, OlDef.eSPEC_MODE eSpecMode, float fStartTime, OlDebug.eDEBUGTYPE eDebugMode, OlOptionalParam pOptionalParam)
	{
		// エラーチェック
		_ErrorCheck();

		//-----------------------------------------------------------------------------
		// 機種チェック
		//-----------------------------------------------------------------------------
		m_eHwSpecMode = eSpecMode;
		
		// The spec mode decides FixToFps30: the two _60 modes clear it and the two _30 modes set
		// it, while any other mode keeps the value passed in.
		if(eSpecMode == OlDef.eSPEC_MODE.FULL_60 || eSpecMode == OlDef.eSPEC_MODE.LOW_60)
		{
			pInitParam.FixToFps30 = false;
		}
		else if(eSpecMode == OlDef.eSPEC_MODE.FULL_30 || eSpecMode == OlDef.eSPEC_MODE.LOW_30)
		{
			pInitParam.FixToFps30 = true;
		}

		//-----------------------------------------------------------------------------
		// TimeScale調整
		//-----------------------------------------------------------------------------
		m_fOriginalTimeScale = Time.timeScale;

		//-----------------------------------------------------------------------------
		// FPS固定
		//-----------------------------------------------------------------------------
		m_bFixToFps30 = pInitParam.FixToFps30;

		// Saved before _FixFps changes them, so that _ResetFps can restore them on destroy.
		m_sOriginalVSync = QualitySettings.vSyncCount;
		m_sOriginalFps = Application.targetFrameRate;

		if(m_bFixToFps30 == true)
		{
			// For example, LOW_30 gives FixToFps30 true, a 30 fps target, and a live clock
			// converted at 30.
			_FixFps(30);
		}
		else
		{
			_FixFps(60);
		}

		//-----------------------------------------------------------------------------
		// ローカル変数初期化
		//-----------------------------------------------------------------------------
		for(int i = 0; i < m_pObjMovers.Length; i++)
		{
			// Must run before any _AddRegisterMover call below, since each call adds to one of
			// these lists.
			m_pObjMovers[i] = new List<OlMover>();
		}

		//-----------------------------------------------------------------------------
		// その他変数初期化
		//-----------------------------------------------------------------------------
		OlDef.s_FLOOR_YHEIGHT = pInitParam.floorYHeight;

		//-----------------------------------------------------------------------------
		// Initializing
		//-----------------------------------------------------------------------------

		// カメラ演出を行う時用に有効化しておく
		rootRENDERTARGET.SetActive(true);

		// カメラ追従生成
		if(pInitParam.cameraPrefab != null)
		{
			Animation pAnimation = pInitParam.cameraPrefab;
			if(pAnimation != null)
			{
				// An empty bone name falls back to OlDef.s_CAMERABONENAME.
				string strAimTargetBone = (pInitParam.cameraBoneName != string.Empty) ? pInitParam.cameraBoneName : OlDef.s_CAMERABONENAME;
				m_pControlCamera = OlCameraControllerEx.CreateCameraController_ByCamPosOnly(theMainCamera, pAnimation, strAimTargetBone);

				// Parented under rootCAMERA with its local transform kept.
				pInitParam.cameraPrefab.transform.SetParent(rootCAMERA.transform, false);

				// 一番長いアニメーションで
				m_fLiveDuration = m_pControlCamera.GetCameraAnimDigital().GetActiveAnimDuration();

				// mover登録
				_AddRegisterMover(m_pControlCamera.gameObject, eMOVERTYPE.CAM);
			}
		}

		// Depth of field is only set up when a camera controller exists and the hardware spec is
		// not low.
		if(m_pControlCamera != null)
		{
			// ローハードは演出しない.
			if(OlDef.IsHardwareSpec_LOW() == false)
			{
				m_pControlCamera.InitCameraFx_DOF(cameraDofFocus);
			}
		}

		// RenderTarget登場の処理
		if(cameraRenderTarget !=  null && cameraFilter != null)
		{
			// The render-target controller is added as a component on the render-target camera
			// itself and started in STATIC mode.
			m_pControlCameraRT = cameraRenderTarget.gameObject.AddComponent<OlCameraControllerRT>();

			// DOFする時に、FILTERをかけると処理落ちするので、エフェクトは今のところoff
			Animation pAnimation = pInitParam.backScreen_CameraAnim;
			m_pControlCameraRT.Init(cameraRenderTarget, cameraFilter, OlCameraControllerRT.eMODE.STATIC, 
									pInitParam.backScreen_FX, pInitParam.backScreen_LowTex, 
									textureFilter, rootRENDERTARGET.transform, pAnimation, OlDef.s_CAMERABONENAME);
		}

		// キャラクタ生成(nullでもポジションは移動する)
		m_pControlModels.Clear();

		//キャラクタの位置が逆の状態であれば反転させる(リアル・フィルター配置用)
		if(pInitParam.flipCharaPos == true)
		{
			// Reversing swaps mirrored slots, so [L, C, R] becomes [R, C, L]. Everything below,
			// including the floor circles and the circling effect, uses the reversed list.
			List<Vector3> pCharaPosList_FLIPPED = new List<Vector3>();
			for(int i = pInitParam.charaPosList.Count - 1; i >= 0; i--)
			{
				pCharaPosList_FLIPPED.Add(pInitParam.charaPosList[i]);
			}

			pInitParam.charaPosList = pCharaPosList_FLIPPED;
		}
		// Kept so that IsCharaPosFlipped can report it later.
		m_bCharaPosFlipped = pInitParam.flipCharaPos;

		// The loop runs over charaPrefab, and the same index is used in charaSkeletonScale,
		// charaHeightScale and charaPosList, so those lists must be at least as long.
		for(int i = 0; i < pInitParam.charaPrefab.Count; i++)
		{
			if(pInitParam.charaPrefab[i] != null)
			{
				// The shadow is created and initialised first, because the controller is built
				// with it.
				OlModelShadow pShadow = OlDef.GameObjectAddComponent<OlModelShadow>(pInitParam.charaPrefab[i]);
				pShadow.Init(	pInitParam.charaPrefab[i], 
								pInitParam.charaFootLBoneName, 
								pInitParam.charaFootRBoneName, 
								OlDef.s_MODELSHADOW_YHEIGHT(),
								OlDef.s_MODELSHADOW_QUADSCALE);

				OlModelController pController = OlModelController.Create(	pInitParam.charaSkeletonScale[i],
																			pInitParam.charaHeightScale[i],
																			pInitParam.charaPrefab[i],
																			pShadow);
				
				m_pControlModels.Add(pController);

				// ポジションを設定
				pController.transform.position = pInitParam.charaPosList[i];

				pController.transform.SetParent(rootCHARA.transform, false);

				// 正規化した場所を取っておく
				pController.SetBasePosition(pInitParam.charaPosList[i]);

				// mover登録
				_AddRegisterMover(pController.gameObject, eMOVERTYPE.CHARA);
			}
			else
			{
				// A null placeholder keeps indices aligned with the other per-character lists.
				m_pControlModels.Add(null); // ダミー
			}
		}

		// ステージ演出生成
		for(int i = 0; i < m_pControlStages.Length; i++)
		{
			// Every stage type gets an empty list even without prefabs, so later loops and
			// InternalGetStageControllers can walk every slot.
			m_pControlStages[i] = new List<OlStageControllerBase>();
		}

		// BASE
		if(pInitParam.stagePrefab_BASE.Count > 0)
		{
			// BASE decorations are only set up when at least one BASE prefab exists; every other
			// type handles its prefab and decoration lists independently.
			for(int i = 0; i < pInitParam.stagePrefab_BASE.Count; i++)
			{
				// Each stage object is reparented, given its controller, started at fStartTime,
				// filed under its stage type and registered as a STAGE_FX mover; the same pattern
				// repeats for every type below.
				GameObject pNew = pInitParam.stagePrefab_BASE[i];
				pNew.transform.SetParent(rootSTAGE.transform, false);

				OlStageControllerStandard pController = OlDef.GameObjectAddComponent<OlStageControllerStandard>(pNew);
				
				// The BASE controllers are the only ones that receive the main light.
				pController.Init(pNew, theMainLight);
				pController.PlayAnim(fStartTime);
				m_pControlStages[(int)OlDef.eSTAGETYPE.BASE].Add(pController);

				// mover登録
				_AddRegisterMover(pController.gameObject, eMOVERTYPE.STAGE_FX);
			}

			for(int i = 0; i < pInitParam.stageDeco_BASE.Count; i++)
			{
				GameObject pNew = pInitParam.stageDeco_BASE[i];
				pNew.transform.SetParent(rootSTAGE.transform, false);

				OlStageControllerStandard pController = OlDef.GameObjectAddComponent<OlStageControllerStandard>(pNew);
				
				pController.Init(pNew, theMainLight);
				pController.PlayAnim(fStartTime);
				m_pControlStages[(int)OlDef.eSTAGETYPE.BASE].Add(pController);

				// mover登録
				_AddRegisterMover(pController.gameObject, eMOVERTYPE.STAGE_FX);
			}
		}
	
		// LIGHT
		for(int i = 0; i < pInitParam.stagePrefab_LIGHT.Count; i++)
		{
			GameObject pNew = pInitParam.stagePrefab_LIGHT[i];
			pNew.transform.SetParent(rootSTAGE.transform, false);

			OlStageControllerLight pController = OlDef.GameObjectAddComponent<OlStageControllerLight>(pNew);
			
			pController.Init(pNew);
			pController.PlayAnim(fStartTime);
			m_pControlStages[(int)OlDef.eSTAGETYPE.NORMAL_LIGHT].Add(pController);

			// mover登録
			_AddRegisterMover(pController.gameObject, eMOVERTYPE.STAGE_FX);
		}

		for(int i = 0; i < pInitParam.stageDeco_LIGHT.Count; i++)
		{
			GameObject pNew = pInitParam.stageDeco_LIGHT[i];
			pNew.transform.SetParent(rootSTAGE.transform, false);

			OlStageControllerLight pController = OlDef.GameObjectAddComponent<OlStageControllerLight>(pNew);
			
			pController.Init(pNew);
			pController.PlayAnim(fStartTime);
			m_pControlStages[(int)OlDef.eSTAGETYPE.NORMAL_LIGHT].Add(pController);

			// mover登録
			_AddRegisterMover(pController.gameObject, eMOVERTYPE.STAGE_FX);
		}

		// UVANIM
		for(int i = 0; i < pInitParam.stagePrefab_UVANIM.Count; i++)
		{
			GameObject pNew = pInitParam.stagePrefab_UVANIM[i];
			pNew.transform.SetParent(rootSTAGE.transform, false);

			OlStageControllerUvAnim pController = OlDef.GameObjectAddComponent<OlStageControllerUvAnim>(pNew);
			
			pController.Init(pNew);
			pController.PlayAnim(fStartTime);
			m_pControlStages[(int)OlDef.eSTAGETYPE.UVANIM].Add(pController);

			// mover登録
			_AddRegisterMover(pController.gameObject, eMOVERTYPE.STAGE_FX);

		}

		for(int i = 0; i < pInitParam.stageDeco_UVANIM.Count; i++)
		{
			GameObject pNew = pInitParam.stageDeco_UVANIM[i];
			pNew.transform.SetParent(rootSTAGE.transform, false);

			OlStageControllerUvAnim pController = OlDef.GameObjectAddComponent<OlStageControllerUvAnim>(pNew);
			
			pController.Init(pNew);
			pController.PlayAnim(fStartTime);
			m_pControlStages[(int)OlDef.eSTAGETYPE.UVANIM].Add(pController);

			// mover登録
			_AddRegisterMover(pController.gameObject, eMOVERTYPE.STAGE_FX);
		}

		// SCREEN
		for(int i = 0; i < pInitParam.stagePrefab_SCREEN.Count; i++)
		{
			GameObject pNew = pInitParam.stagePrefab_SCREEN[i];
			pNew.transform.SetParent(rootSTAGE.transform, false);

			// SCREEN pieces take the render-target and mask-filter textures from the render-target
			// controller built above.
			RenderTexture pMainScreenRT = m_pControlCameraRT.GetRenderTexture(OlCameraControllerRT.eRENDERTYPE.RENDERTARGET);
			RenderTexture pMastFilterRT = m_pControlCameraRT.GetRenderTexture(OlCameraControllerRT.eRENDERTYPE.MASKFILTER);
			OlStageControllerBackscreen pController = OlDef.GameObjectAddComponent<OlStageControllerBackscreen>(pNew);

			pController.Init(pNew, pMainScreenRT, pMastFilterRT, m_pControlCameraRT);
			pController.PlayAnim(fStartTime);
			m_pControlStages[(int)OlDef.eSTAGETYPE.SCREEN].Add(pController);

			// mover登録
			_AddRegisterMover(pController.gameObject, eMOVERTYPE.STAGE_FX);
		}

		for(int i = 0; i < pInitParam.stageDeco_SCREEN.Count; i++)
		{
			GameObject pNew = pInitParam.stageDeco_SCREEN[i];
			pNew.transform.SetParent(rootSTAGE.transform, false);

			RenderTexture pMainScreenRT = m_pControlCameraRT.GetRenderTexture(OlCameraControllerRT.eRENDERTYPE.RENDERTARGET);
			RenderTexture pMastFilterRT = m_pControlCameraRT.GetRenderTexture(OlCameraControllerRT.eRENDERTYPE.MASKFILTER);
			OlStageControllerBackscreen pController = OlDef.GameObjectAddComponent<OlStageControllerBackscreen>(pNew);

			pController.Init(pNew, pMainScreenRT, pMastFilterRT, m_pControlCameraRT);
			pController.PlayAnim(fStartTime);
			m_pControlStages[(int)OlDef.eSTAGETYPE.SCREEN].Add(pController);

			// mover登録
			_AddRegisterMover(pController.gameObject, eMOVERTYPE.STAGE_FX);
		}

		// CYALUME
		for(int i = 0; i < pInitParam.stagePrefab_CYALUME.Count; i++)
		{
			GameObject pNew = pInitParam.stagePrefab_CYALUME[i];
			pNew.transform.SetParent(rootSTAGE.transform, false);

			OlStageControllerCyalume pController = OlDef.GameObjectAddComponent<OlStageControllerCyalume>(pNew);
			
			// Cyalume pieces receive the colour override flag and the colour from the init
			// parameter.
			pController.Init(pNew, pInitParam.cyalumeColorOverride, pInitParam.cyalumeColor);
			pController.PlayAnim(fStartTime);
			m_pControlStages[(int)OlDef.eSTAGETYPE.CYALUME].Add(pController);

			// mover登録
			_AddRegisterMover(pController.gameObject, eMOVERTYPE.STAGE_FX);
		}

		for(int i = 0; i < pInitParam.stageDeco_CYALUME.Count; i++)
		{
			GameObject pNew = pInitParam.stageDeco_CYALUME[i];
			pNew.transform.SetParent(rootSTAGE.transform, false);

			OlStageControllerCyalume pController = OlDef.GameObjectAddComponent<OlStageControllerCyalume>(pNew);
			
			pController.Init(pNew, pInitParam.cyalumeColorOverride, pInitParam.cyalumeColor);
			pController.PlayAnim(fStartTime);
			m_pControlStages[(int)OlDef.eSTAGETYPE.CYALUME].Add(pController);

			// mover登録
			_AddRegisterMover(pController.gameObject, eMOVERTYPE.STAGE_FX);
		}

		// ORDERLIGHT
		for(int i = 0; i < pInitParam.stagePrefab_ORDERLIGHT.Count; i++)
		{
			GameObject pNew = pInitParam.stagePrefab_ORDERLIGHT[i];
			pNew.transform.SetParent(rootSTAGE.transform, false);

			OlStageControllerOrderLight pController = OlDef.GameObjectAddComponent<OlStageControllerOrderLight>(pNew);
			
			pController.Init(pNew);
			pController.PlayAnim(fStartTime);
			m_pControlStages[(int)OlDef.eSTAGETYPE.ORDER_LIGHT].Add(pController);

			// mover登録
			_AddRegisterMover(pController.gameObject, eMOVERTYPE.STAGE_FX);
		}

		for(int i = 0; i < pInitParam.stageDeco_ORDERLIGHT.Count; i++)
		{
			GameObject pNew = pInitParam.stageDeco_ORDERLIGHT[i];
			pNew.transform.SetParent(rootSTAGE.transform, false);

			OlStageControllerOrderLight pController = OlDef.GameObjectAddComponent<OlStageControllerOrderLight>(pNew);
			
			pController.Init(pNew);
			pController.PlayAnim(fStartTime);
			m_pControlStages[(int)OlDef.eSTAGETYPE.ORDER_LIGHT].Add(pController);

			// mover登録
			_AddRegisterMover(pController.gameObject, eMOVERTYPE.STAGE_FX);
		}

		//-----------------------------------------------------------------------------
		// カメラアニメ再生
		//-----------------------------------------------------------------------------
		// アニメーション設定の間違いで、pControlCamera == null　でも完走する可能性あり。
		if(m_pControlCamera!= null)
		{
			// Without a camera controller the duration is not seeded by the camera and comes only
			// from the dance animations.
			m_pControlCamera.PlayDanceAnim(fStartTime);
		}

		//-----------------------------------------------------------------------------
		// カメラアニメ再生(RenderTarget)
		//-----------------------------------------------------------------------------
		// アニメーション設定の間違いで、pControlCamera == null　でも完走する可能性あり。
		if(m_pControlCameraRT != null)
		{
			// The render-target camera animation is optional and starts at the same time as the
			// rest.
			OlAnimationDigital pAnimation = m_pControlCameraRT.GetCameraAnimDigital();
			if(pAnimation != null)
			{
				pAnimation.Play(fStartTime);
			}
		}

		//-----------------------------------------------------------------------------
		// オフセット
		//-----------------------------------------------------------------------------
		List<float>	pCharaMotionOffset_DANCE	= pInitParam.charaMotionOffset_DANCE;
		List<float>	pCharaMotionOffset_FACIAL	= pInitParam.charaMotionOffset_FACIAL;

		// SHUFFLE reorders every offset between characters, and SHUFFLE_BUT_KEEPCENTER leaves the
		// center slot's offset in place; any other type keeps the given order.
		if(pInitParam.motionOffsetType == OlDef.eANIMOFFSET_TYPE.SHUFFLE)
		{
			pCharaMotionOffset_DANCE	= _ShuffleAnimTimeOffset(pCharaMotionOffset_DANCE, false);
			pCharaMotionOffset_FACIAL	= _ShuffleAnimTimeOffset(pCharaMotionOffset_FACIAL, false);
		}
		else if(pInitParam.motionOffsetType == OlDef.eANIMOFFSET_TYPE.SHUFFLE_BUT_KEEPCENTER)
		{
			pCharaMotionOffset_DANCE	= _ShuffleAnimTimeOffset(pCharaMotionOffset_DANCE, true);
			pCharaMotionOffset_FACIAL	= _ShuffleAnimTimeOffset(pCharaMotionOffset_FACIAL, true);
		}

		//-----------------------------------------------------------------------------
		// フェイルセーフ(dataがなく、点滅対策もなければ)
		//-----------------------------------------------------------------------------
		for(int i = 0; i < pInitParam.charaMotion_DANCE.Count; i++)
		{
			// The same index is used in charaMotion_FACIAL, the offset lists and m_pControlModels,
			// so a non-null dance clip needs a non-null controller at that index.
			AnimationClip pClipDANCE	= pInitParam.charaMotion_DANCE[i];
			AnimationClip pClipFACIAL	= pInitParam.charaMotion_FACIAL[i];
			
			if(pClipDANCE != null)
			{		
				m_pControlModels[i].InitAnimClip(pClipDANCE, pClipFACIAL, pInitParam.charaFacialBoneName);

				// オフセットから時間を計算(現在は60fps固定)
				float fOffsetDANCE	= 0.0f;
				float fOffsetFACIAL	= 0.0f;
				// Offsets are given in frames and converted at a fixed 60 fps whatever the 30/60
				// mode; a disabled offset stays 0.
				if(pInitParam.motionOffsetEnable_DANCE == true)
				{
					fOffsetDANCE		= OlDef.FrameToTime(pCharaMotionOffset_DANCE[i], 60.0f);
				}
				
				if(pInitParam.motionOffsetEnable_FACIAL == true)
				{
					fOffsetFACIAL		= OlDef.FrameToTime(pCharaMotionOffset_FACIAL[i], 60.0f);
				}

				// 再生開始
				m_pControlModels[i].PlayDanceAnim(fStartTime, fOffsetDANCE, fOffsetFACIAL);

				// For example, a 95 s camera animation and dance animations of 100 s and 98 s give
				// a live duration of 100 s.
				float fAnimLen = m_pControlModels[i].GetOlAnimation().GetActiveAnimDuration();
				m_fLiveDuration = Mathf.Max(m_fLiveDuration, fAnimLen);
			}
		}

		//-----------------------------------------------------------------------------
		// 各キャラのPerformance生成
		//-----------------------------------------------------------------------------
		m_pFrustumBoard = OlFrustumBoard.Create();
		// The board is built and hidden here, before the cuts below take its pointer.
		m_pFrustumBoard.transform.SetParent(rootCAMERA.transform, false);
		m_pFrustumBoard.Init(theMainCamera);
		m_pFrustumBoard.billboardDist = OlDef.s_FRUSTUMBOARD_DIST;
		m_pFrustumBoard.SetQuadVisibility(false);
		
		// Performances are only set up when both the OUTRO and SKILL lists are given. Both are
		// indexed per character slot, and null slots are skipped.
		if(pInitParam.charaPerformance_OUTRO != null && pInitParam.charaPerformance_SKILL != null)
		{
			for(int sIterPrefab = 0; sIterPrefab < m_pControlModels.Count; sIterPrefab++)
			{
				if(m_pControlModels[sIterPrefab] != null)
				{
					List<OlPerformanceCut> pOutro	= pInitParam.charaPerformance_OUTRO[sIterPrefab];
					List<OlPerformanceCut> pSkill	= pInitParam.charaPerformance_SKILL[sIterPrefab];

					_InitPerformanceCut(pOutro);
					_InitPerformanceCut(pSkill);

					m_pControlModels[sIterPrefab].SetPerformances(pOutro, pSkill);
				}
			}
		}

		//-----------------------------------------------------------------------------
		// KIZUNAパフォーマンスにデータをセット
		//-----------------------------------------------------------------------------
		if(pInitParam.charaPerformance_KIZUNA != null)
		{
			// One KIZUNA cut is shared: every non-null character receives the same object.
			OlKizunaCut pKizunaCut = pInitParam.charaPerformance_KIZUNA;
			_InitKizunaCut(pKizunaCut);

			for(int sIterPrefab = 0; sIterPrefab < m_pControlModels.Count; sIterPrefab++)
			{
				if(m_pControlModels[sIterPrefab] != null)
				{
					m_pControlModels[sIterPrefab].SetPerformanceKIZUNA(pKizunaCut);
				}
			}
		}

		//-----------------------------------------------------------------------------
		// 各キャラのFloorCircle生成
		//-----------------------------------------------------------------------------
		m_pControlFloorCirc = new List<OlFloorControllerCircle>();
		
		//毎タイトル一回行われるだけなので、リストから作る処理をカット
		for(int i = 0; i < pInitParam.charaPosList.Count; i++)
		{
			// Runs over charaPosList rather than the characters, so empty slots still get a
			// circle.
			OlFloorControllerCircle pFloorCircle = OlFloorControllerCircle.CreateGameObject(rootCHARA);
			pFloorCircle.Init(pFloorCircle.gameObject, pInitParam.charaPosList[i], OlDef.s_FLOORCIRCLE_YHEIGHT());
			m_pControlFloorCirc.Add(pFloorCircle);

			// mover登録
			_AddRegisterMover(pFloorCircle.gameObject, eMOVERTYPE.STAGE_FX);
		}
		
		//-----------------------------------------------------------------------------
		// Floor Circling FX生成
		//-----------------------------------------------------------------------------
		GameObject pCirclingFxCont = new GameObject("FloorCirclingFX_Control");
		// Both effect controllers sit on new containers under rootFX and are registered as
		// STAGE_FX movers, so performances move them along with the stage.
		pCirclingFxCont.transform.SetParent(rootFX.transform, false);
		m_pControlFloorCirclingFX = OlDef.GameObjectAddComponent<OlFloorControllerCirclingFX>(pCirclingFxCont);
		m_pControlFloorCirclingFX.Init(particleCirclingFX, pInitParam.charaPosList, pInitParam.circlingFX_Tex);

		// mover登録
		_AddRegisterMover(pCirclingFxCont, eMOVERTYPE.STAGE_FX);

		//-----------------------------------------------------------------------------
		// Falling Particle FX生成
		//-----------------------------------------------------------------------------
		GameObject pFallingFxCont = new GameObject("FallingParticleFX_Control");
		pFallingFxCont.transform.SetParent(rootFX.transform, false);
		m_pControlFallingFX = OlDef.GameObjectAddComponent<OlEffectControllerFallingFX>(pFallingFxCont);
		m_pControlFallingFX.Init(particleFallingFX, pInitParam.fallingFX_Tex);

		// mover登録
		_AddRegisterMover(pFallingFxCont, eMOVERTYPE.STAGE_FX);
		
		//-----------------------------------------------------------------------------
		// 2Dエフェクト(イントロ)
		//-----------------------------------------------------------------------------
		GameObject pEffect2D_INTRO = null;
		if(pInitParam.effect_INTRO != null)
		{
			// The intro effect is handed to Ol2DManager. Its text is only filled when the effect
			// object carries an OlObjectIntro component.
			Ol2DManager.I.InternalSetEffect2D(OlDef.eEFFECT2D_TYPE.INTRO, pInitParam.effect_INTRO, false);
			pEffect2D_INTRO = pInitParam.effect_INTRO.pTheEffect;
		}

		if(pInitParam.info_INTRO != null && pEffect2D_INTRO != null)
		{
			OlObjectIntro pSongInfo = pEffect2D_INTRO.GetComponent<OlObjectIntro>();

			if(pSongInfo != null)
			{
				// 外部ファイルからフォント上書き
				if(pInitParam.info_INTRO.pFontOverride != null)
				{
					pSongInfo.OverrideFont_ForAllUIText(pInitParam.info_INTRO.pFontOverride);
				}
				
				// The title, description and producer strings go into the intro's UI texts.
				OlDef.SetStringToUIText(pSongInfo.V_TITLE, pInitParam.info_INTRO.pSongTitle);
				OlDef.SetStringToUIText(pSongInfo.V_DESC, pInitParam.info_INTRO.pSongDesc);
				OlDef.SetStringToUIText(pSongInfo.V_PRODUCER, pInitParam.info_INTRO.pProducer);
			}
		}

		//-----------------------------------------------------------------------------
		// ParticleHack を探し出して初期化
		//-----------------------------------------------------------------------------
		m_pParticleHacks = new List<OlParticleStartHack>();
		// Searches every stage controller's hierarchy and collects the hits in m_pParticleHacks
		// through the ref list.
		for(int sIterParent = 0; sIterParent < m_pControlStages.Length; sIterParent++)
		{
			for(int sIterChild = 0; sIterChild < m_pControlStages[sIterParent].Count; sIterChild++)
			{
				OlDef.FindComponentRecursive<OlParticleStartHack>(m_pControlStages[sIterParent][sIterChild].transform, ref m_pParticleHacks);
			}
		}

		for(int i = 0; i < m_pParticleHacks.Count; i++)
		{
			m_pParticleHacks[i].Init();
			// Each hack is initialised and moved to fStartTime, so its particles match a live
			// started part way in.
			m_pParticleHacks[i].ForceSetTime(fStartTime);
		}

		//-----------------------------------------------------------------------------
		// linkをparseまでやっておく
		//-----------------------------------------------------------------------------
		if(OlCommandManager.I != null)
		{
			// The timeline script is only parsed when a command manager instance exists, which is
			// also what drives it later.
			if(pInitParam.timelineScript != null)
			{
				OlCommandManager.InitAndParseTimelineScript(pInitParam.timelineScript);
			}
		}

		//-----------------------------------------------------------------------------
		// OPTIONAL FUNCTIONS
		//-----------------------------------------------------------------------------
		if(pOptionalParam != null)
		{
			for(int i = 0; i < m_pControlModels.Count; i++)
			{
				// Attachments beyond the number of characters are ignored, and characters beyond
				// the attachment count get none.
				if(i < pOptionalParam.pCharaAttachments.Count)
				{
					OlOptional.Process_CharaAttachment(m_pControlModels[i], pOptionalParam.pCharaAttachments[i]);
				}
			}
		}
		
		//-----------------------------------------------------------------------------
		// LIVE START
		//-----------------------------------------------------------------------------
		m_bLivePlay			= true;
		// The clock starts at fStartTime; for example, 30.0 begins half a minute into the live.
		m_fLiveTimeAnalog				= fStartTime;
		m_fLiveTime					= _ComputeLiveTimeDigital(m_fLiveTimeAnalog);
			
		OlDebug.s_IsDebug = eDebugMode;

		// 一回だけ強制初期化。Sleep時などは必要ないｓるけど、StartTime指定からの開始だと
		// 初期化が必要になるので保険的に。
		if(OlCommandManager.I != null)
		{
			// This single pass over the command manager, camera, characters and stage runs before
			// m_bIsInitialized is set, so state for the start time is applied before the first
			// Update.
			OlCommandManager.I.MainUpdate();
		}

		if(m_pControlCamera!= null)
		{
			m_pControlCamera.MainUpdate();
		}

		for(int i = 0; i < m_pControlModels.Count; i++)
		{
			if(m_pControlModels[i] != null)
			{
				m_pControlModels[i].MainUpdate();
			}
		}

		for(int i = 0; i < m_pControlStages.Length; i++)
		{
			for(int j = 0; j < m_pControlStages[i].Count; j++)
			{
				if(m_pControlStages[i][j] != null)
				{
					m_pControlStages[i][j].MainUpdate();
				}
			}
		}
		
		// Only from this point does Update run its steps.
		m_bIsInitialized = true;
	}

	//=============================================================================
	// [Function] InternalGetModelControllers
	//=============================================================================
	public List<OlModelController> InternalGetModelControllers() { return m_pControlModels; }

	//=============================================================================
	// [Function] InternalGetStageControllers
	//=============================================================================
	public List<T> InternalGetStageControllers<T>(OlDef.eSTAGETYPE eStageType) where T : OlStageControllerBase
	{
		// Entries that are not a T are added as null, so the result keeps the stored count and
		// order. eStageType must be below MAX.
		List<OlStageControllerBase> pStageController = m_pControlStages[(int)eStageType];

		List<T> res = new List<T>();
		for(int i = 0; i < pStageController.Count; i++)
		{
			res.Add(pStageController[i] as T);
		}
		return res;
	}

	//=============================================================================
	// [Function] InternalGetFloorControllerCircle
	//=============================================================================
	public List<OlFloorControllerCircle> InternalGetFloorControllerCircle() { return m_pControlFloorCirc; }

	//=============================================================================
	// [Function] InternalGetCameraControllerEx
	//=============================================================================
	public OlCameraControllerEx InternalGetCameraControllerEx() { return m_pControlCamera; }

	//=============================================================================
	// [Function] InternalGetCameraControllerRT
	//=============================================================================
	public OlCameraControllerRT InternalGetCameraControllerRT() { return m_pControlCameraRT; }

	//=============================================================================
	// [Function] InternalGetFloorControllerCirclingFX
	//=============================================================================
	public OlFloorControllerCirclingFX InternalGetFloorControllerCirclingFX() { return m_pControlFloorCirclingFX; }

	//=============================================================================
	// [Function] InternalGetControllerFallingFX
	//=============================================================================
	public OlEffectControllerFallingFX InternalGetControllerFallingFX() { return m_pControlFallingFX; }

	//=============================================================================
	// [Function] InternalSetPerformState
	//=============================================================================
	public void InternalSetPerformState(OlDef.ePERFORMSTATE eState) { m_ePerformStateNow = eState; }

	//=============================================================================
	// [Function] InternalGetPerformState
	//=============================================================================
	public OlDef.ePERFORMSTATE InternalGetPerformState() { return m_ePerformStateNow; }

	//=============================================================================
	// [Function] InternalGetPerformStatePrev
	//=============================================================================
	public OlDef.ePERFORMSTATE InternalGetPerformStatePrev() { return m_ePerformStatePrev; }

	//=============================================================================
	// [Function] _ForceSetLiveTime
	//
	//		時間を強制的に変更しアニメーションや他も更新
	//
	//=============================================================================
	private void _ForceSetLiveTime(float fNewLiveTime)
	{
		// デバッグ時にカメラを停止させているので
		m_eFlow = eFLOW.MAIN;

		// Both clocks jump to the new time, and the flow has just been forced back to MAIN so that
		// the clock and the commands run again even after the outro began.
		m_fLiveTimeAnalog				= fNewLiveTime;
		m_fLiveTime					= _ComputeLiveTimeDigital(m_fLiveTimeAnalog);
		float fTime					= m_fLiveTimeAnalog;

		// Relies on both camera controllers from _Init. Every animation restarts from the raw new
		// time.
		m_pControlCamera.PlayDanceAnim(fTime);
		OlAnimationDigital pController = m_pControlCameraRT.GetCameraAnimDigital();
		if(pController != null)
		{
			pController.Play(fTime);
		}
		
		for(int i = 0; i < m_pControlModels.Count; i++)
		{
			if(m_pControlModels[i] == null)
			{
				continue;
			}

			// Each character keeps the offsets chosen in _Init, so a shuffled order survives the
			// jump.
			float fOffsetDANCE	= m_pControlModels[i].GetOffsetAnimTime_DANCE();
			float fOffsetFACIAL	= m_pControlModels[i].GetOffsetAnimTime_FACIAL();

			// DANCEモーションを最初から再生し直す
			m_pControlModels[i].PlayDanceAnim(fTime, fOffsetDANCE, fOffsetFACIAL);
			// Characters are made visible again as their dance restarts.
			m_pControlModels[i].SetVisibility(true);
		}

		for(int i = 0; i < m_pControlStages.Length; i++)
		{
			for(int j = 0; j < m_pControlStages[i].Count; j++)
			{
				// Every stage piece restarts its animation at the new time.
				m_pControlStages[i][j].PlayAnim(fTime);
			}
		}

		for(int i = 0; i < m_pParticleHacks.Count; i++)
		{
			// ここでそのフレームにおけるスキルを完全に再生し直す
			m_pParticleHacks[i].ForceSetTime(fTime);
		}

		// Restore Command Executed
		bool bPerformanceCommandExists = OlCommandManager.RestoreExecutedCommands();

		// When the restored commands include a performance, the floor circles are tweened to
		// transparent black, the circling effect fades out, the falling particles stop, and the
		// effects of both cameras are switched off.
		if(bPerformanceCommandExists == true)
		{
			// 色を黒くしてやるのを忘れない
			for(int i = 0; i < m_pControlFloorCirc.Count; i++)
			{
				m_pControlFloorCirc[i].TweenColor(new Color(0.0f, 0.0f, 0.0f, 0.0f), 0.0f, false, 1.0f, false);
			}
			m_pControlFloorCirclingFX.FadeOut(-1, 0.0f, false, 1.0f, true, false, 0.0f);	
			m_pControlFallingFX.Stop();

			// カメラ演出も無効化しておく
			m_pControlCameraRT.SetActiveFx(0);
			m_pControlCamera.DisableCameraFx();
		}

		// パフォーマンスカットの再計算
		_MainUpdate();
	}
	
	//=============================================================================
	// [Public][Static] StartLive
	//
	//		ライブ開始! 
	//
	//=============================================================================
	public static void StartLive(OmniLiveInitParam pInitParam, OlDef.eSPEC_MODE eSpecMode, float fStartTime = 0.0f, OlDebug.eDEBUGTYPE eDebugMode = OlDebug.eDEBUGTYPE.ALL, OlOptionalParam pOptionalParam = null)
	{
		if(I == null)
		{
			// Only when no instance exists is the manager prefab loaded from Resources and
			// instantiated.
			OmniLiveManager pManager = Resources.Load<OmniLiveManager>(OlDef.s_LIVEMANAGER_PREFABPATH);
			if(pManager != null)
			{
				Instantiate(pManager.gameObject);
			}
		}

		if(I != null)
		{
			I._Init(pInitParam, eSpecMode, fStartTime, eDebugMode, pOptionalParam);
		}
	}

	//=============================================================================
	// [Public][Static] GetRootObject
	//
	//		FilterCamera用(行列定義がないので駄目？)なので
	//		子オブジェクトはつけてはだめとか。
	//
	//=============================================================================
	public static GameObject GetRootObject(eROOTOBJ eType)
	{
		// Returns null without an instance; rootFX and rootPERFORMANCE cannot be reached through
		// this method.
		if(I != null)
		{
			if(eType == eROOTOBJ.CAMERA)
			{
				return I.rootCAMERA;
			}
			else if(eType == eROOTOBJ.CHARA)
			{
				return I.rootCHARA;
			}
			else if(eType == eROOTOBJ.STAGE)
			{
				return I.rootSTAGE;
			}
			else if(eType == eROOTOBJ.RENDERTARGET)
			{
				return I.rootRENDERTARGET;
			}
		}

		return null;
	}

	//=============================================================================
	// [Public][Static] Pause
	//
	//		PAUSE OR PAUSE CANCEL
	//
	//=============================================================================
	public static void Pause(bool bIsPause)
	{
		I.isPaused = bIsPause;
	}

	//=============================================================================
	// [Public][Static] IsPaused
	//
	//		ポーズ中かどうか
	//
	//=============================================================================
	public static bool IsPaused()
	{
		return I.isPaused;
	}

	//=============================================================================
	// [Public][Static] GetLiveTime
	//=============================================================================
	public static float GetLiveTime()
	{
		if(I != null)
		{
			// Returns the converted clock, not the raw sum.
			return I.m_fLiveTime;
		}

		return 0.0f;
	}

	//=============================================================================
	// [Public][Static] ForceSetLiveTime
	//=============================================================================
	public static void ForceSetLiveTime(float fNewLiveTime)
	{
		if(I != null)
		{
			I._ForceSetLiveTime(fNewLiveTime);
		}
	}

	//=============================================================================
	// [Public][Static] GetLiveDuration
	//=============================================================================
	public static float GetLiveDuration()
	{
		if(I != null)
		{
			return I.m_fLiveDuration;
		}
		return 0.0f;
	}

	//=============================================================================
	// [Public][Static] GetLiveCamera
	//=============================================================================
	public static Camera GetLiveCamera()				{ if(I) { return I.theMainCamera; }		return null; }
	/// <summary>
	/// The `if(I)` test uses Unity's object truth check, which is also false for a destroyed
	/// manager.
	/// </summary>
	public static Light GetLiveLight()					{ if(I) { return I.theMainLight; }		return null; }

	//=============================================================================
	// [Public][Static] GetPerformState
	//=============================================================================
	public static OlDef.ePERFORMSTATE GetPerformState()
	{
		return I.m_ePerformStateNow;
	}

	//=============================================================================
	// [Public][Static] IsEnd
	//
	//		Liveが終わったかどうか
	//
	//=============================================================================
	public static bool IsEnd()
	{
		if(I != null)
		{
			// Without an instance, the live counts as ended.
			return (I.m_eFlow == eFLOW.END);
		}

		return true;
	}

	//=============================================================================
	// [Public][Static] GetHardwareSpecMode
	//
	//		機種情報
	//
	//=============================================================================
	public static OlDef.eSPEC_MODE GetHardwareSpecMode()
	{
		if(I != null)
		{
			return I.m_eHwSpecMode;
		}

		// FULL_60 is returned when no manager exists.
		return OlDef.eSPEC_MODE.FULL_60;
	}

	//=============================================================================
	// [Public][Static] IsCharaPosFlipped
	//
	//		クライアントからキャラクタの位置情報を取っておく為
	//
	//=============================================================================
	public static bool IsCharaPosFlipped()
	{
		if(I != null)
		{
			return I.m_bCharaPosFlipped;
		}

		return false;
	}

	//=============================================================================
	// [Public][Static] PlayPerformance
	//
	//		パフォーマンス開始
	//
	//=============================================================================

	// パフォーマンスのステートの更新。
	// チャートが走っているときのカットイン、又カメラワークでDance以外の時に呼ばれるのは間違いないし。
	private void _UpdatePerformanceStateImmediately()
	{
		// 初期化完了前なら呼ばない(初回時)
		if(m_bIsInitialized == true)
		{
			// Repeats the tail of Update, so the state merge and the mover moves take effect
			// within the same call as a play or stop rather than on the next frame.
			_UpdatePerformState();
			if(m_pControlCamera != null) m_pControlCamera.MainUpdate();
			_ProcessPerformanceMode();
		}
	}

	/// <summary>
	/// Stops every character's performance first and applies that at once, which puts moved objects
	/// back, then plays the requested one and applies the new state. A manager must exist and
	/// sCharaId must be a valid index.
	/// </summary>
	public static void PlayPerformance(int sCharaId, OlDef.ePERFORMSTATE eState, int sRankOrId)
	{
		//同じパフォーマンスを同じ場所で行わないよう、全キャラをリセット
		List<OlModelController>	pCharaControllers = I.m_pControlModels;
		for(int i = 0; i < pCharaControllers.Count; i++)
		{
			if(pCharaControllers[i] != null)
			{
				pCharaControllers[i].StopPerformance(true);
			}
		}
		I._UpdatePerformanceStateImmediately();

		bool bPerformSuccess = false;
		// The animation flag passed on is true only in the MAIN flow, so a performance started
		// from _OutroInit, while the flow is OUTRO_INIT, gets false.
		if(I.m_pControlModels[sCharaId] != null)
		{
			//通常フローであればアニメーションを進める
			bool bPlayAnimation = (I.m_eFlow == eFLOW.MAIN);

			//再生開始
			bPerformSuccess = I.m_pControlModels[sCharaId].PlayPerformance(eState, sRankOrId, bPlayAnimation);

			//パフォーマンスのステートを更新
			I._UpdatePerformanceStateImmediately();
		}
	}

	//-----------------------------------------------------------------------------
	// パフォーマンスの停止
	//-----------------------------------------------------------------------------
	public static void StopPerformance()
	{
		// Acts on the recorded performer only; nothing happens when none is recorded or it is
		// already back in DANCE.
		int sCharaId = I.m_sCharaIdPerforming;
		if(sCharaId >= 0)
		{
			// ダンスステートじゃなくなったら停止する
			if(I.m_pControlModels[sCharaId] != null)
			{
				if(I.m_pControlModels[sCharaId].GetPerformState() != OlDef.ePERFORMSTATE.DANCE)
				{
					// 停止
					I.m_pControlModels[sCharaId].StopPerformance(true);
					// パフォーマンスのステートを更新
					I._UpdatePerformanceStateImmediately();
				}
			}
		}
	}

	//-----------------------------------------------------------------------------
	// パフォーマンス中のKIZUNAカットを取得して呼び出し
	//-----------------------------------------------------------------------------
	public static OlKizunaCut GetKizunaCut()
	{

		int useCharaId = -1;

		// Picks the first non-null character, because _Init gives every non-null character the
		// same KIZUNA cut.
		for(int i=0; i<I.m_pControlModels.Count; i++)
		{
			if(I.m_pControlModels[i] != null)
			{
				useCharaId = i;
				break;
			}
		}

		if(useCharaId >= 0)
		{
			return I.m_pControlModels[useCharaId].GetKizunaCut();
		}
		// Null when every slot is empty.
		return null;
	}

	//=============================================================================
	// [Private] _OutroInit
	//
	//		アウトロ演出スタート
	//
	//=============================================================================
	private void _OutroInit()
	{
		// 決められたカットを流す
		int sCharaCenterID = OlDef.GetCenterCharaId(m_pControlModels.Count);
		
		// The outro is played by the character at OlDef.GetCenterCharaId for the slot count, and
		// its auto reset is then turned off with InternalSetAutoResetState(false). An empty center
		// slot plays nothing.
		if(m_pControlModels[sCharaCenterID] != null)
		{
			//モーションパフォーマンス開始
			PlayPerformance(sCharaCenterID, OlDef.ePERFORMSTATE.OUTRO, 0);
			//オートリセットを停止
			m_pControlModels[sCharaCenterID].InternalSetAutoResetState(false);
		}
	}

	//=============================================================================
	// [Private] _OutroUpdate
	//
	//		アウトロ演出更新 Endならtrue
	//
	//=============================================================================
	private bool _OutroUpdate()
	{
		// 終わるべき演出
		if(m_sCharaIdPerforming >= 0 && m_pControlModels[m_sCharaIdPerforming] != null)
		{
			// The performer's active cut decides when the outro ends.
			OlPerformanceCut pCut = m_pControlModels[m_sCharaIdPerforming].GetActivePerformanceCut();
			return pCut.IsEnd();
		}

		// With no performer recorded, the outro counts as finished at once and the flow moves to
		// END.
		return true;
	}

	//=============================================================================
	// [Private] _IntroUpdateFX2D
	//
	//		イントロ時のエフェクトを更新
	//
	//=============================================================================
	private void _IntroUpdateFX2D()
	{
		// The intro effect object is shown only while the effect plays and the merged state is
		// DANCE, so it hides during performances.
		if(m_pEffect2D_INTRO != null)
		{
			if(m_pEffect2D_INTRO.pTheEffect != null)
			{
				OlDef.ePERFORMSTATE eStateNow = GetPerformState();
				if((m_pEffect2D_INTRO.IsPlaying() == true) && (eStateNow == OlDef.ePERFORMSTATE.DANCE))
				{
					OlDef.GameObjectSetActive(m_pEffect2D_INTRO.pTheEffect, true);
				}
				else
				{
					OlDef.GameObjectSetActive(m_pEffect2D_INTRO.pTheEffect, false);
				}
			}
			else
			{
				// Once the effect object is gone, the reference is dropped and later calls do
				// nothing.
				m_pEffect2D_INTRO = null;
			}
		}
	}

	//-----------------------------------------------------------------------------
	// アニメーションオフセットのシャッフル
	//-----------------------------------------------------------------------------
	List<float> _ShuffleAnimTimeOffset(List<float> pOriginOffset, bool bKeepCenterValue = true)
	{
		// Returns a new list. With bKeepCenterValue, the center slot is taken out, the rest are
		// shuffled, and the center value is put back at its index: [a, b, c, d, e] with center 2
		// shuffles [a, b, d, e] and reinserts c at index 2.
		List<float> pResult = new List<float>();

		if(bKeepCenterValue == true)
		{
			// 真ん中を除去
			int sCenterId = OlDef.GetCenterCharaId(pOriginOffset.Count);

			for(int i = 0; i < pOriginOffset.Count; i++)
			{
				if(i != sCenterId)
				{
					pResult.Add(pOriginOffset[i]);
				}
			}
			
			// シャッフルして
			pResult = OlDef.ShuffleList<float>(pResult);

			// 真ん中オフセットを入れる
			pResult.Insert(sCenterId, pOriginOffset[sCenterId]);
		}
		else
		{
			pResult = OlDef.ShuffleList<float>(pOriginOffset);
		}

		string strResult = "OFFSET SHUFFLE : \n";
		for(int i = 0; i < pResult.Count; i++)
		{
			strResult += pResult[i].ToString() + ", ";
		}
	
		// The resulting order is written to the Unity log.
		Debug.Log(strResult);

		return pResult;
	}
    //=============================================================================
    // ■ enum群
    //=============================================================================
	public enum eMOVERTYPE
	{
		/// <summary>
		/// Indexes m_pObjMovers; MAX only sizes that array.
		/// </summary>
		CAM = 0,
		CHARA,
		STAGE_FX,

		MAX
	};
    public enum eROOTOBJ {
        /// <summary>
        /// Selects which root object GetRootObject returns.
        /// </summary>
        CHARA,
        STAGE,
        CAMERA,
        RENDERTARGET,
    };
}
