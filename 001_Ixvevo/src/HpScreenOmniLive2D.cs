/*
 * Runs a 2D rhythm live screen from loading through to the result screen. While loading is shown,
 * Cb_OnLoading steps a state machine: it calls the start API, waits for the live asset download,
 * loads the asset bundles into static fields, loads the in-game voices and fades out the BGM.
 * Start then builds the engine prefabs, hands the loaded objects to the live engine, unloads the
 * bundles and starts the game. Update watches for game end and sends the player to the result
 * screen. OnDestroy tears down the prefabs and unloads the voices. SetLiveStarter must run before
 * Awake, because Awake reads the starter at once.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// オムニライブ 2D
/// </summary>
public class HpScreenOmniLive2D : MonoBehaviour
{
    // 外部 から 参照される 定数
    public const float c_TIME_ALLOW_SKIP_OUTRO = 1.5f;   // アウトロ 開始時点 から 指定時間 を 経過した後：スキップ 可能とみなす
    /// <summary>
    /// Passed to StopBgm when the voices are done; WAIT_BGM_FADE_OUT then polls until the BGM
    /// reports stopped.
    /// </summary>
    public const float c_BGM_FADEOUT_TIME = 1.0f;   // BGM のフェード アウト 時間

    // 静的 フィールド
    static HpOmniLiveStarter s_pLiveStarter = null;                     //!< OmniLiveStarter（呼出元 から 設定 されたもの を 保持 しておく）

    /// <summary>
    /// Slot 0 holds the data bundle and slot 1 the stage bundle. _cbOnFinishLoadingAssetBundle
    /// fills each slot by matching the bundle name, and slot 0 is later passed to BindRhythmParam.
    /// </summary>
    static AssetBundle[] s_pAssetCommon = new AssetBundle[2];           //!< アセットバンドル（データ と、ステージ）
    /// <summary>
    /// Holds one slot per packCharacterDataEx entry, set to null up front by _PreProcessAsset. This
    /// lets the load callback assign by index in whatever order bundles finish.
    /// </summary>
    static List<AssetBundle> s_pAssetChara = new List<AssetBundle>();   //!< アセットバンドル（ライヴ キャラ）
    static UnityEngine.Object[] s_pObjData = null;                      //!< 2D キャラ の データ
    static UnityEngine.Object[] s_pObjStage = null;                     //!< ステージ上 の 各種 オブジェクト

    /// <summary>
    /// Runs parallel to s_pAssetChara: index i names the bundle held at s_pAssetChara[i].
    /// </summary>
    static List<string> s_pAssetNameChara = new List<string>();                         //!< アセットバンドルの名前（ライヴ キャラ）
    /// <summary>
    /// Also indexed like s_pAssetChara; it holds the objects taken from each character bundle.
    /// </summary>
    static List<UnityEngine.Object[]> s_pObjChara = new List<UnityEngine.Object[]>();   //!< キャラ の オブジェクト

    /// <summary>
    /// Filled from the data bundle in the load callback and copied into mbrEffect_INTRO when the
    /// engine starts.
    /// </summary>
    static OtAssetBundleIntro s_pObjIntro = null;   //!< ライブ開始前の演出アセット

    // OmniLive参照用インスタンス
    public static HpScreenOmniLive2D I = null;


    // 呼出元 から 設定
    public static void SetLiveStarter(HpOmniLiveStarter pLiveStarter)
    {
        // Kept static so that Awake of the next screen instance can read it.
        s_pLiveStarter = pLiveStarter;
    }

    public void Awake()
	{
        // Gives other code static access to the live screen; OnDestroy clears it.
        I = this;

		// OmniLiveパラメータ取得
		mbrOmniLiveParam = s_pLiveStarter.GetOmniLiveParam();

		// Loadingが完了した際のコールバック登録
		HpLoadingManager.SetLoadingProcessOnAwake(Cb_OnLoading, false);
		// Cb_OnLoading is a polled state machine whose wait states do nothing, so it advances only
		// while the loading manager keeps calling it, until FINISHED calls EndLoading.
		HpLoadingManager.ShowProgress(true);
	}

	// Use this for initialization
	public void Start ()
	{
		// The back-key handler registered below returns without acting, so the back key is ignored
		// on this screen.
		HpScreen pScreen = GetComponent<HpScreen>();

		pScreen.OnBackKeyPressed( () =>
		{
			//!< エンドレスフェーズ情報の生成後は戻れないので
			//! 何もさせない。(戻る不許可)
			return;
		});

		/***************************************************************
		* OmniLive初期化処理						                   *
		***************************************************************/
		// OmniLive
		// ※AssetBundleが非同期処理でのダウンロードになった為、
		// ライブ制作とライブスタートを分ける
		_CreateOmniRhythmPack();
		// Needs the static asset fields filled during loading, and needs the prefabs from
		// _CreateOmniRhythmPack to exist already.
		_InitAndStartOmniLiveEngine();

		// スリープモードに入る時間を上書きする (ライブ中もスリープ状態にしない)
		HpDef.DisableAutoSleep();
	}

	/// <summary>
	/// Releases what Start and loading set up: engine objects, volume mode, per-character voices
	/// and the auto-sleep override.
	/// </summary>
	public void OnDestroy()
	{
		// オムニライブエンジン破棄
		DestroyOmniRhythmPack();

		// オムニライブなのでBGMの音量調整をする。
		HpUIAudioPlayer.SetVolumeSetting(HpUIAudioPlayer.eVOLUME_TYPE.OUTGAME);

		// オムニライブで使用したIngame音声を解放
		int[] pKizunaCharaIds = s_pLiveStarter.GetKizunaCharacterIds();
		// Each call-by-name voice requested in _LoadIngameVoices is released here by character id.
		if (pKizunaCharaIds != null)
		{
			for (int i = 0; i < pKizunaCharaIds.Length; i++)
			{
				HpUIAudioPlayer.UnloadCallByNameVoice(pKizunaCharaIds[i]);
			}
		}

		// The live voice of each character id is unloaded here, mirroring the CHARACTER_A–E
		// requests.
		int[] pCharaIds = s_pLiveStarter.GetCharacterIds();
		if (pCharaIds != null)
		{
			for (int i = 0; i < pCharaIds.Length; i++)
			{
				HpUIAudioPlayer.UnloadLiveVoice(pCharaIds[i]);
			}
		}

		// Undoes the DisableAutoSleep call made in Start.
		HpDef.RestoreAutoSleepSetting();

        I = null;
	}

	//!<  OmniLiveの演出が終了していた場合、終了処理に流れる
	public void Update()
	{
		bool bIsEnd = false;

		// Until the rhythm manager exists, bIsEnd stays false and nothing happens.
		if(OmniRhythmManager.I != null)
		{
			bIsEnd = OmniRhythmManager.IsGameEnd();
		}

		if(bIsEnd == true)
		{
			// After the end screen has been requested once, later frames return early so the
			// screen is not requested again.
			if(mbrIsFinished == true)
			{
				return;
			}

			// Counts seconds since the end was first seen. At 60 fps, roughly 90 frames pass
			// before the 1.5-second threshold allows a tap release to skip.
			mbrOutroTapCount += Time.deltaTime;

			if (mbrOutroTapCount >= c_TIME_ALLOW_SKIP_OUTRO
				&& Input.GetMouseButtonUp(0))
			{
				mbrOutroSkipped = true;
			}

			// OmniLive リザルト表示終了
			if( OrRhythmView.GetIsEndResultBlock() || mbrOutroSkipped)
			{
				// Set before _ProcessEndScreen so later frames stop at the early return.
				mbrIsFinished = true;
				_ProcessEndScreen();
			}

			// MV再生中の場合GetIsEndResultBlock() == falseなので
			// そのまま次を表示する。
			if(OmniRhythmManager.I.bMovieMode == true)
			{
				// In movie mode the result block never reports done, so the screen moves on
				// without waiting for it.
				mbrIsFinished = true;
				_ProcessEndScreen();
			}
		}
	}

	//! オムニライブプレハブ生成
	void _CreateOmniLiveEnginePrefab()
	{
		// Both locals are reused for each of the three prefabs loaded below.
		GameObject pPrefab = null;
		GameObject pInstPrefab = null;

		// OmniLiveプレハブをロードする
		pPrefab = HpResourceManager.LoadResource<GameObject>(HpDef.s_OMNILIVE2D_PREFAB_PATH);

		// インスタンスを生成し、シーンに配置
		mbrLiveSystemObj = Instantiate(pPrefab) as GameObject;

		// OmniRhythmManagerをロード
		pPrefab = HpResourceManager.LoadResource<GameObject>(HpDef.s_OMNI_RHYTHM_SYSTEM_PREFAB_PATH);
		pInstPrefab = Instantiate(pPrefab) as GameObject;
		pInstPrefab.name = "OmniRhythmSystem";
		// The rhythm system is parented under the live system root, so destroying mbrLiveSystemObj
		// also destroys it.
		pInstPrefab.transform.SetParent(mbrLiveSystemObj.transform);
		// Resets the local transform after reparenting so the child sits at the parent's origin
		// with unit scale.
		pInstPrefab.transform.localScale = Vector3.one;
		pInstPrefab.transform.localRotation = Quaternion.identity;
		pInstPrefab.transform.localPosition = Vector3.zero;


		// OrRhythmViewをロード
		pPrefab	= HpResourceManager.LoadResource<GameObject>(HpDef.s_OR_RHYTHM_VIEW_PREFAB_PATH);
		pInstPrefab = Instantiate(pPrefab) as GameObject;
		pInstPrefab.name = "OrRhythmView";
		// The view is parented under the same root, so DestroyOmniRhythmPack removes it together
		// with the rest.
		pInstPrefab.transform.SetParent(mbrLiveSystemObj.transform);
		pInstPrefab.transform.localScale = Vector3.one;
		pInstPrefab.transform.localRotation = Quaternion.identity;
		pInstPrefab.transform.localPosition = Vector3.zero;
	}

	//! オムニライブエンジン開始
	void _InitAndStartOmniLiveEngine()
	{
		OtAssetBundleKizunaParam pKizunaParam = null;
		// A zero id means no kizuna performance, and pKizunaParam stays null. Otherwise the
		// friendship master row for that id supplies the pair's two character ids.
		if(mbrKizunaPerformId != 0)
		{
			pKizunaParam = new OtAssetBundleKizunaParam();
			HpMasterCharacterFriendships pmaster = HpMasterManager.GetMasterDataCharacterFriendships()[mbrKizunaPerformId];
			pKizunaParam.pKizunaCharaIds.Add(pmaster.character1Id);
			pKizunaParam.pKizunaCharaIds.Add(pmaster.character2Id);
		}

		// ライブ開始起動パラメータを生成
		OtLiveInitParam pLiveInitParam = OtAssetBundleHandler.CreateLiveInitParam(s_pObjData, s_pObjStage, s_pObjChara, s_pAssetNameChara, pKizunaParam);
		Color pThemeColor = HpOmniLiveCommon.GetCenterColor(mbrOmniLiveParam.pUserDeck);
		pLiveInitParam.color_CYALUME = pThemeColor;

		// ロードで取得したライブ開始前の演出アセットを設定
		mbrEffect_INTRO = s_pObjIntro;

		// Builds the song info drawn by the intro, using the font set in the inspector.
		mbrInfo_INTRO = HpOmniLiveCommon.GetSongInfoForIntro(mbrOmniLiveParam.pCurrentSong, fontForIntro);

		// OmniライブPackの生成
		OmniRhythmParam pRhythmParam = s_pLiveStarter.BindRhythmParam(s_pAssetCommon[0], null, mbrInfo_INTRO, mbrEffect_INTRO);
		// Sets the 2D mode flags on the rhythm parameters before PreLoad reads them.
		pRhythmParam.bOmit3D = true;
		pRhythmParam.bLive2D = true;
		// The bundle in slot 0 is used above, before the unload. Unload(false) frees the bundle
		// data but keeps already-loaded objects, so the engine can still use them.
		OmniRhythmManager.PreLoad(pRhythmParam);

		// OmniLive用アセットバンドルのアンロード
		_UnloadAssetBundle(false);


		// Switches to live volume; OnDestroy switches back to OUTGAME.
		HpUIAudioPlayer.SetVolumeSetting(HpUIAudioPlayer.eVOLUME_TYPE.LIVE);


		// ブレハブ格納下にオムニライブエンジン制作
		OmniLiveManager2D.StartLive(pLiveInitParam);
		// オムニライブエンジン起動
		OmniRhythmManager.StartGame(pRhythmParam);
	}

	//! ライブ用アセットバンドルのアンロード 関数
	void _UnloadAssetBundle(bool bDeleteCompletely)
	{
		// Unloads and nulls every common bundle; with false, loaded assets stay alive.
		for(int i = 0; i < s_pAssetCommon.Length; i++)
		{
			if(s_pAssetCommon[i] != null)
			{
				s_pAssetCommon[i].Unload(bDeleteCompletely);
				s_pAssetCommon[i] = null;
			}
		}

		for(int i = 0; i < s_pAssetChara.Count; i++)
		{
			if(s_pAssetChara[i] != null)
			{
				s_pAssetChara[i].Unload(bDeleteCompletely);
				s_pAssetChara[i] = null;
			}
		}

		// Empties the list and replaces the name and object lists with new ones, so a later load
		// starts with no entries.
		s_pAssetChara.Clear();
		s_pObjData = null;
		s_pObjStage = null;
		s_pAssetNameChara = new List<string>();
		s_pObjChara = new List<UnityEngine.Object[]>();
		s_pObjIntro = null;
	}

	//!< AssetBundleのラップ()
	AssetBundle _AssetBundleLoad(string pFilePath)
	{
		// FilePath から AssetBundle を取り出します
		AssetBundle pBundle = HpAssetBundle.LoadAssetBundle(pFilePath);

        // Renames the bundle to its file name without extension, for example "dir/abc.ext" becomes
        // "abc". The load callback compares bundles by this name.
        if (pBundle != null)
        {
            pBundle.name = System.IO.Path.GetFileNameWithoutExtension(pFilePath);
        }

		return pBundle;
	}

	//! OmniRhythmPack生成プリプロ (リソースカウント最適化)
	void _CreateOmniRhythmPack()
	{
		// Batch数減らすための初期化と実行
		HpOmniLiveReduceDrawcall.Init();
		// Must run before the prefabs are created; DestroyOmniRhythmPack undoes it with Reset.
		HpOmniLiveReduceDrawcall.Execute();

		// プレハブ生成
		_CreateOmniLiveEnginePrefab();
	}

	//! OmniRhythmPack破棄
	public void DestroyOmniRhythmPack()
	{
		// インスタンス破棄
		if(mbrLiveSystemObj != null)
		{
			// Destroying the root also takes the rhythm system and view children, since they are
			// parented under it.
			Destroy(mbrLiveSystemObj);
			mbrLiveSystemObj = null;
		}

		HpOmniLiveReduceDrawcall.Reset();
	}

	//!< AssetBundle の ロード後に 呼び出し される コールバック 関数（アセットバンドル の ロード終了毎に 呼ばれます）
	void _cbOnFinishLoadingAssetBundle( AssetBundle pAssetBundle )
	{
		// データ、ステージ、キャラ が 対象
		// それぞれの アセットバンドル から アセット_オブジェクト（UnityEngine.Object 扱い）を 取り出す
		string dataBundleName = System.IO.Path.GetFileNameWithoutExtension(assetInBytes.assetData);
		string stageBundleName = System.IO.Path.GetFileNameWithoutExtension(assetInBytes.assetStage);
		
		// Stage is tested first, so if the stage and data names were equal, the bundle would be
		// treated as stage only.
		if( pAssetBundle.name == stageBundleName )
		{
			s_pAssetCommon[1] = pAssetBundle;
			
			// ステージ上 の 各種 オブジェクト
			s_pObjStage = OtAssetBundleLoad.LoadSTAGE( s_pAssetCommon[1] );
		}
		else if( pAssetBundle.name == dataBundleName )
		{
			s_pAssetCommon[0]  = pAssetBundle;
			
			// 2D キャラ の データ
			s_pObjData = OtAssetBundleLoad.LoadDATA( s_pAssetCommon[0], stageBundleName );
			
			// ライブ開始前の演出アセットの取得
			s_pObjIntro = OtAssetBundleLoad.LoadINTRO(s_pAssetCommon[0], stageBundleName);
		}
		else
		{
			// Finds the first character entry whose name matches and fills the same index in all
			// three parallel lists.
			for( int i = 0; i < assetInBytes.packCharacterDataEx.Count; i++ )
			{
				string charaBundleName = System.IO.Path.GetFileNameWithoutExtension( assetInBytes.packCharacterDataEx[i].assetCharacter );
				if( pAssetBundle.name == charaBundleName )
				{
					// Index assignment only works because _PreProcessAsset added one null slot per
					// character; without those slots, this would throw.
					s_pAssetChara[i] = pAssetBundle;
					s_pAssetNameChara[i] = pAssetBundle.name;

					// アセット_オブジェクトを 取りだす
					UnityEngine.Object[] pAssetObjects = OtAssetBundleLoad.LoadCHARA( pAssetBundle );
					
					// キャラ の オブジェクト
					s_pObjChara[i] = pAssetObjects;
					
					break;
				}
			}
		}
	}


	//! ライブ用の全アセットバンドルのロードを開始する
	void _AssetBundleLoadAll()
	{
		List<string> assetPaths = new List<string>();
		// Queued in this order: stage, data, then one path per character entry, each made of
		// directory, name and extension.
		assetPaths.Add(HpDef.s_PATH_ASSETLIVE2D_STAGE_DECO + "/" + assetInBytes.assetStage + assetInBytes.fileExtension );
		assetPaths.Add(HpDef.s_PATH_ASSETLIVE2D_DATA + "/" + assetInBytes.assetData + assetInBytes.fileExtension );

		for( int i = 0; i < assetInBytes.packCharacterDataEx.Count; i++ )
		{
			string filePath = HpDef.s_PATH_ASSETLIVE2D_CHARA + "/" + assetInBytes.packCharacterDataEx[i].assetCharacter + assetInBytes.fileExtension;
			assetPaths.Add(filePath);
		}

		// The callback runs once for each finished bundle; IsEnd is polled in
		// LOAD_ASSETBUNDLE_WAIT.
		HpOmniLiveAssetHandler.Begin(assetPaths, _cbOnFinishLoadingAssetBundle);

		assetPaths.Clear();
		assetPaths = null;
	}

	//! 最終的にファイルを取り出すための事前処理
	void _PreProcessAsset()
	{
		// Asset情報を扱うListの初期化
		s_pAssetChara = new List<AssetBundle>();
		// Must run before _AssetBundleLoadAll so the callback finds pre-sized lists.
		s_pAssetNameChara = new List<string>();

		// キャラクター分の要素数を確保する
		for( int i = 0; i < assetInBytes.packCharacterDataEx.Count; i++ )
		{
			// Preallocates matching slots in the bundle and name lists for each character.
			s_pAssetChara.Add(null);
			s_pAssetNameChara.Add(string.Empty);
		}

		for( int i = 0; i < s_pAssetCommon.Length; i++ )
		{
			s_pAssetCommon[i] = null;
		}

		// キャラクター分のオブジェクト領域を確保する
		s_pObjChara = new List<UnityEngine.Object[]>();
		for( int i = 0; i < assetInBytes.packCharacterDataEx.Count; i++ )
		{
			// Preallocates one object slot per character, indexed like s_pAssetChara.
			s_pObjChara.Add(null);
		}

		// ライブ用オブジェクトの初期化
		s_pObjData = null;
		s_pObjStage = null;
	}


	void Cb_OnLoading()
    {
		// Each call handles only the current state. Request states start work and move to a wait
		// state; wait states move on when their work completes.
		switch (mbrPreFlow)
		{
			case ePRE_FLOW.REQ_API_START:
			{
				// The response callback stores the kizuna id and stage id, then moves the flow to
				// REQ_ASSET.
				s_pLiveStarter.ReqAPI((HpResponseLiveStarting resp) => { 
				
					// キズナ演出情報取得
					int pKizunaPerformMasterId = 0;
					int pKizunaPerformLoc = 0;
					s_pLiveStarter.GetKizunaPerformData(out pKizunaPerformMasterId, out pKizunaPerformLoc);
					mbrKizunaPerformId = pKizunaPerformMasterId;

					mbrStageAssetId = resp.liveStageId;

					mbrPreFlow = ePRE_FLOW.REQ_ASSET;
				});
				mbrPreFlow = ePRE_FLOW.REQ_API_START_WAIT;
			}
				break;

			case ePRE_FLOW.REQ_API_START_WAIT:
				break;

			case ePRE_FLOW.REQ_ASSET:
			{
				// アセットの取得
				HpAssetBundleManager.ReqAssetBundleFor2DLive((int)HpDef.FindMasterLiveBySongId((int)mbrOmniLiveParam.pCurrentSong.keyId).keyId, mbrStageAssetId, mbrOmniLiveParam.pUserDeck.id);

				// The download is polled in the next state through IsFinishedForLiveAssets.
				mbrPreFlow = ePRE_FLOW.REQ_ASSET_WAIT;
			}
				break;

			case ePRE_FLOW.REQ_ASSET_WAIT:
			{
				HpOmniLiveBytes assetBytes = null;
				int progress = 0;
				// Progress goes to the progress handler each call; the asset info is kept only
				// once loading has finished.
				bool isFinished = HpAssetBundleManager.IsFinishedForLiveAssets(out assetBytes, out progress);

				mbrProgressHnd.InputParam_DL(progress, isFinished);

				if(isFinished == true)
				{
					// Every later step (preprocessing, paths, name matching) reads this asset
					// info.
					assetInBytes = assetBytes;
					mbrPreFlow = ePRE_FLOW.LOAD_ASSETBUNDLE;
				}
			}
				break;

			// AssetBundle を 抽出 ⇒ オプジェクト化 する
			case ePRE_FLOW.LOAD_ASSETBUNDLE:
			{
				// Sizes the static lists, then starts loading bundles, which fill them by index.
				_PreProcessAsset();
				_AssetBundleLoadAll();
				mbrProgressHnd.InputParam_AssetLoad(assetInBytes);
				mbrPreFlow = ePRE_FLOW.LOAD_ASSETBUNDLE_WAIT;
			}
				break;

			case ePRE_FLOW.LOAD_ASSETBUNDLE_WAIT:
			{
				// Stays in this state until the asset handler reports that every queued bundle is
				// done.
				if(HpOmniLiveAssetHandler.IsEnd() == false)
				{
					break;
				}

				mbrPreFlow = ePRE_FLOW.LOAD_INGAME_VOICES;
			}
				break;

			case ePRE_FLOW.LOAD_INGAME_VOICES:
			{
				// Advances the voice sub-flow one step per call; the BGM fade starts only when
				// that sub-flow reaches DONE.
				_LoadIngameVoices();
				if(mbrIngameVoicesFlow == eLOAD_INGAME_VOICES_FLOW.DONE)
				{
					HpUIAudioPlayer.StopBgm(c_BGM_FADEOUT_TIME);
					mbrPreFlow = ePRE_FLOW.WAIT_BGM_FADE_OUT;
				}
			}
				break;

			case ePRE_FLOW.WAIT_BGM_FADE_OUT:
			{
				// Waits for the fade started with c_BGM_FADEOUT_TIME before finishing.
				if(HpAudioManager.I.sourceBGM.IsStopBGM())
				{
					mbrPreFlow = ePRE_FLOW.FINISHED;
				}
			}
				break;

			case ePRE_FLOW.FINISHED:
			{
				// Stays in FINISHED, so EndLoading is called on each later call as well.
				HpLoadingManager.EndLoading();
			}
				break;
		}
		// Runs on every call, whatever the state.
		mbrProgressHnd.MainUpdate();
	}

	/// <summary>
	/// ライブ内全ての声を読みます
	/// </summary>
	void _LoadIngameVoices()
	{
			// キズナ演出IDの取得
			int[] pKizunaCharaIds = s_pLiveStarter.GetKizunaCharacterIds();

			// キャラクターの取得
			int[] pCharaIds = s_pLiveStarter.GetCharacterIds();

			// Each step requests one voice and moves to its WAIT state; _LoadIngameVoicesCB then
			// moves to the next step. With two kizuna ids, the order is kizuna 0, kizuna 1, then
			// characters 0 to 4, which is seven requests in total before DONE.
			if(mbrIngameVoicesFlow == eLOAD_INGAME_VOICES_FLOW.KIZUNA_A)
			{
				// Kizuna voices load only when more than one kizuna id exists; otherwise the flow
				// skips straight to the characters.
				if(1 < pKizunaCharaIds.Length)
				{
					HpUIAudioPlayer.RequestCallByNameVoice(pKizunaCharaIds[0], _LoadIngameVoicesCB, "ScreenOmniLive2D");
					mbrIngameVoicesFlow = eLOAD_INGAME_VOICES_FLOW.KIZUNA_A_WAIT;
				}
				else
				{
					mbrIngameVoicesFlow = eLOAD_INGAME_VOICES_FLOW.CHARACTER_A;
				}
			}
			else if(mbrIngameVoicesFlow == eLOAD_INGAME_VOICES_FLOW.KIZUNA_B)
			{
				HpUIAudioPlayer.RequestCallByNameVoice(pKizunaCharaIds[1], _LoadIngameVoicesCB, "ScreenOmniLive2D");
				mbrIngameVoicesFlow = eLOAD_INGAME_VOICES_FLOW.KIZUNA_B_WAIT;
			}
			else if(mbrIngameVoicesFlow == eLOAD_INGAME_VOICES_FLOW.CHARACTER_A)
			{
				// CHARACTER_A to CHARACTER_E read pCharaIds indices 0 to 4, so this step needs at
				// least five ids.
				HpUIAudioPlayer.RequestLiveVoice(pCharaIds[0], _LoadIngameVoicesCB, "ScreenOmniLive2D");
				mbrIngameVoicesFlow = eLOAD_INGAME_VOICES_FLOW.CHARACTER_A_WAIT;
			}
			else if(mbrIngameVoicesFlow == eLOAD_INGAME_VOICES_FLOW.CHARACTER_B)
			{
				HpUIAudioPlayer.RequestLiveVoice(pCharaIds[1], _LoadIngameVoicesCB, "ScreenOmniLive2D");
				mbrIngameVoicesFlow = eLOAD_INGAME_VOICES_FLOW.CHARACTER_B_WAIT;
			}
			else if(mbrIngameVoicesFlow == eLOAD_INGAME_VOICES_FLOW.CHARACTER_C)
			{
				HpUIAudioPlayer.RequestLiveVoice(pCharaIds[2], _LoadIngameVoicesCB, "ScreenOmniLive2D");
				mbrIngameVoicesFlow = eLOAD_INGAME_VOICES_FLOW.CHARACTER_C_WAIT;
			}
			else if(mbrIngameVoicesFlow == eLOAD_INGAME_VOICES_FLOW.CHARACTER_D)
			{
				HpUIAudioPlayer.RequestLiveVoice(pCharaIds[3], _LoadIngameVoicesCB, "ScreenOmniLive2D");
				mbrIngameVoicesFlow = eLOAD_INGAME_VOICES_FLOW.CHARACTER_D_WAIT;
			}
			else if(mbrIngameVoicesFlow == eLOAD_INGAME_VOICES_FLOW.CHARACTER_E)
			{
				HpUIAudioPlayer.RequestLiveVoice(pCharaIds[4], _LoadIngameVoicesCB, "ScreenOmniLive2D");
				mbrIngameVoicesFlow = eLOAD_INGAME_VOICES_FLOW.CHARACTER_E_WAIT;
			}
	}


	/// <summary>
	/// ライブ内全ての声を読むの読み終わりました
	/// </summary>
	void _LoadIngameVoicesCB()
	{
		// Moves each WAIT state to the next request state; a callback arriving in any other state
		// changes nothing.
		if(mbrIngameVoicesFlow == eLOAD_INGAME_VOICES_FLOW.KIZUNA_A_WAIT)
		{
			mbrIngameVoicesFlow = eLOAD_INGAME_VOICES_FLOW.KIZUNA_B;
		}
		else if(mbrIngameVoicesFlow == eLOAD_INGAME_VOICES_FLOW.KIZUNA_B_WAIT)
		{
			mbrIngameVoicesFlow = eLOAD_INGAME_VOICES_FLOW.CHARACTER_A;
		}
		else if(mbrIngameVoicesFlow == eLOAD_INGAME_VOICES_FLOW.CHARACTER_A_WAIT)
		{
			mbrIngameVoicesFlow = eLOAD_INGAME_VOICES_FLOW.CHARACTER_B;
		}
		else if(mbrIngameVoicesFlow == eLOAD_INGAME_VOICES_FLOW.CHARACTER_B_WAIT)
		{
			mbrIngameVoicesFlow = eLOAD_INGAME_VOICES_FLOW.CHARACTER_C;
		}
		else if(mbrIngameVoicesFlow == eLOAD_INGAME_VOICES_FLOW.CHARACTER_C_WAIT)
		{
			mbrIngameVoicesFlow = eLOAD_INGAME_VOICES_FLOW.CHARACTER_D;
		}
		else if(mbrIngameVoicesFlow == eLOAD_INGAME_VOICES_FLOW.CHARACTER_D_WAIT)
		{
			mbrIngameVoicesFlow = eLOAD_INGAME_VOICES_FLOW.CHARACTER_E;
		}
		else if(mbrIngameVoicesFlow == eLOAD_INGAME_VOICES_FLOW.CHARACTER_E_WAIT)
		{
			// DONE lets LOAD_INGAME_VOICES start the BGM fade.
			mbrIngameVoicesFlow = eLOAD_INGAME_VOICES_FLOW.DONE;
		}
	}


	//ライブ終了時の処理を実行
	void _ProcessEndScreen()
	{
		// 普通のOmniLiveは以下の処理。
		if(OmniRhythmManager.I.bMovieMode == false)
        {
            // Normal play goes to the scored result; movie mode goes to a result screen that skips
            // game results.
            _ProcessEndScreenStandard();
        }
        else
        {
            _ProcessEndScreenMV();
        }
    }

    void _ProcessEndScreenStandard()
    {
        // リザルト情報を作成
        HpRhythmResultParams result = new HpRhythmResultParams();
        // Copies the final score, counts and bonuses from the engine model into the result
        // parameters.
        result.eDifficulty = OmniRhythmManager.I.pTheModel.eDifficulty;
        result.sChainBonus = OmniRhythmManager.I.pTheModel.sTotalChainBonus;
        result.sFeverBonus = OmniRhythmManager.I.pTheModel.sTotalFeverBonus;
        result.sExtraBonus = OmniRhythmManager.I.pTheModel.sTotalExtraBonus;
        // The model's total score is cast to int here.
        result.sTotalScore = (int)OmniRhythmManager.I.pTheModel.sTotalScore;
        result.sMaxChainCount = OmniRhythmManager.I.pTheModel.sMaxChainCount;
        result.sTotalNotesCount = OmniRhythmManager.I.pTheModel.sTotalNotesCount;
        result.sLostCount = OmniRhythmManager.I.pTheModel.sLostCount;
        result.sMissCount = OmniRhythmManager.I.pTheModel.sMissCount;
        result.sGoodCount = OmniRhythmManager.I.pTheModel.sGoodCount;
        result.sGreatCount = OmniRhythmManager.I.pTheModel.sGreatCount;
        result.sPerfectCount = OmniRhythmManager.I.pTheModel.sPerfectCount;
        result.eRankType = OmniRhythmManager.I.pTheModel.eRankType;
        result.pSelectedCardId = OmniRhythmManager.I.pTheModel.pSelectedCardIdListOfList;
        result.pQteValueList = OmniRhythmManager.I.pTheModel.pQteValueList;
		// Always false here, because this path runs only after the game has ended.
		result.bSuspended = false;
		
        // リザルト画面を呼ぶ
        HpScreenRhythmResultGroup.SetRhythmParameters(result);
        // Passes the results through the static setter before requesting the result screen.
        HpUIManager.ReqScreen(HpDef.eSCREENPATHTYPE.RHYTHM_RESULT, HpLoadingManager.eLOADTYPE.SCREEN_SHORT);
    }

    void _ProcessEndScreenMV()
    {
        // MV再生中はゲームのリザルトを考慮した画面を表示しない
        HpUIManager.ReqScreen(HpDef.eSCREENPATHTYPE.RHYTHM_RESULT_FOR_MV, HpLoadingManager.eLOADTYPE.SCREEN_SHORT);
    }

	//! OmniLive用プレハブ群
	GameObject mbrLiveSystemObj	= null;

	/// <summary>
	/// Set when the end screen is requested; Update then ignores later frames.
	/// </summary>
	bool mbrIsFinished = false;
	/// <summary>
	/// Seconds since the game end was detected, compared with c_TIME_ALLOW_SKIP_OUTRO.
	/// </summary>
	float mbrOutroTapCount = 0;
	/// <summary>
	/// Once true, it stays true, so the skip still applies on later frames.
	/// </summary>
	bool mbrOutroSkipped = false;

	//! カスタムプロパティ
	HpScreenOmniLiveParam mbrOmniLiveParam	= null;	//!< OmniLive用パラメータ

	/// <summary>
	/// Set in the inspector and used to draw the intro song info.
	/// </summary>
	public Font fontForIntro;
	public Sprite spriteSkip;

	// キズナ演出情報

	int mbrKizunaPerformId = 0;
	
	// ライブ開始前の演出アセット
	OtAssetBundleIntro mbrEffect_INTRO = null;

	// 導入演出に必要な曲名など描画の為に使用する情報構造体
	OmniLiveParam_Intro mbrInfo_INTRO = null;

	// Loading中の先行処理の流れ
	public enum ePRE_FLOW
	{
		REQ_API_START = 0,		//!< ライブ開始要求
		REQ_API_START_WAIT,		//!< ライブ開始の完了を待つ
		
		REQ_ASSET,				//!< Assetの要求
		REQ_ASSET_WAIT,			//!< Asset待ち

		LOAD_ASSETBUNDLE,		//!< Assetのロード
		LOAD_ASSETBUNDLE_WAIT,	//!< Assetのロード待ち
		
		LOAD_INGAME_VOICES,		//!< ライブ中に再生する音声のロード

		// ライブで使用しないBGMをフェード・アウトさせる処理を追加
		// ライブ開始と同時に始まるが、画面遷移が若干のラグがあるため、
		// その間に聞こえないように工夫
		WAIT_BGM_FADE_OUT,

		FINISHED,				//!< 完了
	};

	// ライブ中に再生する音声をロードするフロー
	// 途中でVoiceの読み込みに失敗するとフローが詰まり、Loading screenで止まる。
	public enum eLOAD_INGAME_VOICES_FLOW
	{
		KIZUNA_A = 0,
		KIZUNA_A_WAIT,

		KIZUNA_B,
		KIZUNA_B_WAIT,

		CHARACTER_A,
		CHARACTER_A_WAIT,

		CHARACTER_B,
		CHARACTER_B_WAIT,

		CHARACTER_C,
		CHARACTER_C_WAIT,

		CHARACTER_D,
		CHARACTER_D_WAIT,

		CHARACTER_E,
		CHARACTER_E_WAIT,

		DONE
	};

	/// <summary>
	/// An instance field, so each new screen instance starts loading at REQ_API_START.
	/// </summary>
	ePRE_FLOW mbrPreFlow = ePRE_FLOW.REQ_API_START;
	/// <summary>
	/// Starts at KIZUNA_A so the kizuna check runs before the character voices.
	/// </summary>
	eLOAD_INGAME_VOICES_FLOW mbrIngameVoicesFlow = eLOAD_INGAME_VOICES_FLOW.KIZUNA_A;

	// ライブステージアセットID
	int mbrStageAssetId;

	// ライブ用アセット情報
	public HpOmniLiveBytes assetInBytes = new HpOmniLiveBytes();

	// プログレス率を計算するハンドラ
	HpOmniLiveProgressHandlerEx mbrProgressHnd = new HpOmniLiveProgressHandlerEx();
}
