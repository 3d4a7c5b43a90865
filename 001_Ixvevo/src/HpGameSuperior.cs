/*
 * Acts as the scene's root component. It publishes itself through I, then in Awake sets up the
 * frame-based wait system, the global debug flags, tracking and the service locator. Each frame it
 * pumps HpWait and spawns tap effects at the pointer. HpWait.Initialize runs early in Awake
 * because HpWait.Update, called from Update, dereferences HpWait.I.
 */
using UnityEngine;
using Ixvevo;

public class HpGameSuperior : MonoBehaviour
{
	public static HpGameSuperior I = null;

	public Camera	mainCamera;

	// 画面タップになったときのエフェクト
	public GameObject FX_TAP;
	public GameObject FX_SWIPE;

	#region パラメータ
	public  bool	param_Debug = true;
	public  bool	param_DebugAnim;
	#endregion パラメータ

	public void Awake()
	{
		I = this;
		HpWait.Initialize();
		SetGlobalParam();
		HpAdjustManager.StartTracking();
		InitializeServiceLocator();
	}

	public void Start()
	{
		Application.targetFrameRate = HpDef.c_OUTGAME_FRAME_RATE;
	}

	public void OnDestroy()
	{
		HpGameSuperior.I = null;
	}

	public void Update()
	{
		HpWait.Update();
		ProcessTapFX();
	}

	private void SetGlobalParam()
	{
		// Forces both debug switches off, overriding any value set on the component, and mirrors
		// them into HpDef.
		param_Debug = false;
		param_DebugAnim	= false;

		HpDef.isDebug = false;
		HpDef.isDebugAnim = false;
	}

	private void ProcessTapFX()
	{
		// 設定がされていないため、終了
		if (null == FX_TAP || null == FX_SWIPE)
		{
			return;
		}

		// OMNIもしくはピアプロ中は終了
		if (null != OmniLiveManager.I)
		{
			return;
		}

		if (null != OmniRhythmManager.I)
		{
			return;
		}

		// リズムトリム中は実行しない。
		if (null != HpScreenRhythmTrim.I)
		{
			return;
		}

		// Touch
		if (Input.GetMouseButtonDown(0))
		{
			// Each press spawns both the tap prefab and the swipe prefab, and both are placed at
			// the same converted position below.
			GameObject OBJ = GameObject.Instantiate(FX_TAP) as GameObject;
			GameObject OBJ2 = GameObject.Instantiate(FX_SWIPE) as GameObject;

			Vector3 pos = new Vector3();

			// キャラゲキ中であれば、そのマネージャより取得したカメラを利用する。
			if (null != CharagekiManager.I)
			{
				pos = HpDef.ConvertMousePositionIntoCameraSpace(CharagekiManager.I.charagekiCamera);
				InitParticleForCharageki(OBJ);
				InitParticleForCharageki(OBJ2);
			}
			// なお、ライブシーンに向かう際のシーンのカメラには対応していないので、
			// そのカメラによるパーティクルエフェクトはメインカメラによる設定になってしまう意味
			// そうなってほしく無い場合は要対応
			else
			{
				pos = HpDef.ConvertMousePositionIntoCameraSpace(mainCamera);
			}
			OBJ.transform.position = pos;
			OBJ2.transform.position = pos;
		}
	}

	/// <summary>
	/// Moves a spawned effect onto the Charageki layer and the front sorting layer, and applies the
	/// Charageki scale.
	/// </summary>
	private void InitParticleForCharageki( GameObject pParticleObject )
	{
		HpDef.SetGameObjectLayer(pParticleObject, "Charageki", true);
		HpDef.SetGameObjectSortingLayer(pParticleObject, CommonDef.GetSortingLayerName(CommonDef.eSORTID.FRONT), true);
		HpDef.SetGameObjectScaleInCharageki(pParticleObject, true);
	}
	
	/// <summary>
	/// Fills every service slot of the locator returned by CreateInstance. Other code, such as
	/// HpIdListDataStore, picks its services up from the locator, so this runs in Awake.
	/// </summary>
	private void InitializeServiceLocator()
	{
		HpServiceLocator serviceLocator = HpServiceLocator.CreateInstance();
		serviceLocator.pUIService = new HpUIServiceWithManager();
		serviceLocator.pWaitService = new HpWaitServiceWithManager();
		serviceLocator.pMasterDataService = new HpMasterDataServiceWithManager();
		serviceLocator.pUserDataService = new HpUserDataServiceWithManager();
		serviceLocator.pApiService = new HpApiServiceWithManager();
		serviceLocator.pLocalDataService = new HpLocalDataServiceWithManager();
		serviceLocator.pFileSystemService = new HpFileSystemServiceSystemIO();
		serviceLocator.pAssetDownloadService = new HpAssetDownloadServiceWithManager();
		serviceLocator.pLocalizeService = new HpLocalizeServiceWithManager();
		serviceLocator.pSpriteService = new HpSpriteServiceWithManager();
	}
}
