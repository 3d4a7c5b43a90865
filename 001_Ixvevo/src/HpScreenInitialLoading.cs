/*
 * Runs the initial loading screen as a state machine that steps once per frame. Start enters
 * REGITER_ADVERTISING_ID. Each state then issues its work, parks in WAIT or a polling state, and
 * lets a callback choose the next state. The steps are advertising id registration, base URL,
 * asset bundle setup, master file download, user card data, five user tables in parallel, default
 * live setting, and a check for missing initial assets. Progress comes from the state's enum value
 * over 12 and is sent to the bar every frame. Loading ends by requesting s_NextScreen, either at
 * END or from the asset download screen's finish callback.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Daybreak.AssetBundleSystem;

public class HpScreenInitialLoading : MonoBehaviour
{
	public enum eSTATE
	{
		IDLE                             = 0,
		WAIT                             = 1,
		FORCE_END_QUEST                  = 2,
		REGITER_ADVERTISING_ID           = 3,
		REQUEST_BASE_URL                 = 4,
		INIT_ASSETBUNDLE_SYSTEM          = 5,
		WAIT_ASSETBUNDLE_SYSTEM          = 6,
		CHECK_MASTER_FILES               = 7,
		INIT_USER_DATA_CARD              = 8,
		INIT_USER_DATA                   = 9,
		INIT_LIVE_SETTING                = 10,
		CHECK_ASSET_DOWNLOAD             = 11,
		END                              = 12,
	}

	/// <summary>
	/// Screen requested by cbOnScreenEnd when loading finishes.
	/// </summary>
	public static HpDef.eSCREENPATHTYPE s_NextScreen = default(HpDef.eSCREENPATHTYPE);

	public const float c_LOADMST_PROGRESS    = 0.4f;
	public const float c_SYNCMST_PROGRESS    = 0.58f;
	/// <summary>
	/// Must equal the number of tables added in RequestUserData, or cbOnReceivedUserData never
	/// reaches INIT_LIVE_SETTING.
	/// </summary>
	public const int   c_USERDATACOUNT       = 5;
	/// <summary>
	/// Static, so callers can set it before this screen starts. cbOnScreenEnd clears it, so it
	/// applies to one loading pass.
	/// </summary>
	private static bool s_DoSkipAssetCheck = false;

	public HpScreenCommonLoadingProgress loadingProgressBar = null;
	public HpScreen thisScreen = null;

	public eSTATE mbrState = eSTATE.IDLE;
	private float mbrProgressRate;
	private int   mbrLoadUserDataCount;

	public void Start()
	{
		mbrState = eSTATE.REGITER_ADVERTISING_ID;

		// Registers a back-key handler whose body is empty.
		thisScreen.OnBackKeyPressed( () => {

		} );
	}

	public void Update()
	{
		// State runs before the gauge update so the bar shows this frame's rate.
		ProcessState();
		UpdateGaugeBar();
	}

	public static void SetDoSkipAssetCheck(bool bFlag)
	{
		s_DoSkipAssetCheck = bFlag;
	}

	private void ProcessState()
	{
		if( eSTATE.IDLE != mbrState && eSTATE.WAIT != mbrState )
		{
			// For example, CHECK_MASTER_FILES (7) gives 7 / 12 ≈ 0.58. IDLE and WAIT keep the last
			// rate, so the bar does not fall back while waiting.
			mbrProgressRate = ((int)mbrState) / 12.0f;
		}

		if(    eSTATE.IDLE == mbrState || eSTATE.WAIT == mbrState )
		{
			// 処理中は何もしないことが待機状態
		}
		else if( eSTATE.FORCE_END_QUEST == mbrState )
		{
			HpRequestGeneric request = new HpRequestGeneric();
			request.user_id = HpDef.GetUserID();
			HpAPIManager.ReqAPI<HpResponseQuestResult>(
				HpAPIDef.eAPITYPE.CURRENT_QUEST_DELETE,
				(HpResponseQuestResult pRes) => {
					mbrState = eSTATE.REGITER_ADVERTISING_ID;
				},
				request,
				null);
			mbrState = eSTATE.WAIT;
		}
		else if( eSTATE.REGITER_ADVERTISING_ID == mbrState )
		{
			if(HpDef.IsRegisteredAdvertising()){
				mbrState = eSTATE.REQUEST_BASE_URL;
			}else{
				// WAIT is entered before the request; both the success and error paths run the
				// callback, so loading continues even without an advertising id.
				mbrState = eSTATE.WAIT;
				TryRegisterAdvertisingId(()=>{
					mbrState = eSTATE.REQUEST_BASE_URL;
				});
			}
		}
		else if( eSTATE.REQUEST_BASE_URL == mbrState )
		{
			// Note : 強制アセット更新のためassetのURLを取得
			HpAPIManager.ReqAPI<HpResponseBaseAsset>(
				HpAPIDef.eAPITYPE.ASSET_BASE_URL_GET,
				(HpResponseBaseAsset pRes) => {
					HpAPIDef.SetBaseURL(pRes.baseUrl);
					mbrState = eSTATE.INIT_ASSETBUNDLE_SYSTEM;
				}, null, null );
			mbrState = eSTATE.WAIT;
		}
		else if( eSTATE.INIT_ASSETBUNDLE_SYSTEM == mbrState )
		{
			// The callback only starts the asset bundle system or updates its manifest. Completion
			// is detected by polling in WAIT_ASSETBUNDLE_SYSTEM, which is why this state does not
			// go to WAIT.
			HpAPIManager.ReqAPI<HpResponseResource>(
				HpAPIDef.eAPITYPE.RESOURCE,
				(HpResponseResource pRes) => {
					if(HpAssetBundleSystemWrapper.IsInitialized())
					{
						HpAssetBundleSystemWrapper.UpdateAssetBundleManifest(pRes.assetBundles.baseUrl);
					}
					else
					{
						HpAssetBundleSystemWrapper.InitAssetBundleSystem(pRes.assetBundles.baseUrl);
					}
				}, null, null );
			mbrState = eSTATE.WAIT_ASSETBUNDLE_SYSTEM;
		}
        else if( eSTATE.WAIT_ASSETBUNDLE_SYSTEM == mbrState )
        {
			// Both the wrapper and AssetBundleManager.I must report initialized before master
			// files are checked.
			if(HpAssetBundleSystemWrapper.IsInitialized() && AssetBundleManager.I.Initialized)
			{
				mbrState = eSTATE.CHECK_MASTER_FILES;
			}
		}
		else if( eSTATE.CHECK_MASTER_FILES == mbrState )
		{
			// WAIT is set first so the bulk download callback can move the state on later.
			mbrState = eSTATE.WAIT;

			bool bNoVersionFileExists = !File.Exists( HpDef.s_MASTERS_CST_FILE_PATH + "_Versions/csts.cst" );
			// Without the version file the bulk master download is skipped entirely.
			if( bNoVersionFileExists )
			{
				mbrState = eSTATE.INIT_USER_DATA_CARD;
			}
			else
			{
				HpAssetDownloadManager.ReqAssetsInBulk<HpMasterMetaData>(
					Path.GetFileNameWithoutExtension( HpDef.s_PATH_MASTERDATA ),
					(string[] paths) => {
						mbrState = eSTATE.INIT_USER_DATA_CARD;
					}
				);
			}
		}
		else if( eSTATE.INIT_USER_DATA_CARD == mbrState )
		{
			mbrState = eSTATE.WAIT;

			// Note : マスターデータのロードに必要なuserCardの読み込み
			HpUserData.RequestAPI(
				HpDef.eUSERTABLE.CARD,
				() => {
					mbrState = eSTATE.INIT_USER_DATA;
				});
		}
		else if( eSTATE.INIT_USER_DATA == mbrState )
		{
			mbrState = eSTATE.WAIT;

			// 各ユーザーデータ取得
			mbrLoadUserDataCount = 0;
			RequestUserData();
		}
		else if( eSTATE.INIT_LIVE_SETTING == mbrState )
		{
			mbrState = eSTATE.WAIT;

			// Defaults are fetched only when no local live setting exists, and the response is
			// saved as both the current and the default setting.
			if( !HpLocalDataLiveSetting.IsExistsLocalData() )
			{
				// Note : 必要なときに落とす方針に
				HpAPIManager.ReqAPI<HpResponseDeviceSettings>(
					HpAPIDef.eAPITYPE.DEFAULT_LIVE_SETTING,
					(HpResponseDeviceSettings pData) => {
						HpLocalDataLiveSetting localData = new HpLocalDataLiveSetting();
						localData.isEffectEnabled   = pData.deviceSetting.isEffectEnabled;
						localData.liveOperationType = (HpScreenOmniLive.eLIVE_OPERATION_TYPE)pData.deviceSetting.liveOperationType;
						HpLocalDataLiveSetting.SaveLiveSetting( localData );
						HpLocalDataLiveSetting.SaveDefaultLiveSetting( localData );
						mbrState = eSTATE.CHECK_ASSET_DOWNLOAD;
					}
					,null
					,null
					,null );
			}
			else
			{
				mbrState = eSTATE.CHECK_ASSET_DOWNLOAD;
			}
		}
		else if( eSTATE.CHECK_ASSET_DOWNLOAD == mbrState )
		{
			// The skip flag jumps straight to END with no download check.
			if(s_DoSkipAssetCheck)
			{
				mbrState = eSTATE.END;
			}
			else
			{
				var paths = CountNumOfAssetToDownload();
				if( paths.Count > 0 )
				{
					HpScreenAssetDownload.SetDownloadPaths( paths.ToArray(), new string[]{}, new string[]{} );
					HpScreenAssetDownload.SetOnFinishDownload(
						() => {
							// The download screen's callback ends loading directly; the state
							// stays at WAIT, so the screen is requested only once.
							mbrProgressRate = 1.0f;
							cbOnScreenEnd();
						} );

					mbrState = eSTATE.WAIT;
					HpUIManager.ReqScreen( HpDef.eSCREENPATHTYPE.ASSET_DOWNLOAD, HpLoadingManager.eLOADTYPE.SCREEN_SHORT );
				}
				else
				{
					mbrState = eSTATE.END; // ダウンロード必要ない
				}
			}
		}
		else if( eSTATE.END == mbrState )
		{
			mbrProgressRate = 1.0f;
			cbOnScreenEnd();
			// Moving to IDLE after the request means the next screen is requested only once.
			mbrState = eSTATE.IDLE;
		}

	}

	// 広告ID取得と登録
	private void TryRegisterAdvertisingId( System.Action pCallback )
	{
		HpDeviceInfo.RequestAdvertisingId(
			(string pAdId) => {
				RequestRegisterAdvertisingId( pAdId, pCallback );
			}
			, (string pError) => {
				// On error the callback runs without registering, and RecordAdvertisingId is not
				// called.
				pCallback();
			} );
	}

	// 広告ID登録
	private void RequestRegisterAdvertisingId( string pAdId, System.Action pCallback )
	{
		HpRequestRegisterAdvertisingId request = new HpRequestRegisterAdvertisingId();
		request.advertisingId = pAdId;
		request.platform      = HpDeviceInfo.Platform();
		request.platformUserId = HpDeviceInfo.PlatformUserId();
		request.countryCode    = HpDeviceInfo.CountryCode();
		request.currencyCode   = HpDeviceInfo.CurrencyCode();

		HpAPIManager.ReqAPI<HpResponseNull>(
			HpAPIDef.eAPITYPE.REGITER_ADVERTISING_ID,
			(HpResponseNull _NoUse ) => {
				// Recorded only after a successful registration response.
				HpDef.RecordAdvertisingId();
				pCallback();
			}
			, request
			, null
			);
	}

	// ユーザーデータのリクエスト送信
	private void RequestUserData()
	{
		var cluster = new HpAPICacheCluster();
		HpUserData.AddApiCacheToCluster( HpDef.eUSERTABLE.COMMON   , cluster, cbOnReceivedUserData );
		HpUserData.AddApiCacheToCluster( HpDef.eUSERTABLE.DECK     , cluster, cbOnReceivedUserData );
		HpUserData.AddApiCacheToCluster( HpDef.eUSERTABLE.CHARACTER, cluster, cbOnReceivedUserData );
		HpUserData.AddApiCacheToCluster( HpDef.eUSERTABLE.ITEM     , cluster, cbOnReceivedUserData );
		HpUserData.AddApiCacheToCluster( HpDef.eUSERTABLE.KIZUNA   , cluster, cbOnReceivedUserData );
		// All five tables are requested together; each response calls cbOnReceivedUserData once.
		HpAPIManager.ReqAPIParallel( cluster );
	}

	private void cbOnReceivedUserData()
	{
		mbrLoadUserDataCount++;
		// For example, the third of five responses gives (9 + 0.6) / 12 = 0.8, and the fifth gives
		// 10 / 12, matching INIT_LIVE_SETTING's rate.
		mbrProgressRate = ((9.0f + ((float)mbrLoadUserDataCount / (float)c_USERDATACOUNT)) / 12.0f);

		if( mbrLoadUserDataCount >= c_USERDATACOUNT )
		{
			// すべて登録解除する
			HpLocalNotificationManager.CancelAll();
			mbrState = eSTATE.INIT_LIVE_SETTING;
		}
	}

	private void cbOnScreenEnd()
	{
		// 次のシーンへ遷移する
		s_DoSkipAssetCheck = false;
		HpUIManager.ReqScreen( s_NextScreen, HpLoadingManager.eLOADTYPE.SCREEN_SHORT );
	}

	private void UpdateGaugeBar()
	{
		// The rate runs from 0 to 1 and is scaled to 0 to 100 for the bar.
		loadingProgressBar.SetProgress( mbrProgressRate * 100f );
	}

	/// <summary>
	/// 不足しているアセットの数をカウントする
	/// </summary>
	private List<string> CountNumOfAssetToDownload()
	{
		var retGrabbedAssetPath = new List<string>();

		// Returns the paths that are not yet downloaded rather than a count; an empty list means
		// no download screen is needed.
		var assetPaths = HpDef.GenerateAssetPathsToInitialDownload();
		for( int i = 0; i < assetPaths.Count; ++i )
		{
			if( !HpAssetDownloadManager.IsAssetAlreadyDownloaded<HpAssetMetaData>( assetPaths[i] ) )
			{
				retGrabbedAssetPath.Add( assetPaths[i] );
			}
		}

		return retGrabbedAssetPath;
	}


	private void DebugMasterData()
	{
		var dbgStr = string.Empty;

		Dictionary<int, HpMasterDummy> dummyMasters = HpMasterManager.GetMasterDataDummy();
		foreach( KeyValuePair<int, HpMasterDummy> kvp in dummyMasters )
		{
			// Appends each dummy master entry as key: value on its own line.
			dbgStr += kvp.Key + ": " + kvp.Value.ToString() + "\n";
		}

		var unitMasters = HpMasterManager.GetMasterDataUnit();
		foreach( KeyValuePair<int, HpMasterUnit> kvp in unitMasters )
		{
			dbgStr += kvp.Key + ": " + kvp.Value.ToString() + "\n";
		}

	}
}
