/*
 * Animates the points earned on a marathon stage result in two segments, first the base points and
 * then the extra (bonus) points, both counted by one shared HpFromToValue that Update advances
 * once per frame through a small state machine. Nothing happens until PlayPointCountProcess is
 * called, because the state starts at WAIT. Each segment is cut at reward thresholds: the counter
 * only runs up to the points still needed for the next reward. When that amount is reached,
 * ReceivedReward parks the state in WAIT, opens a reward dialog, loads the following reward and
 * restarts the counter, and the dialog's close callback resumes the segment. The callback passed
 * in runs once both segments are finished.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 獲得ポイント結果UI
/// </summary>
public class HpMarathonEventStageResultPointUI : MonoBehaviour {
	/// <summary>
	/// 処理状態
	/// </summary>
	private enum ePROCESS_STATE	{
		WAIT,					// 待機
		INIT_REWARD,			// 報酬カウントを初期化する
		COUNT_REWARD,			// 報酬獲得ポイントを加算する
		INIT_BONUS,				// ボーナスカウントを初期化する
		COUNT_BONUS,			// ボーナスポイントを加算する
		ALL_END,				// ポイントカウント終了
	}

	#region member variable

	/// <summary>
	/// Duration handed to the counter for every segment, including each segment restarted after a
	/// reward.
	/// </summary>
	private const float c_COUNTER_DURATION = 2f;

	/// <summary>
	/// 報酬獲得ポイント
	/// </summary>
	public Text		textGetPoint;

	/// <summary>
	/// ボーナス獲得ポイント
	/// </summary>
	public Text		textGetBonusPoint;

	/// <summary>
	/// 合計ポイント
	/// </summary>
	public Text		textTotalPoint;

	/// <summary>
	/// 次の報酬まで必要なポイント
	/// </summary>
	public Text		textNextRewardPoint;

	/// <summary>
	/// 現在加算中の報酬アイコン
	/// </summary>
	public Image	imageIteratingRewardIcon;

	/// <summary>
	/// 次の報酬アイコン
	/// </summary>
	public RectTransform	transformNextRewardIcon;

	/// <summary>
	/// Scale applied to a face icon found inside the loaded reward thumbnail.
	/// </summary>
	private const float c_REWARD_FACE_ICON_SCALE = 0.6f;

	/// <summary>
	/// マラソンリザルトのスコア結果
	/// </summary>
	private HpResponseMarathonEventStageResult	mbrStageResult;

	/// <summary>
	/// 一つ前のマラソン情報
	/// </summary>
	private HpResponseMarathonUserDataDetail	mbrStageBeforeData;

	/// <summary>
	/// 現在処理状態
	/// </summary>
	private ePROCESS_STATE	mbrCurrentState;

	/// <summary>
	/// カウント中の値計算用
	/// </summary>
	private HpFromToValue	mbrValueCounter = new HpFromToValue();

	/// <summary>
	/// 報酬加算によって加算した獲得ポイント
	/// </summary>
	private int	mbrCountedPoint;

	/// <summary>
	/// ユーザが次に獲得する報酬情報
	/// </summary>
	private HpEventNextRewardSet	mbrNextRewardSet;

	/// <summary>
	/// 報酬アイコン
	/// </summary>
	private HpItemThumbnail	mbrItemThumbnail;

	/// <summary>
	/// ポイントカウント終了時のコールバック
	/// </summary>
	private Action			mbrOnCompleteCount;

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
	/// ポイントカウント演出を開始する
	/// </summary>
	public void PlayPointCountProcess( HpResponseMarathonEventStageResult pStageResult, HpResponseMarathonUserDataDetail pStageBeforeData, Action cbOnComplete )
	{
		mbrStageResult		= pStageResult;
		mbrStageBeforeData	= pStageBeforeData;
		mbrOnCompleteCount	= cbOnComplete;

		// The texts and the next-reward icon are set up from the pre-stage total before the state
		// leaves WAIT, so mbrNextRewardSet is ready on the first counting frame.
		InitPointResultUI();

		mbrCurrentState = ePROCESS_STATE.INIT_REWARD;
	}

	/// <summary>
	/// ポイントカウントをスキップする
	/// </summary>
	public void SkipCountProcess()
	{
		// Only the current counter segment is affected and the state machine keeps running, so any
		// remaining reward dialogs and the bonus segment still follow.
		mbrValueCounter.GotoTail();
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
	/// ポイント結果UIを初期化する
	/// </summary>
	private void InitPointResultUI()
	{
		// 次の報酬までに必要なポイントを取得する
		SetNextRewardUi( mbrStageBeforeData.totalPoint );

		// ポイントに関するUIの表示を設定する
		textNextRewardPoint.text	= mbrNextRewardSet.requiringPoint.ToString();
		textGetBonusPoint.text		= 0.ToString();
		textGetPoint.text			= 0.ToString();
		textTotalPoint.text			= 0.ToString();
	}

	/// <summary>
	/// 演出処理を更新する
	/// </summary>
	private void UpdateProcess()
	{
		// WAIT and ALL_END have no case, so nothing advances while a reward dialog is open or
		// after completion.
		switch( mbrCurrentState )
		{
		case ePROCESS_STATE.INIT_REWARD:
			InitReward();
			break;
		case ePROCESS_STATE.COUNT_REWARD:
			ProcessCountReward();
			break;
		case ePROCESS_STATE.INIT_BONUS:
			InitBonus();
			break;
		case ePROCESS_STATE.COUNT_BONUS:
			ProcessCountBonus();
			break;
		}
	}

	/// <summary>
	/// 報酬カウントを初期化する
	/// </summary>
	private void InitReward()
	{
		// mbrCountedPoint holds the points of this segment already turned into rewards, while the
		// counter itself always restarts at 0.
		mbrCountedPoint = 0;
		// The first slice stops at whichever comes first, the whole base point or the next reward.
		// Example: basePoint 80 and requiringPoint 50 give a counter running from 0 to 50.
		var sInitToValue = Mathf.Min(mbrStageResult.result.basePoint, mbrNextRewardSet.requiringPoint);
		InitValueCounter(0, sInitToValue);

		mbrCurrentState = ePROCESS_STATE.COUNT_REWARD;
	}

	/// <summary>
	/// 報酬獲得ポイントのカウント演出
	/// </summary>
	private void ProcessCountReward()
	{
		// 獲得ポイントの加算
		mbrValueCounter.Progress();
		
		// カウンタに関するテキストを設定する
		var sNow		= mbrValueCounter.sNow + mbrCountedPoint;
		// Points remaining to the next reward use only the counter value, because mbrCountedPoint
		// was used up by earlier rewards; the earned-points text adds it back. Example after one
		// 50-point reward: a counter value of 20 shows 70 earned.
		var sNextPoint	= mbrNextRewardSet.requiringPoint - mbrValueCounter.sNow;
		textGetPoint.text		= sNow.ToString();
		textTotalPoint.text		= ( mbrStageBeforeData.totalPoint + sNow ).ToString();
		textNextRewardPoint.text	= sNextPoint.ToString();

		// カウント終了を確認
		if( mbrValueCounter.IsEnd() == false )
		{
			// Once the counter has ended, zero or fewer remaining points means the threshold was
			// hit and ReceivedReward carries on with this segment; otherwise all base points are
			// shown and the bonus segment starts.
			return;
		}

		// 報酬が取得されているか確認する
		if( sNextPoint <= 0 )
		{
			// 現在の報酬を獲得する
			ReceivedReward( ePROCESS_STATE.COUNT_REWARD );
		}
		else
		{
			// ボーナスポイントのカウントを初期化する
			mbrCurrentState = ePROCESS_STATE.INIT_BONUS;
		}
	}

	/// <summary>
	/// ボーナスカウントを初期化する
	/// </summary>
	private void InitBonus()
	{
		// 終了判定
		if( mbrStageResult.result.extraPoint <= 0 )
		{
			// With no extra points, the bonus segment is skipped entirely and the count finishes
			// here.
			CbOnCompletedPointCount();
			return;
		}

		// The bonus segment starts fresh: mbrCountedPoint is cleared and the next reward is looked
		// up again from the pre-stage total plus all base points.
		mbrCountedPoint = 0;

		// ボーナスで次の報酬が入っているかを確認する
		SetNextRewardUi( mbrStageBeforeData.totalPoint + mbrStageResult.result.basePoint );

		// Same split as the base segment: count to the smaller of extraPoint and the points still
		// needed.
		var sInitToValue = Mathf.Min(mbrStageResult.result.extraPoint, mbrNextRewardSet.requiringPoint);
		InitValueCounter(0, sInitToValue);

		mbrCurrentState = ePROCESS_STATE.COUNT_BONUS;
	}

	/// <summary>
	/// ボーナスポイントのカウント演出
	/// </summary>
	private void ProcessCountBonus()
	{
		// ボーナスポイントの加算
		mbrValueCounter.Progress();
		
		// カウンタに関するテキストを設定する
		var sNow		= mbrValueCounter.sNow + mbrCountedPoint;
		var sNextPoint	= mbrNextRewardSet.requiringPoint - mbrValueCounter.sNow;
		textGetBonusPoint.text		= sNow.ToString();
		// basePoint is added because the bonus segment counts only the extra points on top of it.
		textTotalPoint.text			= ( mbrStageBeforeData.totalPoint + mbrStageResult.result.basePoint + sNow ).ToString();
		textNextRewardPoint.text	= sNextPoint.ToString();

		// カウント終了を確認
		if( mbrValueCounter.IsEnd() == false )
		{
			return;
		}

		// 報酬が取得されているか確認する
		if( sNextPoint <= 0 )
		{
			// 現在の報酬を獲得する
			ReceivedReward( ePROCESS_STATE.COUNT_BONUS );
		}
		else
		{
			// Points still remaining means every bonus point is already shown, so the whole count
			// ends.
			CbOnCompletedPointCount();
		}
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
	/// 報酬の表示を取得する
	/// </summary>
	private void SetNextRewardUi( int sCurrentTotalPoint )
	{
		// Finds the next reward for the given total and shows the points it requires; the rest of
		// the method swaps the icon for that reward.
		mbrNextRewardSet		= HpScreenMarathonEvent.FindNextReward( HpScreenMarathonEvent.GetMarathonsId(), sCurrentTotalPoint );
		textNextRewardPoint.text	= mbrNextRewardSet.requiringPoint.ToString();

		// An iterating reward shows the fixed imageIteratingRewardIcon, and any other type shows
		// an item thumbnail under transformNextRewardIcon.
		bool bActiveNormal = mbrNextRewardSet.rewardType != HpDef.eREWARD_TYPE.ITERATING_REWARD;
		transformNextRewardIcon.gameObject.SetActive(		bActiveNormal	);
		imageIteratingRewardIcon.gameObject.SetActive(	!bActiveNormal	);
		
		// 通常報酬のアイコン表示
		if( bActiveNormal )
		{
			// The previous thumbnail is destroyed before the next one is loaded, so at most one
			// stays under the icon parent across rewards.
			if( mbrItemThumbnail != null )
			{
				Destroy( mbrItemThumbnail.gameObject );
			}
			
			// アイテムアイコンを表示する
			mbrItemThumbnail = HpItemThumbnail.Load( transformNextRewardIcon, mbrNextRewardSet.itemId, mbrNextRewardSet.itemType );
			
			// サイズを設定する
			var rtItemThumb = mbrItemThumbnail.GetComponent<RectTransform>();
			// The thumbnail takes the size of its parent container.
			rtItemThumb.sizeDelta = transformNextRewardIcon.sizeDelta;
			
			// 顔アイコンの大きさを調整する
			var classFaceIcon = mbrItemThumbnail.GetComponentInChildren<HpFaceIcon>();
			if( classFaceIcon != null )
			{
				classFaceIcon.SetScale( c_REWARD_FACE_ICON_SCALE );
			}
		}
	}

	/// <summary>
	/// 報酬の受け取り演出を再生する
	/// </summary>
	private void ReceivedReward( ePROCESS_STATE eBeforeState )
	{
		// 報酬取得演出へ移行
		mbrCurrentState = ePROCESS_STATE.WAIT;
		// The reward's required points are banked first, because the totals below build on them.
		// Trace: pre-stage total 100, basePoint 80 and requiringPoint 50 give mbrCountedPoint 50,
		// sTotalPoint 150 and sRestPoint 80.
		mbrCountedPoint += mbrNextRewardSet.requiringPoint;

		// 報酬情報のダイアログを表示
		// 残りポイントと報酬アイコンはここで切り替える
		var sTotalPoint = mbrStageBeforeData.totalPoint + mbrCountedPoint;
		var sRestPoint	= mbrStageResult.result.basePoint;
		// In the bonus segment the total must also include all base points, and the points left to
		// count are the extra points.
		if( eBeforeState == ePROCESS_STATE.COUNT_BONUS )
		{
			sTotalPoint += mbrStageResult.result.basePoint;
			sRestPoint	= mbrStageResult.result.extraPoint;
		}

		// 表示データ作成
		var rewarddata = CreateRewardDialogData();

		// 報酬取得ダイアログ表示
		var enMajor = HpDef.SearchItemMajorTypeEnum( rewarddata.itemType );
		// The dialog depends on the reward's major item type: songs and cards each get their own
		// presentation, and every other type gets the single-reward dialog.
		if( enMajor == HpDef.eMAJOR_ITEM.SONG )
		{
			// 楽曲解放報酬
			HpDialogReleaseSong.SetInputParam( rewarddata.itemId, ()=>{
				// Each close callback only restores the counting state it came from. The counter
				// was already re-initialised below while the state was WAIT, so counting resumes
				// with the next slice.
				mbrCurrentState = eBeforeState;
			} );
			
			HpUIManager.ReqDialog( HpDef.eDIALOGPATHTYPE.RELEASE_SONG );
		}
		else if( enMajor == HpDef.eMAJOR_ITEM.CARD )
		{
			// アイドルスカウト報酬
			HpRewardIdolScout.Load( transform, rewarddata.itemId, ()=>{
				mbrCurrentState = eBeforeState;
			} );
		}
		else
		{
			// 通常報酬
			HpDialogRewardSingle.SetInputParam( rewarddata.itemId, rewarddata.itemType, rewarddata.quantity, ()=>{
				mbrCurrentState = eBeforeState;
			} );
			
			HpUIManager.ReqDialog( HpDef.eDIALOGPATHTYPE.REWARD_SINGLE );
		}

		// 次の報酬を設定する
		SetNextRewardUi( sTotalPoint );

		// 現在ポイントのカウンター更新
		var sNextInitTo = Mathf.Min(mbrNextRewardSet.requiringPoint, ( sRestPoint - mbrCountedPoint ));
		InitValueCounter(0, sNextInitTo);
	}

	/// <summary>
	/// 報酬取得演出で必要なデータを作成して返す
	/// </summary>
	/// <returns>報酬データ</returns>
	private HpEventNextRewardSet CreateRewardDialogData()
	{
		if( mbrNextRewardSet.rewardType == HpDef.eREWARD_TYPE.ITERATING_REWARD )
		{
			// Iterating rewards are taken from the front of the user's list in the stage result,
			// and each call removes the entry it used, so repeated rewards are shown in list
			// order.
			var listIteRewardId = mbrStageResult.user.marathon.iteratingPointRewards;
			
			// データ内容を取得してからリストから要素を除去する
			var data = HpScreenMarathonEvent.FindIteratingPointReward( listIteRewardId[ 0 ].pointId, listIteRewardId[ 0 ].rewardId );
			listIteRewardId.RemoveAt( 0 );
			
			return data;
		}
		else
		{
			return mbrNextRewardSet;
		}
	}

	/// <summary>
	/// ポイントカウント終了時の処理
	/// </summary>
	private void CbOnCompletedPointCount()
	{
		// ALL_END has no Update case, so the state machine stops here.
		mbrCurrentState = ePROCESS_STATE.ALL_END;

		if( mbrOnCompleteCount != null )
		{
			mbrOnCompleteCount.Invoke();
		}
	}

	#endregion
}
