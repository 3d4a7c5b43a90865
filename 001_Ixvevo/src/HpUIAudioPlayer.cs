using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// UI演出用のサウンド再生システム
/// チュートリアル中に試行してた際に作成したHpAudioPlayerを
/// 再カスタマイズ＆再リライトしたやつ。
/// 
/// ライブ中は別のシステムが走ってるので、
/// ライブ以外のシーン管理はこのクラスを使うと良さげ。
/// </summary>
public class HpUIAudioPlayer : MonoBehaviour
{
	/// <summary>
	/// 曲切替時のフェード時間
	/// </summary>
	private const float c_CHANGE_FADEOUT_TIME = 0.3f;

	/// <summary>
	/// 未選択を意味するCueID
	/// </summary>
	private const int c_NOTHING_ID = -1;

	/// <summary>
	/// 自室ボイスのデータパスフォーマット
	/// </summary>
	public const string c_MYDESK_VOICE_FORMAT = "v{0:000}_mydesk";

	/// <summary>
	/// システムボイスのデータパスフォーマット
	/// </summary>
	public const string c_SYSTEM_VOICE_FORMAT = "v{0:000}_systemvoice";

	/// <summary>
	/// 呼称ボイスのデータパスフォーマット
	/// </summary>
	public const string c_KOSHOU_VOICE_FORMAT = "v{0:000}_kosyou";

	/// <summary>
	/// 掛け合いボイスのデータパスフォーマット
	/// </summary>
	public const string c_KAKEAI_VOICE_FORMAT = "{0:0000}_kakeai";

	/// <summary>
	/// ライブボイスのデータパスフォーマット
	/// </summary>
	public const string c_LIVE_VOICE_FORMAT = "v{0:000}_live";

	/// <summary>
	/// 曲専用BGMのデータパス
	/// </summary>
	public const string c_SONG_DATA = "BGM_preview";

	/// <summary>
	/// 基本BGMのデータパス
	/// </summary>
	public const string c_BGM_DATA = "bgm_common";

	/// <summary>
	/// イベント用BGMのデータパス
	/// </summary>
	public const string c_BGM_EVENT_DATA = "bgm_event";

	/// <summary>
	/// プロデュース用BGMのデータパス
	/// </summary>
	public const string c_BGM_PRODUCE_DATA = "bgm_produce";

	/// <summary>
	/// サポーターボイスのデータパス
	/// </summary>
	public const string c_SUPPORTER_DATA = "supporter";

	/// <summary>
	/// 起動画面の着信ボイスのデータパス
	/// </summary>
	public const string c_INITIAL_TITLE_CALL_DATA = "initialtitlecall";

	/// <summary>
	/// 起動画面の初期BGMデータパス
	/// </summary>
	public const string c_INITIAL_BGM_DATA = "initialbgm";

	/// <summary>
	/// BGM種別
	/// </summary>
	public enum eBGM_TYPE
	{
		/// <summary>
		/// Sentinel with no sheet: GetBgmKeyName has no case for it and returns just the BGM path
		/// prefix, and GetBgmCueName returns an empty string for it.
		/// </summary>
		NONE = -1,

		INITIAL = 0,		// 起動画面初期BGM
		BGM,				// 基本BGM
		SONG,				// 曲BGM
		PRODUCE,
		EVENT,				// 特別BGM
	}

	/// <summary>
	/// BGM 専用のプロセス種別
	/// </summary>
	private enum ePROCESS
	{
		/// <summary>
		/// Resting state; Update leaves it only when a stop has been requested, which is checked
		/// first, or when a next cue is pending.
		/// </summary>
		IDLE,
		/// <summary>
		/// Compares the pending cue with the current one and then drops it, raises a stop of the
		/// current track, or moves on to PLAY.
		/// </summary>
		REQ_PLAY,
		PLAY,

		/// <summary>
		/// Passes straight to STOP on the next frame, so every stop spends one frame here.
		/// </summary>
		REQ_STOP,
		STOP,
		/// <summary>
		/// Polled once per frame until the BGM source reports that it has stopped.
		/// </summary>
		FADEOUT,
	}

	/// <summary>
	/// BGM処理プロセス
	/// </summary>
	private ePROCESS mbrBgmProcess = ePROCESS.IDLE;

	/// <summary>
	/// 現在再生中のBGM情報
	/// </summary>
	private HpAudioAcb mbrCurrentBgm = null;
	
	/// <summary>
	/// 現在再生中のBGMのCueID
	/// </summary>
	private int mbrCurrentBgmCueId = c_NOTHING_ID;
	
	/// <summary>
	/// 次に再生予定のBGMのCueID
	/// </summary>
	private int mbrNextBgmCueId = c_NOTHING_ID;
	
	/// <summary>
	/// 現在再生中のBGM種別
	/// </summary>
	private eBGM_TYPE mbrCurrentBgmType = eBGM_TYPE.NONE;
	
	/// <summary>
	/// 次に取得予定のBGM種別
	/// </summary>
	private eBGM_TYPE mbrRequestBgmType = eBGM_TYPE.NONE;

	/// <summary>
	/// BGM再生開始時間
	/// BGM再生後のシーンの違いによる同一曲の
	/// 途中からの再生機能に必要です。
	/// </summary>
	private long mbrStartMsBgm = 0;

	/// <summary>
	/// ループするかどうか
	/// </summary>
	private bool mbrIsLoopBgm = false;

	/// <summary>
	/// フェードイン時間
	/// </summary>
	private float mbrFadeInBgm = 0f;

	/// <summary>
	/// フェードアウト時間
	/// </summary>
	private float mbrFadeOutBgm = 0f;

	/// <summary>
	/// BGM停止をリクエストされたかどうか
	/// </summary>
	private bool mbrIsRequestStopBgm = false;

	/// <summary>
	/// ライブ中音量設定
	/// </summary>
	private HpVolume mbrLiveVolume = null;

	/// <summary>
	/// ライブ外音量設定
	/// </summary>
	private HpVolume mbrOutGameVolume = null;

	/// <summary>
	/// 音量設定取得タイプ
	/// </summary>
	public enum eVOLUME_TYPE
	{
		LIVE,
		OUTGAME,
	}

	/// <summary>
	/// 入れ物クラス
	/// </summary>
	private class HpVolume
	{
		/// <summary>
		/// BGM音量
		/// </summary>
		public float bgmVolume = HpDef.c_DEFAULT_BGM_VOLUME;

		/// <summary>
		/// SE音量
		/// </summary>
		public float seVolume = HpDef.c_DEFAULT_SE_VOLUME;

		/// <summary>
		/// ボイス音量
		/// </summary>
		public float voiceVolume = HpDef.c_DEFAULT_VOICE_VOLUME;

		/// <summary>
		/// 一括設定
		/// </summary>
		public void SetVolume( float fBgm, float fSe, float fVolume )
		{
			this.bgmVolume = fBgm;
			this.seVolume = fSe;
			this.voiceVolume = fVolume;
		}
	}

	/// <summary>
	/// このインスタンス
	/// </summary>
	public static HpUIAudioPlayer I = null;

	//==================================================================
	// MonoBehaviourメソッドオーバーライド
	//==================================================================

	/// <summary>
	/// 生成時
	/// </summary>
	void Awake ()
	{
		// Static BGM and volume methods dereference I, so calling them before this Awake or after
		// OnDestroy throws. The last instance to wake replaces any earlier one.
		I = this;
	}

	/// <summary>
	/// 破棄時
	/// </summary>
	void OnDestroy ()
	{
		I = null;
	}

	/// <summary>
	/// 初回フレーム更新前
	/// </summary>
	void Start ()
	{

	}

	/// <summary>
	/// フレーム更新
	/// </summary>
	void Update ()
	{
		// The BGM state machine advances at most one state per frame, so a track switch takes
		// several frames plus the fade time.
		UpdateBGMProcess();
	}

	//==================================================================
	// パブリックメソッド
	//==================================================================

	/// <summary>
	/// ライブ中/ライブ外での音量バランスを取る関数
	/// </summary>
	public static void SetVolumeSetting( eVOLUME_TYPE eType )
	{
		// まずはそれぞれの種類ごとに再設定
		HpVolume pVolume = null;
		// Each volume set is read from local data the first time it is needed and then cached on
		// the instance. The chosen set is pushed to the BGM, SE and voice channels, replacing any
		// temporary values given to SetVolume.
		if ( eType == eVOLUME_TYPE.OUTGAME )
		{
			if ( I.mbrOutGameVolume == null )
			{
				InititalizeVolume( eVOLUME_TYPE.OUTGAME );
			}
			pVolume = I.mbrOutGameVolume;
		}
		else
		{
			if ( I.mbrLiveVolume == null )
			{
				InititalizeVolume( eVOLUME_TYPE.LIVE );
			}
			pVolume = I.mbrLiveVolume;
		}

		// オーディオオンリー以下はもう見なくていいの全領域にセット
		HpAudioManager.SetVolume( HpAudioManager.eAUDIOTYPE.BGM		, pVolume.bgmVolume		* 1f );
		HpAudioManager.SetVolume( HpAudioManager.eAUDIOTYPE.SE		, pVolume.seVolume		* 1f );
		HpAudioManager.SetVolume( HpAudioManager.eAUDIOTYPE.VOICE	, pVolume.voiceVolume	* 1f );
	}

	/// <summary>
	/// 再生中音量を変化させる
	/// </summary>
	public static void SetVolume( float fBgm, float fSe, float fVoice )
	{
		// Applies values to playback only; the cached sets and saved data are untouched, so the
		// next SetVolumeSetting brings back the saved levels.
		HpAudioManager.SetVolume( HpAudioManager.eAUDIOTYPE.BGM		, fBgm	* 1f );
		HpAudioManager.SetVolume( HpAudioManager.eAUDIOTYPE.SE		, fSe	* 1f );
		HpAudioManager.SetVolume( HpAudioManager.eAUDIOTYPE.VOICE	, fVoice* 1f );
	}

	/// <summary>
	/// 音量データ保存
	/// </summary>
	public static void SaveVolume( float fBgm, float fSe, float fVoice, eVOLUME_TYPE eType )
	{
		// 次起動時に変えなくていいように、Prefsに保存 *LOCALで保存
		string pSaveName = string.Empty;
		// The cache is initialised before it is overwritten so the set exists. The group name
		// chosen here must match the one GetLocalVolumeData reads, or the saved values would not
		// be found on the next launch.
		if ( eType == eVOLUME_TYPE.OUTGAME )
		{
			if ( I.mbrOutGameVolume == null )
			{
				InititalizeVolume( eVOLUME_TYPE.OUTGAME );
			}
			I.mbrOutGameVolume.SetVolume( fBgm, fSe, fVoice );

			pSaveName = "OUTGAME";
		}
		else
		{
			if ( I.mbrLiveVolume == null )
			{
				InititalizeVolume( eVOLUME_TYPE.LIVE );
			}
			I.mbrLiveVolume.SetVolume( fBgm, fSe, fVoice );
		
			pSaveName = "LIVE";
		}

		// The same three key names are stored under each group, so live and out-of-game values
		// stay separate. Saving does not change what is playing; SetVolumeSetting has to be called
		// to apply the values.
		HpLocalDataManager.Set<float>( "BGM_VOLUME"		, fBgm	, pSaveName );
		HpLocalDataManager.Set<float>( "SE_VOLUME"		, fSe	, pSaveName );
		HpLocalDataManager.Set<float>( "VOICE_VOLUME"	, fVoice, pSaveName );

		HpLocalDataManager.Save( pSaveName );
	}

	/// <summary>
	/// 設定している音量を取得する
	/// </summary>
	public static void GetVolume( out float fBgm, out float fSe, out float fVoice, eVOLUME_TYPE eType )
	{
		// それぞれの種類ごとに取得
		HpVolume pVolume = null;
		// Returns the cached values, loading them on first access from local data, or from the
		// HpDef defaults when nothing is stored. They reflect the last SaveVolume, not any
		// temporary SetVolume.
		if ( eType == eVOLUME_TYPE.OUTGAME )
		{
			if ( I.mbrOutGameVolume == null )
			{
				InititalizeVolume( eVOLUME_TYPE.OUTGAME );
			}
			pVolume = I.mbrOutGameVolume;
		}
		else
		{
			if ( I.mbrLiveVolume == null )
			{
				InititalizeVolume( eVOLUME_TYPE.LIVE );
			}
			pVolume = I.mbrLiveVolume;
		}

		// それぞれデータ取得
		fBgm	= pVolume.bgmVolume;
		fSe		= pVolume.seVolume;
		fVoice	= pVolume.voiceVolume;
	}

	/// <summary>
	/// BGM要求
	/// </summary>
	public static void RequestBgm( eBGM_TYPE eBgmId, System.Action pCallback, string pScreenName )
	{
		// INITIAL loads synchronously from streaming assets and invokes the callback before
		// returning, with no screen name. Every other type goes through RequestAudio, which
		// decides when the callback runs.
		if ( eBgmId == eBGM_TYPE.INITIAL )
		{
			HpAcbManager.I.LoadAcbStreamingAssets( HpDef.s_PATH_BGM_DATA + c_INITIAL_BGM_DATA,
													HpAcbManager.eLOADING_AUDIO_TYPE.TYPE_BGM );
			pCallback();
		}
		else if ( eBgmId == eBGM_TYPE.BGM )
		{
			HpAcbManager.RequestAudio(	HpAcbManager.eLOADING_AUDIO_TYPE.TYPE_BGM,
										HpDef.s_PATH_BGM_DATA + c_BGM_DATA,
										pCallback, pScreenName );
		}
		else if ( eBgmId == eBGM_TYPE.SONG )
		{
			HpAcbManager.RequestAudio(	HpAcbManager.eLOADING_AUDIO_TYPE.TYPE_BGM,
										HpDef.s_PATH_BGM_DATA + c_SONG_DATA,
										pCallback, pScreenName );
		}
		else if ( eBgmId == eBGM_TYPE.PRODUCE )
		{
			HpAcbManager.RequestAudio(	HpAcbManager.eLOADING_AUDIO_TYPE.TYPE_BGM,
										HpDef.s_PATH_BGM_DATA + c_BGM_PRODUCE_DATA,
										pCallback, pScreenName );
		}
		else if ( eBgmId == eBGM_TYPE.EVENT )
		{
			HpAcbManager.RequestAudio(	HpAcbManager.eLOADING_AUDIO_TYPE.TYPE_BGM,
										HpDef.s_PATH_BGM_DATA + c_BGM_EVENT_DATA,
										pCallback, pScreenName );
		}

		// Recorded whether or not loading has finished, and even for NONE, which loads nothing.
		// UpdateBGMProcess resolves sheet and cue names from this value at REQ_PLAY and PLAY, so
		// it must name the sheet the pending cue belongs to. For INITIAL this line runs after the
		// callback.
		I.mbrRequestBgmType = eBgmId;
	}

	/// <summary>
	/// ボイス要求
	/// </summary>
	public static void RequestVoice( string pAssetPath, System.Action pCallback, string pScreenName )
	{
		// Loads any voice sheet by its full key; the same key has to be passed later to PlayVoice
		// and UnloadVoice.
		HpAcbManager.RequestAudio(	HpAcbManager.eLOADING_AUDIO_TYPE.TYPE_VOICE,
									pAssetPath,
									pCallback, pScreenName );
	}

	/// <summary>
	/// キャラクタの自室ボイスを取得する
	/// </summary>
	/// <param name="sMasterCharacterId">対象のキャラクタマスタID</param>
	public static void RequestMyDeskVoice( int sMasterCharacterId, System.Action pCallback, string pScreenName )
	{
		// The voice directory is formatted with the character ID, then the suffix format is
		// appended and formatted again with the same ID. ID 7 gives the suffix v007_mydesk, and
		// 1234 gives v1234_mydesk because 000 only sets a minimum width. Play, unload and load
		// checks rebuild the key the same way.
		string pPath = string.Format( HpDef.s_PATH_VOICE_DATA, sMasterCharacterId );
		string pName = string.Format( pPath + c_MYDESK_VOICE_FORMAT, sMasterCharacterId );

		HpAcbManager.RequestAudio(	HpAcbManager.eLOADING_AUDIO_TYPE.TYPE_VOICE,
									pName,
									pCallback, pScreenName );
	}

	/// <summary>
	/// キャラクタのシステムボイスを取得する
	/// </summary>
	/// <param name="sMasterCharacterId">対象のキャラクタマスタID</param>
	public static void RequestSystemVoice( int sMasterCharacterId, System.Action pCallback, string pScreenName = "" )
	{
		// Same key construction as the my-desk voice, with the systemvoice suffix; the screen name
		// defaults to an empty string.
		string pPath = string.Format( HpDef.s_PATH_VOICE_DATA, sMasterCharacterId );
		string pName = string.Format( pPath + c_SYSTEM_VOICE_FORMAT, sMasterCharacterId );

		HpAcbManager.RequestAudio(	HpAcbManager.eLOADING_AUDIO_TYPE.TYPE_VOICE,
									pName,
									pCallback, pScreenName );
	}

	/// <summary>
	/// キャラクタの呼称ボイスを取得する
	/// </summary>
	/// <param name="sMasterCharacterId">対象のキャラクタマスタID</param>
	public static void RequestCallByNameVoice( int sMasterCharacterId, System.Action pCallback, string pScreenName )
	{
		// Same key construction with the kosyou suffix; PlayCallByNameVoice indexes cues in this
		// sheet by the other character's ID.
		string pPath = string.Format( HpDef.s_PATH_VOICE_DATA, sMasterCharacterId );
		string pName = string.Format( pPath + c_KOSHOU_VOICE_FORMAT, sMasterCharacterId );

		HpAcbManager.RequestAudio(	HpAcbManager.eLOADING_AUDIO_TYPE.TYPE_VOICE,
									pName,
									pCallback, pScreenName );
	}

	/// <summary>
	/// キャラクタの掛け合いボイスを取得する
	/// </summary>
	/// <param name="sTalkId">掛け合いID</param>
	public static void RequestKakeaiVoice( int sTalkId, System.Action pCallback, string pScreenName )
	{
		// The talk ID is formatted to at least four digits, so 12 becomes 0012_kakeai. It is
		// appended to the call-by-name path, not to the per-character voice path.
		string pPath = string.Format( HpDef.s_PATH_CALL_BY_NAME_DATA + c_KAKEAI_VOICE_FORMAT, sTalkId );

		HpAcbManager.RequestAudio(	HpAcbManager.eLOADING_AUDIO_TYPE.TYPE_VOICE,
									pPath,
									pCallback, pScreenName );
	}

	/// <summary>
	/// ライブボイスを要求する
	/// </summary>
	/// <param name="sMasterCharacterId">対象のキャラクタマスタID</param>
	public static void RequestLiveVoice( int sMasterCharacterId, System.Action pCallback, string pScreenName = "" )
	{
		// Same key construction with the live suffix.
		string pPath = string.Format( HpDef.s_PATH_VOICE_DATA, sMasterCharacterId );
		string pName = string.Format( pPath + c_LIVE_VOICE_FORMAT, sMasterCharacterId );

		HpAcbManager.RequestAudio(	HpAcbManager.eLOADING_AUDIO_TYPE.TYPE_VOICE,
									pName,
									pCallback, pScreenName );
	}

	/// <summary>
	/// サポーターボイスを要求する
	/// </summary>
	public static void RequestSupporterVoice( System.Action pCallback, string pScreenName )
	{
		// Fixed key with no ID; Format receives only the concatenated string.
		string pPath = string.Format( HpDef.s_PATH_SUPPORTER_DATA + c_SUPPORTER_DATA );
		HpAcbManager.RequestAudio(	HpAcbManager.eLOADING_AUDIO_TYPE.TYPE_VOICE,
									pPath, pCallback, pScreenName );
	}

	/// <summary>
	/// BGM再生
	/// </summary>
	/// <param name="eCueId">再生するBGM</param>
	/// <param name="bIsLoop">ループするかどうか</param>
	/// <param name="fFadeIn">フェードイン時間</param>
	public static void PlayBgm( HpAcbManager.eBGM_CUE_ID eCueId, bool bIsLoop = false, long lStartMs = 0, float fFadeIn = c_CHANGE_FADEOUT_TIME )
	{
		// The cue enum value is used directly as the integer cue ID.
		PlayBgm( (int)eCueId, bIsLoop, lStartMs, fFadeIn );
	}

	/// <summary>
	/// BGM再生
	/// </summary>
	/// <param name="sCueId">再生するBGM</param>
	/// <param name="bIsLoop">ループするかどうか</param>
	/// <param name="fFadeIn">フェードイン時間</param>
	public static void PlayBgm( int sCueId, bool bIsLoop = false, long lStartMs = 0, float fFadeIn = c_CHANGE_FADEOUT_TIME )
	{
		// 情報を設定
		I.mbrNextBgmCueId	= sCueId;
		// Only records the request, and UpdateBGMProcess picks it up once it is IDLE. A second
		// call before then overwrites the cue, loop flag, start offset and fade-in, so the last
		// call wins. The cue is resolved against mbrRequestBgmType at play time, so its sheet must
		// already be requested. A cue ID of -1 equals c_NOTHING_ID and is never played.
		I.mbrIsLoopBgm		= bIsLoop;
		I.mbrStartMsBgm		= lStartMs;
		I.mbrFadeInBgm		= fFadeIn;
	}

	#region 起動画面初期BGM

	/// <summary>
	/// 起動画面初期BGM再生
	/// </summary>
	/// <param name="eCueId">再生するBGM</param>
	/// <param name="bIsLoop">ループするかどうか</param>
	/// <param name="fFadeIn">フェードイン時間</param>
	public static void PlayBgm( HpAcbManager.eINITIAL_BGM_CUE_ID eCueId, bool bIsLoop = false, long lStartMs = 0, float fFadeIn = c_CHANGE_FADEOUT_TIME )
	{
		// The INITIAL cue enum becomes an index that GetBgmCueName resolves against the loaded
		// sheet when the requested type is INITIAL.
		PlayBgm( (int)eCueId, bIsLoop, lStartMs, fFadeIn );
	}

	#endregion

	#region BGMのポストロード再生
	/// <summary>
	/// ポストロードで再生するBGM
	/// </summary>
	public static void PlayBgmAfterLoading( eBGM_TYPE eType, string pScreenName, HpAcbManager.eBGM_CUE_ID eCueId, bool bIsLoop = false, long lStartMs = 0, float fFadeIn = c_CHANGE_FADEOUT_TIME )
	{
		// Forwards with the enum value as the integer cue ID.
		PlayBgmAfterLoading( eType, pScreenName, (int)eCueId, bIsLoop, lStartMs, fFadeIn );
	}

	/// <summary>
	/// ポストロードで再生するBGM
	/// </summary>
	public static void PlayBgmAfterLoading( eBGM_TYPE eType, string pScreenName, int sCueId, bool bIsLoop = false, long lStartMs = 0, float fFadeIn = c_CHANGE_FADEOUT_TIME )
	{
		// The cue is queued only from the load callback, so PLAY looks up a sheet that is already
		// loaded. The type is set together with the cue, and kept as before until the load finishes.
		eBGM_TYPE ePrevType = I.mbrRequestBgmType;
		// RequestBgm always sets the requested type before it returns. This flag tells whether the
		// callback already ran inside RequestBgm, as it does for INITIAL.
		bool bLoaded = false;
		RequestBgm( eType, () => {
			bLoaded = true;
			I.mbrRequestBgmType = eType;
			PlayBgm( sCueId, bIsLoop, lStartMs, fFadeIn );
		}, pScreenName );
		// While the load is still pending, the type RequestBgm just wrote is rolled back, so a cue
		// played in the meantime still resolves against the previous sheet. The callback writes
		// eType again when the load finishes. If the callback has already run, the type stays
		// eType.
		if ( !bLoaded )
		{
			I.mbrRequestBgmType = ePrevType;
		}
	}
	#endregion

	#region 起動画面初期BGMのポストロード再生
	/// <summary>
	/// ポストロードで再生するBGM
	/// </summary>
	public static void PlayBgmAfterLoading( eBGM_TYPE eType, string pScreenName, HpAcbManager.eINITIAL_BGM_CUE_ID eCueId, bool bIsLoop = false, long lStartMs = 0, float fFadeIn = c_CHANGE_FADEOUT_TIME )
	{
		// Forwards the INITIAL cue enum as an integer cue ID.
		PlayBgmAfterLoading( eType, pScreenName, (int)eCueId, bIsLoop, lStartMs, fFadeIn );
	}
	#endregion

	/// <summary>
	/// BGM停止
	/// </summary>
	/// <param name="fFadeOut">フェードアウト時間</param>
	public static void StopBgm( float fFadeOut = c_CHANGE_FADEOUT_TIME )
	{
		// Returns early when the audio manager instance is missing, so no stop request is left for
		// the state machine.
		if ( HpAudioManager.I == null )
		{
			return;
		}

		// Only raises a flag with the fade-out time, and the stop itself happens over later
		// frames. The pending next cue is not cleared, so a cue requested with PlayBgm before or
		// during the stop still starts once the stop completes.
		I.mbrFadeOutBgm = fFadeOut;
		I.mbrIsRequestStopBgm = true;
	}

	/// <summary>
	/// SE再生（シート固定版）
	/// </summary>
	/// <param name="eCueId">再生するSEの種類</param>
	/// <param name="fFadeTime">フェードにかかる時間</param>
	public static HpAudioSource PlaySe( HpAcbManager.eSE_CUE_ID eCueId, bool isLoop = false , bool isNative = false, float fFadeTime = 0f, HpAnimPlayer.eEASETYPE eEaseType = HpAnimPlayer.eEASETYPE.EASE_OUT, float fEaseVal = 1f )
	{
		// Always uses the fixed SE sheet named by HpAcbManager and maps the enum to a cue name in
		// it.
		HpAudioAcb pAudioAcb = HpAcbManager.GetSeAudioAcb( HpAcbManager.s_SE_ACB_NAME );
		string pCueName = HpAcbManager.GetSeCueName( eCueId );
		return HpAudioManager.PlaySe( pAudioAcb, pCueName, isLoop, isNative, fFadeTime, eEaseType, fEaseVal );
	}

	/// <summary>
	/// 演出SE再生
	/// </summary>
	/// <param name="eCueId">再生するSEの種類</param>
	/// <param name="fFadeTime">フェードにかかる時間</param>
	public static HpAudioSource PlayAnimationSe( HpAcbManager.eANIMATION_SE_CUE_ID eCueId, bool bIsLoop = false, bool bIsNative = false, float fFadeTime = 0f, HpAnimPlayer.eEASETYPE eEaseType = HpAnimPlayer.eEASETYPE.EASE_OUT, float fEaseVal = 1f )
	{
		// Returns null when the enum has no entry, when the sheet is still not available after the
		// load call, or when the entry's cue name is empty.
		HpAcbManager.HpAcbCueNameData pData = HpAcbManager.GetAnimSeAcbCueNameData( eCueId );
		if ( pData != null )
		{
			// The sheet is loaded on every call, before it is looked up; UnloadAnimationSe
			// releases the whole list of these sheets.
			HpAcbManager.LoadAnimationSeFromPersistentDataPath( pData.acbName );
			HpAudioAcb pAudioAcb = HpAcbManager.GetSeAudioAcb( pData.acbName );
			if ( pAudioAcb != null )
			{
				if ( !pData.cueName.Equals( string.Empty ) )
				{
					return HpAudioManager.PlaySe( pAudioAcb, pData.cueName, bIsLoop, bIsNative, fFadeTime, eEaseType, fEaseVal );
				}
			}
		}
		return null;
	}

	/// <summary>
	/// SE停止
	/// </summary>
	/// <param name="fFadeTime"></param>
	public static void StopSe( float fFadeTime = 0f, HpAnimPlayer.eEASETYPE eEaseType = HpAnimPlayer.eEASETYPE.EASE_IN, float fEaseVal = 1f )
	{
		HpAudioManager.StopSe( fFadeTime, eEaseType, fEaseVal );
	}

	/// <summary>
	/// ボイス再生：自室ボイス
	/// </summary>
	/// <param name="sMasterCharacterId"></param>
	/// <param name="pCueName"></param>
	public static HpAudioSource PlayMyDeskVoice( int sMasterCharacterId, string pCueName, bool bIsMultiVoice = false )
	{
		// Plays by cue name rather than by index; returns null when the sheet is not loaded or
		// does not contain the name.
		string pPath = string.Format( HpDef.s_PATH_VOICE_DATA, sMasterCharacterId );
		string pName = string.Format( pPath + c_MYDESK_VOICE_FORMAT, sMasterCharacterId );

		// ボイス再生
		return HpUIAudioPlayer.PlayVoice( pName, pCueName, bIsMultiVoice,0, 0, HpAnimPlayer.eEASETYPE.EASE_OUT, 1f );
	}

	/// <summary>
	/// ボイス再生：システムボイス
	/// </summary>
	/// <param name="sMasterCharacterId">キャラのマスタID</param>
	/// <param name="sCueId">取得するキューのID</param>
	public static HpAudioSource PlaySystemVoice( int sMasterCharacterId, HpAcbManager.eSYSTEM_VOICE_CUE_ID sCueId, bool bIsMultiVoice = false )
	{
		// The system-voice enum value is used as the index into the sheet's cue name list.
		string pPath = string.Format( HpDef.s_PATH_VOICE_DATA, sMasterCharacterId );
		string pName = string.Format( pPath + c_SYSTEM_VOICE_FORMAT, sMasterCharacterId );

		// ボイス再生
		return HpUIAudioPlayer.PlayVoice( pName, (int)sCueId, bIsMultiVoice, 0, 0, HpAnimPlayer.eEASETYPE.EASE_OUT, 1f );
	}

	/// <summary>
	/// ボイス再生：掛け合いボイス
	/// </summary>
	/// <param name="sTalkId">掛け合いID</param>
	/// <param name="sOrder">取得するキューのID</param>
	public static HpAudioSource PlayKakeaiVoice( int sTalkId, int sOrder, bool bIsMultiVoice = false )
	{
		// Plays the cue at index sOrder in the talk's sheet.
		string pPath = string.Format( HpDef.s_PATH_CALL_BY_NAME_DATA + c_KAKEAI_VOICE_FORMAT, sTalkId );

		// ボイス再生
		return HpUIAudioPlayer.PlayVoice( pPath, sOrder, bIsMultiVoice, 0, 0, HpAnimPlayer.eEASETYPE.EASE_OUT, 1f );
	}

	/// <summary>
	/// ボイス再生：呼称ボイス
	/// </summary>
	/// <param name="sMasterCharacterId">キャラクター</param>
	/// <param name="sOtherCharacterId">呼び合う対象</param>
	public static HpAudioSource PlayCallByNameVoice( int sMasterCharacterId, int sOtherCharacterId, bool bIsMultiVoice = false )
	{
		// Cue indexes in this sheet are zero-based, and the other character's ID maps to them with
		// an offset of one: ID 1 plays cue 0 and ID 5 plays cue 4. PlayVoice checks only the upper
		// bound, so the other ID must be at least 1.
		string pPath = string.Format( HpDef.s_PATH_VOICE_DATA, sMasterCharacterId );
		string pName = string.Format( pPath + c_KOSHOU_VOICE_FORMAT, sMasterCharacterId );

		// ボイス再生
		return HpUIAudioPlayer.PlayVoice( pName, ( sOtherCharacterId - 1 ), bIsMultiVoice, 0, 0, HpAnimPlayer.eEASETYPE.EASE_OUT, 1f );
	}

	/// <summary>
	/// ライブボイス再生
	/// </summary>
	/// <param name="sMasterCharacterId">キャラクターマスタID</param>
	/// <param name="sCueId">再生ID</param>
	/// <param name="bIsMultiVoice">同時再生できるかどうか</param>
	/// <returns></returns>
	public static HpAudioSource PlayLiveVoice( int sMasterCharacterId, int sCueId, bool bIsMultiVoice = true )
	{
		// The int overload plays as multi-voice by default.
		string pPath = string.Format( HpDef.s_PATH_VOICE_DATA, sMasterCharacterId );
		string pName = string.Format( pPath + c_LIVE_VOICE_FORMAT, sMasterCharacterId );

		return HpUIAudioPlayer.PlayVoice( pName, sCueId, bIsMultiVoice, 0, 0, HpAnimPlayer.eEASETYPE.EASE_OUT, 1f );
	}

	/// <summary>
	/// ライブボイス再生
	/// </summary>
	/// <param name="sMasterCharacterId">キャラクターマスタID</param>
	/// <param name="eCueId">再生IDの種類</param>
	/// <param name="bIsMultiVoice">同時再生できるかどうか</param>
	/// <returns></returns>
	public static HpAudioSource PlayLiveVoice( int sMasterCharacterId, HpAcbManager.eLIVE_VOICE_CUE_ID eCueId, bool bIsMultiVoice = false )
	{
		// This overload defaults bIsMultiVoice to false, while the int and string overloads
		// default to true. The same call without the flag therefore plays on different sources
		// depending on the cue type.
		return PlayLiveVoice( sMasterCharacterId, (int)eCueId, bIsMultiVoice );
	}

	/// <summary>
	/// ライブボイス再生
	/// </summary>
	/// <param name="sMasterCharacterId">キャラクターマスタID</param>
	/// <param name="pCueName">Cue名</param>
	/// <param name="bIsMultiVoice">同時再生できるかどうか</param>
	/// <returns></returns>
	public static HpAudioSource PlayLiveVoice( int sMasterCharacterId, string pCueName, bool bIsMultiVoice = true )
	{
		// Name-based variant; it also defaults to multi-voice.
		string pPath = string.Format( HpDef.s_PATH_VOICE_DATA, sMasterCharacterId );
		string pName = string.Format( pPath + c_LIVE_VOICE_FORMAT, sMasterCharacterId );

		return HpUIAudioPlayer.PlayVoice( pName, pCueName, bIsMultiVoice, 0, 0, HpAnimPlayer.eEASETYPE.EASE_OUT, 1f );
	}

	/// <summary>
	/// サポーターボイスを再生する
	/// </summary>
	/// <param name="eCueId">再生IDの種類</param>
	public static HpAudioSource PlaySupporterVoice( HpAcbManager.eSUPPORTER_VOICE_CUE_ID eCueId, bool bIsMultiVoice = true )
	{
		// Always uses PlayVoice's default start time, fade and ease values.
		string pPath = string.Format( HpDef.s_PATH_SUPPORTER_DATA + c_SUPPORTER_DATA );
		return HpUIAudioPlayer.PlayVoice( pPath, (int)eCueId, bIsMultiVoice );
	}

	/// <summary>
	/// 起動画面着信ボイスを再生する
	/// </summary>
	public static HpAudioSource PlayInitialTitleCall( bool bIsMultiVoice = true )
	{
		// Loads the sheet synchronously and uses the returned sheet to pick a random cue.
		// Random.Range with int bounds excludes the maximum, so with 5 cues the index is 0 to 4.
		// With an empty list Range(0, 0) returns 0, and PlayVoice then returns null.
		HpAudioAcb pAudioAcb = HpAcbManager.I.LoadAcbStreamingAssets( c_INITIAL_TITLE_CALL_DATA, HpAcbManager.eLOADING_AUDIO_TYPE.TYPE_VOICE );
		int sRandomId = UnityEngine.Random.Range( 0, pAudioAcb.cueNameList.Count );
		// The key has no path prefix; the load, this lookup and UnloadInitialTitleCall all use the
		// bare name.
		return HpUIAudioPlayer.PlayVoice( c_INITIAL_TITLE_CALL_DATA, sRandomId, bIsMultiVoice );
	}

	/// <summary>
	/// 起動画面着信ボイスを再生する
	/// </summary>
	public static HpAudioSource PlayInitialTitleCall( int sCueId, bool bIsMultiVoice = true )
	{
		// Loads before playing so the cue index can be resolved; an index outside the cue list
		// returns null.
		HpAcbManager.I.LoadAcbStreamingAssets( c_INITIAL_TITLE_CALL_DATA, HpAcbManager.eLOADING_AUDIO_TYPE.TYPE_VOICE );
		return HpUIAudioPlayer.PlayVoice( c_INITIAL_TITLE_CALL_DATA, sCueId, bIsMultiVoice );
	}

	/// <summary>
	/// ボイス再生
	/// </summary>
	/// <param name="pAcbName">ACBパス</param>
	/// <param name="sCueId">再生ID</param>
	public static HpAudioSource PlayVoice( string pAcbName, int sCueId, bool bIsMultiVoice, long lStartTime = 0, float fFadeTime = 0f, HpAnimPlayer.eEASETYPE eEaseType = HpAnimPlayer.eEASETYPE.EASE_OUT, float fEaseVal = 1f )
	{
		// Returns null when the sheet is not loaded or when the index is not below the cue count.
		// Only the upper bound is checked, so the index must be zero or more.
		HpAudioAcb pAudioAcb = HpAcbManager.GetVoiceAudioAcb( pAcbName );
		if ( pAudioAcb != null )
		{
			if ( sCueId < pAudioAcb.cueNameList.Count )
			{
				// Single-voice playback goes through the manager's shared voice source, and that
				// source is returned. Multi-voice returns whatever PlayMultiVoice gives, so
				// several voices can overlap.
				if ( !bIsMultiVoice )
				{
					HpAudioManager.PlayVoice( pAudioAcb, pAudioAcb.cueNameList[sCueId], false, lStartTime, fFadeTime, eEaseType, fEaseVal );
					return HpAudioManager.I.sourceVOICE;
				}
				else
				{
					return HpAudioManager.PlayMultiVoice( pAudioAcb, pAudioAcb.cueNameList[sCueId], false, lStartTime, fFadeTime, eEaseType, fEaseVal );
				}
			}
		}

		return null;
	}

	/// <summary>
	/// ボイス再生：キュー名取得バージョン
	/// </summary>
	/// <param name="pAcbName">ACBパス</param>
	/// <param name="pCueName">Cue名</param>
	public static HpAudioSource PlayVoice( string pAcbName, string pCueName, bool bIsMultiVoice = false, long lStartTime = 0, float fFadeTime = 0f, HpAnimPlayer.eEASETYPE eEaseType = HpAnimPlayer.eEASETYPE.EASE_OUT, float fEaseVal = 1f )
	{
		// Same flow as the index overload, but it checks that the name is in the sheet's cue list,
		// so an unknown name returns null.
		HpAudioAcb pAudioAcb = HpAcbManager.GetVoiceAudioAcb( pAcbName );
		if ( pAudioAcb != null )
		{
			if ( pAudioAcb.cueNameList.Contains( pCueName ) )
			{
				if ( !bIsMultiVoice )
				{
					HpAudioManager.PlayVoice( pAudioAcb, pCueName, false, lStartTime, fFadeTime, eEaseType, fEaseVal );
					return HpAudioManager.I.sourceVOICE;
				}
				else
				{
					return HpAudioManager.PlayMultiVoice( pAudioAcb, pCueName, false, lStartTime, fFadeTime, eEaseType, fEaseVal );
				}
			}
		}

		return null;
	}

	/// <summary>
	/// ボイス停止
	/// </summary>
	/// <param name="fFadeTime"></param>
	public static void StopAllVoice( float fFadeTime = 0f, HpAnimPlayer.eEASETYPE eEaseType = HpAnimPlayer.eEASETYPE.EASE_IN, float fEaseVal = 1f )
	{
		// The multi-voice stop always uses EASE_IN with value 1, ignoring eEaseType and fEaseVal;
		// only the fade time is shared with the single-voice stop.
		HpAudioManager.StopVoice( fFadeTime, eEaseType, fEaseVal );
		HpAudioManager.StopMultiVoice( fFadeTime, HpAnimPlayer.eEASETYPE.EASE_IN, 1f );
	}

	/// <summary>
	/// ボイス停止
	/// </summary>
	/// <param name="fFadeTime"></param>
	public static void StopVoice( float fFadeTime = 0f, HpAnimPlayer.eEASETYPE eEaseType = HpAnimPlayer.eEASETYPE.EASE_IN, float fEaseVal = 1f )
	{
		HpAudioManager.StopVoice( fFadeTime, eEaseType, fEaseVal );
	}

	/// <summary>
	/// マルチボイス停止
	/// </summary>
	/// <param name="fFadeTime"></param>
	public static void StopMultiVoice( float fFadeTime = 0f, HpAnimPlayer.eEASETYPE eEaseType = HpAnimPlayer.eEASETYPE.EASE_IN, float fEaseVal = 1f )
	{
		HpAudioManager.StopMultiVoice( fFadeTime, eEaseType, fEaseVal );
	}

	/// <summary>
	/// マルチボイス停止
	/// </summary>
	/// <param name="fFadeTime"></param>
	public static void StopMultiVoice( HpAudioSource pSource, float fFadeTime = 0f, HpAnimPlayer.eEASETYPE eEaseType = HpAnimPlayer.eEASETYPE.EASE_IN, float fEaseVal = 1f )
	{
		// Stops one multi-voice source, such as one returned by a multi-voice PlayVoice call.
		HpAudioManager.StopMultiVoice( pSource, fFadeTime, eEaseType, fEaseVal );
	}

	/// <summary>
	/// 自室ボイスアンロード
	/// </summary>
	/// <param name="sMasterCharacterId">キャラクタ</param>
	public static void UnloadMyDeskVoice( int sMasterCharacterId )
	{
		// Rebuilds the key exactly as RequestMyDeskVoice does, so the same loaded entry is
		// released.
		string pPath = string.Format( HpDef.s_PATH_VOICE_DATA, sMasterCharacterId );
		string pName = string.Format( pPath + c_MYDESK_VOICE_FORMAT, sMasterCharacterId );

		UnloadVoice( pName );
	}

	/// <summary>
	/// システムボイスアンロード
	/// </summary>
	/// <param name="sMasterCharacterId">キャラクタ</param>
	public static void UnloadSystemVoice( int sMasterCharacterId )
	{
		string pPath = string.Format( HpDef.s_PATH_VOICE_DATA, sMasterCharacterId );
		string pName = string.Format( pPath + c_SYSTEM_VOICE_FORMAT, sMasterCharacterId );

		UnloadVoice( pName );
	}

	/// <summary>
	/// 呼称ボイスアンロード
	/// </summary>
	/// <param name="sMasterCharacterId">キャラクタ</param>
	public static void UnloadCallByNameVoice( int sMasterCharacterId )
	{
		string pPath = string.Format( HpDef.s_PATH_VOICE_DATA, sMasterCharacterId );
		string pName = string.Format( pPath + c_KOSHOU_VOICE_FORMAT, sMasterCharacterId );

		UnloadVoice( pName );
	}

	/// <summary>
	/// 掛け合いボイスのアンロード
	/// </summary>
	/// <param name="sTalkId">掛け合いID</param>
	public static void UnloadKakeaiVoice( int sTalkId )
	{
		// Same key construction as RequestKakeaiVoice.
		string pPath = string.Format( HpDef.s_PATH_CALL_BY_NAME_DATA + c_KAKEAI_VOICE_FORMAT, sTalkId );

		UnloadVoice( pPath );
	}

	/// <summary>
	/// ライブボイスをアンロードする
	/// </summary>
	/// <param name="sMasterCharacterId">キャラクタ</param>
	public static void UnloadLiveVoice( int sMasterCharacterId )
	{
		string pPath = string.Format( HpDef.s_PATH_VOICE_DATA, sMasterCharacterId );
		string pName = string.Format( pPath + c_LIVE_VOICE_FORMAT, sMasterCharacterId );

		UnloadVoice( pName );
	}

	/// <summary>
	/// サポーターボイスのアンロード
	/// </summary>
	public static void UnloadSupporterVoice()
	{
		// Key built by plain concatenation of the same two parts RequestSupporterVoice uses.
		UnloadVoice( HpDef.s_PATH_SUPPORTER_DATA + c_SUPPORTER_DATA );
	}

	/// <summary>
	/// 起動画面着信ボイスのアンロード
	/// </summary>
	public static void UnloadInitialTitleCall()
	{
		UnloadVoice( c_INITIAL_TITLE_CALL_DATA );
	}

	/// <summary>
	/// ボイスアンロード
	/// </summary>
	/// <param name="pKeyName">アンロードするデータパス</param>
	public static void UnloadVoice( string pKeyName )
	{
		HpAcbManager.UnloadAcbData( pKeyName, HpAcbManager.eLOADING_AUDIO_TYPE.TYPE_VOICE );
	}

	/// <summary>
	/// BGMのアンロード
	/// </summary>
	/// <param name="pKeyName"></param>
	public static void UnloadBgm( string pKeyName )
	{
		// String-keyed form; the private overload derives the key from a BGM type instead.
		HpAcbManager.UnloadAcbData( pKeyName, HpAcbManager.eLOADING_AUDIO_TYPE.TYPE_BGM );
	}

	/// <summary>
	/// 演出SEのアンロード
	/// </summary>
	public static void UnloadAnimationSe()
	{
		// Releases every sheet in the animation SE name list, whether or not PlayAnimationSe
		// loaded it.
		for ( int i = 0; i < HpAcbManager.s_ANIMATION_SE_ACB_NAMES.Length; ++i )
		{
			HpAcbManager.UnloadAcbData( HpAcbManager.s_ANIMATION_SE_ACB_NAMES[ i ], HpAcbManager.eLOADING_AUDIO_TYPE.TYPE_SE );
		}
	}

	/// <summary>
	/// 全ボイスのアンロード
	/// </summary>
	public static void UnloadAllVoice()
	{
		// Releases all data loaded as TYPE_VOICE in one call.
		HpAcbManager.UnloadAllAcbData( HpAcbManager.eLOADING_AUDIO_TYPE.TYPE_VOICE );
	}

	/// <summary>
	/// 自室ボイスがロードされているかどうか確認
	/// </summary>
	/// <param name="sMasterId">確認したいキャラクタ</param>
	public static bool IsLoadedMyDeskVoice( int sMasterId )
	{
		// Same key construction as RequestMyDeskVoice.
		string pPath = string.Format( HpDef.s_PATH_VOICE_DATA, sMasterId );
		string pName = string.Format( pPath + c_MYDESK_VOICE_FORMAT, sMasterId );

		return IsLoadedVoice( pName );
	}

	/// <summary>
	/// 掛け合いボイスがロードされているか確認
	/// </summary>
	/// <param name="sTalkId"></param>
	/// <returns></returns>
	public static bool IsLoadedKakeaiVoice( int sTalkId )
	{
		string pPath = string.Format( HpDef.s_PATH_CALL_BY_NAME_DATA + c_KAKEAI_VOICE_FORMAT, sTalkId );

		return IsLoadedVoice( pPath );
	}

	/// <summary>
	/// 指定したボイスがロードされているかどうか確認
	/// </summary>
	/// <param name="pVoiceName">確認したいボイスURL</param>
	public static bool IsLoadedVoice( string pVoiceName )
	{
		// Checks the voice table only, so a BGM or SE key with the same name is not reported here.
		return HpAcbManager.IsCheckLoadData( pVoiceName, HpAcbManager.eLOADING_AUDIO_TYPE.TYPE_VOICE );
	}

	/// <summary>
	/// システムボイスのダウンロードを行う
	/// </summary>
	/// <param name="sMasterCharacterId">取得するキャラクタのマスタID</param>
	/// <param name="pCbSuccess">成功したときに呼ばれるコールバック</param>
	public static void DownloadSystemVoice( int sMasterCharacterId, System.Action pCbSuccess )
	{
		// パスを取得
		string pPath = string.Format( HpDef.s_PATH_VOICE_DATA, sMasterCharacterId );
		// Downloads under the same key that RequestSystemVoice later loads.
		string pName = string.Format( pPath + c_SYSTEM_VOICE_FORMAT, sMasterCharacterId );

		// ダウンロードを行う
		DownloadAudioData( pName, pCbSuccess );
	}

	/// <summary>
	/// ボイスデータのダウンロード
	/// </summary>
	/// <param name="pDataPath">ダウンロードしたいデータパス</param>
	/// <param name="pCbSuccess">成功した時に呼ばれるコールバック</param>
	public static void DownloadAudioData( string pDataPath, System.Action pCbSuccess )
	{
		// ダウンロードを行う
		HpAcbManager.DownloadAudio( pDataPath
			, (string[] pPaths) =>
			{
				// The path array passed to the download callback is ignored, and a null success
				// callback is allowed.
				if ( pCbSuccess != null )
				{
					pCbSuccess();
				}
			} );
	}

	//==================================================================
	// プライベート関数
	//==================================================================

	/// <summary>
	///  BGMプロセス更新
	/// </summary>
	private void UpdateBGMProcess()
	{
		// In IDLE a stop request takes priority over a pending cue, so a track switch raises a
		// stop, waits for it to finish, and then finds the still-pending cue. Switching from A to
		// B runs IDLE, REQ_PLAY (stop raised), IDLE, REQ_STOP, STOP (fade starts), FADEOUT until
		// silent, IDLE, REQ_PLAY, PLAY. That is at least nine frames.
		if ( mbrBgmProcess == ePROCESS.IDLE )
		{
			if ( mbrIsRequestStopBgm )
			{
				// 停止リクエスト受け付けてたら停止処理のループ文へ
				mbrBgmProcess = ePROCESS.REQ_STOP;
			}
			else
			{
				// 前の曲の停止処理が終わったので
				// 次の曲が再生準備できてたら新しい曲を再生しようかの
				// ループ文として使う
				if ( mbrNextBgmCueId != c_NOTHING_ID )
				{
					mbrBgmProcess = ePROCESS.REQ_PLAY;
				}
			}
		}
		else if ( mbrBgmProcess == ePROCESS.REQ_PLAY )
		{
			// リクエストしたBGMが今再生してるのと被ってるかどうか確認
			HpAudioAcb pData = this.GetBgmAcbData( mbrRequestBgmType );
			// The order of the checks matters. When nothing is playing the current ID is -1 and
			// the pending one is not, so the test fails before mbrCurrentBgm, which is null before
			// the first play, is read. A request for the same cue on the same sheet is discarded
			// rather than restarted.
			if ( mbrNextBgmCueId == mbrCurrentBgmCueId && pData.cueSheetName.Equals( mbrCurrentBgm.cueSheetName ) )
			{
				// 被ってたら再度再生しようとしてたのをリセット
				mbrBgmProcess = ePROCESS.IDLE;
				mbrNextBgmCueId = c_NOTHING_ID;
			}
			else
			{
				// 違ってたら次の曲の再生準備開始
				if ( mbrCurrentBgmCueId != c_NOTHING_ID )
				{
					// A different track is playing, so a stop with the fixed switch fade is raised
					// and the pending cue is kept. The cue is seen again in IDLE once the stop has
					// cleared the current ID.
					mbrFadeOutBgm = c_CHANGE_FADEOUT_TIME;
					mbrIsRequestStopBgm = true;			// あえていうならライブ中の強制停止用の変数かな　中身そんな同じだし

					// 曲切り替え中処理追加
					mbrBgmProcess = ePROCESS.IDLE;
				}
				else
				{
					mbrBgmProcess = ePROCESS.PLAY;	// なにも再生してなかったら直ぐ始める
				}
			}
		}
		else if ( mbrBgmProcess == ePROCESS.PLAY )
		{
			// The sheet is resolved from the type requested at this moment, not the one set when
			// PlayBgm was called.
			HpAudioAcb pAudioAcb = GetBgmAcbData( mbrRequestBgmType );

			// 設定チェック
			if ( mbrCurrentBgm != null)
			{
				// The previous sheet is unloaded by the type it was played under, and only when
				// the sheet name differs, so a cue change within one sheet keeps it loaded.
				// mbrCurrentBgm survives a stop so this comparison still works afterwards.
				if ( !pAudioAcb.cueSheetName.Equals( mbrCurrentBgm.cueSheetName ) )
				{
					// 今鳴らしてるのと違うファイルを再生する場合のみアンロードする
					UnloadBgm( mbrCurrentBgmType );
				}
			}

			// 再生
			mbrCurrentBgm = pAudioAcb;
			mbrCurrentBgmCueId = mbrNextBgmCueId;
			mbrNextBgmCueId = c_NOTHING_ID;

			// The cue name depends on the type as well as the ID. The type is then committed as
			// current, so a later stop and unload use the same type.
			string pCueName = GetBgmCueName( mbrCurrentBgm, mbrRequestBgmType, mbrCurrentBgmCueId );
			mbrCurrentBgmType = mbrRequestBgmType;
			
			// BGM再生
			if ( !pCueName.Equals( string.Empty ) )
			{
				// An empty cue name skips playback, but the ID and type have already been recorded
				// as current, so a later stop still goes through its check.
				HpAudioManager.PlayBgm( mbrCurrentBgm, pCueName, mbrIsLoopBgm, mbrStartMsBgm, mbrFadeInBgm, HpAnimPlayer.eEASETYPE.EASE_OUT, 1f );
			}

			// またIDLEに戻す
			mbrBgmProcess = ePROCESS.IDLE;
		}
		else if ( mbrBgmProcess == ePROCESS.REQ_STOP )
		{
			mbrBgmProcess = ePROCESS.STOP;		// なんとなく他とシンクロするようループ文として
		}
		else if ( mbrBgmProcess == ePROCESS.STOP )
		{
			// 停止
			if ( mbrCurrentBgmCueId != c_NOTHING_ID )
			{
				// デバイスに今再生してるBGMの情報を取得してみる
				HpAudioSource pSource = HpAudioManager.I.sourceBGM;
				
				// 今鳴らしてるのが、今から止めようとしてるBGMなのか確認
				string pCueName = GetBgmCueName( mbrCurrentBgm, mbrCurrentBgmType, mbrCurrentBgmCueId );
				// The stop is sent only if the BGM source still holds this sheet and cue. If the
				// source is playing something else, the stop completes at once without touching
				// it. In both branches the current ID is then cleared, and that is what lets
				// REQ_PLAY go straight to PLAY next time.
				if ( mbrCurrentBgm.cueSheetName.Equals( pSource.cueSheet ) && pCueName.Equals( pSource.cueName ) )
				{
					// 今鳴らしてるのが止めたいのと同じBGMだったら停止リクエスト！
					HpAudioManager.StopBgm( mbrFadeOutBgm, HpAnimPlayer.eEASETYPE.EASE_IN, 1f );

					// 停止中処理に
					mbrBgmProcess = ePROCESS.FADEOUT;
				}
				else
				{
					CompleteStopBgm();
				}

				// 停止中プロセスへ
				// HpAudioSourceの状態を見て曲停止が終わってるかどうか確認する
				mbrCurrentBgmCueId = c_NOTHING_ID;
			}
			else
			{
				// そもそも鳴らしてなかったら終了状態へ
				CompleteStopBgm();
			}
		}
		else if ( mbrBgmProcess == ePROCESS.FADEOUT )
		{
			// 停止が終わってたら処理終了へ
			if ( HpAudioManager.I.sourceBGM.IsStopBGM() )
			{
				// Completion waits until the source reports stopped, so the fade length decides
				// how long the next track is held back.
				CompleteStopBgm();
			}
		}
	}

	/// <summary>
	/// BGMの停止プロセス完了したときに行う関数
	/// </summary>
	private void CompleteStopBgm()
	{
		// リクエスト戻して
		mbrIsRequestStopBgm = false;

		// ここでIDLEにならないと次の処理が始まらない
		mbrBgmProcess = ePROCESS.IDLE;
	}

	/// <summary>
	/// 指定したIDよりBGM名を取得する
	/// </summary>
	/// <param name="eType">取得元</param>
	/// <param name="sId">その元になるID</param>
	/// <returns>指定した元となるCueSheet</returns>
	private string GetBgmCueName( HpAudioAcb pAudioAcb, eBGM_TYPE eType, int sId )
	{
		// INITIAL and SONG resolve the index against the given sheet. BGM, PRODUCE and EVENT share
		// one enum-based lookup that ignores the sheet, so their cue IDs must be eBGM_CUE_ID
		// values. Any other type yields an empty string.
		if ( eType == eBGM_TYPE.INITIAL )
		{
			return HpAcbManager.GetCueName( pAudioAcb, sId );
		}
		else if ( eType == eBGM_TYPE.BGM || eType == eBGM_TYPE.PRODUCE || eType == eBGM_TYPE.EVENT )
		{
			return HpAcbManager.GetBgmCueName( (HpAcbManager.eBGM_CUE_ID)sId );
		}
		else if ( eType == eBGM_TYPE.SONG )
		{
			return HpAcbManager.GetSongCueName( pAudioAcb, sId );
		}

		return string.Empty;
	}

	/// <summary>
	/// ACB名取得
	/// </summary>
	/// <param name="eType"></param>
	/// <returns></returns>
	private HpAudioAcb GetBgmAcbData( eBGM_TYPE eType )
	{
		// Looks up by key only, so the sheet must already have been loaded by RequestBgm for the
		// same type.
		string pKeyName = GetBgmKeyName( eType );
		return HpAcbManager.GetBgmAudioAcb( pKeyName );
	}

	/// <summary>
	/// BGMのアンロード
	/// </summary>
	private void UnloadBgm( eBGM_TYPE eType )
	{
		// パス取得
		string pKeyName = GetBgmKeyName( eType );

		// アンロード
		HpAcbManager.UnloadAcbData( pKeyName, HpAcbManager.eLOADING_AUDIO_TYPE.TYPE_BGM );
	}

	/// <summary>
	/// キー名取得
	/// </summary>
	/// <param name="eType"></param>
	/// <returns></returns>
	private static string GetBgmKeyName( eBGM_TYPE eType )
	{
		// デフォルトはBGM
		string pKeyName = HpDef.s_PATH_BGM_DATA;

		// なるパターンごとに設定
		if ( eType == eBGM_TYPE.INITIAL )
		{
			pKeyName += c_INITIAL_BGM_DATA;
		}
		else if ( eType == eBGM_TYPE.BGM )
		{
			pKeyName += c_BGM_DATA;
		}
		else if ( eType == eBGM_TYPE.SONG )
		{
			pKeyName += c_SONG_DATA;
		}
		else if ( eType == eBGM_TYPE.PRODUCE )
		{
			pKeyName += c_BGM_PRODUCE_DATA;
		}
		else if ( eType == eBGM_TYPE.EVENT )
		{
			pKeyName += c_BGM_EVENT_DATA;
		}

		// Each type appends the same data name RequestBgm loads, so lookup, unload and download
		// paths match. BGM gives s_PATH_BGM_DATA followed by bgm_common, and NONE returns the
		// prefix alone.
		return pKeyName;
	}

	/// <summary>
	/// 音量初期化処理
	/// </summary>
	private static void InititalizeVolume( eVOLUME_TYPE eType )
	{
		// Replaces the cached set for one type only and leaves the other as it was.
		if ( eType == eVOLUME_TYPE.OUTGAME )
		{
			I.mbrOutGameVolume = GetLocalVolumeData( eVOLUME_TYPE.OUTGAME );
		}
		else
		{
			I.mbrLiveVolume = GetLocalVolumeData( eVOLUME_TYPE.LIVE );
		}
	}

	/// <summary>
	/// ローカルデータから取得する
	/// </summary>
	/// <param name="eType"></param>
	/// <returns></returns>
	private static HpVolume GetLocalVolumeData( eVOLUME_TYPE eType )
	{
		HpVolume pVolume = new HpVolume();
		string pType = string.Empty;
		// These group names must match the ones SaveVolume writes under.
		if ( eType == eVOLUME_TYPE.OUTGAME )
		{
			pType = "OUTGAME";
		}
		else
		{
			pType = "LIVE";
		}

		// それぞれ取得
		float fBgm = HpLocalDataManager.Get<float>( "BGM_VOLUME", HpDef.c_DEFAULT_BGM_VOLUME, pType );
		// Missing keys fall back to the HpDef defaults passed in, the same values HpVolume starts
		// with.
		float fSe = HpLocalDataManager.Get<float>( "SE_VOLUME", HpDef.c_DEFAULT_SE_VOLUME, pType );
		float fVoice = HpLocalDataManager.Get<float>( "VOICE_VOLUME", HpDef.c_DEFAULT_VOICE_VOLUME, pType );

		// 値を入れる
		pVolume.SetVolume( fBgm, fSe, fVoice );

		return pVolume;
	}

	#region regionコード
	/// <summary>
	/// [PreDownload用]
	/// ゲーム開始時にダウンロードすべきデータがあるか調べて返す。
	/// </summary>
	public static List<string> GetInitialDownloadAudioPaths()
	{
		// Builds a new list on each call. Animation SE sheets are listed only when the asset
		// exists, the rhythm SE adds only its .acb, and BGM, PRODUCE and EVENT each add both .acb
		// and .awb. INITIAL and SONG are not listed.
		List<string> pReturn = new List<string>();

		// 演出SE
		for ( int i = 0; i < HpAcbManager.s_ANIMATION_SE_ACB_NAMES.Length; ++i )
		{
			// Animation SE paths include an Se/ folder; the rhythm SE and BGM entries are built
			// without it.
			string pPath = HpDef.s_PATH_AUDIO + "Se/" + HpAcbManager.s_ANIMATION_SE_ACB_NAMES[i] + ".acb";
			if ( HpAssetDownloadManager.IsAssetExists( pPath ) )
			{
				pReturn.Add( pPath );
			}
		}

		// リズムSE
		pReturn.Add( HpDef.s_PATH_AUDIO + HpAcbManager.s_RHYTHM_SE_NAME + ".acb" );

		// BGM
		string pFilePath = GetBgmKeyName( eBGM_TYPE.BGM );
		// The key already contains s_PATH_BGM_DATA, so the entry is s_PATH_AUDIO, then the BGM
		// path, then bgm_common, then the extension.
		pReturn.Add( HpDef.s_PATH_AUDIO + pFilePath + ".acb" );
		pReturn.Add( HpDef.s_PATH_AUDIO + pFilePath + ".awb" );

		// プロデュースBGM
		pFilePath = GetBgmKeyName( eBGM_TYPE.PRODUCE );
		pReturn.Add( HpDef.s_PATH_AUDIO + pFilePath + ".acb" );
		pReturn.Add( HpDef.s_PATH_AUDIO + pFilePath + ".awb" );

		// イベントBGM
		pFilePath = GetBgmKeyName( eBGM_TYPE.EVENT );
		pReturn.Add( HpDef.s_PATH_AUDIO + pFilePath + ".acb" );
		pReturn.Add( HpDef.s_PATH_AUDIO + pFilePath + ".awb" );

		return pReturn;
	}
	#endregion
}
