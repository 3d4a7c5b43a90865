using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Runs a registered per-frame loading callback behind one of several loading screens and tracks
/// its progress.
/// </summary>
public class HpLoadingManager : MonoBehaviour 
{
	// 定義.
	public enum eLOADTYPE
	{
		/// <summary>
		/// The numeric values double as indexes into loadingObjects, so loadingPrefabPath must list
		/// prefabs in this order.
		/// </summary>
		SCREEN											= 0,
		DIALOG											= 1,
		SCREEN_PRODUCE									= 2,
		SCREEN_LIVE_PREPARATION							= 3,	// ライブプレパレーション画面へのロード(コンバート)
		SCREEN_SHORT									= 4,

		NONE,
		MAX
	}

	// インスタンス.
	public static HpLoadingManager I = null;

	public GameObject nextScreen; 	// 現在のローディング処理中のデータ.
	public GameObject nextDialog;	// 現在のローディング処理中のデータ.

	// ローディング.
	public List<string> loadingPrefabPath = new List<string>();
	private List<HpLoadingObject> loadingObjects = new List<HpLoadingObject>();

	// 現在のロード種別.
	private eLOADTYPE currentLoadType = eLOADTYPE.SCREEN;

	// 現在読み込み中の進行率(何枚読み込んだかなど).
	private float progressNow = 0.0f;
	// 最大数(その時流読み込むのは何枚かなど).
	private float progressMax = 1.0f;
	// 進行率を出すかどうか.
	private bool progressShow = false;

	// 進行して欲しい処理.
	private System.Action callbackLoading = null;
	// 適用フラグ.
	private bool processUpdate = false;
	// 一回だけ呼ぶ処理.
	bool callbackOnce = false;

	// Pause/Resume機能用バッファ
	private System.Action cachedCallbackLoading = null;
	/// <summary>
	/// インスタンス.
	/// </summary>
	public void Awake()
	{
		I = this;
	}

	/// <summary>
	/// インスタンス解放.
	/// </summary>
	public void OnDestroy()
	{
		DestroyLoadingScreen();
		I = null;
	}

	// Use this for initialization
	public void Start () 
	{
		CreateLoadingScreen();
		HideAllLoadingObjects();
	}
	
	// Update is called once per frame
	public void Update () 
	{
		if ( processUpdate == false )
		{
			return;
		}

		// 読み込み.
		if ( callbackLoading != null )
		{
			callbackLoading();
		}

		// 読み込みは一回で良いときは解除しておく.
		if ( callbackOnce )
		{
			// A one-shot callback runs in a single frame, but processUpdate stays set until
			// loading is ended.
			callbackLoading = null;
		}
	}


	//----------------------------------------------------------------------
	// 内部処理群.
	//----------------------------------------------------------------------
	/// <summary>
	/// リソースからロード画面の読み込み.
	/// </summary>
	private void CreateLoadingScreen()
	{
		DestroyLoadingScreen();

		for ( int iCnt = 0 ; iCnt < loadingPrefabPath.Count ; ++iCnt )
		{
			GameObject origin = (GameObject)Resources.Load( loadingPrefabPath[iCnt] );
			GameObject instance = (GameObject)Instantiate( origin );
			HpLoadingObject load = instance.GetComponent<HpLoadingObject>();
			//(Clone)の付いた名前を直す
			instance.name = HpDef.FixCloneName( instance.name );
			//親に設定.
			instance.transform.SetParent ( transform.transform, false);
			//非アクティブにしておく
			instance.SetActive( false );

			loadingObjects.Add( load );
		}
	}

	/// <summary>
	/// ロード画面の削除.
	/// </summary>
	private void DestroyLoadingScreen()
	{
		for ( int iCnt = 0 ; iCnt < loadingObjects.Count ; ++iCnt )
		{
			// This destroys the HpLoadingObject component, not its GameObject.
			Destroy( loadingObjects[iCnt] );
			loadingObjects[iCnt] = null;
		}
		loadingObjects.Clear();
	}

	/// <summary>
	/// 全部のロード画面を非表示にする.
	/// </summary>
	private void HideAllLoadingObjects()
	{
		for ( int iCnt = 0 ; iCnt < loadingObjects.Count ; ++iCnt )
		{
			loadingObjects[iCnt].SetActiveSelf( false );
		}
	}
		
	/// <summary>
	/// スクリーンのロードタイプかどうかを調べる.
	/// </summary>
	/// <param name="eLoadType"></param>
	/// <returns></returns>
	private bool IsScreenLoadType( eLOADTYPE eLoadType )
	{
		return ( eLoadType != eLOADTYPE.DIALOG );
	}

	/// <summary>
	/// ローディング画面がどれかが表示中かを調べる.
	/// </summary>
	/// <returns></returns>
	private bool IsAnyLoadingObjectActive()
	{
		for ( int iCnt = 0 ; iCnt < loadingObjects.Count ; ++iCnt )
		{
			if ( loadingObjects[iCnt].gameObject.activeSelf )
			{
				return true;
			}
		}
		return false;
	}

	//----------------------------------------------------------------------
	// 内部処理フラグ設定.
	//----------------------------------------------------------------------
	/// <summary>
	/// 汎用ロードを開始
	/// </summary>
	/// <param name="eType">種別.</param>
	/// <param name="objectForNextScreenOrDialog">次に移動する画面.</param>
	/// <param name="bUpdateLoadingScreen">ロード画面の更新をするか？</param>
	public bool InternalBeginLoading( eLOADTYPE eType , GameObject objectForNextScreenOrDialog, bool bUpdateLoadingScreen = true)
	{
		if ( bUpdateLoadingScreen )
		{
			// とりあえず非アクティブ化
			HideAllLoadingObjects();
		}

		if ( IsScreenLoadType(eType) )
		{
			nextScreen = objectForNextScreenOrDialog;
			nextScreen.SetActive( true );
		}
		else
		{
			nextDialog = objectForNextScreenOrDialog;
			nextDialog.SetActive( true );
		}

		// ロード処理が登録されていればロード画面を出して処理を進める
		if ( callbackLoading != null ) 
		{
			currentLoadType = eType;
			if ( bUpdateLoadingScreen )
			{
				ShowLoading( eType );
			}
			InternalShowProgress( progressShow );
			processUpdate = true;
			
			// 表示するものを非アクティブにしておく.
			if ( IsScreenLoadType(eType) )
			{
				// The target is hidden again while the callback runs; InternalEndLoading turns it
				// back on.
				nextScreen.SetActive( false );
			}
			else
			{
				nextDialog.SetActive( false );
			}

			// 自動スリープを無効化する.
			HpDef.DisableAutoSleep();

			return true;
		}
		else
		{
			// 処理を行わない.ロード画面の更新を行わないか、ロード画面の待機処理がないとき.
			if ( bUpdateLoadingScreen || cachedCallbackLoading == null )
			{
				HideAllLoadingObjects();
				return false;
			}
			else
			{
			    // With the screen kept as it is and a callback paused, a loading screen that is
			    // still visible counts as loading in progress.
			    return IsAnyLoadingObjectActive();
			}
		}
	}

	/// <summary>
	/// ローディングの終了に伴う処理.
	/// </summary>
	/// <param name="eLoadType">種別.</param>
	/// <param name="bDestroyNextScreen">次に表示する画面を破棄するか？.</param>
	public void InternalEndLoading( eLOADTYPE eLoadType, bool bDestroyNextScreen, bool bHideLoading = true )
	{
		if ( bHideLoading )
		{
			// 非表示化.
			HideAllLoadingObjects();
		}

		// 次に表示予定のものを表示状態にする.
		GameObject objTmp = IsScreenLoadType(eLoadType) ? nextScreen : nextDialog;
		if ( bDestroyNextScreen == false )
		{
			if( objTmp != null )
			{
				objTmp.SetActive( true );
			}
			else
			{
				// With no pending target, this returns early, leaving processUpdate and the
				// callback in place.
				return;
			}
		}
		else
		{
			if( IsScreenLoadType(eLoadType) )
			{
				DestroyImmediate( objTmp );
			}
			else
			{
				// ロードキャンセル専用の処理を通す（OnDestroyを通して関連付いてるゲームオブジェクトをすべて破壊する）
				objTmp.GetComponent<HpDialog>().InternalDestroy();
			}
		}

		processUpdate = false;
		callbackLoading = null;

		// 自動スリープを有効化する.
		HpDef.RestoreAutoSleepSetting();
	}

	/// <summary>
	/// 进度显示.
	/// </summary>
	/// <param name="bON"></param>
	private void InternalShowProgress( bool bON )
	{
		loadingObjects[(int)currentLoadType].ShowProgress( bON );
	}


	//----------------------------------------------------------------------
	// ヘルパーメソッド群
	//----------------------------------------------------------------------
	/// <summary>
	/// 汎用処理をいれる用意をする.
	/// </summary>
	/// <param name="processFunction"></param>
	public static void SetLoadingProcessOnAwake( System.Action processFunction, bool callOnlyOnce = true )
	{
		I.callbackOnce = callOnlyOnce;
		I.callbackLoading = processFunction;
		I.progressNow = 0.0f;
		I.progressMax = 1.0f;
		ShowProgress( true );
		// -1 uses the platform default frame rate while loading; EndLoading sets it back to 30.
		Application.targetFrameRate = HpDef.c_LOADING_FRAME_RATE;
	}

	/// <summary>
	/// 汎用処理が入っているかを調べる.
	/// </summary>
	/// <returns></returns>
	public static bool IsLoadingProcessOnAwake()
	{
		return I.callbackLoading != null;
	}

	/// <summary>
	/// 読込み終了.
	/// </summary>
	public static void EndLoading()
	{
		if ( I.IsScreenLoadType( I.currentLoadType ) )
		{
			// For screen loads the UI manager ends the load after its fade in, rather than this
			// ending it directly.
			HpUIManager.I.InternalReqScreenEmpty();
		}
		else if( I.currentLoadType == eLOADTYPE.DIALOG )
		{
			I.InternalEndLoading ( I.currentLoadType, false ,true );
		}
	
		I.processUpdate = false;
		I.callbackLoading = null;
		Application.targetFrameRate = HpDef.c_OUTGAME_FRAME_RATE;
	}

	/// <summary>
	/// 現在そのローディング処理中かを調べる.
	/// </summary>
	/// <param name="eLoadType"></param>
	/// <returns></returns>
	public static bool IsProcessingLoading( eLOADTYPE eLoadType )
	{
		// 現在のローディング処理中か調べる
		if ( (I.currentLoadType == eLoadType) || (eLoadType == eLOADTYPE.SCREEN && I.IsScreenLoadType(I.currentLoadType)) )
		{
			return I.processUpdate;
		}

		return false;
	}

	/// <summary>
	/// Androidのバックボタン用ローディングタスク強制キャンセル
	/// </summary>
	public static void InternalForceStopLoading()
	{
		I.callbackLoading = null;
	}

	public static void InternalPause()
	{
		// A second pause does not overwrite the callback already parked.
		if( I.cachedCallbackLoading != null )
		{
			return;
		}

		// 読み込み解除しつつ逃がしておく
		I.cachedCallbackLoading = I.callbackLoading;
		I.callbackLoading = null;
	}

	public static void InternalResume()
	{
		I.callbackLoading = I.cachedCallbackLoading;
		I.cachedCallbackLoading = null;
	}

	public static void InternalDiscardPause()
	{  
		//捨てる
		I.cachedCallbackLoading = null;
    }


	/// <summary>
	/// 現在の進捗状況を設定.
	/// </summary>
	/// <param name="progressNow"></param>
	/// <param name="progressMax"></param>
	public static void SetProgress( float progressNow, float progressMax = 1.0f )
	{
		// A zero or negative max is reported as complete (1 of 1) to keep a zero divisor out of
		// the percentage.
		if( progressMax <= 0.0f )
		{
			I.progressNow = 1.0f;
			I.progressMax = 1.0f;
		}
		else
		{
			I.progressNow = progressNow;
			I.progressMax = progressMax;
		}
	}
	public static void GetProgress( out float progressNow, out float progressMax )
	{
		progressNow = I.progressNow;
		progressMax = I.progressMax;	
	}

	/// <summary>
	/// 進捗率を表示するかを設定.
	/// </summary>
	public static void ShowProgress( bool bON )
	{
		I.progressShow = bON;
	}
	/// <summary>
	/// 指定のローディング画面を表示する.
	/// </summary>
	/// <param name="eLoadType"></param>
	public static void ShowLoading( eLOADTYPE eLoadType )
	{
		I.loadingObjects[ (int)eLoadType ].SetActiveSelf( true );
	}
	/// <summary>
	/// 指定のローデング画面を非表示にする.
	/// </summary>
	/// <param name="eLoadType"></param>
	public static void HideLoading( eLOADTYPE eLoadType )
	{
		I.loadingObjects[ (int)eLoadType ].SetActiveSelf( false );
	}

	/// <summary>
	/// Loadingオブジェクトを全部非表示にする.
	/// </summary>
	public static void HideAllLoading()
	{
		if ( I != null )
		{
			I.HideAllLoadingObjects();
		}
	}
	
	/// <summary>
	/// ローディングオブジェクトがアクティブかを判定する NOT AnyDialog
	/// </summary>
	/// <returns></returns>
	public static bool IsAnyLoadingObject()
	{
		if ( I != null )
		{
			for ( int iCnt = 0 ; iCnt < I.loadingObjects.Count ; ++iCnt )
			{
				if ( I.loadingObjects[iCnt].gameObject.activeSelf )
				{
					return true;
				}
			}
		}
		return false;
	}
}
