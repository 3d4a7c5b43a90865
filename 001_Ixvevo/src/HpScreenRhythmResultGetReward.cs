/*
 * Runs the reward part of the live result screen. Start takes its inputs from the static fields
 * filled by SetInputParam, or from HpScreenRhythmResultGroup when they were never set. It then
 * sorts the rewards and builds the grid. Update drives a state machine that waits for the
 * switch-in animation, steps the producer experience and point counters frame by frame, opens the
 * reward thumbnails one at a time, and then enables OK and chains dialogs: level-up, each released
 * song, the MV, then missions. Skip jumps straight to the OK stage. OnDestroy clears the statics.
 */
using System;
using UnityEngine;
using System.Linq;
using System.Collections.Generic;

public class HpScreenRhythmResultGetReward : MonoBehaviour
{
	/// <summary>
	/// Update dispatches one handler per state; WAIT_SWITCH has no handler and leaves only through
	/// OnSwitchInEnd.
	/// </summary>
	private enum eState
	{
		WAIT_SWITCH,
		STATE_INIT,
		COUNTING,
		SKIP_COUNT,
		OPEN_THUMBNAIL,
		SKIP_ANIMATION,
		ACTIVATE_OK,
		OK_ACTIVATED
	}

	public HpSwitchListItem		switchListItem;

	/// <summary>
	/// ラベル：報酬
	/// </summary>
	public UnityEngine.UI.Text	rewardLabel;

	/// <summary>
	/// プロデューサーレベル
	/// </summary>
	public UnityEngine.UI.Text	producerLevel;

	/// <summary>
	/// プロデューサー経験値
	/// </summary>
	public UnityEngine.UI.Text	producerNowExp;

	/// <summary>
	/// プロデューサー経験値
	/// </summary>
	public UnityEngine.UI.Text	producerMaxExp;

	/// <summary>
	/// プロデューサーポイント
	/// </summary>
	public UnityEngine.UI.Text	producerPoint;

	/// <summary>
	/// プロデューサー加算ポイント
	/// </summary>
	public UnityEngine.UI.Text	producerAddPoint;

	/// <summary>
	/// プロデューサー経験値ゲージ
	/// </summary>
	public HpUIGauge			producerExpGauge;

	/// <summary>
	/// プロデューサーEff
	/// </summary>
	public GameObject 			producerLevelUpEff;

	/// <summary>
	/// プロデューサーGaugeEff
	/// </summary>
	public GameObject	 		producerLevelUpGaugeEff;

	/// <summary>
	/// スキップボタン
	/// </summary>
	public HpButtonEX			buttonSkip;

	/// <summary>
	/// OKボタン.
	/// </summary>
	public HpButtonEX			buttonOK;

	/// <summary>
	/// スクロールグリッド
	/// </summary>
	public HpScrollGrid			scrollGrid;

	public GameObject			objectNullText;

	/// <summary>
	/// 報酬ベール
	/// </summary>
	public Sprite[]				rewardVeilSprites;

	/// <summary>
	/// アイテム進呈用テキストアイテム
	/// </summary>
	public GameObject sentPresentTextObject;

	private HpResponseLiveEnding		mbrLiveEnding;
	private HpResponseClearedMissions	mbrClearedMission;
	private HpRhythmResultLiveParams	mbrLiveParams;
	private HpRhythmResultExpParams		mbrExpParams;
	private List<HpResponseLiveEndingReward> mbrRewards;
	private List<HpRhythmResultRewardGridItem>	mbrRewardItems;
	
	/// <summary>
	/// Starting in WAIT_SWITCH keeps counting from beginning before the switch-in animation ends.
	/// </summary>
	private eState						mbrNowState = eState.WAIT_SWITCH;
	/// <summary>
	/// Set when any counter step reports a level-up; _Process_ACTIVATE_OK reads it to put the
	/// level-up dialog first in the dialog chain.
	/// </summary>
	private bool						mbrIsLevelUp;
	/// <summary>
	/// Index of the next grid item to animate; only the completion callback in
	/// _Process_THUMBNAIL_OPEN advances it.
	/// </summary>
	private int							mbrThumbnailAnimIndex;
	/// <summary>
	/// True while one display animation runs, so the items open strictly one after another.
	/// </summary>
	private bool						mbrIsThumbnailAnimation;

	/// <summary>
	/// These statics outlive a screen instance: SetInputParam fills them before Start runs, and
	/// OnDestroy resets them.
	/// </summary>
	private static HpResponseLiveEnding	s_LiveEnding;
	private static HpResponseClearedMissions
		s_ClearedMission;
	private static HpRhythmResultLiveParams
		s_LiveParams;
	private static HpRhythmResultExpParams
		s_ExpParams;
	private static bool					s_IsSetParam = false;
	private static Action				s_OkButtonCallback;

	public const int c_OTHER_RANK_ID = -1;

	private const int c_TUTORIAL_EVENT_ID = 3;
	private const int c_LIVE_END_TUTORIAL_SET_ID = 25;

	// ------------------------------------------------- Unity MonoBehaviour Functions

	public static HpScreenRhythmResultGetReward I = null;

	public void Awake()
	{
		I = this;
	}

	public void OnDestroy()
	{
		I = null;
		s_LiveEnding = null;
		s_ClearedMission = null;
		s_LiveParams = null;
		s_ExpParams = null;
		s_IsSetParam = false;
		s_OkButtonCallback = null;
	}

	public void Start()
	{
		if (HpTutorialManager.IsInTutorial())
		{
			// During the tutorial this replaces any callback given through SetOkButtonCallback. OK
			// is disabled right after the description request is made.
			s_OkButtonCallback = () => {
				HpScreenTutorialBase.ShowDescription(c_TUTORIAL_EVENT_ID, () => {
					HpTutorialManager.I.ShowTutorialExplanation(
						c_LIVE_END_TUTORIAL_SET_ID,
						() => {
							HpTutorialManager.I.PutTutorialState(
								HpTutorialManager.eTUTORIAL.IDOL_STORY,
								HpTutorialManager.I.ReqNextScreen
							);
						}
					);
				});
				buttonOK.enabled = false;
			};
		}

		// Parameters passed through SetInputParam take priority over the values held by the result
		// group.
		if (s_IsSetParam)
		{
			mbrLiveEnding = s_LiveEnding;
			mbrClearedMission = s_ClearedMission;
			mbrLiveParams = s_LiveParams;
			mbrExpParams = s_ExpParams;
		}
		else
		{
			mbrLiveEnding = HpScreenRhythmResultGroup.I.GetResponseLiveEnding();
			mbrClearedMission = HpScreenRhythmResultGroup.I.GetResponseClearedMission();
			mbrLiveParams = HpScreenRhythmResultGroup.I.GetLiveParams();
			mbrExpParams = HpScreenRhythmResultGroup.I.GetExpParams();
		}

		buttonSkip.OnClickUp(CbSkip);
		buttonOK.OnClickUp(CbOK);

		producerLevelUpEff.SetActive(false);
		producerLevelUpGaugeEff.SetActive(false);

		buttonSkip.gameObject.SetActive(true);						// スキップボタン 表示
		buttonOK.gameObject.SetActive(false);						// OK ボタン 非表示

		// ラベルの切替え
		if ( mbrLiveParams.IsStandardLive() )
		{
			rewardLabel.text = HpLocalizeManager.GetMessage( "rhythmresult/produce_reward" ).message;
		}
		else
		{
			rewardLabel.text = HpLocalizeManager.GetMessage( "rhythmresult/live_reward" ).message;
		}

		// With no live-ending response, mbrRewards stays null, so hasReward is false and the
		// empty-text object shows.
		if (mbrLiveEnding != null)
		{
			mbrRewards = mbrLiveEnding.rewards;
		}

		bool hasReward = (mbrRewards != null && mbrRewards.Count > 0);
		objectNullText.SetActive(!hasReward);

		mbrRewardItems = new List<HpRhythmResultRewardGridItem>();
		if (hasReward)
		{
			// Rewards are sorted by ascending reward type number, then cards first, because a
			// descending sort on a bool puts true first. For example, a card and an item with the
			// same type number come out card, then item.
			mbrRewards = mbrRewards
							.OrderBy( pReward => (int)HpDef.GetRewardTypeNum( pReward.rewardType ) )
							.ThenByDescending( pReward => HpDef.SearchItemMajorTypeEnum( pReward.item.itemType ) == HpDef.eMAJOR_ITEM.CARD )
							.ToList();

			// One group holds every reward; SetRewardDataToItem maps indexes into this sorted
			// list.
			scrollGrid.itemNumPerGroup = mbrRewards.Count;
			scrollGrid.Create();
		}

		// Moves only out of WAIT_SWITCH, so a skip pressed before the switch-in ends is not
		// undone.
		switchListItem.OnSwitchInEnd = () => {
			if (mbrNowState == eState.WAIT_SWITCH)
			{
				// アニメーションスキップ対策
				mbrNowState = eState.STATE_INIT;
			}
		};

        // 進呈テキストのアクティブ切り替え
        sentPresentTextObject.SetActive(hasReward);
    }

	/// <summary>
	/// _UpdateUI runs every frame, even while waiting, so the labels always show the counters'
	/// current values.
	/// </summary>
	public void Update()
	{
		if (mbrNowState == eState.STATE_INIT)
		{
			_Process_STATE_INIT();
		}
		else if (mbrNowState == eState.COUNTING)
		{
			_Process_COUNTING();
		}
		else if (mbrNowState == eState.SKIP_COUNT)
		{
			_Process_SKIP_COUNT();
		}
		else if (mbrNowState == eState.OPEN_THUMBNAIL)
		{
			_Process_THUMBNAIL_OPEN();
		}
		else if (mbrNowState == eState.SKIP_ANIMATION)
		{
			_Process_SKIP_ANIMATION();
		}
		else if (mbrNowState == eState.ACTIVATE_OK)
		{
			_Process_ACTIVATE_OK();
		}
		else if (mbrNowState == eState.OK_ACTIVATED)
		{
			_Process_OK_ACTIVATED();
		}

		_UpdateUI();
	}

	// ------------------------------------------------- static

	public static void SetInputParam(
				HpResponseLiveEnding			pLiveEnding,			// ライブの結果
				HpResponseClearedMissions		pClearedMissions,		// クリアしたミッションの結果
				HpRhythmResultLiveParams		pLiveParams,			// 引数
				HpRhythmResultExpParams			pExpParams				// 経験値カウンタ
	)
	{
		// Sets the flag that makes Start read these values instead of asking the result group.
		s_LiveEnding = pLiveEnding;
		s_ClearedMission = pClearedMissions;
		s_LiveParams = pLiveParams;
		s_ExpParams = pExpParams;
		s_IsSetParam = true;
	}

	public static void SetOkButtonCallback(
		Action							cbOkButton
	)
	{
		// Run by CbOK, or handed to the friend-request dialog.
		s_OkButtonCallback = cbOkButton;
	}

	public void SetRewardDataToItem(int sIndex, HpRhythmResultRewardGridItem pItem)
	{
		mbrRewardItems.Add(pItem);
		// Items are re-sorted by scroll index after each add, so thumbnails open in grid order.
		// For example, adding indexes 2, 0 and then 1 yields 0, 1, 2.
		mbrRewardItems = mbrRewardItems.OrderBy(item => item.scrollItem.itemIndex).ToList();

		// sIndex indexes the sorted mbrRewards list.
		pItem.SetRewardData( mbrRewards[sIndex] );
	}

	private void CbSkip()
	{
		// Skip is ignored once the OK stage is reached; before that it sends the next Update to
		// SKIP_ANIMATION, even during WAIT_SWITCH.
		if (mbrNowState != eState.ACTIVATE_OK && mbrNowState != eState.OK_ACTIVATED)
		{
			mbrNowState = eState.SKIP_ANIMATION;
		}
	}

	/// <summary>
	/// Seconds that OK stays disabled after it appears.
	/// </summary>
	private const float c_TRANSITION_DELAY_TIME = 0.3f;

	private void CbOK()
	{
		// 連続タップによるシーン遷移回避用。
		// ボタンを非表示に。
		buttonOK.gameObject.SetActive(false);

		// フレンドリクエスト確認ダイアログを出す。
		HpResponseFriendDetail guest = null;
		// A guest is considered only for Saiko lives.
		if ( mbrLiveParams.IsSaikoLive()
			&& ( mbrLiveEnding != null ) )
		{
			guest = mbrLiveEnding.guest;
		}

		// The friend dialog appears only for a guest who is not a friend and has no pending
		// request. The OK callback goes to that dialog rather than being called here.
		if ( ( guest != null )
			&& ( !guest.isFriend )
			&& ( !guest.friendship.isRequesting ) )
		{
			HpDialogFriendRequestDetail.SetParam(
				guest,
				s_OkButtonCallback
			);
			HpUIManager.ReqDialog( HpDef.eDIALOGPATHTYPE.FRIEND_REQUEST_DETAIL );
			guest = null;
		}
		else if ( s_OkButtonCallback != null )
		{
			s_OkButtonCallback();
		}
	}

	// ------------------------------------------------- private

	private void _Process_STATE_INIT()
	{
		// A one-frame step into COUNTING.
		mbrNowState = eState.COUNTING;
	}

	private void _Process_COUNTING()
	{
		// Both counters step each frame, and a true return from Progress counts as a level-up. The
		// state leaves COUNTING only when both counters report IsEnd.
		bool bLevelUp = mbrExpParams.pProducerExpCounter.Progress();
		mbrExpParams.pProducerPointCounter.Progress();

		if ( bLevelUp )
		{
			mbrIsLevelUp = true;
			_KickLevelUpEff();
		}

		if ( mbrExpParams.pProducerExpCounter.IsEnd() && mbrExpParams.pProducerPointCounter.IsEnd() )
		{
			mbrNowState = eState.SKIP_COUNT;
		}
	}

	private void _Process_SKIP_COUNT()
	{
		// Normal counting also passes through here once both counters end, so this snap runs on
		// both the normal and the skip path.
		bool bLevelUp = mbrExpParams.pProducerExpCounter.Skip();
		mbrExpParams.pProducerPointCounter.GotoTail();
		if ( bLevelUp )
		{
			mbrIsLevelUp = true;
			_KickLevelUpEff();
		}

		mbrNowState = eState.OPEN_THUMBNAIL;
	}

	private void _Process_THUMBNAIL_OPEN()
	{
		// While an animation is playing, nothing happens until its callback clears the flag.
		if (!mbrIsThumbnailAnimation)
		{
			if (mbrThumbnailAnimIndex < mbrRewardItems.Count)
			{
				mbrIsThumbnailAnimation = true;
				mbrRewardItems[mbrThumbnailAnimIndex].PlayDisplayAnimation(() => {
					mbrThumbnailAnimIndex++;
					mbrIsThumbnailAnimation = false;
				});
			}
			else
			{
				// After the last item opens, every item switches to its loop animation.
				mbrRewardItems.ForEach(gridItem => gridItem.PlayLoopAnimation());
				mbrNowState = eState.ACTIVATE_OK;
			}
		}
	}

	private void _Process_SKIP_THUMBNAIL()
	{
		// Finishes every display animation at once instead of one by one.
		mbrRewardItems.ForEach( gridItem => gridItem.SkipDisplayAnimation() );
		mbrNowState = eState.ACTIVATE_OK;
	}

	private void _Process_SKIP_ANIMATION()
	{
		// Order matters: SKIP_COUNT sets OPEN_THUMBNAIL, and the thumbnail skip then overrides it
		// with ACTIVATE_OK in the same frame.
		_Process_SKIP_COUNT();
		_Process_SKIP_THUMBNAIL();
	}

	private void _Process_ACTIVATE_OK()
	{
		buttonSkip.gameObject.SetActive(false);
		buttonOK.gameObject.SetActive(true);

		// The level-up dialog reads userData's level, ap and lp as the "before" values. That is
		// why the call comes ahead of the lines below that overwrite userData with the response
		// values.
		HpUserDataCommon	userData = HpUserData.GetUserDataCommon();

		// プロデューサーレベルアップのダイアログ出現
		if ( mbrIsLevelUp )
		{
			HpDialogProducerLvUp.SetInputParam(
				mbrLiveEnding.user.level, mbrLiveEnding.user.ap, mbrLiveEnding.user.lp,	// 遷移後の値
				userData.level, userData.ap, userData.lp,								// 遷移前の値
				() => { _ReqReleaseDataDialog(); }
			);
			HpUIManager.ReqDialog( HpDef.eDIALOGPATHTYPE.PRODUCER_LEVEL_UP );
		}
		else
		{
			_ReqReleaseDataDialog();
		}

		userData.SetStatusPoints( mbrLiveEnding.user );	// ステータス消費ポイント
		userData.exp = mbrLiveEnding.user.exp;
		userData.level = mbrLiveEnding.user.level;
		userData.producePoint = mbrLiveEnding.user.producePoint;
		buttonOK.enabled = false;
		// OK stays disabled for c_TRANSITION_DELAY_TIME seconds.
		HpWait.WaitSeconds( c_TRANSITION_DELAY_TIME, () => buttonOK.enabled = true );

		// Terminal state; its handler does nothing.
		mbrNowState = eState.OK_ACTIVATED;
	}

	private void _Process_OK_ACTIVATED()
	{
		// nop.
	}

	private void _UpdateUI()
	{
		// プロデューサーEXP
		producerLevel.text = mbrExpParams.pProducerExpCounter.GetLvAndExp().GetLevel().ToString();
		producerNowExp.text = mbrExpParams.pProducerExpCounter.GetLvAndExp().CalcExpFromCurrentLevel().ToString();
		producerMaxExp.text = mbrExpParams.pProducerExpCounter.GetLvAndExp().CalcExpFromCurrentLevelToNextLevel().ToString();

		// プロデューサーポイント
		producerPoint.text = mbrExpParams.pProducerPointCounter.sNow.ToString();
		// The points being added are shown with a leading "+".
		producerAddPoint.text = "+" + mbrExpParams.pProducerPointCounter.GetAddValue().ToString();

		// プロデューサー経験値ゲージ
		producerExpGauge.UpdateGauge( mbrExpParams.pProducerExpCounter.GetLvAndExp().CalcCurrentExpRate() );
	}

	/// <summary>
	/// レベルアップのエフェクト再生
	/// </summary>
	private void _KickLevelUpEff()
	{
		// プロフィールのレベルアップエフェクト
		producerLevelUpEff.SetActive( true );
		Animation	anim = producerLevelUpEff.GetComponentInChildren<UnityEngine.Animation>();
		if ( anim != null )
		{
			// Rewinding first lets a repeated level-up replay the effect from its start.
			anim.Rewind();
			anim.Play();
		}

		producerLevelUpGaugeEff.SetActive(true);
		Animation	anim2 = producerLevelUpGaugeEff.GetComponentInChildren<UnityEngine.Animation>();
		if ( anim2 != null )
		{
			anim2.Rewind();
			anim2.Play();
		}

		HpUIAudioPlayer.PlaySe( HpAcbManager.eSE_CUE_ID.UI_LVUP_001 );
	}

	/// <summary>
	/// 引数のインデックスをもとに開放楽曲のダイアログを呼び出す
	/// </summary>
	/// <param name="sDisplayIndex"></param>
	private void _ReqReleaseDataDialog( int sDisplayIndex = 0 )
	{
		// Each song dialog's close callback calls this with the next index. For example, with two
		// released songs indexes 0 and 1 show song dialogs, then 2 is not below 2, so the MV step
		// follows.
		int iReleasedSongsCount = mbrLiveEnding.user.releasedSongs.Count;	// 解放した楽曲のカウント

		if ( sDisplayIndex < iReleasedSongsCount )
		{
			// 楽曲開放ダイアログ表示
			_ProcessReleaseSongsDialog( sDisplayIndex );
		}
		else
		{
			// MV開放ダイアログ表示
			_ProcessReleaseMVDialog();
		}
	}

	/// <summary>
	/// 楽曲楽曲開放ダイアログ表示
	/// </summary>
	/// <param name="sIndex"></param>
	private void _ProcessReleaseSongsDialog( int sIndex = 0 )
	{
		int iSongId = mbrLiveEnding.user.releasedSongs[sIndex].id;
		HpDialogReleaseSong.SetInputParam( iSongId, 
			() =>
			{
				_ReqReleaseDataDialog( sIndex + 1 );	// 楽曲数分の記録
			} 
		);
		HpUIManager.ReqDialog( HpDef.eDIALOGPATHTYPE.RELEASE_SONG );
	}

	/// <summary>
	/// MV開放ダイアログ表示
	/// </summary>
	private void _ProcessReleaseMVDialog()
	{
		int iMVId = mbrLiveEnding.user.mvReleasedSong.id;

        // 開放済み？
		if (iMVId <= 0)
        {
            _ProcessMissionDialog();

            return;
        }

        // MV開放ダイアログ
        HpDialogReleaseSong.SetInputParam( iMVId, _ProcessMissionDialog );
		HpUIManager.ReqDialog( HpDef.eDIALOGPATHTYPE.RELEASE_MV );
	}

	/// <summary>
	/// ミッション
	/// </summary>
	private void _ProcessMissionDialog()
	{
		// The last step of the dialog chain started in _Process_ACTIVATE_OK.
		mbrClearedMission.ReqMissionAchieveDialog();
	}
}
