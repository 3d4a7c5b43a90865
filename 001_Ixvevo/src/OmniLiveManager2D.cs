/*
 * Runs a 2D live show: a singleton that builds the stage, characters and cyalume objects under
 * layer roots, and routes performance commands to them. StartLive calls _Init, which fixes the
 * frame rate, creates each controller from a prefab and hands out the per-character performance
 * data. Every Update, the pause flag is written to Time.timeScale. OnDestroy puts the frame rate
 * and time scale back and clears the instance.
 */
using UnityEngine;
using System.Collections.Generic;

public class OmniLiveManager2D : MonoBehaviour {
	public bool isPaused = false;
	public Camera mainCamera;
	/// <summary>
	/// Set in Awake and cleared in OnDestroy; the static API reads it, and most calls do nothing
	/// while it is null.
	/// </summary>
	public static OmniLiveManager2D I = null;
	public void Awake() { I = this; }
	public void OnDestroy() { _ResetFps(); _ResetTimeScale(); I = null; }
	/// <summary>
	/// Time.timeScale is written every frame, so changes made to it elsewhere last only until the
	/// next Update.
	/// </summary>
	public void Update() { _ProcessPause(); }

	[Header("Root Object as Layer")]
	public Transform root_STAGE;
	public Transform root_CYALUME;
	public Transform root_CHARA;

	private OtStageController m_pControlSTAGE = null;
	private OtCyalumeController m_pControlCYALUME = null;
	private List<OtCharaController> m_pControlCHARA = new List<OtCharaController>();
	private float m_fOriginalTimeScale = 1.0f;
	private int m_sOriginalVSync = 0;
	private int m_sOriginalFps = 60;
	/// <summary>
	/// _Init replaces this with a new manager on each start.
	/// </summary>
	private OtKizunaManager m_pManagerKIZUNA = new OtKizunaManager();

	private void _Init(OtLiveInitParam pParam)
	{
		isPaused = false;
		_InitTimeScale(); 
		// Setting vSyncCount to 0 is needed so that targetFrameRate takes effect.
		_FixFps(60);

		// Create Components
		m_pControlSTAGE = OtDef.CreateComponent<OtStageController>(OtDef.s_fRESPATH_PREFAB_STAGE);
		m_pControlSTAGE.transform.SetParent(root_STAGE, false);
		m_pControlSTAGE.Init( pParam.tex_STAGE );

		// Create Chara
		m_pControlCHARA.Clear();
		// tex_CHARA and pos_CHARA are read by the same index, and a null texture skips its slot,
		// so the controllers are packed in order without gaps.
		for ( int i = 0; i < pParam.tex_CHARA.Count; ++i )
		{
			if ( pParam.tex_CHARA[i] == null )
				continue;
			OtCharaController pControlCHARA = OtDef.CreateComponent<OtCharaController>(OtDef.s_fRESPATH_PREFAB_CHARA);
			pControlCHARA.transform.SetParent(root_CHARA, false);
			pControlCHARA.Init( pParam.pos_CHARA[i], pParam.tall_CHARA, pParam.tex_CHARA[i] );
			m_pControlCHARA.Add( pControlCHARA );
		}

		m_pControlCYALUME = OtCyalumeController.Create(OtDef.s_fRESPATH_PREFAB_CYALUME, pParam.partNum_CYALUME, pParam.pos_CYALUME, pParam.partDist_CYALUME);
		m_pControlCYALUME.transform.SetParent(root_CYALUME, false);
		m_pControlCYALUME.Init( pParam.tall_CYALUME, pParam.tex_CYALUME, pParam.color_CYALUME );

		// param_OUTRO and param_KIZUNA need at least as many entries as param_PERFORMANCE, and
		// entry i goes to the i-th created controller, which is not the i-th texture slot if
		// earlier textures were null.
		for(int i = 0; i < pParam.param_PERFORMANCE.Count; ++i )
		{
			OtCharaActionParam[] param_live = pParam.param_PERFORMANCE[i];
			OtCharaActionParam[] param_outro = pParam.param_OUTRO[i];
			OtCharaActionParam[] param_kizuna = pParam.param_KIZUNA[i];
			m_pControlCHARA[i].InitPerformance(param_live, param_outro, param_kizuna);
		}

		m_pManagerKIZUNA = new OtKizunaManager();
		m_pManagerKIZUNA.RegisterCharaForKizuna(pParam.Kizuna_CharaListId_1, pParam.Kizuna_CharaListId_2);
	}

	private void _ProcessPause()
	{
		if ( isPaused )
		{
			// A time scale of 0 stops scaled time, which pauses anything driven by Time.deltaTime.
			Time.timeScale = 0.0f;
		} else
		{
			Time.timeScale = 1.0f;
		}
	}

	private void _FixFps( int sFPS )
	{
		QualitySettings.vSyncCount = 0;
		Application.targetFrameRate = sFPS;
	}

	/// <summary>
	/// This restores the values held in the fields; they are not read from the settings in this
	/// code, so the result is their defaults of 0 and 60.
	/// </summary>
	private void _ResetFps() {
		QualitySettings.vSyncCount = m_sOriginalVSync;
		Application.targetFrameRate = m_sOriginalFps;
		Time.timeScale = 1f;
	}

	private void _InitTimeScale() { 
		// The time scale in effect before the live is stored so that OnDestroy can restore it.
		m_fOriginalTimeScale = Time.timeScale;
		Time.timeScale = 1;
	}

	private void _ResetTimeScale() { 
		Time.timeScale = m_fOriginalTimeScale;
	}

	public List<OtCharaController> Internal_GetCharaControllers() { return m_pControlCHARA; }

	/// <summary>
	/// Public API
	/// </summary>
	public static void StartLive(OtLiveInitParam pInitParam) {
		if ( I != null )
		{
			I._Init(pInitParam);
		}
	}

	/// <summary>
	/// No null check here, so an instance must already exist.
	/// </summary>
	public static void Pause(bool bIsPause) {
		I.isPaused = bIsPause;
	}

	public static bool IsPaused() { return I.isPaused; }

	public static Camera GetLiveCamera() { if ( I != null ) return I.mainCamera; return null; }


	public static void PlayPerformance(int sCharaId, OtDef.ePERFORMSTATE ePerform, int sRankOrId)
	{
		if ( I != null )
		{
			// Every character's performance is stopped first, so only one performance runs at a
			// time.
			StopPerformance();
			if( ePerform == OtDef.ePERFORMSTATE.KIZUNA ) {
				// A KIZUNA performance goes to the kizuna manager and ignores sCharaId; for other
				// kinds, an id out of range is ignored.
				I.m_pManagerKIZUNA.PlayPerformance(sRankOrId);
			} else {
				if( sCharaId >= 0 && sCharaId < I.m_pControlCHARA.Count ) {
					I.m_pControlCHARA[sCharaId].PlayPerformance(ePerform, sRankOrId);
				}
			}
		}
	}

	public static void StopPerformance()
	{
		if ( I != null )
		{
			for( int i = 0; i < I.m_pControlCHARA.Count; ++i ) {
				I.m_pControlCHARA[i].StopPerformance();
			}
		}
	}
}
