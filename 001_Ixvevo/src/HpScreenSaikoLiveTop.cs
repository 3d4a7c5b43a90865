/*
 * Runs the top screen of the SaikoLive mode: it loads song, recommendation and guest data, lets
 * the player pick a song and play type, and starts a live from that pick. Awake registers a
 * loading step that first requests BGM and then, in its callback, sends three APIs in parallel,
 * downloads rule descriptions and checks for work in progress. Each completion calls
 * UpdateLoadingProgress, and loading ends once eight steps are counted. The selected song, play
 * type and latest response are static, so they outlive the screen and other screens can set or
 * read them through the public static methods.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using System;

/// <summary>
/// 最高位（や南場）のトップ画です。
/// </summary>
public class HpScreenSaikoLiveTop : MonoBehaviour
{
	#region CONSTANT
	private const string c_LOG_HEADER = "[HpScreenSaikoLiveTop] ";
	private const string c_TITLE = "315ライブ";
	/// <summary>
	/// おすすめアイドルの好調とする条件人数
	/// </summary>
	private const int c_GOOD_CONDITION_IDOL_NUM = 2;
    /// <summary>
    /// おすすめアイドルの期間のフォーマット。
    /// </summary>
    private const string c_DATE_FORMAT_RECOMMEND_TERM = "yyyy.M.d (ddd)";
    private const string c_SCREEN_NAME = "SaikoLive";
	/// <summary>
	/// Number of UpdateLoadingProgress calls that ends loading. The callbacks in this class make
	/// seven directly, and SetMusicList is also given this method as a callback.
	/// </summary>
	private const int c_sPROGRESS_MAX = 8;
    #endregion

    #region EXPOSE_PARAM
    /// <summary>
    /// ライブ開始ボタン
    /// </summary>
    [SerializeField]
	HpButtonEX buttonLive;

	/// <summary>
	/// ライブ開始準備ができている状態のImage郡
	/// </summary>
	[SerializeField]
	Image[] imagesLivePrepare;

	/// <summary>
	/// 楽曲ダウンロードボタンの状態のImage郡
	/// </summary>
	[SerializeField]
	Image[] imagesSongDownload;

	/// <summary>
	/// ライブ開始ボタンのグレーアウト専用画像
	/// </summary>
	[SerializeField]
	Image imageLiveGrayOut;

	/// <summary>
	/// ライブ開催期間を表示するテキスト。
	/// </summary>
	[SerializeField]
	Text textSaikoLivePeriod;

	/// <summary>
	/// ルール説明ボタン
	/// </summary>
	[SerializeField]
	HpButtonEX buttonRule;

	/// <summary>
	/// フレンド協力ボタン
	/// </summary>
	[SerializeField]
	HpButtonEX buttonFriend;

	/// <summary>
	/// 全場の曲設定ボタン
	/// </summary>
	[SerializeField]
	HpButtonEX buttonLiveSetting;

	/// <summary>
	/// Opens the high score ranking with the current song and play type.
	/// </summary>
	[SerializeField]
	HpButtonEX buttonHiScore;

	/// <summary>
	/// 楽曲選択画面親
	/// </summary>
	[SerializeField]
	Transform musicSeletParent;

	/// <summary>
	/// おすすめ最高位アイドルの1人の名前テキスト
	/// </summary>
	[SerializeField]
	Text textRecommendIdolName1;

	/// <summary>
	/// おすすめ最高位アイドルの1人のアップ絵
	/// </summary>
	[SerializeField]
	Image imageRecommendIdol1;

	/// <summary>
	/// おすすめ最高位アイドルのもう1人の名前テキスト
	/// </summary>
	[SerializeField]
	Text textRecommendIdolName2;

	/// <summary>
	/// おすすめ最高位アイドルのもう1人のアップ絵
	/// </summary>
	[SerializeField]
	Image imageRecommendIdol2;

	/// <summary>
	/// 画面リストのアイテム
	/// </summary>
	[SerializeField]
	HpSwitchListItem switchListItem;
	#endregion

	/// <summary>
	/// Created in the song list response, then read by the live start button, the button image
	/// switch and the end of loading.
	/// </summary>
	HpMusicSelect mbrMusicSelect;

	/// <summary>
	/// Counts finished loading steps and is never reset, so each instance counts from zero only
	/// once.
	/// </summary>
	int mbrFinishAPICount = 0;

	List<HpDescriptionSet> mbrDescriptionSetList = new List<HpDescriptionSet>();

	/// <summary>
	/// Guest list saved from the guest API and passed to friend select when a normal live starts.
	/// </summary>
	HpResponseSaikoLiveGuests mbrFriendData;

	/// <summary>
	/// 現在選択中の曲セットデータ。<br />
	/// HpScreenHiScoreRankingからの移動時に使用されます。
	/// </summary>
	private static HpSongSet s_pCurrentSongSet = null;

	/// <summary>
	/// 現在選択中の演出フラグ。<br />
	/// MV/通常
	/// </summary>
	private static HpPlayType s_pCurrentPlayType;

	/// <summary>
	/// 最高位ライブレスポンスデータ。
	/// </summary>
	static HpResponseSaikoLive s_pResponseSaikoLive;

	/// <summary>
	/// onStartコールバック。
	/// </summary>
	static Action s_cbOnStart;

	/// <summary>
	/// Awake時処理
	/// </summary>
	void Awake()
	{
		//　選択楽曲がからの場合は新規作成
		if ( s_pCurrentPlayType == null ) {
			// Falls back to the DEBUT difficulty only when nothing is held, so a play type set
			// through SetDefaultSelectSong or kept from an earlier visit is not replaced.
			s_pCurrentPlayType = HpPlayType.CreateDifficulty( OrDef.eDIFFICULTY.DEBUT );
		}

		// APIリクエスト
		HpLoadingManager.SetLoadingProcessOnAwake( InitRequestAPI );
	}

	/// <summary>
	/// Destroy時に自分で確保した画像を削除
	/// </summary>
	void OnDestroy()
	{
		// 説明文画像削除
		for ( int i = 0; i < mbrDescriptionSetList.Count; ++i ) {
			// The description sets own their sprites, so the sprites are freed here when the
			// screen goes away.
			mbrDescriptionSetList[ i ].DestroySprite();
		}
	}

	/// <summary>
	/// Start時処理。
	/// </summary>
	void Start()
	{
		// The first-visit rule display is skipped during the tutorial, and it receives the same
		// list that the description download fills later.
		if( HpTutorialManager.IsInTutorial() == false)
        {
			// 初めて訪れた画面の場合はルールを表示
			HpCheckWhetherFirstVisit.ShowRuleIfFirstVisit( c_SCREEN_NAME, mbrDescriptionSetList );
        }

		Init();

		// 外部からコールバック指定があれば実行
		if ( s_cbOnStart != null ) {
			// The callback is cleared after one run, so it fires once per SetCallbackOnStart call.
			s_cbOnStart();
			s_cbOnStart = null;
		}
	}

	/// <summary>
	/// 制御用変数の初期化
	/// </summary>
	void Init()
	{
		//初期化に失敗した際のエラーチェック
		CheckInitObjects();
		//制御用ボタンにコールバック追加
		buttonLive.OnClickUp( CbLiveStart );
		buttonRule.OnClickUp( CbRule );
		buttonFriend.OnClickUp( CbFriend );
		buttonLiveSetting.OnClickUp( CbLiveSetting );
		buttonHiScore.OnClickUp( CbHiScore );
	}

	/// <summary>
	/// APIのリクエスト
	/// </summary>
	void InitRequestAPI()
	{
		// Every request and download below starts only when RequestBgm invokes this callback.
		HpUIAudioPlayer.RequestBgm( HpUIAudioPlayer.eBGM_TYPE.SONG,
			(() => {
				HpAPICacheCluster cache = new HpAPICacheCluster();

				// 最高位ライブAPI
				AddSaikoLiveAPI( cache );

				// 楽曲リスト
				AddSongsAPI( cache );

				// フレンドリスト
				AddFriendSelectAPI( cache );

				// 通信を開始
				HpAPIManager.ReqAPIParallel( cache );

				// 説明文を取得
				DownloadDescriptionSprites();

				// 仕事中か調べてリクエスト
				CheckAndSetProducingDeckId();
			} ), gameObject.name );
	}

	/// <summary>
	/// 最高位ライブAPI追加。
	/// </summary>
	/// <param name="pCluster"></param>
	void AddSaikoLiveAPI( HpAPICacheCluster pCluster )
	{
		// リクエストデータを作成
		HpRequestSaikoLive reqData = new HpRequestSaikoLive();
		reqData.user_id = HpDef.GetUserID();

		// レスポンス受け取って、楽曲リスト作成
		Action<HpResponseSaikoLive> responseCallback = ( pRes ) => {
			// 最高位ライブレスポンスを保存しておく。
			s_pResponseSaikoLive = pRes;

			// 南場のライブデータ
			HpAPICacheData.GetSaikoLiveCache().SetSaikoLiveConditions( s_pResponseSaikoLive.saikoLive.recommendedCharacterSet.characterIds );

			// おすすめアイドル取得
			HpResponseSaikoLiveRecommendSet recommend = s_pResponseSaikoLive.saikoLive.recommendedCharacterSet;

			// おすすめアイドルの名前と画像を取得する
			Dictionary<int, HpMasterCharacter> masterCharacters = HpMasterManager.GetMasterDataCharacter();
			// characterIds must hold at least two ids, and both must exist in the master character
			// dictionary, or the indexers throw.
			HpMasterCharacter masterCharacter1 = masterCharacters[ recommend.characterIds[ 0 ] ];
			textRecommendIdolName1.text = masterCharacter1.name;
			// Standing sprites arrive through callbacks, and each one counts as a loading step, so
			// together with the call below this response adds three steps.
			masterCharacter1.GetSpriteStanding( ( pSprite ) => {
				imageRecommendIdol1.sprite = pSprite;
				UpdateLoadingProgress();
			} );
			HpMasterCharacter masterCharacter2 = masterCharacters[ recommend.characterIds[ 1 ] ];
			textRecommendIdolName2.text = masterCharacter2.name;
			masterCharacter2.GetSpriteStanding( ( pSprite ) => {
				imageRecommendIdol2.sprite = pSprite;
				UpdateLoadingProgress();
			} );

			// 開催期間を設定。
			HpLocalizeMessage localize = HpLocalizeManager.GetMessage("saikolive/format_recommend_term");
			// The localized message is a format string that takes the start and end times, each
			// converted from Unix time with c_DATE_FORMAT_RECOMMEND_TERM.
			textSaikoLivePeriod.text = string.Format(localize.message, HpDef.ConvertUnixTimeToString(recommend.startAt, c_DATE_FORMAT_RECOMMEND_TERM), HpDef.ConvertUnixTimeToString(recommend.endAt, c_DATE_FORMAT_RECOMMEND_TERM));

			// プログレスバー更新
			UpdateLoadingProgress();
		};

		pCluster.AddCache( HpAPIDef.eAPITYPE.SAIKO_LIVE_GET, responseCallback, reqData );
	}

	/// <summary>
	/// 楽曲使用可否情報API追加
	/// </summary>
	/// <param name="pCluster"></param>
	void AddSongsAPI( HpAPICacheCluster pCluster )
	{
		// リクエストデータを作成
		var reqData = new HpRequestSongAll();
		reqData.user_id = HpDef.GetUserID();
		reqData.targetType = HpDef.GetStringFromLiveType( HpDef.eLIVE_TYPE.SAIKO_LIVE );
		reqData.targetId = 0;

		// レスポンス受け取って、楽曲リスト作成
		Action<HpResponseSong> responseCallback = ( pRes ) => {
			// 楽曲選択ロード＆リスト生成
			mbrMusicSelect = HpMusicSelect.Load( musicSeletParent, CbSongChanged );
			// Passes in the static song and play type as the current selection, so a value set by
			// another screen reaches the new list. UpdateLoadingProgress is passed too, so the
			// list's own calls count toward the total.
			mbrMusicSelect.SetMusicList( pRes, s_pCurrentSongSet, s_pCurrentPlayType, UpdateLoadingProgress);
			mbrMusicSelect.SetHiScoreVisible( true );
			// Changes made in the list reach CbSongChanged and CbPlayTypeChanged, which store the
			// choice statically and refresh the live button.
			mbrMusicSelect.SetOnPlayTypeChanged( CbPlayTypeChanged );
			mbrMusicSelect.SetMusicInfoUi( HpMusicSelect.eMUSICINFO_UI_TYPE.SAIKO_LIVE );

			// プログレスバー更新
			UpdateLoadingProgress();
		};

		pCluster.AddCache( HpAPIDef.eAPITYPE.SONG_GET, responseCallback, reqData );
	}

	/// <summary>
	/// フレンドリストAPI追加
	/// </summary>
	/// <param name="pCluster"></param>
	void AddFriendSelectAPI( HpAPICacheCluster pCluster )
	{
		var reqData = new HpRequestGeneric();
		reqData.user_id = HpDef.GetUserID();

		Action<HpResponseSaikoLiveGuests> responseCallback = ( pRes ) => {
			mbrFriendData = pRes;

			// プログレスバー更新
			UpdateLoadingProgress();
		};

		pCluster.AddCache( HpAPIDef.eAPITYPE.SAIKO_LIVE_GUEST_GET, responseCallback, reqData );
	}

	/// <summary>
	/// 楽曲選択変更時に呼ばれるコールバック。
	/// </summary>
	void CbSongChanged( HpSongSet pSongSet )
	{
		// 楽曲の背景変更
		HpScreenSaikoLiveGroup.I.SetBackgroundImage( pSongSet.pBackgroundSprite );

		// 選択中の楽曲を保持しておく。
		s_pCurrentSongSet = pSongSet;

		// ライブボタン活性状態を切り替える。
		ToggleLiveStartButton();
	}

	/// <summary>
	/// 演出変更時に呼ばれるコールバック。
	/// </summary>
	/// <param name="pPlayType"></param>
	void CbPlayTypeChanged( HpPlayType pPlayType )
	{
		// 選択中の演出を保持しておく。
		s_pCurrentPlayType = pPlayType;

		// ライブボタン活性状態を切り替える。
		ToggleLiveStartButton();
	}

	/// <summary>
	/// ライブ開始ボタン活性状態を切り替える。
	/// </summary>
	void ToggleLiveStartButton()
	{
		// The button and its gray-out image are flipped together only when the playable state
		// changes, so the gray-out image follows the button's disabled state.
		if ( IsPossibleToPlay() ) {
			if ( buttonLive.enabled == false ) {
				buttonLive.enabled = true;
				imageLiveGrayOut.enabled = false;
			}
		}
		else {
			if ( buttonLive.enabled == true ) {
				buttonLive.enabled = false;
				imageLiveGrayOut.enabled = true;
			}
		}

		// ライブ開始ボタンの画像切り替え
		bool flgExistAssetLocal = s_pCurrentSongSet.IsAssetExistentInLocal( mbrMusicSelect.GetLiveAssetResolver() );

		// The ready images show when the song's assets exist locally and the download images show
		// otherwise, so exactly one of the two groups is visible.
		for ( int i = 0; i < imagesLivePrepare.Length; ++i ) {
			imagesLivePrepare[ i ].enabled = flgExistAssetLocal;
		}
		for ( int i = 0; i < imagesSongDownload.Length; ++i ) {
			imagesSongDownload[ i ].enabled = !flgExistAssetLocal;
		}
	}

	bool IsPossibleToPlay()
	{
		// 楽曲が未取得だったらfalse
		if ( s_pCurrentSongSet == null )
			return false;

		// A song is playable only once one is chosen, and then the song set decides for the
		// current play type.
		return s_pCurrentSongSet.IsPossibleToPlay( s_pCurrentPlayType );
	}

	/// <summary>
	/// 説明文のダウンロード
	/// </summary>
	void DownloadDescriptionSprites()
	{
		HpDescriptionSet.CreateList( HpDescriptionSet.eDESCRIPTION_TYPE.SAIKO_LIVE, ( pDescriptionList ) => {
			// The downloaded sets are added to the initial list, so holders of that list see them.
			// Any sets created before this point are not destroyed.
			mbrDescriptionSetList.AddRange( pDescriptionList );

			UpdateLoadingProgress();
		} );
	}

	/// <summary>
	/// 仕事中か調べて、仕事中の場合はクリア時に次に進むデッキIDを設定する
	/// </summary>
	void CheckAndSetProducingDeckId()
	{
		// In progress, the response's deck id and quest info are stored for what follows a clear;
		// otherwise both are reset. Either way, this counts as one loading step.
		HpScreenWorkGroup.CheckIsInProgress( ( bIsInProgress, pQuestInfo, pResponse ) => {
			// 仕事中かどうかで内容を分ける
			if ( bIsInProgress ) {
				// 仕事中ならばクリア時に次にすすむ画面の情報を保存する
				HpScreenDeckEdit.SetProducingDeckId( true, pResponse.deckId, pQuestInfo );
			} else {
				// 仕事中でないならば、初期化する
				HpScreenDeckEdit.SetProducingDeckId( false, 0, null );
			}

			UpdateLoadingProgress();
		} );
	}

	/// <summary>
	/// ロード終了チェック
	/// </summary>
	void UpdateLoadingProgress()
	{
		// Example: the eighth call shows 8 of 8, hands the pickup song difficulties from the saved
		// response to the song list, and ends loading.
		mbrFinishAPICount++;

		HpLoadingManager.SetProgress( mbrFinishAPICount, c_sPROGRESS_MAX );

		if ( c_sPROGRESS_MAX <= mbrFinishAPICount ) {
			// Reads both the saved response and the music selector, so the API callbacks that set
			// them must have run by this point.
			mbrMusicSelect.SetCampaignPickupSongDifficulties( s_pResponseSaikoLive.saikoLive.pickupSongDifficulties );

			HpLoadingManager.EndLoading();
		}
	}

	/// <summary>
	/// 初期化に失敗しているオブジェクトの確認
	/// </summary>
	void CheckInitObjects()
	{
	}

	/// <summary>
	/// ライブ開始
	/// </summary>
	void CbLiveStart()
	{
		// Local assets decide the path. MV play goes to the MV deck select, normal play hands
		// song, difficulty and guest data to friend select, and missing assets open a download
		// dialog.
		bool flgExistAssetLocal = s_pCurrentSongSet.IsAssetExistentInLocal( mbrMusicSelect.GetLiveAssetResolver() );

		if ( flgExistAssetLocal ) {
			// MVの場合は編成画面を表示、楽曲の情報を渡す
			if ( s_pCurrentPlayType.IsMV() ) {
				HpScreenSaikoLiveDeckSelectForMV.SetInputParam( s_pCurrentSongSet );
				switchListItem.SwitchScreen( 5 );
			}
			// 通常プレイの場合は直接楽曲スクリーンに遷移。
			else {
				// HpScreenFriendSelectに開始パラメータを渡す
				var pDifficulty = s_pCurrentPlayType.GetDifficulty();
				HpScreenFriendSelect.I.SetResponseData( s_pCurrentSongSet, pDifficulty, mbrFriendData);
				switchListItem.SwitchScreen();
			}
		}
		else {
			// 楽曲がローカルに存在しない場合は、ダウンロード確認ダイアログ表示
			List<string> assets = new List<string>();
			// The download covers both the song's data assets and its stage decoration assets.
			assets.AddRange( mbrMusicSelect.GetLiveAssetResolver().ResolveDataAssets( s_pCurrentSongSet.sSongID ) );
			assets.AddRange( mbrMusicSelect.GetLiveAssetResolver().ResolveStageDecorationAssets( s_pCurrentSongSet.sSongID ) );

			HpAssetDownloadRequest downloadRequest = new HpMetaDataAssetDownloadRequest( typeof( HpAssetBundleMetaData ), assets );

			// After the download finishes, the song list refreshes its download marks and the
			// button images switch to ready without checking the assets again.
			HpDialogCommonAssetDownload.ReqDialog( new HpDialogCommonAssetDownloadParam( downloadRequest, ( pPaths ) => {
				// ダウンロード状態を反映
				mbrMusicSelect.RefreshDownloadState();

				for ( int i = 0; i < imagesLivePrepare.Length; ++i ) {
					imagesLivePrepare[ i ].enabled = true;
				}
				for ( int i = 0; i < imagesSongDownload.Length; ++i ) {
					imagesSongDownload[ i ].enabled = false;
				}
			} ) {
				pDialogTitle = HpLocalizeManager.GetMessage("songmanagement/confirm_download_title").message,
				pDataName = HpLocalizeManager.GetMessage("songmanagement/song_data").message,
			} );
		}
	}

	/// <summary>
	/// ハイスコア
	/// </summary>
	void CbHiScore()
	{
		// The same song and play type can later be handed back through the two-argument
		// SetDefaultSelectSong.
		HpScreenHiScoreRanking.SetInputParam( s_pCurrentSongSet, s_pCurrentPlayType );
		HpUIManager.ReqScreen( HpDef.eSCREENPATHTYPE.HI_SCORE_RANKING, HpLoadingManager.eLOADTYPE.SCREEN_SHORT );
	}

	/// <summary>
	/// バック
	/// </summary>
	void CbBack()
	{
		HpUIManager.ReqScreen( HpDef.eSCREENPATHTYPE.MY_PAGE, HpLoadingManager.eLOADTYPE.SCREEN_SHORT );
	}

	/// <summary>
	/// ルール
	/// </summary>
	void CbRule()
	{
		HpUIManager.ReqDialog( HpDef.eDIALOGPATHTYPE.IMAGE_DESCRIPTION );
		// The dialog gets the same list that the download appends to, so it shows whichever sets
		// have arrived.
		HpDialogImageDescription.I.SetImageDescriptionData( mbrDescriptionSetList );
	}

	/// <summary>
	/// フレンド設定
	/// </summary>
	void CbFriend()
	{
		// Friend list parameters are reset first, then this screen is set as the screen the friend
		// list returns to.
		HpScreenFriendList.ResetParameter();
		HpScreenFriendList.SetInputParameter( HpDef.eSCREENPATHTYPE.SAIKO_LIVE_TOP );
		HpUIManager.ReqScreen( HpDef.eSCREENPATHTYPE.FRIEND_LIST, HpLoadingManager.eLOADTYPE.SCREEN_SHORT );
	}

	/// <summary>
	/// ライブ設定
	/// </summary>
	void CbLiveSetting()
	{
		// A new settings parameter for this screen is handed to the live option dialog before the
		// dialog is requested.
		ZaldeTixSettingParamAtSaikoLiveTop inputParam = new ZaldeTixSettingParamAtSaikoLiveTop();
		HpDialogLiveSetting.SetInputParam( inputParam );
		HpUIManager.ReqDialog( HpDef.eDIALOGPATHTYPE.LIVE_OPTION );
	}

	// 表示楽曲リストのインデックス
	public enum eMODE
	{
		RANKING ,
		BEST_SCORE,
	};

	/// <summary>
	/// 最初に表示する選択楽曲を指定。<br />
	/// HpスクリーンHiスコアランキングから本画面に遷移した場合に使用。
	/// </summary>
	/// <param name="sSongId">表示する楽曲のID</param>
	public static void SetDefaultSelectSong( int sSongId )
	{
		// Builds a song set from the id alone and leaves the play type unchanged.
		HpSongSet pSongSet = new HpSongSet( sSongId );
		s_pCurrentSongSet =  pSongSet ;
	}


	/// <summary>
	/// 楽曲の変更結果、ハイスコアランキングから本画面に遷移した場合に使用。
	/// </summary>
	/// <param name="pSongSet"></param>
	/// <param name="pPlayType"></param>
	public static void SetDefaultSelectSong( HpSongSet pSongSet, HpPlayType pPlayType )
	{
		s_pCurrentSongSet = pSongSet;
		s_pCurrentPlayType = pPlayType;
	}

	/// <summary>
	/// 最高位ライブレスポンスデータを取得する。
	/// </summary>
	/// <returns></returns>
	public static HpResponseSaikoLive GetSaikoLiveData() {
		// Returns the latest response stored by the API callback. It is null until a response
		// arrives and is kept after the screen is destroyed.
		return s_pResponseSaikoLive;
	}

	/// <summary>
	/// Startコールバック登録。
	/// </summary>
	/// <param name="callback"></param>
	public static void SetCallbackOnStart(Action callback) {
		// Replaces any callback that has not run yet; the next instance's Start runs it once.
		s_cbOnStart = callback;
	}

}
