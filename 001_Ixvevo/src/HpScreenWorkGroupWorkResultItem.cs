/*
 * Drives one row of a work-group result screen: it shows an idol's card and names, then plays a
 * motivation gauge fill, a performance-up effect whose size depends on the idol's motivation, and
 * a bond icon animation. Initialize runs once per row, fetching the idol model and a shared gauge
 * from HpScreenWorkGroup.I by row index and creating the effect objects. SetUp then moves the
 * gauge into this row, loads its values and clears the progress flags before each playback. An
 * outside driver calls MainUpdate each frame, starts each effect through the Play methods and
 * polls the GetHas flags, which the effects set through completion callbacks.
 */
using UnityEngine;
using UnityEngine.UI;

public class HpScreenWorkGroupWorkResultItem : MonoBehaviour
{
    /// <summary>
    /// Passed to GetSplitNames as the length limit when the card name is split for display.
    /// </summary>
    private const int				c_MAX_CARD_NAME_LENGTH		= 12;		// カード名の最大文字数。

	[SerializeField]
	private GameObject				gameObjectMotivationGaugeParent;		// モチベーションゲージを格納する。
	[SerializeField]
	private GameObject				gameObjectFaceIconParent;		// フェイスアイコンを格納する。
	[SerializeField]
	private GameObject				gameObjectKizunaIconParent;		// 絆アイコンを格納する。
	[SerializeField]
	private GameObject				gameObjectPeformanceUpParent;		// パフォーマンスUPを格納する。

	[SerializeField]
	private GameObject				prefabPerformanceUpHigh;		// 大UP演出アニメーション。
	[SerializeField]
	private GameObject				prefabPerformanceUpMiddle;		// 中UP演出アニメーション。
	[SerializeField]
	private GameObject				prefabPerformanceUpLow;		// 小UP演出アニメーション。
	[SerializeField]
	private GameObject				prefabKizunaIcon;		// 絆アニメーション。

	[SerializeField]
	private int						thresholdMiddle = 50;		// パフォーマンスUPの中の閾値。
	[SerializeField]
	private float					timeMotivaionUp = 0.1f;		// １ポイント当たりの演出時間。

	[SerializeField]
	private Text					textCardName;		// カード名。
	[SerializeField]
	private Text					textCharaName;		// キャラ名。
	[SerializeField]
	private Text					textCharaNameRoman;		// キャラ名（ローマ字）。

    private HpWorkPartIdolModel     mbrIdolModel;       // アイドルのプレイモデル。
	private HpMotivationGauge		mbrMotivationGauge;		// モチベーションゲージ。
	private HpFaceIcon				mbrFaceIcon;		// フェイスアイコン。
	private HpUnityAnimation		mbrKizunaIcon;		// 絆アイコン。
	private HpPerformanceUp			mbrPerformanceUpHigh;		// 大パフォーマンスUP。
	private HpPerformanceUp			mbrPerformanceUpMiddle;		// 中パフォーマンスUP。
	private HpPerformanceUp			mbrPerformanceUpLow;		// 小パフォーマンスUP。
	/// <summary>
	/// Used only in Initialize to look up this row's idol model and gauge from HpScreenWorkGroup.I.
	/// </summary>
	private int						mbrIndex;		// 何列目か。

	// 進捗。
	private bool					mbrHasStartedMotivaionUp;		// モチベーションアップを開始したか。
	private bool					mbrHasStartedPerformanceUp;		// パフォーマンスアップを開始したか。
	private bool					mbrHasFinishedMotivationUp;		// モチベーションアップ終了したか。
	private bool					mbrHasFinishedPerformanceUp;		// パフォーマンスアップを終了したか。
	private bool					mbrHasFinishedKizunaEffect;		// 絆演出を終了したか。

	//! 初期化。
	public void Initialize( int sIndex )
	{
		mbrIndex			= sIndex;
		mbrIdolModel		= HpScreenWorkGroup.I.GetIdolModel( mbrIndex );
		// The gauge is owned by the screen, not created here, and is only moved under this row in
		// SetUp.
		mbrMotivationGauge  = HpScreenWorkGroup.I.GetMotivationGauge( mbrIndex );

		// フェイスアイコン。
		mbrFaceIcon			= HpFaceIcon.LoadFaceIconL( gameObjectFaceIconParent.transform );
		mbrFaceIcon.SetCardData( mbrIdolModel.GetUserCard(), false, false, null );
		mbrFaceIcon.SetBadge( false, 0 );
		mbrFaceIcon.SetClickUpSoundON( false );
		mbrFaceIcon.SetKizunaButtonActive( false );
		mbrFaceIcon.SetSelected( false );

		// 絆アイコン。
	    var objKizunaIcon	= Instantiate( prefabKizunaIcon );
		mbrKizunaIcon		= objKizunaIcon.GetComponent<HpUnityAnimation>();
		mbrKizunaIcon.transform.SetParent( gameObjectKizunaIconParent.transform, false );
		mbrKizunaIcon.gameObject.SetActive( false );

		// 演出用のパフォーマンスUP３種類。演出待ちの処理を作るので、「ContentParent」を使わない。
		var objHigh			= Instantiate( prefabPerformanceUpHigh );
		mbrPerformanceUpHigh	= objHigh.GetComponent<HpPerformanceUp>();
		mbrPerformanceUpHigh.transform.SetParent( gameObjectPeformanceUpParent.transform, false );
		mbrPerformanceUpHigh.gameObject.SetActive( false );

		var objMiddle		= Instantiate( prefabPerformanceUpMiddle );
		mbrPerformanceUpMiddle	= objMiddle.GetComponent<HpPerformanceUp>();
		mbrPerformanceUpMiddle.transform.SetParent( gameObjectPeformanceUpParent.transform, false );
		mbrPerformanceUpMiddle.gameObject.SetActive( false );

		var objLow			= Instantiate( prefabPerformanceUpLow );
		mbrPerformanceUpLow	= objLow.GetComponent<HpPerformanceUp>();
		mbrPerformanceUpLow.transform.SetParent( gameObjectPeformanceUpParent.transform, false );
		mbrPerformanceUpLow.gameObject.SetActive( false );

        // アイドル名セット.
        SetIdolName();
    }

	//! 動作前の事前セットアップ。
	public void SetUp()
	{
		// Passing false to SetParent keeps the gauge's local position and scale relative to its
		// new parent.
		mbrMotivationGauge.transform.SetParent( gameObjectMotivationGaugeParent.transform, false );
		mbrMotivationGauge.SetCurrentMotivation( mbrIdolModel.GetMotivation() );
		mbrMotivationGauge.SetFeatureMotivation( mbrIdolModel.GetMotivationNext() );
		mbrMotivationGauge.gameObject.SetActive( true );
		// Passes the per-point time into the gauge in ENDING mode; the gauge runs the fill from
		// these values itself.
		mbrMotivationGauge.SetUp( HpMotivationGauge.eMODE.ENDING, timeMotivaionUp );

		mbrKizunaIcon.gameObject.SetActive( false );

		// パフォーマンスアップ演出を事前に選ぶ。
		var motivation	= mbrIdolModel.GetMotivation();
		// Same branch test as PlayPerformanceUp, so the effect that later plays already holds the
		// value. The high effect receives no value.
		if( !motivation.IsMax() ) {
			var value		= motivation.Get( true );
			if( value >= thresholdMiddle ) {
				mbrPerformanceUpMiddle.SetPerformanceValue( value );
			} else {
				mbrPerformanceUpLow.SetPerformanceValue( value );
			}
		}

		// Hides every effect again so none left over from an earlier playback stays visible.
		mbrPerformanceUpHigh.gameObject.SetActive( false );
		mbrPerformanceUpMiddle.gameObject.SetActive( false );
		mbrPerformanceUpLow.gameObject.SetActive( false );

		// 進捗。
		mbrHasStartedMotivaionUp		= false;
		mbrHasStartedPerformanceUp		= false;
		mbrHasFinishedMotivationUp		= false;
		mbrHasFinishedPerformanceUp		= false;
		mbrHasFinishedKizunaEffect		= false;
	}

	//! フレーム更新。
	public void MainUpdate()
	{
		// Once the gauge reports its end, it is no longer updated. The finished flag is set only
		// after a play has begun, so a gauge that is already at its end beforehand does not count
		// as finished.
		if( mbrMotivationGauge.IsEnd() ) {
			// ゲージが終わった瞬間に進捗を終了に変える。
			if( mbrHasStartedMotivaionUp ) {
				mbrHasFinishedMotivationUp	= true;
			}
			return;
		}

		mbrMotivationGauge.MainUpdate();
	}

	// モチベーションアップ演出終了したか。
	public bool GetHasFinishedMotivationUp()
	{
		return mbrHasFinishedMotivationUp;
	}

	// 絆演出終了したか。
	public bool GetHasFinishedKizunaEffect()
	{
		return mbrHasFinishedKizunaEffect;
	}

	// パフォーマンスアップ演出が終了したか。
	public bool GetHasFinishedPerformanceUp()
	{
		return mbrHasFinishedPerformanceUp;
	}

	// パフォーマンスアップを開始したか。
	public bool GetHasStartedPerformanceUp()
	{
		return mbrHasStartedPerformanceUp;
	}

	// モチベーションアップ演出開始。
    public void PlayMotivaionUp( bool bSoundOn )
    {
		// Sets the sound before Play, so it takes effect for this run.
		mbrMotivationGauge.SetSound( bSoundOn );
		mbrMotivationGauge.Play();
		mbrHasStartedMotivaionUp		= true;
    }

	// モチベーション演出終了。
	public void FinishMotivationUp()
	{
		// ゲージの値を確実に上げる。
		mbrMotivationGauge.SetCurrentMotivation( mbrIdolModel.GetMotivation() );
		mbrHasStartedMotivaionUp		= true;
		mbrHasFinishedMotivationUp		= true;
	}

	//! パフォーマンスアップ演出開始。
	public void PlayPerformanceUp( bool bSoundOn )
	{
		var motivation	= mbrIdolModel.GetMotivation();
		if( motivation.IsMax() ) {
			mbrPerformanceUpHigh.gameObject.SetActive( true );
			mbrPerformanceUpHigh.Play( bSoundOn, FinishPerformanceUp );

		} else {
			var value		= motivation.Get( true );
			if( value >= thresholdMiddle ) {
				mbrPerformanceUpMiddle.gameObject.SetActive( true );
				mbrPerformanceUpMiddle.Play( bSoundOn, FinishPerformanceUp );

			} else {
				mbrPerformanceUpLow.gameObject.SetActive( true );
				mbrPerformanceUpLow.Play( bSoundOn, FinishPerformanceUp );
			}
		}

		// Set at once, whereas the finished flag waits for the effect's callback to
		// FinishPerformanceUp.
		mbrHasStartedPerformanceUp		= true;
	}

	//! 絆アイコン演出開始。
	public void PlayKizunaIcon()
	{
		mbrKizunaIcon.gameObject.SetActive( true );
		mbrKizunaIcon.Reset();
		// The finished flag is set only when the animation calls FinishKizunaEffect. SetUp clears
		// it for the next playback.
		mbrKizunaIcon.Play( FinishKizunaEffect, null );
	}

	//! カード名、キャラ名、キャラ名（ローマ字）のセット.
	private void SetIdolName()
	{
		// The first element is shown as the card name and the second as the character name. The
		// user card's isChanged flag is passed through to the split.
		string[] split	= mbrIdolModel.GetMstCard().GetSplitNames( c_MAX_CARD_NAME_LENGTH, mbrIdolModel.GetUserCard().isChanged );
		textCardName.text		= split[ 0 ];
		textCharaName.text		= split[ 1 ];
		textCharaNameRoman.text	= mbrIdolModel.GetMstChara().nameRoman;
	}

	//! パフォーマンスアップ演出終了通知（処理を軽くするための通知）
	private void FinishPerformanceUp()
	{
		// Completion callback handed to whichever performance-up effect PlayPerformanceUp started.
		mbrHasFinishedPerformanceUp		= true;
	}

	//! 絆ボーナス演出終了。
	private void FinishKizunaEffect()
	{
		mbrHasFinishedKizunaEffect		= true;
	}
}
