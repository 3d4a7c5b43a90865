/*
 * Runs a short fixed rhythm-game live for the trim check. Callers store a live setting and an end
 * callback with SetInputParam before the screen starts. Start takes both over, builds the rhythm
 * system and view from prefabs under one container, binds parameters from the first main quest
 * deck, and overrides the audio, chart and voltage values before starting the game. Meanwhile the
 * loading process fades out the BGM and waits a fixed time before ending the loading display.
 * Update calls the end callback once, when the result finishes or the outro is skipped.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class HpScreenTrimCheckLive : MonoBehaviour
{
	/// <summary>
	/// After the game ends, a tap counts as an outro skip only once 1.5 seconds of outro time have
	/// passed.
	/// </summary>
	private const float c_TIME_ALLOW_SKIP_OUTRO = 1.5f;		// アウトロ中のスキップ許容時間
	private const float		c_TIME_WAIT_BGM_FADEOUT = 1.0f;		// 曲が始まるまで待つ時間
	private const float		c_BGM_FADEOUT_TIME = 0.3f;			// 曲のフェードアウト時間

	public Sprite pBgSprite;
	public enum eLOAD_STATE
	{
		CHECK_AUDIO_MANAGER = 0,
		WAIT,
	}

	/// <summary>
	/// Counts down from the full wait once the BGM has stopped; the loading progress is derived
	/// from it.
	/// </summary>
	private float						mbrStartWait = c_TIME_WAIT_BGM_FADEOUT;
	private eLOAD_STATE					mbrLoadState;
	private OmniRhythmParam				mbrParamRhythm;
	private GameObject					mbrTrimCheckPack;
	private HpUserDeck					mbrUserDeck;
	/// <summary>
	/// Set when the end callback is called, so Update never calls it a second time.
	/// </summary>
	private bool						mbrFinished;
	private float						mbrOutroTapWait;

	private System.Action				mbrCbOnLiveEnd;
	private HpLocalDataLiveSetting		mbrLiveSetting;
	/// <summary>
	/// Hand-off slots filled by SetInputParam and cleared in Start, so each stored value reaches
	/// one screen instance only.
	/// </summary>
	private static System.Action		s_CALLBACK_ON_LIVE_END				= null;
	private static HpLocalDataLiveSetting	s_LIVE_SETTING				= null;

	/// <summary>Awake</summary>
	public void Awake()
	{
		//	ローディングのプロセスを登録する。
		HpLoadingManager.SetLoadingProcessOnAwake(this.cbOnLoading, false);
	}

	/// <summary>OnDestroy</summary>
	public void OnDestroy()
	{
		// Object削除
		if (null != this.mbrTrimCheckPack)
		{
			// Destroying the container also removes the rhythm system and view that were
			// instantiated under it.
			GameObject.Destroy(this.mbrTrimCheckPack);
			this.mbrTrimCheckPack = null;
		}

		HpUIAudioPlayer.SetVolumeSetting(HpUIAudioPlayer.eVOLUME_TYPE.OUTGAME);

		HpDef.DeleteLivePlayingData();
	}

	/// <summary>Start</summary>
	void Start()
	{
		this._ErrorCheck();

		// Takes the values left by SetInputParam and clears the static slots; without a new
		// SetInputParam call, a later instance gets null for both.
		this.mbrCbOnLiveEnd = s_CALLBACK_ON_LIVE_END;
		s_CALLBACK_ON_LIVE_END = null;

		this.mbrLiveSetting = s_LIVE_SETTING;
		s_LIVE_SETTING = null;

		GameObject prefab = null;

		this.mbrTrimCheckPack = new GameObject();
		this.mbrTrimCheckPack.name								= "TrimCheckPack";			
		// OmniRhythmSystemのPrefab読込み・リズムゲームシステムのインスタンス化
		prefab = HpResourceManager.LoadResource<GameObject>( HpDef.s_OMNI_RHYTHM_SYSTEM_PREFAB_PATH );
		GameObject orSystem = Object.Instantiate( prefab ) as GameObject;
		orSystem.name											= "OmniRhythmSystem";
		// Each instance is parented to the container, and its local transform is reset so it sits
		// at the container origin with unit scale and no rotation.
		orSystem.transform.SetParent(this.mbrTrimCheckPack.transform);
		orSystem.transform.localScale							= Vector3.one;
		orSystem.transform.localRotation						= Quaternion.identity;
		orSystem.transform.localPosition						= Vector3.zero;

		// リズムゲームモジュールのPrefab読込み・リズムゲームモジュール画面のインスタンス化
		prefab = HpResourceManager.LoadResource<GameObject>( HpDef.s_OR_RHYTHM_VIEW_PREFAB_PATH );
		GameObject orRhythmView = Object.Instantiate( prefab ) as GameObject;
		orRhythmView.name										= "OrRhythmView";
		orRhythmView.transform.SetParent(this.mbrTrimCheckPack.transform);
		orRhythmView.transform.localScale						= Vector3.one;
		orRhythmView.transform.localRotation					= Quaternion.identity;
		orRhythmView.transform.localPosition					= Vector3.zero;

		// チュートリアルでは一時停止のボタンを表示させない
		for (int i = 0; i < orRhythmView.transform.childCount; i++)
		{
			Transform objectTransform = orRhythmView.transform.GetChild(i);
			// PauseButton is hidden only during a tutorial, while notes_touch_target is activated
			// whenever it is present; other children keep their prefab state.
			if (objectTransform.name == "PauseButton")
			{
				if (HpTutorialManager.IsInTutorial())
				{
					objectTransform.gameObject.SetActive(false);
				}
			}
			else if (objectTransform.name == "notes_touch_target")
			{
				// チュートリアルでタッチターゲットが落ちてしまうので、こっちでは表示するように
				objectTransform.gameObject.SetActive(true);
			}
		}

		OrRhythmView.SetBGOnOff( true );
		
		//	背景設定
		Image background = OrRhythmView.I.pBG.GetComponent<Image>();
		if ( null != background )
		{
			background.sprite = this.pBgSprite;
			background.color = Color.white;
		}

		OrRhythmView rhythmView = orRhythmView.GetComponent<OrRhythmView>();
		if ( null != rhythmView )
		{
			rhythmView.bPracticeOrTrimCheckLiveFlag = true;
			rhythmView.bTrimCheckLiveFlg = true;
		}

		// プレイ用フォーメーションセット
		HpUserDecks userDecks = HpUserData.GetUserDecks();
		// Only the deck at index 0 of mainQuestDecks is used for this live.
		this.mbrUserDeck = userDecks.mainQuestDecks[0];	//	トリムチェックは1フォーメーションしか使わない

		// カード回復テーブル作成
		Dictionary<int, float>	cardPractice = new Dictionary<int, float>();
		HpUserCard[]			cards		 = this.mbrUserDeck.GetCards();
		// Every card in the deck gets a rate of 100; a card ID that appears twice just writes the
		// same value again.
		for ( int i = 0; i < cards.Length; ++i ) cardPractice[cards[i].cardId] = 100.0f;	//	回復率100%

		 // 曲難易度をマスターからロード
		HpMasterSongDifficulty difficultyData	= HpMasterManager.GetMasterDataSongDifficulty()[1]; // ビギナー

		// リズムゲームの諸パラメタ設定
		this.mbrParamRhythm	= HpScreenOmniLiveInitRhythmParam.BindRhythmParam(	HpDef.eLIVE_TYPE.SAIKO_LIVE,
																				mbrLiveSetting,
																				null,
																				this.mbrUserDeck,
																				cardPractice,
																				0,
																				0,
																				1,
																				OrDef.eDIFFICULTY.DEBUT,
																				difficultyData.rankBMinScore,
																				difficultyData.rankAMinScore,
																				difficultyData.rankSMinScore,
																				difficultyData.rankSsMinScore,
																				100,
																				null,
																				false,
																				this.mbrCbOnLiveEnd);
		// 本来のパラメータ以外を上書き
		TextAsset pAcbData		= (TextAsset)Resources.Load( "DATA/rhythm_trim/trim_BGM.acb" );
		TextAsset pAwbData		= (TextAsset)Resources.Load( "DATA/rhythm_trim/trim_BGM.awb"  );
		TextAsset pBntData		= (TextAsset)Resources.Load( "DATA/rhythm_trim/trim_01.bnt"	);
		// After binding, the fixed BGM and chart assets replace the bound ones, and the voltage
		// addition is set to zero for every listed judgement.
		this.mbrParamRhythm.bOmit3D				= true;							// 3Dエフェクト省略
		this.mbrParamRhythm.pSongTitle			= "トリム確認ライブ";			// 曲名
		this.mbrParamRhythm.pAcbData			= pAcbData;						// ACBデータ
		this.mbrParamRhythm.pAwbData			= pAwbData;						// AWBデータ
		this.mbrParamRhythm.pBntData			= pBntData;						// BNTデータ
		this.mbrParamRhythm.sVoltageAddLost		= 0;							//	電圧加算なし
		this.mbrParamRhythm.sVoltageAddMiss		= 0;							//	電圧加算なし
		this.mbrParamRhythm.sVoltageAddGood		= 0;							//	電圧加算なし
		this.mbrParamRhythm.sVoltageAddGreat	= 0;							//	電圧加算なし
		this.mbrParamRhythm.sVoltageAddPerfect	= 0;							//	電圧加算なし
		this.mbrParamRhythm.sVoltageAddLostAboveFever	= 0;					//	電圧加算なし
		this.mbrParamRhythm.sVoltageAddMissAboveFever	= 0;					//	電圧加算なし
		this.mbrParamRhythm.sVoltageAddGoodAboveFever	= 0;					//	電圧加算なし

		this.mbrParamRhythm.bTrimCheck			= true;

		// Preloads with the finished parameters, switches to live volume and then starts the game;
		// OnDestroy restores the out-game volume.
		OmniRhythmManager.PreLoad( this.mbrParamRhythm );
		HpUIAudioPlayer.SetVolumeSetting(HpUIAudioPlayer.eVOLUME_TYPE.LIVE);
		OmniRhythmManager.StartGame( this.mbrParamRhythm );
	}

	/// <summary>Update</summary>
	void Update()
	{
		if ( !this.mbrFinished )
		{
			bool	bIsOutro		= OmniRhythmManager.IsGameEnd();
			bool	bSkipOutro		= false;
			if ( bIsOutro )
			{
				// Outro time builds up only while IsGameEnd is true. For example, at 60 fps about
				// 90 frames pass before 1.5 s is reached and a release of mouse button 0 can skip.
				mbrOutroTapWait	+= Time.deltaTime;
				if ( c_TIME_ALLOW_SKIP_OUTRO <= mbrOutroTapWait && Input.GetMouseButtonUp(0))
				{
					bSkipOutro	= true;
				}
			}
			// Either a skip or the view's end-of-result flag finishes the live; the BGM is stopped
			// before the end callback runs.
			if ( bSkipOutro || OrRhythmView.GetIsEndResultBlock() )
			{
				this.mbrFinished = true;
				//	曲をフェードアウト
				HpAudioManager.StopBgm(0f, HpAnimPlayer.eEASETYPE.EASE_IN, 1.0f);

				this.mbrCbOnLiveEnd();
			}
		}
	}

	/// <summary>SetInputParam</summary>
	public static void SetInputParam(HpLocalDataLiveSetting pLiveSetting, System.Action cbOnLiveEnd)
	{
		// Must be called before the screen's Start runs, because Start reads these slots and then
		// clears them.
		s_LIVE_SETTING = pLiveSetting;
		s_CALLBACK_ON_LIVE_END = cbOnLiveEnd;
	}

	/// <summary>エラーチェック</summary>
	private void _ErrorCheck()
	{
	}


	/// <summary>
	/// Loadingのタイミングを制御
	/// </summary>
	private void cbOnLoading()
	{
		// The first call orders a 0.3 s BGM fade-out and moves to WAIT, so the fade is requested
		// only once.
		if (this.mbrLoadState == eLOAD_STATE.CHECK_AUDIO_MANAGER)
		{
			// BGMの終了を指定して、HpAudioManagerに終了を指示する。
			HpUIAudioPlayer.StopBgm( c_BGM_FADEOUT_TIME );

			this.mbrLoadState = eLOAD_STATE.WAIT;
		}
		else if(this.mbrLoadState == eLOAD_STATE.WAIT )
		{
			if(HpAudioManager.I.sourceBGM.IsStopBGM())
			{
				// Once the BGM has stopped, each call subtracts the frame time. For example, after
				// 0.4 s mbrStartWait is 0.6 and progress is reported as 0.4 of 1.0; loading ends
				// on the first call where the value drops below zero.
				this.mbrStartWait -= Time.deltaTime;
				HpLoadingManager.SetProgress( c_TIME_WAIT_BGM_FADEOUT - this.mbrStartWait, c_TIME_WAIT_BGM_FADEOUT );
				if (mbrStartWait < 0.0f)
				{
					//	ローディングを消す。
					HpLoadingManager.EndLoading();
				}
			}
		}
	}
}
