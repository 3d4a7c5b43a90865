/*
 * Runs a practice rhythm-game session as its own screen. Callers can set an end callback, an exit
 * callback and a live setting through static setters before the screen starts. Start takes each of
 * these values once and clears the static, so they apply to one session only. Awake picks the deck
 * and registers voice loading. Start builds the rhythm objects, binds a rhythm parameter from the
 * deck, master difficulty data and bundled tutorial assets, and preloads it. Update starts play
 * once the BGM has stopped, then leaves the screen exactly once when play ends. OnDestroy removes
 * the objects, the voices and the cached play data.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class HpScreenPracticeLive : MonoBehaviour
{
	/// <summary>
	/// The difficulty ID indexes the master song difficulty table that supplies the rank score
	/// thresholds; the music ID and base score go straight into BindRhythmParam.
	/// </summary>
	public const int	c_PRACTICE_MUSIC_ID					= 1;
	public const int	c_PRACTICE_DIFFICULTY_ID			= 1;
	public const int	c_PRACTICE_BASE_SCORE				= 100;

	public const float	c_BGM_FADEOUT_TIME					= 0.0f;

	/// <summary>
	/// Seconds that must pass after IsGameEnd first reports true before a mouse-up can skip the
	/// outro.
	/// </summary>
	private const float	c_TIME_ALLOW_SKIP_OUTRO				= 1.5f;

	/// <summary>
	/// These statics are filled by the setters below and cleared in Start once read, so each value
	/// reaches only the next session.
	/// </summary>
	private static System.Action				s_LIVE_EXIT_CALLBACK	= null;
	private static HpLocalDataLiveSetting		s_LIVE_SETTING			= null;

	public Sprite					pBgSprite				= null;
	/// <summary>
	/// Must hold at least three entries: the start seconds of groove 1, perform 1 and groove 2,
	/// read by index in Start; a shorter list throws there.
	/// </summary>
	public List<float>				pTimeTable				= null;

	private OmniRhythmParam			mbrParamRhythm			= null;
	private GameObject				mbrPracticeLivePack		= null;
	private bool					mbrLiveStarted			= false;
	private HpUserDeck				mbrUserDeck				= null;
	private bool					mbrFinished				= false;
	/// <summary>
	/// Counts up only on frames where the game reports it has ended.
	/// </summary>
	private float					mbrOutroTapWait			= 0.0f;

	private System.Action			mbrOverrideEndCallback	= null;
	private static System.Action	s_CUSTOM_END_CALLBACK		= null;


	public void Awake()
	{
		HpUserDecks sUserDecks = HpUserData.GetUserDecks();
		// Always uses the first main quest deck, so the user must have at least one; both the
		// skill dictionary and the voice lists come from this deck.
		this.mbrUserDeck = sUserDecks.mainQuestDecks[0];
		// _OnLoading runs as the loading step and ends loading only after every voice request has
		// answered.
		HpLoadingManager.SetLoadingProcessOnAwake(this._OnLoading, true);
	}


	public void OnDestroy()
	{
		if(null != this.mbrPracticeLivePack)
		{
			GameObject.Destroy(this.mbrPracticeLivePack);
			this.mbrPracticeLivePack = null;
		}
		
		// Rebuilds the same character lists from the deck, so each voice loaded in
		// _LoadIngameVoices is unloaded here.
		this._UnloadIngameVoices();

		//	音声の設定を戻しておく
		HpUIAudioPlayer.SetVolumeSetting(HpUIAudioPlayer.eVOLUME_TYPE.OUTGAME);

		//	ゲーム中に作成したキャッシュデータを削除しておく
		HpDef.DeleteLivePlayingData();
	}


	void Start()
	{
		this._ErrorCheck();

		//	念のため、ここでゲーム中のデータ削除を行う。
		HpDef.DeleteLivePlayingData();

		HpUIAudioPlayer.StopBgm(c_BGM_FADEOUT_TIME);

		// Moves the static override into the instance and clears it, so a later screen falls back
		// to LIVE_TOP unless a new callback is set.
		this.mbrOverrideEndCallback = s_CUSTOM_END_CALLBACK;
		s_CUSTOM_END_CALLBACK = null;

		//	プレイ用プレハブ生成

		GameObject	sRhythmPrefab = null;

		// Everything created below hangs under this object, so destroying it in OnDestroy tears
		// down the whole rhythm setup; the controller sits under the view, which is itself a
		// child.
		this.mbrPracticeLivePack = new GameObject();
		this.mbrPracticeLivePack.name = "PracticeLivePack";

		//	オムニリズムシステム

		sRhythmPrefab = HpResourceManager.LoadResource<GameObject>(HpDef.s_OMNI_RHYTHM_SYSTEM_PREFAB_PATH);
		GameObject	sOmniRhythmSystem = GameObject.Instantiate(sRhythmPrefab) as GameObject;
		sOmniRhythmSystem.name = "OmniRhythmSystem";
		sOmniRhythmSystem.transform.SetParent(this.mbrPracticeLivePack.transform);
		sOmniRhythmSystem.transform.localScale		= Vector3.one;
		sOmniRhythmSystem.transform.localRotation	= Quaternion.identity;
		sOmniRhythmSystem.transform.localPosition	= Vector3.zero;

		//	オルタナティブリズムビュー

		sRhythmPrefab = HpResourceManager.LoadResource<GameObject>(HpDef.s_OR_RHYTHM_VIEW_PREFAB_PATH);
		GameObject	sOrRhythmView = GameObject.Instantiate(sRhythmPrefab) as GameObject;
		sOrRhythmView.name = "OrRhythmView";
		sOrRhythmView.transform.SetParent(this.mbrPracticeLivePack.transform);
		sOrRhythmView.transform.localScale		= Vector3.one;
		sOrRhythmView.transform.localRotation	= Quaternion.identity;
		sOrRhythmView.transform.localPosition	= Vector3.zero;

		//	練習ライブコントローラー

		sRhythmPrefab = HpResourceManager.LoadResource<GameObject>(HpDef.s_PRACTICELIVECONTROLLER_PREFAB_PATH);
		GameObject	sPracticeLiveController = GameObject.Instantiate(sRhythmPrefab) as GameObject;
		sPracticeLiveController.name = "PracticeLiveController";
		sPracticeLiveController.transform.SetParent(sOrRhythmView.transform);
		sPracticeLiveController.transform.localPosition	= Vector3.zero;
		sPracticeLiveController.transform.localScale	= Vector3.one;

		//	アンカーの非表示処理
		for(int ii = 0; ii < sOrRhythmView.transform.childCount; ii++)
		{
			Transform	sChildObj = sOrRhythmView.transform.GetChild(ii);
			if("notes_touch_target" == sChildObj.name)
			{
				sChildObj.gameObject.SetActive(false);
			}
		}

		//	背景の適応
		OrRhythmView.SetBGOnOff(true);
		// The background comes from the OrRhythmView singleton, not from the component on the new
		// view; the sprite and a white tint are applied only when an Image is found.
		Image	sBgImage = OrRhythmView.I.pBG.GetComponent<Image>();
		if(null != sBgImage)
		{
			sBgImage.sprite = this.pBgSprite;
			sBgImage.color  = Color.white;
		}

		// 練習ライブ用の処理
		OrRhythmView	sOrRhythmViewComp = sOrRhythmView.GetComponent<OrRhythmView>();
		if(null != sOrRhythmViewComp)
		{
			sOrRhythmViewComp.bPracticeOrTrimCheckLiveFlag = true;
			sOrRhythmViewComp.bPracticeLiveFlag            = true;
		}

		// デッキのカードをスキルレベル100に設定
		Dictionary<int, float> sCardSkillLevelDict = new Dictionary<int, float>();
		HpUserCard[] sDeckCardArray = this.mbrUserDeck.GetCards();
		// Every deck card gets skill level 100; if a card ID appears twice, it maps to the same
		// key once.
		for(int ii = 0; ii < sDeckCardArray.Length; ii++)
		{
			sCardSkillLevelDict[ sDeckCardArray[ii].cardId ] = 100.0f;
		}

		// 曲IDと難易度IDから、楽曲情報を取ってくる
		HpMasterSongDifficulty sMasterSongDifficulty = HpMasterManager.GetMasterDataSongDifficulty()[ c_PRACTICE_DIFFICULTY_ID ];

		// 設定情報が渡されていなければローカルデータから読み込む
		HpLocalDataLiveSetting sLiveSetting = s_LIVE_SETTING;
		s_LIVE_SETTING = null;
		if(sLiveSetting == null)
		{
			sLiveSetting = HpLocalDataLiveSetting.LoadLiveSetting();
		}

		//	ライブ設定生成
		this.mbrParamRhythm =
		HpScreenOmniLiveInitRhythmParam.BindRhythmParam(HpDef.eLIVE_TYPE.SAIKO_LIVE, sLiveSetting, null, this.mbrUserDeck, sCardSkillLevelDict
			, 0, 0, c_PRACTICE_MUSIC_ID, OrDef.eDIFFICULTY.DEBUT
			, sMasterSongDifficulty.rankBMinScore, sMasterSongDifficulty.rankAMinScore
			, sMasterSongDifficulty.rankSMinScore, sMasterSongDifficulty.rankSsMinScore
			, c_PRACTICE_BASE_SCORE, null, false, s_LIVE_EXIT_CALLBACK);
		s_LIVE_EXIT_CALLBACK = null;

		//	チュートリアル用のライブ情報
		TextAsset	sTutorialBGM_ACB	= Resources.Load("DATA/practice_live/tutorial_BGM.acb") as TextAsset;
		TextAsset	sTutorialBGM_AWB	= Resources.Load("DATA/practice_live/tutorial_BGM.awb") as TextAsset;
		TextAsset	sTutorialBNT		= Resources.Load("DATA/practice_live/tutorial_01.bnt") as TextAsset;

		this.mbrParamRhythm.bOmit3D				= true;
		this.mbrParamRhythm.pSongTitle			= "ライブ練習";
		this.mbrParamRhythm.pAcbData			= sTutorialBGM_ACB;
		this.mbrParamRhythm.pAwbData			= sTutorialBGM_AWB;
		this.mbrParamRhythm.pBntData			= sTutorialBNT;
		this.mbrParamRhythm.bPracticeLive		= true;
		this.mbrParamRhythm.fGroove1StartSec	= this.pTimeTable[0];
		this.mbrParamRhythm.fPerform1StartSec	= this.pTimeTable[1];
		this.mbrParamRhythm.fGroove2StartSec	= this.pTimeTable[2];

		// Only preloads here; the game itself starts in Update once BGM playback has stopped.
		OmniRhythmManager.PreLoad(this.mbrParamRhythm);
	}


	// Update is called once per frame
	void Update()
	{
		//	音楽が終わったらライブ開始
		if(!this.mbrLiveStarted
		&&  HpAudioManager.I.sourceBGM.IsStopBGM())
		{
			// The flag is set before StartGame so the game starts only once, even if the BGM stays
			// stopped.
			this.mbrLiveStarted = true;

			//	音声の設定をライブ用に変更しておく
			HpUIAudioPlayer.SetVolumeSetting(HpUIAudioPlayer.eVOLUME_TYPE.LIVE);
			OmniRhythmManager.StartGame(this.mbrParamRhythm);
		}

		//	終了の判断
		if(this.mbrLiveStarted
		&& !this.mbrFinished)
		{
			bool	bIsEndGame	= OmniRhythmManager.IsGameEnd();
			bool	bGoNextFlow	= false;
			
			//	終了演出が入った判定

			if(bIsEndGame)
			{
				this.mbrOutroTapWait += Time.deltaTime;

				// Example: with 0.016 s frames, about 94 frames after the game ends (1.5 s), a
				// mouse-up releases the flow; earlier taps are ignored.
				if(HpScreenPracticeLive.c_TIME_ALLOW_SKIP_OUTRO <= this.mbrOutroTapWait
				&& Input.GetMouseButtonUp(0))
				{
					bGoNextFlow = true;
				}
			}

			// Reaching the result block also ends the session, with no tap needed.
			if(bGoNextFlow || OrRhythmView.GetIsEndResultBlock())
			{
				// Setting this first keeps the callback or screen request from firing again on
				// later frames.
				this.mbrFinished = true;
				
				if(null != this.mbrOverrideEndCallback)
				{
					this.mbrOverrideEndCallback();
				}
				else
				{
					HpUIManager.ReqScreen(HpDef.eSCREENPATHTYPE.LIVE_TOP, HpLoadingManager.eLOADTYPE.SCREEN_SHORT);
				}
			}
		}
	}


	/// <summary>
	/// Each setter must be called before the next instance's Start runs, because Start reads and
	/// clears the static.
	/// </summary>
	public static void SetCustomCallbackOnLiveEnd(System.Action cbOnLiveEnd)
	{
		HpScreenPracticeLive.s_CUSTOM_END_CALLBACK = cbOnLiveEnd;
	}


	public static void SetCallBackOnLiveExit(System.Action cbOnLiveExit)
	{
		HpScreenPracticeLive.s_LIVE_EXIT_CALLBACK = cbOnLiveExit;
	}


	public static void SetLiveSetting(HpLocalDataLiveSetting pLiveSetting)
	{
		HpScreenPracticeLive.s_LIVE_SETTING = pLiveSetting;
	}


	private void _OnLoading()
	{
		// EndLoading is passed in and is called only when every voice request has completed.
		this._LoadIngameVoices(
			() =>
			{
				HpLoadingManager.EndLoading();
			});
	}


	private void _ErrorCheck()
	{
	}


	/// <summary>
	/// Returns an empty list, so the call-by-name voice loops in load and unload do nothing.
	/// </summary>
	private List<int> _GetKizunaCharacterIdList()
	{
		List<int>	sList = new List<int>();

		return sList;
	}


	/// <summary>
	/// One ID per deck card, in deck order; duplicates are kept, so a character can be requested
	/// twice.
	/// </summary>
	private List<int> _GetDeckCharacterIdList()
	{
		List<int>	sList = new List<int>();

		HpUserCard[] sDeckCardArray = this.mbrUserDeck.GetCards();
		for(int ii = 0; ii < sDeckCardArray.Length; ii++)
		{
			HpMasterCard sMasterCard = HpDef.GetMasterCardByCardID(sDeckCardArray[ii].cardId);
			sList.Add(sMasterCard.characterId);
		}
		return sList;
	}


	private void _LoadIngameVoices(System.Action pCallback)
	{
		// Counts outstanding voice loads; EndLoading runs when the last one reports back. The count
		// starts at one for the issuing pass itself, released once every request has been made.
		int sRemainingCount = 1;
		// Example with three deck characters: the count goes 1 → 4 as requests are made, the three
		// replies bring it to 1, and the final call brings it to 0 and fires pCallback. Replies
		// that arrive at once cannot reach zero early because of the held 1. pCallback is nulled
		// so later calls do not fire it again.
		System.Action pApiCallback = () =>
		{
			sRemainingCount--;
			if(sRemainingCount == 0 && pCallback != null)
			{
				pCallback();
				pCallback = null;
			}
		};
		List<int>	sKizunaCharacterIdList	= this._GetKizunaCharacterIdList();
		List<int>	sDeckCharacterIdList	= this._GetDeckCharacterIdList();
		
		sKizunaCharacterIdList.ForEach(
			(int	pCharacterID)
			=>
			{
				sRemainingCount++;
				HpUIAudioPlayer.RequestCallByNameVoice(pCharacterID, pApiCallback, "ScreenPracticeLive");
			});

		sDeckCharacterIdList.ForEach(
			(int	pCharacterID)
			=>
			{
				sRemainingCount++;
				HpUIAudioPlayer.RequestLiveVoice(pCharacterID, pApiCallback, "ScreenPracticeLive");
			});

		// All requests have been issued; release the count held for the issuing pass.
		pApiCallback();
	}


	private void _UnloadIngameVoices()
	{
		List<int>	sKizunaCharacterIdList	= this._GetKizunaCharacterIdList();
		List<int>	sDeckCharacterIdList	= this._GetDeckCharacterIdList();
		
		sKizunaCharacterIdList.ForEach(
			(int	pCharacterID)
			=>
			{
				HpUIAudioPlayer.UnloadCallByNameVoice(pCharacterID);
			});

		sDeckCharacterIdList.ForEach(
			(int	pCharacterID)
			=>
			{
				HpUIAudioPlayer.UnloadLiveVoice(pCharacterID);
			});
	}
}
