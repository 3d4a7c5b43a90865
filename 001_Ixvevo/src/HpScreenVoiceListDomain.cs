/*
 * Holds the data and logic behind the voice list screen for one character. It loads the
 * character's standing sprite and the character's available voices in stages, then serves titles,
 * new marks and playback to the view through callbacks. CbLoading advances at most one stage per
 * call, so the caller keeps calling it until IsLoading returns false. A played-id store, loaded
 * and saved under one local-data key, decides which rows count as new.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class HpScreenVoiceListDomain {

	/// <summary>
	/// ローディングの状態
	/// </summary>
	private enum eLODING_PROCESS {
		/// <summary>
		/// Stage values double as the whole-number part of the progress, out of 2: SPRITE_LOAD is 0
		/// and VOICE_LOAD is 1. WAIT holds the machine while asynchronous loads are pending.
		/// </summary>
		WAIT = -1,	// 待機用
		SPRITE_LOAD,// アイドル画像ロード中
		VOICE_LOAD,	// ボイスロード中
		END,		// ローディング終了
	}

	// ローカルデータ使用キー
	private const string c_LOCAL_DATA_KEY = "PLAYED_VOICE_ID";
	// ボイスのセリフが何文字を超えたら、改行を挟むか
	private const int c_COMMENT_LINE_LENGTH = 16;

	// アイドルキャラクターID
	private int mbrCharacterId;

	// アイドルキャラクターマスタ
	private HpMasterCharacter mbrCharacter;

	// ボイスマスタ
	private List<HpMasterVoiceBookItem> mbrVoiceList;

	// ローディングの状態
	private eLODING_PROCESS mbrLoadingProcess;

	// ロードするリソースの最大数
	private int mbrMaxLoadingCount;

	// 現在のロード済みリソース総数
	private int mbrCurrentLoadingCount;

	// セリフ表示アクション
	private Action<string> mbrCbDisplayWord;

	// ボイス制御用
	private HpAudioSource mbrAudioSource;

	// ボイス再生中か切り替え用のアクション
	private Action<bool> mbrToggleVocieIcon;
	// 再生終了時にボタンの画像を切り替えるアクション
	private Action<bool> mbrEndVoicePlay;

	// 画面推移用
	private HpUIService mbrUIService;

	// マスタデータ管理
	private HpMasterDataService mbrMasterDataService;

	// 再生済みの消去対象ボイスID管理用
	private HpIdListDataStore mbrPlayVoiceDataStore;

	/// <summary>
	/// コンストラクタ
	/// </summary>
	/// <param name="sCharacterId"></param>
	/// <param name="pUIService"></param>
	/// <param name="pMasterDataService"></param>
	public HpScreenVoiceListDomain(
		int sCharacterId,
		HpUIService pUIService,
		HpMasterDataService pMasterDataService
		) {

		// mbrLoadingProcess is not set here; as an enum field it starts at 0, SPRITE_LOAD, which
		// is where CbLoading begins.
		mbrCharacterId = sCharacterId;
		mbrUIService = pUIService;
		mbrMasterDataService = pMasterDataService;

		mbrPlayVoiceDataStore = new HpIdListDataStore();
	}

	/// <summary>
	/// アクティブインボーク時点での破棄
	/// </summary>
	public void Destroy() {
		// Releases the character's sprites, stops playback and unloads each listed voice file.
		// mbrCharacter is used without a check, so this expects CbLoading to have fetched it.
		mbrCharacter.UnloadAllSprites();

		// 音を止めて
		HpUIAudioPlayer.StopVoice();
		// SEだけにロードされてしまったボイスをアンロード
		if (mbrVoiceList != null) {
			for (int index = 0; index < mbrVoiceList.Count; index++) {
				HpUIAudioPlayer.UnloadVoice(mbrVoiceList[index].GetMasrterWords(mbrMasterDataService).fileName);
			}
		}
	}

	/// <summary>
	/// 更新処理
	/// </summary>
	public void Update() {
		// 再生終了したことを検知
		if (mbrAudioSource != null && mbrAudioSource.IsPlayEndVoice() && mbrEndVoicePlay != null) {
			// This is invoked with false once per playback and then cleared, so the icon returns
			// to stopped only once for the voice that armed it.
			mbrEndVoicePlay(false);
			mbrEndVoicePlay = null;
		}
	}

	/// <summary>
	/// ローディング処理
	/// </summary>
	/// <param name="pScreenName"></param>
	/// <param name="cbFinish"></param>
	public void CbLoading( string pScreenName , Action cbFinish = null ) {

		// マスターを取る
		if ( mbrLoadingProcess == eLODING_PROCESS.SPRITE_LOAD ) {
			
			mbrCharacter = mbrMasterDataService.GetMasterData<HpMasterCharacter>()[mbrCharacterId];
			// Entering WAIT before the request keeps later calls from starting it again. The
			// sprite counts as one load, so its callback moves straight to VOICE_LOAD.
			mbrLoadingProcess = eLODING_PROCESS.WAIT;
			InitLoadingCount( 1 );
			mbrCharacter.GetSpriteStanding(
				pSprite => {
					UpdateLoadingProgress( eLODING_PROCESS.SPRITE_LOAD , eLODING_PROCESS.VOICE_LOAD );
				}
			);

		// ボイスを全部読み込む
		} else if ( mbrLoadingProcess == eLODING_PROCESS.VOICE_LOAD ) {
			
			Dictionary<int, HpMasterVoiceBookItem> fMaster = mbrMasterDataService.GetMasterData<HpMasterVoiceBookItem>();
			// Keeps voice book items whose words target a character with this id and whose startAt
			// is not later than the client time, highest priority first. Every index-based method
			// follows this order.
			mbrVoiceList = fMaster.Select(pSrc => pSrc.Value)
				.Where(pSrc => pSrc.GetMasrterWords(mbrMasterDataService).EqualsTargetType(HpMasterWords.eTARGET_TYPE.CHARACTER) && mbrCharacterId == pSrc.GetMasrterWords(mbrMasterDataService).targetId && HpDef.GetCurrentClientTime() >= pSrc.startAt)
				.OrderByDescending(pSrc => pSrc.priority)
				.ToList();
			
			// With no voices, or no audio player instance, loading ends at once and the list stays
			// empty.
			if ( mbrVoiceList.Count > 0 && HpUIAudioPlayer.I != null ) {

				mbrLoadingProcess = eLODING_PROCESS.WAIT;
				// Each RequestVoice completion counts one load; the stage reaches END only after
				// mbrVoiceList.Count callbacks.
				InitLoadingCount( mbrVoiceList.Count );
				
				for ( int fIndex = 0 ; fIndex < mbrVoiceList.Count ; fIndex++ ) {
					// 読み込みとアンロードを繰り返すと、reloadedのインクリメントが起きないため
					HpUIAudioPlayer.RequestVoice(mbrVoiceList[fIndex].GetMasrterWords(mbrMasterDataService).fileName, () => {
						UpdateLoadingProgress(eLODING_PROCESS.VOICE_LOAD, eLODING_PROCESS.END);
					}, pScreenName);
				}
			} else {
				mbrLoadingProcess = eLODING_PROCESS.END;
			}

		// ローディング完了
		} else if ( mbrLoadingProcess == eLODING_PROCESS.END ) {

			if ( HpLoadingManager.I != null ) {
				HpLoadingManager.SetProgress( 1 , 1 );
			}

			// The BGM starts only when a finish callback is supplied, just before that callback
			// runs.
			if ( cbFinish != null ) {
				// BGM再生
				HpUIAudioPlayer.PlayBgmAfterLoading(
					// BGM再生用
					HpUIAudioPlayer.eBGM_TYPE.BGM,
					// 画面名
					"ScreenVoiceList",
					// BGMのCUE ID
					HpAcbManager.eBGM_CUE_ID.BGM0007_PROFILE,
					// ループさせるかどうか
					true,
					0,
					0.3f
				);

				cbFinish();
			}
		}
	}

	/// <summary>
	/// ローディング中かチェック
	/// </summary>
	/// <returns></returns>
	public bool IsLoading() {
		return !( mbrLoadingProcess == eLODING_PROCESS.END );
	}

	/// <summary>
	/// セリフの表示に関するコールバックをセット
	/// </summary>
	/// <param name="cbDisplayWord"></param>
	public void SetDisplayWordCallback(Action<string> cbDisplayWord) {
		mbrCbDisplayWord = cbDisplayWord;
	}

	/// <summary>
	/// ボイス再生中のアイコン切り替えのコールバックをセット
	/// </summary>
	/// <param name="cbToggleVocieIcon"></param>
	public void SetToggleVoiceIconCallback(Action<bool> cbToggleVocieIcon) {
		mbrToggleVocieIcon = cbToggleVocieIcon;
	}

	/// <summary>
	/// ボイスを再生
	/// </summary>
	/// <param name="sIndex">再生順</param>
	public void CbPlayVoice(int sIndex) {

		// sIndex is a position in the priority-ordered list. Playing a voice marks it as played
		// and arms mbrEndVoicePlay so that Update can reset the icon.
		HpMasterVoiceBookItem voice = mbrVoiceList[sIndex];
		mbrAudioSource = HpUIAudioPlayer.PlayVoice( voice.GetMasrterWords( mbrMasterDataService ).fileName , voice.GetMasrterWords(mbrMasterDataService).cueName );

		// ローカルデータに再生済みを保存
		SavePlayVoiceBookId( sIndex );

		// ボタンの画像を停止中から再生中に切り替える
		mbrToggleVocieIcon( true );
		mbrEndVoicePlay = mbrToggleVocieIcon;

		if (mbrCbDisplayWord != null) {
			// The text is requested with a line length of c_COMMENT_LINE_LENGTH, 16, and passed on
			// only if a display callback is set.
			mbrCbDisplayWord(voice.GetMasrterWords(mbrMasterDataService).GetText(c_COMMENT_LINE_LENGTH, true));
		}
	}


	/// <summary>
	/// ボイスタイトルを名前から切り替えられるようにする関数
	/// </summary>
	/// <param name="sIndex"></param>
	/// <returns></returns>
	public string GetVoiceName(int sIndex) {
		return mbrVoiceList[sIndex].title; 
	}

	/// <summary>
	/// アイドル名 + ボイスを表示させるためのヘッダータイトルを返す
	/// </summary>
	/// <returns></returns>
	public string GetHeaderTitle() {
		// アイドル名 + アイドルファイルの文字列
		return mbrCharacter.name + HpLocalizeManager.GetMessage("common/voice").message;
	}

	/// <summary>
	/// 前の画面へ戻る
	/// </summary>
	public void CbBackScreen() {
		// 遷移元をわかりやすくするために調整
		HpScreenIdolFileGroup.SetSelectedCharacterId(mbrCharacterId);
		// アイドルファイル画面へ戻る
		mbrUIService.ReqScreen( HpDef.eSCREENPATHTYPE.IDOL_FILE , HpLoadingManager.eLOADTYPE.SCREEN_SHORT );
	}


	/// <summary>
	/// アイドル画像を取得し、指定のアクションにセット
	/// </summary>
	/// <param name="CbSetSprite"></param>
	public void GetIdolImage(Action<Sprite> CbSetSprite) {
		mbrCharacter.GetSpriteStanding(CbSetSprite, false);
	}

	/// <summary>
	/// ボイスの数を返す
	/// </summary>
	/// <returns></returns>
	public int GetVoiceNum() { 
		// mbrVoiceList is assigned in the VOICE_LOAD stage, so this method and the index-based
		// getters need that stage to have run.
		return mbrVoiceList.Count; 
	}

	/// <summary>
	/// 該当の項目が新着のボイスかどうかを判定
	/// </summary>
	/// <param name="sIndex"></param>
	/// <returns></returns>
	public bool IsNewItem(int sIndex) {
		HpMasterVoiceBookItem voice = mbrVoiceList[sIndex];
		// A voice is new while its keyId is absent from the played-id store; LoadLocalData fills
		// that store and CbPlayVoice adds to it.
		return !mbrPlayVoiceDataStore.Contains( (int)voice.keyId );
	}

	/// <summary>
	/// 再生済みボイスIDをローカルデータに保存
	/// </summary>
	/// <param name="sIndex"></param>
	public void SavePlayVoiceBookId(int sIndex) {
		HpMasterVoiceBookItem voice = mbrVoiceList[sIndex];
		mbrPlayVoiceDataStore.AddId( (int)voice.keyId );
	}

	/// <summary>
	/// ローカルデータをロード
	/// </summary>
	public void LoadLocalData() {
		mbrPlayVoiceDataStore.LoadLocalData( c_LOCAL_DATA_KEY );
	}

	/// <summary>
	/// ローカルデータをセーブ
	/// </summary>
	public void SaveLocalData() {
		mbrPlayVoiceDataStore.SaveLocalData( c_LOCAL_DATA_KEY );
	}

	/// <summary>
	/// マスタデータに登録されているボイス一覧を返す
	/// </summary>
	/// <returns></returns>
	public List<HpMasterVoiceBookItem> GetMasterVoiceItems() {
		return mbrVoiceList;
	}


	/// <summary>
	/// ローディングカウント初期化
	/// </summary>
	/// <param name="sMaxCount"></param>
	private void InitLoadingCount(int sMaxCount) {
		// Resetting per stage makes each stage's fraction run from 0 to 1.
		mbrCurrentLoadingCount = 0;
		mbrMaxLoadingCount = sMaxCount;
	}

	/// <summary>
	/// ローディングカウント更新
	/// </summary>
	/// <param name="eCurrentProcess"></param>
	/// <param name="eNextProcess"></param>
	private void UpdateLoadingProgress(eLODING_PROCESS eCurrentProcess, eLODING_PROCESS eNextProcess) {
		// ロード済みアセット数を加算して、ロード状況に変更があればプログレス更新を呼ぶ
		mbrCurrentLoadingCount++;
		if (HpLoadingManager.I != null) {
			// Progress is the stage value plus the fraction loaded. With 4 voices and 2 loaded,
			// VOICE_LOAD gives 1 + 2/4 = 1.5 of 2. The float cast keeps the division from
			// truncating.
			HpLoadingManager.SetProgress((int)eCurrentProcess + (float)mbrCurrentLoadingCount / mbrMaxLoadingCount, 2);
		}

		// The stage set here is what the next CbLoading call acts on.
		if (mbrCurrentLoadingCount >= mbrMaxLoadingCount) {
			mbrLoadingProcess = eNextProcess;
		}

	}
}
