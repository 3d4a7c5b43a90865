/*
 * Plays the marathon event's appeal-time screen: an idol line with voice, then the appeal bonus
 * rate and time result, then a wait for a tap that resets the appeal time on the server and moves
 * on. SetInputParam must fill the static before/after appeal data, stage type and next screen
 * before the screen opens. Awake registers the background load with the loading manager; that
 * chain picks a random focus card, loads its standing image and word, and ends loading once the
 * voice is fetched. Update then advances mbrScreenState from the line effect to the result effect,
 * and the skip button can jump each stage to its end.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class HpScreenMarathonAppealTime : MonoBehaviour {

	private enum eSCREEN_STATE {
		PLAY_SERIF_EFFECT,	// アピールポイント変動前演出
		PLAY_FINISH_EFFECT,	// アピールポイント変動後演出
		END_ALL_EFFECT,		// すべての演出終了
	}

	/// <summary>
	/// Durations are stored in seconds and shown in whole minutes by integer division, so 1800
	/// shows 30 and 90 shows 1.
	/// </summary>
	private const int c_SECONS_TO_MINUTE = 60;

	// セリフ演出
	private const string c_WORDS_SCENE_TYPE = "AppealTime";
	private const string c_SERIF_EFFECT_ANIM = "appeal_time_serif";

	// 詳細演出
	private const string c_CONTINUATION_TITLE_ANIM = "appeal_time_continuation_title";
	private const string c_CONTINUATION_APPEALTIME_ANIM = "appeal_time_continuation_time";
	private const string c_CONTINUATION_BONUSVALUE_ANIM = "appeal_time_continuation_points";

	private static HpResponseEventAppealTime s_BeforeAppealTime;
	private static HpResponseEventAppealTime s_AfterAppealTime;
	/// <summary>
	/// Static inputs filled by SetInputParam; OnDestroy clears both appeal-time records, and
	/// s_StageType chooses the background image.
	/// </summary>
	private static HpDef.eEVENT_STAGE_TYPE s_StageType;

	public HpScreen thisScreen;
	public GameObject touchEffect;
	public HpButtonEX skipButton;

	[Header("Serif Effect")]

	public float serifPlayVoiceTime;

	public HpUnityAnimation serifEffect;

	public Text idolSerifText;

	[Header("Finish Effect")]

	public HpUnityAnimation finishEffect;

	public Animation titleEffect;

	public Animation changeAppealValueEffect;

	public Animation addtionalAppealTimeEffect;

	public Image idolImage;

	public GameObject titleTextBeginning;

	public GameObject titleTextContinuation;

	// 加算前のアピールポイント還元率
	public TextMeshProUGUI appealBonusValueText;

	// 加算後のアピールポイント還元率
	public TextMeshProUGUI appealBonusChangedValueText;

	// 付与したアピールタイム
	public TextMeshProUGUI appealTimeText;

	// 加算したアピールタイム
	public TextMeshProUGUI appealAddTimeText;

	[Header("Text Shadow")]

	public TextMeshProUGUI appealBonusValueTextShadow;

	public TextMeshProUGUI appealBonusChangedValueTextShadow;

	public TextMeshProUGUI appealTimeTextShadow;

	public TextMeshProUGUI appealAddTimeTextShadow;

	/// <summary>
	/// Screen opened after the reset request; stays WORK unless SetInputParam supplies another.
	/// </summary>
	private static HpDef.eSCREENPATHTYPE s_NextScreen = HpDef.eSCREENPATHTYPE.WORK;

	private HpMasterWords mbrMstWord;

	private HpAudioSource mbrIdolSerifVoice;

	/// <summary>
	/// Guards PlaySerifVoice so the voice starts at most once, and is set on skip so the voice
	/// never starts afterwards.
	/// </summary>
	private bool mbrIsPlayedSerifVoice;

	private eSCREEN_STATE mbrScreenState;

	// LOADING PROCESS START
	private void Awake() {
		HpLoadingManager.SetLoadingProcessOnAwake(new Action(cbDownloadBackgroundSprite), true);
	}
	// LOADING PROCESS END

	private void Start() {
		ErrorCheckObject();

		thisScreen.OnBackKeyPressed(() => {
		});

		touchEffect.SetActive(false);
		finishEffect.gameObject.SetActive(false);

		skipButton.OnClickUp(new Action(cbPressSkipButton));

		// Extended appeal time swaps three animations to their continuation clips before the
		// result effect can play.
		if (s_AfterAppealTime.isExtended) {
			SetContinuationAnim();
		}

		mbrIsPlayedSerifVoice = false;

		// 背景表示後に実行
		serifEffect.Play();

		mbrScreenState = eSCREEN_STATE.PLAY_SERIF_EFFECT;
	}

	/// <summary>
	/// CheckCompletedSerifEffect runs before PlaySerifVoice, so the switch to the result effect
	/// comes at the earliest one frame after the voice has begun.
	/// </summary>
	private void Update() {
		CheckCompletedSerifEffect();
		PlaySerifVoice();
	}

	public void OnDestroy() {
		s_BeforeAppealTime = null;
		s_AfterAppealTime = null;

		// イベント背景を非表示にする
		HpCommonBgManager.I.HideImageBackground();

		// ボイスを解放する
		HpUIAudioPlayer.UnloadVoice(mbrMstWord.fileName);
	}

	static public void SetInputParam(HpDef.eSCREENPATHTYPE eNextScreen, HpResponseEventAppealTime pBeforeAppealTime, HpResponseEventAppealTime pAfterAppealTime, HpDef.eEVENT_STAGE_TYPE eStageType ) {
		s_NextScreen = eNextScreen;
		s_BeforeAppealTime = pBeforeAppealTime;
		s_AfterAppealTime = pAfterAppealTime;
		s_StageType = eStageType;
	}

	/// <summary>
	/// True once SetInputParam has stored a non-null after record, until OnDestroy clears it.
	/// </summary>
	public static bool IsElectedAppealTime() {
		return !( s_AfterAppealTime == null );
	}

	private void ErrorCheckObject() {
	}

	private void CheckCompletedSerifEffect() {
		if ( mbrScreenState != eSCREEN_STATE.PLAY_SERIF_EFFECT ) {
			return;
		}

		// Waits until the line animation has stopped and the voice exists and has ended; until the
		// voice has been started, the screen stays in this state.
		if ( serifEffect.objAnim.isPlaying ) {
			return;
		}

		if ( mbrIdolSerifVoice == null || !( mbrIdolSerifVoice.IsPlayEndVoice() ) ) {
			return;
		}

		InitFinishEffect();

		// SetActiveTouchEffect runs when the result animation completes and moves the state to
		// END_ALL_EFFECT.
		finishEffect.Play( SetActiveTouchEffect );

		mbrScreenState = eSCREEN_STATE.PLAY_FINISH_EFFECT;
	}

	// 背景画像のパスを取得する
	private string GetBackgroundImagePath() {
		HpResponseMarathonData MarathonInfo = HpScreenMarathonEvent.GetMarathonDetail().marathon;

		// Challenge and encore stages have their own background; any other stage type uses the
		// event image.
		switch ( s_StageType ) {
			case HpDef.eEVENT_STAGE_TYPE.CHALLENGE_STAGE : {
				return MarathonInfo.challengeImagePath;
			}

			case HpDef.eEVENT_STAGE_TYPE.ENCORE_STAGE : {
				return MarathonInfo.encoreImagePath;
			}

			default : {
				return MarathonInfo.eventImagePath;
			}
		}
	}

	// 変動後演出を初期化する
	private void InitFinishEffect() {
		serifEffect.gameObject.SetActive(false);
		finishEffect.gameObject.SetActive(true);

		// 初回、連続でタイトル表示を変える
		titleTextBeginning.SetActive( !s_AfterAppealTime.isExtended );
		titleTextContinuation.SetActive( s_AfterAppealTime.isExtended );

		// When the time is extended, the previous rate, the new total rate and the added minutes
		// are shown and the granted-time text is hidden. Otherwise, the rate and granted minutes
		// come from the after record. Each shadow label copies its main text.
		if ( s_AfterAppealTime.isExtended ) {
			// 変動前アピールポイント還元率設定
			appealBonusValueText.text = s_BeforeAppealTime.additionalPercent.ToString();

			// 変動後アピールポイント還元率設定
			appealBonusChangedValueText.text = s_AfterAppealTime.totalAdditionalPercent.ToString();

			// 付与したアピールタイムは非表示にする
			appealTimeText.gameObject.SetActive( false );

			// 加算したアピールタイム設定
			appealAddTimeText.text = (s_AfterAppealTime.durationSeconds / c_SECONS_TO_MINUTE).ToString();

			// 影に文字列セット
			appealBonusValueTextShadow.text = appealBonusValueText.text;
			appealBonusChangedValueTextShadow.text = appealBonusChangedValueText.text;
			appealAddTimeTextShadow.text = appealAddTimeText.text;
		}else {
			// アピールポイント還元率設定
			appealBonusValueText.text = s_AfterAppealTime.additionalPercent.ToString();

			// 付与したアピールタイム設定
			appealTimeText.text = (s_AfterAppealTime.durationSeconds / c_SECONS_TO_MINUTE).ToString();

			// 影に文字列セット
			appealBonusValueTextShadow.text = appealBonusValueText.text;
			appealTimeTextShadow.text = appealTimeText.text;
		}
	}
	
	private void SetActiveTouchEffect() {
		mbrScreenState = eSCREEN_STATE.END_ALL_EFFECT;

		touchEffect.SetActive( true );
	}

	// フォーカスカードを1枚ランダムに取得する
	private HpMasterMarathonFocusCard GetRandomFocusCard() {
		int usMarathonId = HpScreenMarathonEvent.GetMarathonsId();

		// Only focus cards of the current marathon whose IsChanged is true are candidates.
		List<HpMasterMarathonFocusCard> listFocusCardInfo = HpMasterManager.GetMasterData<HpMasterMarathonFocusCard>().Values.Where(
			( pFocusCard ) => {
				return ( ( pFocusCard.marathonId == usMarathonId ) && pFocusCard.IsChanged() );
			}
		).ToList();

		// The integer Range excludes its upper bound, so three candidates give index 0, 1 or 2; at
		// least one candidate is required.
		int usRandomIndex = UnityEngine.Random.Range( 0, listFocusCardInfo.Count );

		return listFocusCardInfo[ usRandomIndex ];
	}

	private void SetContinuationAnim() {
		// Replaces each Animation's default clip, so later plays and the skip jump use the
		// continuation clips.
		titleEffect.clip = titleEffect.GetClip( c_CONTINUATION_TITLE_ANIM );
		changeAppealValueEffect.clip = changeAppealValueEffect.GetClip( c_CONTINUATION_BONUSVALUE_ANIM );
		addtionalAppealTimeEffect.clip = addtionalAppealTimeEffect.GetClip( c_CONTINUATION_APPEALTIME_ANIM );
	}

	private void PlaySerifVoice() {
		// Starts the voice once the line clip's playback time reaches serifPlayVoiceTime, e.g. at
		// 1.5 when that field is 1.5.
		if ( serifEffect.objAnim[ c_SERIF_EFFECT_ANIM ].time < serifPlayVoiceTime ) {
			return;
		}

		if ( mbrIsPlayedSerifVoice ) {
			return;
		}

		mbrIdolSerifVoice = HpUIAudioPlayer.PlayVoice( mbrMstWord.fileName, mbrMstWord.cueName );

		mbrIsPlayedSerifVoice = true;
	}

	private void RequestIdolWordAndVoice( int sCharaId ) {
		// Takes the first word whose scene is AppealTime and whose target is this character.
		mbrMstWord = HpMasterManager.GetMasterData<HpMasterWords>().Values.FirstOrDefault( ( pWord ) => {
															return pWord.scene == c_WORDS_SCENE_TYPE && pWord.targetId == sCharaId;
														} );

		idolSerifText.text = mbrMstWord.words;

		// Loading is ended here, after the voice has been fetched, rather than when the background
		// arrives.
		HpUIAudioPlayer.RequestVoice( mbrMstWord.fileName, ()=> {
			HpLoadingManager.EndLoading();
			HpLoadingManager.ShowProgress( true );
		}, "HpScreenMarathonAppealTime" );
	}

	private void RequestResetAppealTime() {
		// Shows a dialog loading indicator that CbResponseResetAppealTime hides after the
		// response.
		HpLoadingManager.ShowLoading( HpLoadingManager.eLOADTYPE.DIALOG );

		int usMarathonsId = HpScreenMarathonEvent.GetMarathonsId();

		HpRequestMarathonGeneric req = new HpRequestMarathonGeneric();
		req.user_id = HpDef.GetUserID();
		req.marathonId = usMarathonsId;

		HpAPIManager.ReqAPI<HpResponseMarathonDetail>(HpAPIDef.eAPITYPE.MARATHON_APPEAL_TIME_RESET, CbResponseResetAppealTime, req );
	}

	private void cbPressSkipButton() {
		switch ( mbrScreenState ) {
			// セリフ演出実行時
			case eSCREEN_STATE.PLAY_SERIF_EFFECT: {
				// セリフ演出を即時終了
				serifEffect.Reset();
				// Marking the voice as played stops PlaySerifVoice from starting it later; a voice
				// already playing is stopped.
				mbrIsPlayedSerifVoice = true;

				if ( mbrIdolSerifVoice != null ) {
					mbrIdolSerifVoice.Stop();
				}

				InitFinishEffect();

				// 変動演出の再生
				finishEffect.Play( SetActiveTouchEffect );

				mbrScreenState = eSCREEN_STATE.PLAY_FINISH_EFFECT;
			}
			break;

			// 変動後演出実行時
			case eSCREEN_STATE.PLAY_FINISH_EFFECT: {
				// 変動演出を即時終了
				finishEffect.Reset();

				Animation titleAnim = finishEffect.objAnim;
				// Seeks the result effect's current clip to its full length so its last frame is
				// shown at once.
				finishEffect.objAnim[ titleAnim.clip.name ].time = titleAnim[ titleAnim.clip.name ].length;

				// 連続の場合数値変動も終わらせる
				if ( s_AfterAppealTime.isExtended ) {
					// For extended time, the bonus-rate and added-time animations are also moved
					// to their ends.
					AnimationClip bonus = changeAppealValueEffect.GetClip( c_CONTINUATION_BONUSVALUE_ANIM );
					changeAppealValueEffect[ c_CONTINUATION_BONUSVALUE_ANIM ].time = bonus.length;

					AnimationClip time = addtionalAppealTimeEffect.GetClip( c_CONTINUATION_APPEALTIME_ANIM );
					addtionalAppealTimeEffect[ c_CONTINUATION_APPEALTIME_ANIM ].time = time.length;
				}

				// The state moves to END_ALL_EFFECT here directly rather than waiting for the
				// result effect to complete.
				SetActiveTouchEffect();
			}
			break;

			// タッチ可能時
			case eSCREEN_STATE.END_ALL_EFFECT: {
				// A tap after all effects sends the appeal-time reset request.
				RequestResetAppealTime();
			}
			break;
				
			default:
				break;
		}
	}

	// データベース関係
	// 背景画像
	private void cbDownloadBackgroundSprite() {
		// Load chain: the background sprite, then a random focus card's changed-costume standing
		// image, then the character's word and voice.
		HpSpriteManager.RequestSprites(
			new List<string>() { GetBackgroundImagePath() }
			, ( pSpriteList ) => {
				// 背景表示
				HpCommonBgManager.I.ShowImageBackground( pSpriteList[ 0 ] );

				// ランダムでフォーカスカードを決定する
				var mstMarathonFocusCard = GetRandomFocusCard();
				var mstCard = HpDef.GetMasterCardByCardID( mstMarathonFocusCard.cardId );
				var mstCardCostume = HpDef.GetCardCostumeFromMasterCard( mstCard, HpDef.eCHANGE_STATE.CHANGE );

				mstCardCostume.GetSpriteStanding( ( pSprite ) => {
					if ( idolImage != null ) {
						idolImage.sprite = pSprite;
						idolImage.SetNativeSize();
					}

				RequestIdolWordAndVoice( mstCard.characterId );
				} );
			}, "[HpScreenMarathonAppealTime]" );
	}

	// アピールポイントリセット
	private void CbResponseResetAppealTime( HpResponseMarathonDetail pRes ) {
		HpScreenMarathonEvent.SetMarathonAppealTime( pRes.user.marathon.appealTime );

		// A null appeal time, or an end time of zero or less, means it has ended: a message dialog
		// is shown and the next screen is requested only when that dialog closes. Otherwise the
		// next screen is requested at once.
		if ( pRes.user.marathon.appealTime == null || pRes.user.marathon.appealTime.endAt <= 0L ) {
			HpDialogCommonWindowBase.SetOnPopDownEnd( () => {
				HpUIAudioPlayer.StopSe();
				HpUIManager.ReqScreen( s_NextScreen, HpLoadingManager.eLOADTYPE.SCREEN_SHORT );
			} );
			string pMessage = HpLocalizeManager.GetMessage( "marathon/end_appealtime_dialog" ).message;
			HpDialogMessageWindow.SetTexts( string.Empty, pMessage );
			HpUIManager.ReqDialog( HpDef.eDIALOGPATHTYPE.MESSAGE_WINDOW_SS, null, true );
		} else {
			HpUIAudioPlayer.StopSe();
			HpUIManager.ReqScreen( s_NextScreen, HpLoadingManager.eLOADTYPE.SCREEN_SHORT );
		}

		// The push sound and hiding the loading indicator happen in both branches.
		HpUIAudioPlayer.PlaySe( HpAcbManager.eSE_CUE_ID.UI_PUSH_001 );

		HpLoadingManager.HideLoading( HpLoadingManager.eLOADTYPE.DIALOG );
	}
}
