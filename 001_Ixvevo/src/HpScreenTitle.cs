/*
 * Runs the title screen as a per-frame state machine held in mbrProcess: a heads-up animation,
 * then the title animation with BGM and title call, then idle until the title button is tapped. A
 * tap checks once for a server override and then either asks a first-time user to transfer or
 * start new data, or goes straight to login. Login, the resource password fetch and purchase setup
 * are each started from Update and finished by a callback that sets the next state, while WAIT
 * parks the loop. The last state requests the initial loading screen.
 */
using UnityEngine;
using Purchasing=UnityEngine.Purchasing;
using UI=UnityEngine.UI;

/// <summary>
/// タイトル画面
/// </summary>
public class HpScreenTitle : MonoBehaviour
{
	/// <summary>
	/// A new instance starts at PLAY_HEADS_UP, the default value. IDLE has no branch in Update and
	/// waits for the title button. WAIT is a parking state that only a callback leaves.
	/// </summary>
	enum eProcess
	{
		PLAY_HEADS_UP = 0,
		WAIT_HEADS_UP,
		PLAY_TITLE,
		IDLE,
		WAIT,
		LOGIN,
		RESOURCEP,
		PURCHASE_MANAGER_INIT,
		REQ_SCREEN,
	};

	const string	c_APP_VERSION = "Ver.";			///< 端末に表示されるアプリバージョンのフォーマット
	const string	c_USER_ID 	  = "ID:";			///< 端末に表示されるユーザID

	public		HpButtonEX			menuButton;			///< メニューボタン
	public		HpButtonEX			titleButton;		///< タイトルボタン
	public		UI.Text				V_APP_VERSION;		///< アプリバージョン
	public		UI.Text				V_USER_ID;			///< ユーザID

	public 		Sprite 				titleSprite; 		///< タイトル画像

	[Header("Animation")]
	public		Animation			titleAnim;			///< タイトルアニメーション
	public		Animation			headsUpAnim;		///< ヘッズアップアニメーション
	public		HpButtonEX			headsUpAnimEndButton;			///< ヘッズアップアニメーション終了ボタン
								
	private		uint				mbrUserId;			///< 端末の端末IDに保存されているユーザID
	private		eProcess			mbrProcess;			///< タイトルシーン内の処理状況
	/// <summary>
	/// Set after the first server-check response, so later title taps skip the request and go
	/// straight to CheckFirstUser.
	/// </summary>
	private		bool				mbrIsPingRequested;	///< Pingリクエスト完了フラグ


	//--------------------------------
	// public methods
	//--------------------------------
	/// <summary>
	/// <para>破棄する</para>
	/// </summary>
	private void OnDestroy()
	{
		// Undoes the background shown in Start and calls ClaerCallbacks, because the purchase
		// handlers set in InitializePurchaseManager capture this instance.
		HpCommonBgManager.I.HideImageBackground();
		HpPurchaseManager.ClaerCallbacks();
	}

	//--------------------------------
	// mono behaviour methods
	//--------------------------------
	/// <summary>
	/// <para>初期化</para>
	/// </summary>
	private void Start()
	{
		HpDef.MigrateIfNecessary();
		this.ErrorCheckPublicObject();
		// Cache clearing and file deletion run in Start, before any request, so the title begins
		// without quest, event or downloaded-voice data left from earlier.
		this.ClearCacheData();
		this.ClearFile();
		HpCommonBgManager.I.ShowImageBackground(this.titleSprite);

		// バックグラウンドに移行した時に停止するタイトル画面のSEを再生するためにユニットを移動
		HpAcbManager.I.MoveTitleSeToPersistent();
		HpAcbManager.LoadSeData();

		// ボリュームを共通のものにセットする
		HpUIAudioPlayer.SetVolumeSetting(HpUIAudioPlayer.eVOLUME_TYPE.OUTGAME);

		this.V_APP_VERSION.text = HpScreenTitle.c_APP_VERSION + HpDef.GetApplicationVersion();

		this.mbrUserId = HpDef.GetUserIDFromPersistent();
		// The label is shown only for registered users; for first users the stored ID is still
		// written to its text, but the label stays hidden.
		this.V_USER_ID.gameObject.SetActive(!this.IsFirstUser());
		this.V_USER_ID.text = HpScreenTitle.c_USER_ID + this.mbrUserId;

		HpScreenMyPage.ResetFirstVisitFlag();
		
		this.menuButton.OnClickUp(this.CbOnClickMenuButton);
		// The title tap is the only route out of IDLE into the server check and login flow.
		this.titleButton.OnClickUp(this.UpdateConnectionServer);
		this.headsUpAnimEndButton.OnClickUp(
		() =>
		{
			// Taps outside WAIT_HEADS_UP are ignored, so this button can only cut the heads-up
			// animation short and cannot skip later states.
			if (this.mbrProcess == eProcess.WAIT_HEADS_UP)
			{
				this.mbrProcess = eProcess.PLAY_TITLE;
				this.headsUpAnim.gameObject.SetActive(false);
			}
		});

		// チュートリアルを中止する
		if (HpTutorialManager.I != null) 
		{
			HpTutorialManager.I.HidePointer();
			HpTutorialManager.I.ForceQuitTutorialExplanation();
		}
	}

	/// <summary>
	/// <para>更新</para>
	/// </summary>
	void Update()
	{
		// 処理が止まっているときはスルー
		if (this.mbrProcess == eProcess.WAIT)
		{
			// While a request or dialog is pending, Update does nothing; only a callback moves the
			// state on.
			return;
		}

		// ヘッズアップのアニメーション開始
		if (this.mbrProcess == eProcess.PLAY_HEADS_UP)
		{
			this.mbrProcess = eProcess.WAIT_HEADS_UP;
			this.headsUpAnim.gameObject.SetActive(true);
			this.headsUpAnim.Play();
		}
		// ヘッズアップアニメーションが終了しているか調べる。終了していたらタイトルアニメのタイプへ
		else if (this.mbrProcess == eProcess.WAIT_HEADS_UP)
		{
			// Whichever comes first, the animation ending here or the end button, moves the state
			// to PLAY_TITLE.
			if (this.headsUpAnim.isPlaying == false)
			{
				this.mbrProcess = eProcess.PLAY_TITLE;
				this.headsUpAnim.gameObject.SetActive(false);
			}
		}		
		// タイトルアニメの再生
		else if (this.mbrProcess == eProcess.PLAY_TITLE)
		{
			// IDLE is set before playing, so the title animation, BGM and title call start exactly
			// once.
			this.mbrProcess = eProcess.IDLE;
			this.titleAnim.Play();
			HpUIAudioPlayer.PlayBgmAfterLoading(	
			HpUIAudioPlayer.eBGM_TYPE.INITIAL, this.gameObject.name, HpAcbManager.eINITIAL_BGM_CUE_ID.TITLE, true, 0, 0.3f );
			this.PlayTitleCall();
		}
		// ログイン
		else if (this.mbrProcess == eProcess.LOGIN)
		{
			HpLoadingManager.ShowLoading(HpLoadingManager.eLOADTYPE.DIALOG);
			// The secret API request runs first and login is requested inside its callback; only
			// the login callback moves the state on to RESOURCEP.
			HpAPIEncryptor.ReqSecretAPI(
			()=>
			{
				HpAPIManager.ReqLogin(()=>
				{
					this.mbrProcess = eProcess.RESOURCEP;
				}
				);
			}
			);
			this.mbrProcess = eProcess.WAIT;
		}
		// レスポンスP取得
		else if (this.mbrProcess == eProcess.RESOURCEP)
		{
			// WAIT is set before the request, so a callback that runs at once still leaves
			// PURCHASE_MANAGER_INIT in place instead of being overwritten.
			this.mbrProcess = eProcess.WAIT;

			HpAPIManager.ReqAPI<HpResponseResourcep>(HpAPIDef.eAPITYPE.RESOURCEP, 
			(HpResponseResourcep pRes)=>
			{
				HpAPICacheResourcep cache = HpAPICacheData.GetPCache();
				// Copies the password from the response masters into the P cache entry before
				// moving on.
				cache.p = pRes.masters.password;
				this.mbrProcess = eProcess.PURCHASE_MANAGER_INIT;
			}
			);
		}
		// Purchase Manager初期化
		else if (this.mbrProcess == eProcess.PURCHASE_MANAGER_INIT)
		{
			// Stays in WAIT until the success or failure handler from InitializePurchaseManager
			// sets REQ_SCREEN.
			this.mbrProcess = eProcess.WAIT;
			this.InitializePurchaseManager();
		}
		// タイトル画面処理の完了
		else if (this.mbrProcess == eProcess.REQ_SCREEN)
		{
			// SmartBeatのユーザ設定
			if (HpUserData.I != null)
			{
				SmartBeat.SmartBeat.setUserId(HpUserData.I.userId.ToString());
			}

			this.mbrProcess = eProcess.WAIT;
			// WAIT is set so the screen request is not repeated on the next frame.
			HpUIManager.ReqScreen(HpDef.eSCREENPATHTYPE.INITIAL_LOADING, HpLoadingManager.eLOADTYPE.SCREEN_SHORT);
		}
	}

	/// <summary>
	/// <para>メニューボタンをクリックしたときのコールバック</para>
	/// </summary>
	private void CbOnClickMenuButton()
	{
		HpUIManager.ReqDialog( HpDef.eDIALOGPATHTYPE.TITLE_MENU );
	}

	/// <summary>
	/// <para>バージョンチェックとPingリクエストを通信して、問題が無ければタイトルシーンの続きを処理する</para>
	/// </summary>
	private void UpdateConnectionServer()
	{
		// APIサーバの変更が反映済みの場合は処理をスキップさせる
		if (this.mbrIsPingRequested)
		{
			// The override has already been applied, so the method goes straight to the first-user
			// check with no request or loading indicator.
			CheckFirstUser();
			return;
		}

		HpLoadingManager.ShowLoading(HpLoadingManager.eLOADTYPE.DIALOG);

		HpAPIManager.ReqAPI<HpResponseChangeServer>(
		HpAPIDef.eAPITYPE.CHECK_CHANGE_SERVER,
		(HpResponseChangeServer pRes)=>
		{
			this.mbrIsPingRequested = true;

			HpLoadingManager.HideLoading(HpLoadingManager.eLOADTYPE.DIALOG);
			// サーバ設定の上書きを行います
			HpAPIManager.OverrideServer(pRes.GetServer());
			// CheckFirstUser runs only after the override call, so any move to LOGIN follows the
			// server change.
			this.CheckFirstUser();
		}
		);
	}

	/// <summary>
	/// <para>初回ユーザか調べて、退会引き継ぎするかを選択させる</para>
	/// </summary>
	private void CheckFirstUser()
	{
		//	通信処理を一度スキップする
		if (mbrProcess != eProcess.IDLE)
		{
			// Taps that arrive before the title reaches IDLE, or after the flow has left it,
			// return here without effect.
			return;
		}
	
		if (this.IsFirstUser())
		{
			this.mbrProcess = eProcess.IDLE;

			HpDialogMessageWindow.SetCodes( "title/taling_over_play_data", "title/taling_over_play_data_detail" );
			// Transfer closes the prompt and opens the transfer dialog, leaving the state at IDLE
			// so the title can be tapped again.
			HpDialogCommonWindowBase.AddButton( false, "common/take_over", ()=>
			{
				HpDialogCommonWindowBase.Close();
				HpUIManager.ReqDialog( HpDef.eDIALOGPATHTYPE.TRANSFER );
			}
			);
			HpDialogCommonWindowBase.AddButton( true, "common/new_data", ()=>
			{
				HpDialogCommonWindowBase.Close();
				// New data opens the terms-of-service consent; only its callback sets the
				// asset-check skip for the initial loading screen and starts login.
				HpDialogTermsOfServiceConsent.SetInputParam( () =>
				{
					//	アセットの削除確認通信をスキップする。
					HpScreenInitialLoading.SetDoSkipAssetCheck(true);

					this.mbrProcess = eProcess.LOGIN;
				});
				HpUIManager.ReqDialog( HpDef.eDIALOGPATHTYPE.TERMS_OF_SERVICE_CONSENT );
			}
			);
			HpUIManager.ReqDialog( HpDef.eDIALOGPATHTYPE.MESSAGE_WINDOW_SM );
		}
		else
		{
			// Registered users skip the prompt and start login on the next frame.
			this.mbrProcess = eProcess.LOGIN;
		}
	}

	/// <summary>
	/// <para>PurchaseManager初期化を行います</para>
	/// </summary>
	private void InitializePurchaseManager()
	{
		// Both success and failure lead to REQ_SCREEN, so a failed purchase setup does not block
		// the move to the loading screen. Both handlers are set before Init is called.
		HpPurchaseManager.SetOnInitialized( () =>
		{
			this.mbrProcess = eProcess.REQ_SCREEN;
		});

		HpPurchaseManager.SetOnInitializeFailed( ( pReason ) =>
		{
			this.mbrProcess = eProcess.REQ_SCREEN;
		});

		HpPurchaseManager.Init(true);
	}

	/// <summary>
	/// <para>エラー判定する</para>
	/// </summary>
	private void ErrorCheckPublicObject()
	{
	}

	/// <summary>
	/// <para>キャッシュデータを初期化する</para>
	/// </summary>
	private void ClearCacheData()
	{
		HpAPICacheData.GetQuestsCache().ClearQuests();
		HpAPICacheData.GetQuestCoefficientsCache().ClearData();
		// 非同期ダウンロードアセットの一覧情報を初期化する
		HpAssetDownloadManager.Initialize();
		HpEventContainer.Clear();

		//アプリが再起動したらボイスファイルのダウンロード許可のキャッシュをクリアする
		HpDialogConfirmVoiceDownload.ClearCache();
	}

	/// <summary>
	/// Deletes the character voice folder under the asset storage path, with all its contents; if
	/// the folder does not exist, nothing happens.
	/// </summary>
	private void ClearFile()
	{
		//キャラストに保存されている、前回起動時にDLしたキャラボイスファイルを削除する
		string path = HpDef.s_ASSETS_CST_FILE_PATH + "Audio/Charageki/common1/voice/";
		if (System.IO.Directory.Exists(path))
		{
			System.IO.Directory.Delete(path, true);
		}
	}

	/// <summary>
	/// <para>タイトルコール再生</para>
	/// </summary>
	private void PlayTitleCall()
	{
		HpUIAudioPlayer.PlayInitialTitleCall( false );
	}

	/// <summary>
	/// <para>登録状況から初回ユーザか調べる</para>
	/// </summary>
	/// <returns>初回プレイか</returns>
	private bool IsFirstUser()
	{
		// A user counts as first-time whenever HpDef reports no registration, whatever user ID is
		// stored.
		return !HpDef.IsRegistered();
	}
}
