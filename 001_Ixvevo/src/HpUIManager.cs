/// <summary>
/// UI管理.
/// </summary>
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class HpUIManager : MonoBehaviour
{
	// 背景色のデフォルト
	public static Color cDEFAULTBARRIERCOLOR = new Color( 0.0f, 0.0f, 0.0f, 0.8f );

	// 定数
	public const KeyCode c_BACK_KEY_CODE = KeyCode.Escape;	// バックキーのコード
	private const string c_BASE_SCREEN_PATH = "Screen/";

	// 状態定義
	public enum eSTATE
	{
		IDLE,					// ただ表示してるだけ
		FADE_IN,				// フェードイン中
		FADE_OUT,				// フェードアウト中
		WAIT_FADEIN_STANDARD,	// フェード待ち（フェードイン完了待ち）
		WAIT_FADEIN_ENDLOADING,	// フェード待ち（フェードイン完了待ち後、ロード完了させる）
		WAIT_FADEOUT,			// フェード待ち（フェードアウト完了待ち）
	}

	// インスタンス
	public static HpUIManager I = null;

	// オブジェクト
	public Canvas mainCanvas;						// メインキャンバス
	public GameObject objUIRoot;					// ロード先UIのルート
	public Image objDialogBarrier;					// ダイアログの壁
	public Image objTopBarrier;						// 最前面の壁
	public GameObject objBarrierRoot;				// 壁のルート
	public GameObject fadeRoot;						// フェードを行うオブジェクトのルート
	public HpAnimPlayer animFadeIn;					// フェードインアニメーション
	public HpAnimPlayer animFadeOut;				// フェードアウトアニメーション
	public HpDef.eSCREENPATHTYPE initialScreenPath = HpDef.eSCREENPATHTYPE.INITIAL_LOADING;

	// フェードパラメータ
	public float fadeDuration = 0.5f;				// アニメ時間
	public Color fadeColor = new Color( 0, 0, 0, 1);// 色

	// Screenのスタート、終了時のアニメ再生の間待ち(再生終了～次Screenに変更)
	public float startAnimDelay = 0.2f;
	public float endAnimDelay = 0.075f;

	// 現在のScreenのイメージ.
	private HpScreen currentScreen;

	// 画面遷移パス管理
	private string screenPathNow = string.Empty;
	private string screenPathPrev = string.Empty;
	private string screenPathCache = string.Empty;

	// 状態
	private eSTATE thisState = eSTATE.IDLE;
	// フェード完了フラグ
	private bool isFadeEnd;
	// 現在のロード種別
	private HpLoadingManager.eLOADTYPE currentScreenLoadType;
	// ロード中フラグ
	private bool isNowLoading;

	// 管理リスト.
	private List<HpDialog> cache_DelList = new List<HpDialog> ();
	private List<HpDialog> listDialog = new List<HpDialog>();

	// ロード中の画面を更新するか？
	bool updateLoadingScreen = true;

	// バックキー使用可フラグ
	private bool mbrIsEnableBackKey = true;


	//	MOUSE
	private bool	mbrMouseClick  = false;
	private Vector3	mbrMousePosPrev = new Vector3();
	private Vector3	mbrMouseSwipeVec = new Vector3();


	// ロード終了フラグ
	private bool mbrIsLoadingEndFlag = false;

	// 待ち処理
	private float mbrRemainingTime = 0.0f;
	private System.Action mbrActionForWait = null;

	/// <summary>
	/// インスタンス.
	/// </summary>
	void Awake()
	{
		I = this;
	}

	/// <summary>
	/// インスタンス解放.
	/// </summary>
	void OnDestroy()
	{
		I = null;
	}

	/// <summary>
	/// 起動時の各種初期化.
	/// </summary>
	void Start()
	{
		objDialogBarrier.gameObject.SetActive( false );

		// フェードアニメ時間の設定
		animFadeIn.animKeys[0].animDuration = fadeDuration * 0.5f;
		animFadeIn.animKeys[0].tweenFrom = new Color( fadeColor.r, fadeColor.g, fadeColor.b, 0.0f );
		animFadeIn.animKeys[0].tweenTo = new Color( fadeColor.r, fadeColor.g, fadeColor.b, 1.0f );

		animFadeOut.animKeys[0].animDuration = fadeDuration * 0.5f;
		// Fade out tweens from opaque back to transparent, the reverse of fade in.
		animFadeOut.animKeys[0].tweenFrom = new Color( fadeColor.r, fadeColor.g, fadeColor.b, 1.0f );
		animFadeOut.animKeys[0].tweenTo = new Color( fadeColor.r, fadeColor.g, fadeColor.b, 0.0f );

		// 全部終わったらフラグを立てる
		animFadeIn.SetOnEndAll( delegate()
		{
			isFadeEnd = true;
		} );

		animFadeOut.SetOnEndAll( delegate()
		{
			this.isFadeEnd = true;
		} );

		// フェードイン状態にしちゃう
		animFadeIn.InitFirstFrameForAllObject();

		// 非アクティブ化
		fadeRoot.SetActive( false );

		// デバッガが居たらいきなりデバッガ画面に飛ぶことにしたい
		if ( HpScreenDebugger.I != null )
		{
			// 次の画面を登録
			HpScreenInitialLoading.s_NextScreen = HpDef.eSCREENPATHTYPE.DEBUG_USER_DATA;
			// Both branches go to TITLE first; only the screen that the initial loading screen
			// moves on to afterwards differs.
			ReqScreen( HpDef.eSCREENPATHTYPE.TITLE, HpLoadingManager.eLOADTYPE.SCREEN_SHORT );
		}
		else
		{
			// 次の画面を登録
			HpScreenInitialLoading.s_NextScreen = initialScreenPath;
			ReqScreen( HpDef.eSCREENPATHTYPE.TITLE, HpLoadingManager.eLOADTYPE.SCREEN_SHORT );
		}
	}

	// 毎フレームの更新
	void Update ()
	{
		// ダイアログのゴミ取り
		ProcessDialog();

		// 画面の処理
		ProcessScreen();

		// 待ち処理
		ProcessWait();

		ProcessMouseSwipe();

		// バックキーの処理
		ProcessBackKey();
	}


	//----------------------------------------------------------------------
	// 内部処理群
	//----------------------------------------------------------------------

	// ループ中に直接削除するとエラーになるので、cache_DelList に集めてから削除する
	private void ProcessDialog()
	{
		// Destroyed dialogs compare equal to null through Unity's object equality, so this sweep
		// drops them after they close themselves.
		cache_DelList.Clear();

		// ダイアログの死亡を検出（消えてるやつ）
		for ( int iCnt = 0; iCnt < listDialog.Count; ++iCnt )
		{
			if ( listDialog[iCnt] == null )
			{
				cache_DelList.Add( listDialog[iCnt] );
			}
		}

		// 消えてるやつをリストから削除
		for ( int iCnt = 0; iCnt < cache_DelList.Count; ++iCnt )
		{
			listDialog.Remove( cache_DelList[iCnt] );
		}

		cache_DelList.Clear();
	}

	/// <summary>
	/// 画面遷移を行う.
	/// </summary>
	private void ProcessScreen()
	{
		// Loading end requests that arrive outside IDLE are parked in mbrIsLoadingEndFlag and only
		// turn into a fade in once the machine is idle again.
		if ( thisState == eSTATE.IDLE )
		{
			if( mbrIsLoadingEndFlag )
			{
				// 状態を変更する．
				thisState = eSTATE.FADE_IN;
				mbrIsLoadingEndFlag = false;
			}
			return;
		}

		if ( thisState == eSTATE.FADE_IN )
		{
			fadeRoot.SetActive( true );
			animFadeIn.ResetAll();
			animFadeIn.PlayAll();
			if ( isNowLoading )
			{
				// Coming from a running load, the fade in ends the load under cover of the fade
				// instead of swapping the screen again.
				thisState = eSTATE.WAIT_FADEIN_ENDLOADING;
			}
			else
			{
				thisState = eSTATE.WAIT_FADEIN_STANDARD;
			}
			isFadeEnd = false;
		}
		else if ( thisState == eSTATE.FADE_OUT )
		{
			animFadeOut.ResetAll();
			animFadeOut.PlayAll();
			thisState = eSTATE.WAIT_FADEOUT;
			isFadeEnd = false;
		}
		else if ( thisState == eSTATE.WAIT_FADEIN_STANDARD )
		{
			if ( isFadeEnd )
			{
				// ロード画面表示してファイルを読み込む
				GameObject obj = ChangeScreen();
				// The new screen is created while the fade fully covers the view; the returned
				// flag records whether a loading callback took over.
				isNowLoading = HpLoadingManager.I.InternalBeginLoading( currentScreenLoadType, obj, updateLoadingScreen );

				// ロード中じゃなかったらすぐフェードする
				if ( updateLoadingScreen )
				{
					thisState = eSTATE.FADE_OUT;
				}
				else
				{
					thisState = eSTATE.WAIT_FADEOUT;
				}
				// The skip lasts for one transition only.
				updateLoadingScreen = true;
			}
		}
		else if ( thisState == eSTATE.WAIT_FADEIN_ENDLOADING )
		{
			if ( isFadeEnd )
			{
				HpLoadingManager.I.InternalEndLoading( currentScreenLoadType, false );
				isNowLoading = false;
				thisState = eSTATE.FADE_OUT;
			}
		}
		else if ( thisState == eSTATE.WAIT_FADEOUT )
		{
			if ( isFadeEnd )
			{
				fadeRoot.SetActive( false );
				// Back key input stays blocked from the transition request until the fade out has
				// finished.
				I.InternalSetEnableBackkey( true );
				thisState = eSTATE.IDLE;
			}
		}
	}

	/// <summary>
	/// 画面を置き換える.
	/// </summary>
	private GameObject ChangeScreen()
	{
		if ( I != null )
		{
			// 前の画面を破棄
			if ( I.currentScreen != null )
			{
				// Destroyed immediately so the old screen has gone before UnloadUnusedAssets runs
				// and before the new one is parented.
				DestroyImmediate( I.currentScreen.gameObject );
				I.currentScreen = null;
				Resources.UnloadUnusedAssets();
			}

			// 新しい画面をロードしてルートの子に設定.
			GameObject objNext = (GameObject)Resources.Load( screenPathCache );
			objNext = (GameObject)Instantiate( objNext );
			objNext.name = HpDef.FixCloneName( objNext.name );
			HpScreen screen = objNext.GetComponent<HpScreen>();

			if ( I.objUIRoot != null )
			{
				screen.transform.SetParent( I.objUIRoot.transform, false );
			}
			else
			{
				// 不正な状態にここから来てはいけない.
			}
			
			// On the very first change there is no history, so "previous" points at the initial
			// screen path instead of an empty string.
			I.screenPathPrev = I.screenPathPrev == string.Empty ? HpDef.GetScreenPath( I.initialScreenPath ) : I.screenPathNow;
			I.screenPathNow = screenPathCache;

			return screen.gameObject;
		}

		return null;
	}

	/// <summary>
	/// Counts down the delay armed by ReqScreen and fires its action exactly once, in the frame the
	/// time runs out.
	/// </summary>
	private void ProcessWait()
	{
		// 待ち中？
		if ( IsWaiting() == false )
		{
			return;
		}

		// 待ち時間カウント
		mbrRemainingTime -= Time.deltaTime;

		// 待ち終了？
		if( IsWaiting() == false )
		{
			if ( mbrActionForWait != null )
			{
				mbrActionForWait();
				mbrActionForWait = null;
			}
		}
	}

	/// <summary>
	/// The swipe vector is only non-zero in the frame the button is released; every other frame it
	/// is reset to zero.
	/// </summary>
	private void ProcessMouseSwipe()
	{
		if ( mbrMouseClick == false )
		{
			mbrMouseSwipeVec = Vector3.zero;
		}

		// クリック押下
		if ( Input.GetMouseButtonDown(0))
		{
			mbrMousePosPrev = Input.mousePosition;
			mbrMouseClick = true;
		}

		// クリック中
		if ( mbrMouseClick )
		{
			// マウスを離したら指定範囲のスワイプ判定
			if ( Input.GetMouseButtonUp(0) )
			{
				mbrMouseSwipeVec = Input.mousePosition - mbrMousePosPrev;
				mbrMouseClick = false;
			}

			mbrMousePosPrev = Input.mousePosition;
		}
	}

	/// <summary>
	/// バックキーの処理.
	/// </summary>
	private void ProcessBackKey()
	{
		// バックキー不許可中
		if ( mbrIsEnableBackKey == false )
		{
			return;
		}

		// ロード中なら処理しない
		if ( HpLoadingManager.IsAnyLoadingObject() ) 
		{
			return;
		}

		// どっちか押下中なら処理しない(Touch操作にはバックキーがないので、同時押しの誤動作も防ぐ)
		if ( Input.GetMouseButton(0) || Input.GetMouseButtonUp(0) )
		{
			return;
		}

		if( HpTutorialManager.IsInTutorial() )
		{
			ProcessBackKeyInTutorial();
		}
		else
		{
			ProcessBackKeyInNormal();
		}
	}

	/// <summary>
	/// バックキー押下を通常で処理
	/// </summary>
	private void ProcessBackKeyInNormal()
	{
		// Escボタンが押されていたらダイアログを消せる.
		if ( Input.GetKeyDown( c_BACK_KEY_CODE ) )
		{
			// ダイアログをクローズ.
			if ( I.listDialog.Count > 0 )
			{
				// Only the most recently added dialog receives the back key.
				HpDialog dialog = I.listDialog[I.listDialog.Count-1];
				if ( HpLoadingManager.IsProcessingLoading(HpLoadingManager.eLOADTYPE.DIALOG) == false )
				{
					dialog.InternalCbOnBackKeyPressed();
				}
			}
			else
			{
				// 現在の画面に通達.
				HpScreen current = GetCurrentScreen();
				if ( current != null )
				{
					if ( HpLoadingManager.IsProcessingLoading(HpLoadingManager.eLOADTYPE.SCREEN) == false )
					{
						current.InternalCbOnBackKeyPressed();
					}
				}
			}
		}
	}

	/// <summary>
	/// バックキー押下をチュートリアルで処理.
	/// </summary>
	private void ProcessBackKeyInTutorial()
	{
		// Escボタンが押されていたらダイアログを消せる.
		if ( Input.GetKeyDown( c_BACK_KEY_CODE ) )
		{
			// ダイアログをクローズ.
			if ( I.listDialog.Count > 0 )
			{
				HpDialog dialog = I.listDialog[I.listDialog.Count-1];
				if ( HpLoadingManager.IsProcessingLoading(HpLoadingManager.eLOADTYPE.DIALOG) == false )
				{
					dialog.InternalCbOnBackKeyPressed();
				}
			}
			else
			{
				// 現在の画面に通達.
				HpScreen current = GetCurrentScreen();
				if ( current != null )
				{
					if ( HpLoadingManager.IsProcessingLoading(HpLoadingManager.eLOADTYPE.SCREEN) == false )
					{
						string screenName = current.name;

						// バックキーを一切受け付けない画面
						if ( HpDef.c_TUTORIAL_DO_NOT_ANY_BACKKEY_ACTION_SCREENS.Contains( screenName ) )
						{
							return;
						}

						// 通常通りバックキー処理は通すが強制的にチュートリアルを抜ける挙動の画面
						if ( HpDef.c_TUTORIAL_DONT_OVERWRITE_BACKKEY_SCREENS.Contains( screenName ) )
						{
							HpTutorialManager.I.ForceQuitTutorialExplanation();
							current.InternalCbOnBackKeyPressed();

							return;
						}

						// ゲーム終了確認ダイヤログを表示
						HpDef.ShowGameQuitDialog();

						// ローカルで設定されているすべてのボタンをアクティブ化
						HpTutorialManager.ActivateTopDialogButtons();

						// スクリプトの終了確認ダイアログを最上位に持ってくる
						HpTutorialManager.ShowTopDiaplogToTopLayer();
					}
				}
			}
		}
	}

	//----------------------------------------------------------------------
	// 内部処理フラグ設定
	//----------------------------------------------------------------------

	/// <summary>
	/// どの画面に遷移するかの予約を行う.
	/// 画面遷移の完了は非同期で行われる.
	/// </summary>
	/// <param name="pScreenPath">遷移先のパス.</param>
	private void Internal_ReqScreen( string pScreenPath, HpLoadingManager.eLOADTYPE eLoadType )
	{
		// Takes down the tap guard raised while the end animation delay ran.
		EnableTopBarrier( false );

		// A screen load still running is cancelled without hiding its loading screen, and the new
		// screen is swapped in straight away, with no further fade in.
		if ( HpLoadingManager.IsProcessingLoading( HpLoadingManager.eLOADTYPE.SCREEN ) )
		{
			HpLoadingManager.I.InternalEndLoading( HpLoadingManager.eLOADTYPE.SCREEN, true, false );
			isNowLoading = false;
			updateLoadingScreen = false;

			// すぐに画面を切り替える
			thisState = eSTATE.WAIT_FADEIN_STANDARD;
		}
		else
		{
			// 状態を変更する．
			thisState = eSTATE.FADE_IN;
		}
		
		I.InternalSetEnableBackkey( false );
		CloseAllDialogs();

		// Stored only here; ChangeScreen reads it once the fade in has finished.
		screenPathCache = pScreenPath;
		currentScreenLoadType = eLoadType;
	}

	/// <summary>
	/// 現在のスクリーンの開始アニメーションを取得.
	/// </summary>
	/// <returns></returns>
	private HpAnimPlayer GetCurrentScreenStartAnim()
	{
		if ( currentScreen != null )
		{
			return currentScreen.animSlideIn;
		}
		return null;
	}

	/// <summary>
	/// 現在のスクリーンの終了アニメーションを取得.
	/// </summary>
	/// <returns></returns>
	private HpAnimPlayer GetCurrentScreenEndAnim()
	{
		if ( currentScreen != null )
		{
			return currentScreen.animSlideOut;
		}
		return null;
	}

	private bool IsWaiting()
	{
		return ( mbrRemainingTime > 0.0f );
	}

	//----------------------------------------------------------------------
	// 直接内部で呼ぶメソッド
	//----------------------------------------------------------------------
	/// <summary>
	/// 現在のスクリーンを登録.
	/// </summary>
	/// <param name="pScreen"></param>
	public void InternalRegisterCurrentScreen( HpScreen pScreen )
	{
		// The first registered screen wins; a later call is ignored until ChangeScreen clears
		// currentScreen.
		if ( currentScreen == null )
		{
			currentScreen = pScreen;
		}
	}

	public void InternalReqScreenEmpty()
	{
		if ( thisState == eSTATE.IDLE )
		{
			thisState = eSTATE.FADE_IN;
		}
		else
		{
			// The fade cannot start mid-transition, so the request waits in the flag for
			// ProcessScreen to pick up when idle.
			mbrIsLoadingEndFlag = true;
		}
	}

	/// <summary>
	/// フリーな状態(アニメーション中など他の画面の再生中ではない) になっているかを判別.
	/// </summary>
	/// <returns></returns>
	public bool InternalIsIdle()
	{
		return thisState == eSTATE.IDLE;
	}
	/// <summary>
	/// バックキーの許可設定.
	/// </summary>
	/// <param name="bIsEnable"></param>
	public void InternalSetEnableBackkey( bool bIsEnable )
	{
		mbrIsEnableBackKey = bIsEnable;
	}

	public void CloseAllDialogs( bool fromTail = true )
	{
		if( fromTail )
		{
			// Closing from the tail closes the topmost dialog first. The list itself is not
			// changed here; ProcessDialog removes the entries once they are destroyed.
			for( int iCnt = listDialog.Count - 1; iCnt >= 0; --iCnt )
			{
				if(	listDialog[iCnt] != null )
				{
					listDialog[iCnt].CloseDialog();
				}
			}
		}
		else
		{
			for( int iCnt = 0; iCnt < listDialog.Count; ++iCnt )
			{
				if(	listDialog[iCnt] != null )
				{
					listDialog[iCnt].CloseDialog();
				}
			}
		}
	}

	//----------------------------------------------------------------------
	// ヘルパーメソッド群
	//----------------------------------------------------------------------
	/// <summary>
	/// UIのルートオブジェクトを取得.
	/// </summary>
	/// <returns></returns>
	public static GameObject GetUIRoot()
	{
		if (I != null)
		{
			return I.objUIRoot;
		}
		return null;
	}

	/// <summary>
	/// MainCanvasを取得.
	/// </summary>
	/// <returns>The main canvas.</returns>
	public static Canvas GetMainCanvas()
	{
		if ( I != null )
		{
			return I.mainCanvas;
		}
		return null;
	}

	/// <summary>
	/// 現在表示中のダイアログリストを取得.
	/// </summary>
	/// <returns></returns>
	public static List<HpDialog> GetCurrentDialogs()
	{
		if ( I == null )
		{
			return null;
		}

		return I.listDialog;
	}

	/// <summary>
	/// 現在表示中の画面を取得.
	/// </summary>
	/// <returns></returns>
	public static HpScreen GetCurrentScreen()
	{
		if ( I != null )
		{
			return I.currentScreen;
		}
		return null;
	}

	/// <summary>
	/// スクリーン上にダイアログが表示されているかを調べる.
	/// </summary>
	/// <returns></returns>
	public static bool IsDialogExistOnScreen()
	{
		if ( I != null )
		{
			return I.listDialog.Count > 0;
		}
		return false;
	}

	/// <summary>
	/// 現在のスクリーンパス区分を取得.
	/// </summary>
	/// <returns></returns>
	public static HpDef.eSCREENPATHTYPE GetCurrentScreenPathType()
	{
		if ( I != null )
		{
			// Assumes a current screen exists; with none, this throws.
			string screenPath = c_BASE_SCREEN_PATH + GetCurrentScreen().name;
			return HpDef.GetScreenPassType( screenPath );
		}
		else
		{
			// この分岐には来ないはず
			return HpDef.eSCREENPATHTYPE.TITLE;
		}
	}
	
	/// <summary>
	/// ス画面遷移のリクエスト
	/// </summary>
	public static void ReqScreen( string pScreenPath, HpLoadingManager.eLOADTYPE eLoadType = HpLoadingManager.eLOADTYPE.SCREEN_SHORT )
	{
		// マイページだけSCREEN扱いにするぞ！(ロード画面が常に出るので、ロード画面は表示しない)
		if ( pScreenPath == HpDef.GetScreenPath( HpDef.eSCREENPATHTYPE.MY_PAGE ) )
		{
			eLoadType = HpLoadingManager.eLOADTYPE.SCREEN;
		}

		// Requests made while a transition is running are dropped, not queued.
		if ( I == null || I.thisState != eSTATE.IDLE )
		{
			return;
		}

		HpAnimPlayer animStart = I.GetCurrentScreenStartAnim();
		HpAnimPlayer animEnd = I.GetCurrentScreenEndAnim();

		// 開始のアニメを終了させる.
		if ( ( animStart != null ) && ( animStart.IsEnd() == false ) )
		{
			// リセット再生するので終了の保証はしないこと.
			animStart.ResetAll();
		}
		
		// 遷移先が設定されていない場合は
		// 即座に遷移させる.
		if ( ( animEnd == null ) || ( IsDialogExistOnScreen() ) )
		{
			I.Internal_ReqScreen( pScreenPath, eLoadType );
		}
		else
		{
			// 終了したタイミングで遷移するようにする.
			if ( animEnd.IsEnd() && I.IsWaiting() == false )
			{
				EnableTopBarrier( true ); // 誤タップ防止用

				// 待ちを開始
				I.mbrActionForWait = delegate()
				{
					// 待ち完了して、次画面へ
					I.Internal_ReqScreen( pScreenPath, eLoadType );
				};

				// The timed wait starts once the end animation has finished.
				animEnd.SetOnEndAll( delegate()
				{
					I.mbrRemainingTime = I.endAnimDelay;
				} );
				animEnd.PlayAll();
			}
			else
			{
				// 無視.
			}
		}
	}

	/// <summary>
	/// スクリーン画面遷移のリクエスト(ENUM指定).
	/// </summary>
	/// <param name="eScreenPathType">遷移する画面.</param>
	public static void ReqScreen( HpDef.eSCREENPATHTYPE eScreenPathType, HpLoadingManager.eLOADTYPE eLoadType = HpLoadingManager.eLOADTYPE.SCREEN_SHORT )
	{
		ReqScreen( HpDef.GetScreenPath( eScreenPathType ), eLoadType );
	}

	/// <summary>
	/// 前の画面に戻る.
	/// </summary>
	public static void ReqScreenPrev()
	{
		if ( I != null && I.screenPathPrev != string.Empty )
		{
			ReqScreen( I.screenPathPrev );
		}
		else
		{
			// 逆戻りできない.
		}
	}

	/// <summary>
	/// 指定のダイアログを表示する.
	/// </summary>
	/// <param name="pDialogPath">ダイアログを格納しているプレハブのパス.</param>
	/// <param name="pBarrierColor">壁の色.</param>
	/// <param name="bUpdateLoadingScreen">ロード画面の更新をするか？</param>
	public static void ReqDialog( string pDialogPath , Color? pBarrierColor = null, bool bUpdateLoadingScreen = true )
	{
		if ( I != null )
		{
			// 他にダイアログがロード中だったらとりあえずキャンセルして後勝ちにしておく！
			if ( HpLoadingManager.IsProcessingLoading( HpLoadingManager.eLOADTYPE.DIALOG ) )
			{
				HpLoadingManager.I.InternalEndLoading( HpLoadingManager.eLOADTYPE.DIALOG, true );
				I.isNowLoading = false;
			}

			// とりあえずぶちこむ.
			GameObject objDialog = (GameObject)Resources.Load( pDialogPath );
			objDialog = (GameObject)Instantiate( objDialog );
			objDialog.name = HpDef.FixCloneName( objDialog.name );
			HpDialog dialog = objDialog.GetComponent<HpDialog>();

			// ダイアログ配置用の親を作る.
			if ( I.objBarrierRoot != null )
			{
				dialog.transform.SetParent( I.objBarrierRoot.transform, false );
			}
			else
			{
				// おかしな状態.
			}

			// ダイアログの壁を作ってダイアログに渡す.
			Image barrier = Instantiate( I.objDialogBarrier );
			barrier.name = "Barrier-" + dialog.name;
			barrier.color = ( pBarrierColor == null ) ? cDEFAULTBARRIERCOLOR : pBarrierColor.Value;
			dialog.InternalSetBarrier( barrier );

			// リストに登録.
			I.listDialog.Add( dialog );
			
			// 読み込み始める.
			HpLoadingManager.I.InternalBeginLoading( HpLoadingManager.eLOADTYPE.DIALOG , objDialog, bUpdateLoadingScreen );
		}
	}

	/// <summary>
	/// 指定のダイアログを表示する(ENUM指定).
	/// </summary>
	/// <param name="eDialogPathType"></param>
	/// <param name="pBarrierColor"></param>
	public static void ReqDialog( HpDef.eDIALOGPATHTYPE eDialogPathType , Color? pBarrierColor = null, bool bUpdateLoadingScreen = true )
	{
		ReqDialog( HpDef.GetDialogPath( eDialogPathType ) , pBarrierColor, bUpdateLoadingScreen );
	}
	
	/// <summary>
	/// スワイプ
	/// </summary>
	/// <returns></returns>
	public static Vector3 GetMouseSwipeVector()
	{
		if ( I != null )
		{
			return I.mbrMouseSwipeVec;
		}
		return Vector3.zero;
	}

	/// <summary>
	/// 画面のアニメーション中かを調べる.
	/// </summary>
	/// <returns></returns>
	public static bool CheckIsScreenAnimPlaying()
	{
		HpScreen screen = GetCurrentScreen();
		if ( screen != null )
		{
			HpAnimPlayer animStart = I.GetCurrentScreenStartAnim();
			HpAnimPlayer animEnd = I.GetCurrentScreenEndAnim();

			bool isPlaying = false;

			if( ( animStart != null ) && ( animStart.IsEnd() == false ) )
			{
				isPlaying = true;
			}

			if( ( animEnd != null ) && ( animEnd.IsEnd() == false ) )
			{
				isPlaying = true;
			}

			return isPlaying;
		}
		return false;
	}

	/// <summary>
	/// 最上位レイヤー表示を有効無効設定.
	/// </summary>
	/// <param name="bON"></param>
	public static void EnableTopBarrier( bool bON )
	{
		if( I != null )
		{
			Image img = I.objTopBarrier;
			if( img != null )
			{
				img.gameObject.SetActive( bON );
			}
			else
			{
				// 不正な状態.
			}
		}
	}
}

/* EOF */
