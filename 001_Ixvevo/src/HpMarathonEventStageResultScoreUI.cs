/*
 * Plays the score half of the marathon stage result in three steps. First the live level and the
 * audience number count up together, then the voltage score counts up against its gauge, and then
 * a rank animation chosen from the quest's thresholds plays, with an extra bonus animation for
 * rank SS. PlayScoreCountProcess prepares every counter and text and starts the state machine,
 * which Update advances once per frame; one HpFromToValue is reused, first for the audience count
 * and then for the voltage count. SkipScoreCount jumps every display to its final value and
 * reports completion after a short wait. The completion callback goes through
 * CbOnCompletedScoreCount, whose guard lets it fire only once per play.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// マラソン イベントステージ進行 結果スコアUI
/// </summary>
public class HpMarathonEventStageResultScoreUI : MonoBehaviour {

	/// <summary>
	/// 処理状態
	/// </summary>
	private enum ePROCESS_STATE {
		WAIT,					// 待機
		COUNT_AUDIENCE,			// 観客動員数を加算する
		INIT_VOLTAGE,			// ボルテージカウントを初期化する
		COUNT_VOLTAGE,			// ボルテージを加算する
		INIT_SCORE_RANK,		// スコアランク演出の初期化
		UPDATE_SCORE_RANK,		// スコアランク演出の更新
		ALL_END,				// スコアカウント終了
	};

	/// <summary>
	/// 定数
	/// </summary>
	private const float c_COUNTER_DURATION		= 2f;		// カウンターの終了までの時間
	/// <summary>
	/// Clip on levelUpEffect whose time is moved to its end when the count is skipped.
	/// </summary>
	private const string c_LEVELUP_ANIM_NAME	= "bounce";	// レベルアップ演出のアニメーション名
	/// <summary>
	/// Clip on bonusGetIcon's animation, moved to its end when a rank SS result is skipped.
	/// </summary>
	private const string c_BONUS_ANIM_NAME		= "event_result_bonus_get"; // ボーナス演出のアニメーション名
	/// <summary>
	/// Wait passed to HpWait.WaitSeconds after a skip, before completion is reported.
	/// </summary>
	private const float c_EFFECT_SKIP_WAIT_TIME = 0.4f;

	#region member variable

	// 固定表示 =======
	/// <summary>
	/// 動員人数
	/// </summary>
	public Text			textAudienceNum;

	/// <summary>
	/// ライブレベル
	/// </summary>
	public Text			textLiveLevel;

	/// <summary>
	/// ボルテージの数値
	/// </summary>
	public Text			textVoltageScore;
	
	/// <summary>
	/// ライブレベル表示のゲージ
	/// </summary>
	public HpUIGauge	gaugeLiveLevel;
	
	/// <summary>
	/// ボルテージ表示のゲージ
	/// </summary>
	public HpUIGauge	gaugeVoltage;

	/// <summary>
	/// ボーナス獲得時のアニメーション
	/// </summary>
	public HpUnityAnimation bonusGetIcon;

	/// <summary>
	/// レベルアップアイコン
	/// </summary>
	public GameObject				levelUpIcon;

	/// <summary>
	/// レベルアップエフェクトのアニメーション
	/// </summary>
	public Animation				levelUpEffect;

	/// <summary>
	/// Shown with its effect on each level up while counting, and hidden again by InitScoreUI and
	/// by a skip.
	/// </summary>
	public GameObject				levelUpGauge;
	public Animation				levelUpGaugeEffect;

	/// <summary>
	/// ボルテージ目盛り
	/// </summary>
	public HpMarathonEventStageResultVoltage	voltageRankScale;

	/// <summary>
	/// ボルテージランク別演出
	/// </summary>
	[Header("Voltage Rank ")]
	public RectTransform	scoreRankParent;		// 生成先
	/// <summary>
	/// 各ボルテージランク演出オブジェ
	/// </summary>
	public HpUnityAnimation[]	scoreRankAnimList;

	// ================

	/// <summary>
	/// 現在処理状態
	/// </summary>
	private ePROCESS_STATE	mbrCurrentState;

	/// <summary>
	/// マラソンリザルトのスコア結果
	/// </summary>
	private HpResponseMarathonEventStageResult	mbrStageResult;

	/// <summary>
	/// マラソンクエストマスタデータ
	/// </summary>
	private HpMasterMarathonQuest	mbrMarathonQuest;

	/// <summary>
	/// プレイ前マラソンデータ
	/// </summary>
	private HpResponseMarathonUserDataDetail	mbrStageBeforeData;

	/// <summary>
	/// 最大ボルテージスコア値
	/// </summary>
	private int					mbrMaxVoltageScore;

	/// <summary>
	/// カウンター計算用
	/// </summary>
	private HpFromToValue				mbrValueCounter		= new HpFromToValue();

	/// <summary>
	/// ライブレベルのカウンター演出用
	/// </summary>
	private HpCountUpLvAndExp<HpMasterMarathonLevel>	mbrMarathonLevelAndExp;

	/// <summary>
	/// スコアカウント終了時のコールバック
	/// </summary>
	private Action		mbrOnCompleteCount;

	/// <summary>
	/// 再生中のボルテージランク演出
	/// </summary>
	private HpUnityAnimation	mbrRankAnim;

	/// <summary>
	/// カウント中の観客動員数表示フォーマット
	/// </summary>
	private string		mbrAudienceNumFormat	= string.Empty;

	/// <summary>
	/// ゲージの音用時間
	/// </summary>
	private float		mbrGaugeUpTime			= 0.0f;
	/// <summary>
	/// Sound timers: each counting frame adds Time.deltaTime and plays the cue once the threshold
	/// is reached, then restarts from 0. At 60 frames per second (about 0.0167 s a frame), the 0.03
	/// threshold fires every second frame and the 0.01 threshold fires every frame.
	/// </summary>
	private float		mbrGaugeUpTime2			= 0.0f;
	private const float c_GAUGE_UP_PLAY_SE_TIME = 0.03f;
	private const float c_GAUGE_UP_PLAY_SE_TIME2 = 0.01f;

	#endregion

	// ========================================================================

	/// <summary>
	/// 初期化
	/// </summary>
	public void Start () {
		ErrorCheckObject();
	}
	
	/// <summary>
	/// 更新
	/// </summary>
	private void Update () {
		UpdateProcess();
	}

	#region public method

	/// <summary>
	/// スコアカウント演出を開始する
	/// </summary>
	public void PlayScoreCountProcess( HpResponseMarathonEventStageResult pStageResult, HpMasterMarathonQuest pMarathonQuest, HpResponseMarathonUserDataDetail pStageBeforeData, Action cbOnComplet )
	{
		mbrStageResult		= pStageResult;
		mbrMarathonQuest	= pMarathonQuest;
		mbrStageBeforeData	= pStageBeforeData;
		mbrOnCompleteCount	= cbOnComplet;

		InitScoreUI();

		// Update acts from the next frame on, and every counter is ready by then because
		// InitScoreUI ran first.
		mbrCurrentState = ePROCESS_STATE.COUNT_AUDIENCE;
	}
	
	/// <summary>
	/// スコアカウントをスキップする
	/// </summary>
	public void SkipScoreCount()
	{
		// Both halves always run, whatever step the animation has reached; the second one leaves
		// the state machine in WAIT and schedules completion.
		SkipVoltageAndAudienceCountProcess();
		SkipRankAndBonusEffect();
	}

	#endregion

	#region private method

	/// <summary>
	/// 外部変数やオブジェクト参照エラーのチェック
	/// </summary>
	private void ErrorCheckObject()
	{
	}

	/// <summary>
	/// スコアUIを初期化する
	/// </summary>
	private void InitScoreUI()
	{
		// ボルテージゲージの初期化
		mbrMaxVoltageScore = HpScreenMarathonEventStageResultGroup.I.CalcMaxVoltageScore();
		// The gauge maximum from the result group also sets where the rank markers sit on the
		// gauge.
		voltageRankScale.UpdateRankScalePosition( mbrMarathonQuest, mbrMaxVoltageScore );
		gaugeVoltage.UpdateGauge( 0 );

		// ライブレベルゲージの初期化
		var fNowExpRate = HpScreenMarathonEvent.CalcLiveLevelExpRate( mbrStageBeforeData.level, mbrStageBeforeData.exp );
		gaugeLiveLevel.UpdateGauge( fNowExpRate );

		// カウンター初期化
		var stMarathonDetail = HpScreenMarathonEvent.GetMarathonDetail();
		var classBeforeLv	 = new HpLvAndExp<HpMasterMarathonLevel>( mbrStageBeforeData.exp, stMarathonDetail.marathon.levelSetId );
		// The level counter runs from the pre-stage experience to the post-stage experience over
		// c_COUNTER_DURATION, using the level set of the current marathon.
		mbrMarathonLevelAndExp = new HpCountUpLvAndExp<HpMasterMarathonLevel>( classBeforeLv, mbrStageResult.user.marathon.exp, c_COUNTER_DURATION );

		// The audience number counted alongside is the experience gained. Example: exp 1200 before
		// and 1500 after counts from 0 to 300.
		InitValueCounter(0, ( mbrStageResult.user.marathon.exp - mbrStageBeforeData.exp ));

		// テキストを初期化する
		textVoltageScore.text	= 0.ToString();
		textLiveLevel.text		= mbrStageBeforeData.level.ToString();
		mbrAudienceNumFormat	= HpLocalizeManager.GetMessage( "marathon/audience_recruitment_unit" ).message;
		// The localized format gets the count as its only argument.
		textAudienceNum.text	= string.Format( mbrAudienceNumFormat, 0 );

		// ボーナスアイコン初期化
		bonusGetIcon.gameObject.SetActive( false );
		levelUpGauge.SetActive(false);
	}

	/// <summary>
	/// 演出処理を行う
	/// </summary>
	private void UpdateProcess()
	{
		// WAIT and ALL_END have no case, and UPDATE_SCORE_RANK idles until the rank animation's
		// callback.
		switch( mbrCurrentState )
		{
		case ePROCESS_STATE.COUNT_AUDIENCE:
			ProcessCountAudience();
			break;
		case ePROCESS_STATE.INIT_VOLTAGE:
			InitVoltageCounter();
			break;
		case ePROCESS_STATE.COUNT_VOLTAGE:
			ProcessCountVoltage();
			break;
		case ePROCESS_STATE.INIT_SCORE_RANK:
			InitScoreRankEffect();
			break;
		case ePROCESS_STATE.UPDATE_SCORE_RANK:
			// コールバック終了待ち
			break;
		}
	}

	/// <summary>
	/// ライブレベル・観客動員数の加算
	/// </summary>
	private void ProcessCountAudience()
	{
		// 終了判定
		if( mbrMarathonLevelAndExp.IsEnd() == true )
		{
			// The end is judged only by the level counter and is checked before progressing, so
			// the frame after it ends moves on with no further text updates.
			mbrCurrentState = ePROCESS_STATE.INIT_VOLTAGE;
			return;
		}

		// カウント開始
		var bLvUp = mbrMarathonLevelAndExp.Progress();

		// ゲージ
		gaugeLiveLevel.UpdateGauge( mbrMarathonLevelAndExp.GetLvAndExp().CalcCurrentExpRate() );

		// カウンタ
		mbrValueCounter.Progress();
		
		// カウンタに関するテキストを設定する
		textAudienceNum.text = string.Format( mbrAudienceNumFormat, mbrValueCounter.sNow );

		mbrGaugeUpTime += Time.deltaTime;
		if( mbrGaugeUpTime >= c_GAUGE_UP_PLAY_SE_TIME )
		{
			mbrGaugeUpTime = 0.0f;
			HpUIAudioPlayer.PlaySe( HpAcbManager.eSE_CUE_ID.UI_RESULT_002 );
		}

		// レベルアップ演出とレベル更新
		if( bLvUp == true )
		{
			// A level up reported by Progress refreshes the level text and replays the icon,
			// effect, gauge effect and sound.
			textLiveLevel.text		= mbrMarathonLevelAndExp.GetLvAndExp().GetLevel().ToString();
			levelUpIcon.SetActive( true );
			levelUpEffect.Play();
			levelUpGauge.SetActive(true);
			levelUpGaugeEffect.Play();
			HpUIAudioPlayer.PlaySe( HpAcbManager.eSE_CUE_ID.UI_LVUP_001 );
		}
	}

	/// <summary>
	/// ボルテージのカウント演出
	/// </summary>
	private void InitVoltageCounter()
	{
		// The shared counter is reused for the voltage count now that the audience count is over.
		InitValueCounter(0, mbrStageResult.result.totalScore );

		mbrCurrentState = ePROCESS_STATE.COUNT_VOLTAGE;
	}

	/// <summary>
	/// ボイテージのカウント演出
	/// </summary>
	private void ProcessCountVoltage()
	{
		// カウンタ終了判定
		if( mbrValueCounter.IsEnd() == true )
		{
			// Checked before progressing, so the last value is drawn one frame before the rank
			// step starts.
			mbrCurrentState = ePROCESS_STATE.INIT_SCORE_RANK;
			return;
		}

		// 実行
		mbrValueCounter.Progress();
		textVoltageScore.text	= mbrValueCounter.sNow.ToString();

		// The tick sound stops once the count reaches the gauge maximum, while the number keeps
		// counting to totalScore.
		if( mbrValueCounter.sNow < mbrMaxVoltageScore )
		{
			mbrGaugeUpTime2 += Time.deltaTime;
			if( mbrGaugeUpTime2 >= c_GAUGE_UP_PLAY_SE_TIME2 )
			{
				mbrGaugeUpTime2 = 0.0f;
				HpUIAudioPlayer.PlaySe( HpAcbManager.eSE_CUE_ID.UI_RESULT_003 );
			}
		}

		// The gauge fill is the fraction of the maximum; for example, 2500 of 4000 gives 0.625.
		gaugeVoltage.UpdateGauge( (float)mbrValueCounter.sNow / mbrMaxVoltageScore );
	}

	/// <summary>
	/// スコアランク演出を初期化する
	/// </summary>
	private void InitScoreRankEffect()
	{
		var sScore = mbrStageResult.result.totalScore;
		var eRank = GetScoreRank( sScore );

		var classRankEffObj = CreateScoreRankAnimation( eRank );
		mbrRankAnim = classRankEffObj;
		// The rank is passed on so that only rank SS goes on to the bonus animation.
		classRankEffObj.Play(()=>{
			CbCompltedScoreRankEffect( eRank );
		},
		null);

		// CbCompltedScoreRankEffect acts only while the state is still this one, so a skip that
		// moves to WAIT makes it ignore the animation's end.
		mbrCurrentState = ePROCESS_STATE.UPDATE_SCORE_RANK;
	}

	/// <summary>
	/// カウンター計算を初期化する
	/// </summary>
	private void InitValueCounter( int sFrom, int sTo )
	{
		mbrValueCounter.sFrom	 = sFrom;
		mbrValueCounter.sTo		 = sTo;
		mbrValueCounter.fDuration = c_COUNTER_DURATION;
		mbrValueCounter.Reset();
	}

	/// <summary>
	/// ボルテージランク演出オブジェクトを生成して返す
	/// </summary>
	/// <param name="eRank">演出を生成するボルテージランク</param>
	/// <returns>生成したボルテージランク演出オブジェクト</returns>
	private HpUnityAnimation CreateScoreRankAnimation( HpDef.eVOLTAGE_RANK eRank )
	{
		// The prefab is picked by the rank's integer value, so scoreRankAnimList must follow the
		// order of HpDef.eVOLTAGE_RANK. Each call instantiates a new object under scoreRankParent.
		var classRankEffObj = UnityEngine.Object.Instantiate( scoreRankAnimList[ (int)eRank ] );
		classRankEffObj.transform.SetParent( scoreRankParent );
		classRankEffObj.transform.localScale	= Vector3.one;
		classRankEffObj.transform.localPosition	= Vector3.zero;

		return classRankEffObj;
	}

	/// <summary>
	/// スコアに合わせたボルテージランク情報を返す
	/// </summary>
	/// <param name="sScore">判定スコア</param>
	/// <returns>スコアの値から算出したボルテージランク情報</returns>
	private HpDef.eVOLTAGE_RANK GetScoreRank( int sScore )
	{
		// Thresholds are checked from lowest to highest, and each minimum is inclusive. With
		// minimums of 1000, 2000 and 3000, a score of 999 is B, 1000 is A, 2000 is S and 3000 is
		// SS.
		if( mbrMarathonQuest.rankAMinScore > sScore )
		{
			return HpDef.eVOLTAGE_RANK.B;
		}

		if( mbrMarathonQuest.rankSMinScore > sScore )
		{
			return HpDef.eVOLTAGE_RANK.A;
		}

		if( mbrMarathonQuest.rankSsMinScore > sScore )
		{
			return HpDef.eVOLTAGE_RANK.S;
		}

		return HpDef.eVOLTAGE_RANK.SS;
	}

	/// <summary>
	/// ボイテージ・動員数のカウント演出をスキップする
	/// </summary>
	private void SkipVoltageAndAudienceCountProcess()
	{
		// The skip moves the level counter to its end and then draws every text and gauge straight
		// from the result data, not from the counters.
		mbrMarathonLevelAndExp.Skip();
		gaugeLiveLevel.UpdateGauge( mbrMarathonLevelAndExp.GetLvAndExp().CalcCurrentExpRate() );
		gaugeVoltage.UpdateGauge( (float)mbrStageResult.result.totalScore / mbrMaxVoltageScore );

		textVoltageScore.text = mbrStageResult.result.totalScore.ToString();
		textLiveLevel.text = mbrStageResult.user.marathon.level.ToString();
		// This is the same experience difference that the animated audience count runs to.
		textAudienceNum.text = string.Format( mbrAudienceNumFormat, mbrStageResult.user.marathon.exp - mbrStageBeforeData.exp );

		var bIsLevelUp = ( mbrStageBeforeData.level < mbrStageResult.user.marathon.level );
		// Moving the level-up clip to its length shows its last frame; the icon stays visible only
		// when the result level is above the pre-stage level.
		levelUpEffect[ c_LEVELUP_ANIM_NAME ].time = levelUpEffect.GetClip( c_LEVELUP_ANIM_NAME ).length;
		levelUpIcon.SetActive( bIsLevelUp );
		levelUpGauge.SetActive( false );
	}

	/// <summary>
	/// ランク演出とボーナス演出をスキップする
	/// </summary>
	private void SkipRankAndBonusEffect()
	{
		// There is nothing to skip once completion has been reported.
		if( mbrCurrentState == ePROCESS_STATE.ALL_END )
		{
			return;
		}
		var sScore = mbrStageResult.result.totalScore;
		var eRank = GetScoreRank( sScore );
		// An animation already playing is reused; in any earlier state a new one is created for
		// the final rank, so it still appears when the count is skipped early.
		var classRankAnim = ( mbrCurrentState == ePROCESS_STATE.UPDATE_SCORE_RANK && mbrRankAnim != null ) ? mbrRankAnim : CreateScoreRankAnimation( eRank );
		var sAnimName = classRankAnim.objAnim.clip.name;
		classRankAnim.Reset();
		// After Reset, the clip's time is set to its length so the final frame is shown instead of
		// a replay.
		classRankAnim.objAnim[ sAnimName ].time = classRankAnim.objAnim.GetClip( sAnimName ).length;

		if( eRank == HpDef.eVOLTAGE_RANK.SS )
		{
			bonusGetIcon.gameObject.SetActive( true );
			bonusGetIcon.Reset();
			bonusGetIcon.objAnim[ c_BONUS_ANIM_NAME ].time = bonusGetIcon.objAnim.GetClip( c_BONUS_ANIM_NAME ).length;
		}
		// Moving to WAIT stops Update and makes CbCompltedScoreRankEffect ignore the original
		// animation's end, so completion now comes from the timer.
		mbrCurrentState = ePROCESS_STATE.WAIT;
		HpWait.WaitSeconds( c_EFFECT_SKIP_WAIT_TIME, CbOnCompletedScoreCount );
	}

	/// <summary>
	/// スコアランク演出が終了した時の処理
	/// </summary>
	/// <param name="eRank">ボルテージランク</param>
	private void CbCompltedScoreRankEffect( HpDef.eVOLTAGE_RANK eRank )
	{
		// The callback is ignored unless the rank animation is still being waited on, which is no
		// longer true after a skip.
		if( mbrCurrentState != ePROCESS_STATE.UPDATE_SCORE_RANK )
		{
			return;
		}
		if( eRank == HpDef.eVOLTAGE_RANK.SS )
		{
			// ランクSSの場合のみ報酬獲得演出
			bonusGetIcon.gameObject.SetActive( true );
			// For rank SS, the completion callback runs after the bonus animation.
			bonusGetIcon.Play(()=>{
				CbOnCompletedScoreCount();
			},
			null);
		}
		else
		{
			CbOnCompletedScoreCount();
		}
	}
	
	/// <summary>
	/// スコアカウント終了時の処理
	/// </summary>
	private void CbOnCompletedScoreCount()
	{
		// This guard stops completion being reported twice, since a skipped SS bonus animation and
		// the skip timer can both call here.
		if( mbrCurrentState == ePROCESS_STATE.ALL_END )
		{
			return;
		}
		mbrCurrentState = ePROCESS_STATE.ALL_END;

		if( mbrOnCompleteCount != null )
		{
			mbrOnCompleteCount.Invoke();
		}
	}

	#endregion
}
