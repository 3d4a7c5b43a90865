/*
 * Fills one row of the limit-break confirmation list for a user's card. UpdatItemUi turns a
 * zero-based row index into a break count and decides whether the row lies past the card's
 * maximum. It then reads master data and the user's break logs to set the completion time,
 * gray-out, icon, count text and up to three reward lines. Rows past the maximum reuse the maximum
 * count and match logs where the count stayed unchanged. The private helpers only read data, and
 * UI objects are written only by UpdatItemUi and the two Set…Text methods.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// アイドルの限界突破確認ダイアログのリスト用
/// </summary>
public class HpDialogConfirmLimitBreakListItem : MonoBehaviour
{
	private const int c_MAX_DISPLAY_ITEM = 3;					// 表示する報酬テキストの最大行数
	private const float c_LIMIT_BREAK_ICON_SCALE = 1.3f;		// 生成する限界突破アイコンの拡大率

	public GameObject grayOutImage;							// 限界突破未完了時のグレーアウト用
	public HpSimpleList rewardItemList;						// 報酬テキストのスクロールリスト
	[Header("Completed At")]
	public GameObject completedTimeUiParent;
	public Text completedTimeText;								// 完了日時
	public Text limitBreakTimes;									// 対象突破回数
	[Header("Normal Reward UI")]
	public Transform limitBreakIconparent;
	[Header("Max Over Reward UI")]
	public GameObject maxOverRewardUiParent;

	private void Start()
	{
		ErrorCheckObject();
	}

	/// <summary>
	/// ボタンのUIの表示を更新
	/// </summary>
	public void UpdatItemUi( HpUserCard pUserCard, int sItemIndex )
	{
		HpMasterCard mstCard = HpDef.GetMasterCardByCardID( pUserCard.cardId );

		// Row index 0 shows the first break. For example, with limitBreakingsMaxCount 4, index 4
		// gives limitBreak 5, so isMaxOverData is true.
		int limitBreak = sItemIndex + 1;
		bool isMaxOverData = (limitBreak > mstCard.limitBreakingsMaxCount);

		// The master entry is looked up with the unclamped limitBreak. For over-max rows,
		// GetLimitBreakCount ignores that value and picks the card's over-max entry.
		HpMasterCardLimitBreakingCounts counts = GetLimitBreakCount( pUserCard, limitBreak, isMaxOverData );

		int breakCount = limitBreak;
		maxOverRewardUiParent.SetActive( isMaxOverData );
		if( isMaxOverData ) {
			// Over-max rows display the maximum, so in the example above breakCount becomes 4, and
			// the log search below matches at 4.
			breakCount = mstCard.limitBreakingsMaxCount;
		}
		HpUserLimitBreakingLogs completedLog = FindCompletedLog( pUserCard.limitBreakingLogs, breakCount, isMaxOverData );

		// A row counts as completed only when a matching log exists. Otherwise the time area is
		// hidden and the row is grayed out.
		completedTimeUiParent.SetActive( completedLog != null );
		grayOutImage.SetActive( completedLog == null );

		SetCompletedTimeText( completedLog, isMaxOverData );

		HpLimitBreakIcon icon = HpLimitBreakIcon.Load( limitBreakIconparent );
		// The icon is drawn as completed only when a log was found.
		icon.SetNumber( breakCount, mstCard.limitBreakingsMaxCount, (completedLog != null) );
		icon.SetScale( c_LIMIT_BREAK_ICON_SCALE );
		SetLimitBreakCountText( breakCount, isMaxOverData );

		// The unclamped limitBreak is passed here, so over-max rows get no level-cap line.
		List<string> rewardTextList = CreateRewardTextList( mstCard, counts, limitBreak );
		// At most three reward texts are shown and the rest are dropped. The item count is set
		// before Create, so each created row has a matching text in rewardTextList.
		rewardItemList.itemNum = Mathf.Min( rewardTextList.Count, c_MAX_DISPLAY_ITEM );
		rewardItemList.Create();

		List<HpScrollItem> scrollItemList = rewardItemList.GetListItems();
		for( int i = 0; i < scrollItemList.Count; i++ ) {

			Text itemText = scrollItemList[ i ].GetComponentInChildren<Text>();
			itemText.text = rewardTextList[ i ];
		}
	}

	private void ErrorCheckObject()
	{

	}

	/// <summary>
	/// 完了している突破のログを取得
	/// </summary>
	private HpUserLimitBreakingLogs FindCompletedLog( List<HpUserLimitBreakingLogs> pLimitBreakLogs, int sLimitBreakNum, bool bMaxOverData )
	{
		if( !bMaxOverData ) {
			//--- 通常の報酬表示
			HpUserLimitBreakingLogs log = pLimitBreakLogs.FirstOrDefault( pLog => (pLog.afterCount == sLimitBreakNum) && (pLog.beforeCount != sLimitBreakNum) );
			return log;
		}
		//--- 突破回数オーバー時の表示
		HpUserLimitBreakingLogs overLog = pLimitBreakLogs.LastOrDefault( pLog => (pLog.afterCount == sLimitBreakNum) && (pLog.beforeCount == sLimitBreakNum) );
		return overLog;
	}

	/// <summary>
	/// 報酬の表示物を作成
	/// </summary>
	private List<string> CreateRewardTextList( HpMasterCard pMstCard, HpMasterCardLimitBreakingCounts pLimitBreakCount, int sLimitBreakCount )
	{
		//------ 表示するテキストを見積もって生成する ------

		List<string> listRewardText = new List<string>();

		//--- SPレッスン解放
		if( CheckReleaseCellExists( pMstCard.spLessonId, sLimitBreakCount ) ) {
			string spLessonText = HpLocalizeManager.GetMessage( "confirmlimitbreak/release_splesson_cell" ).message;
			listRewardText.Add( spLessonText );
		}

		//--- レベル上限アップ
		if( sLimitBreakCount <= pMstCard.limitBreakingsMaxCount ) {
			string message = HpLocalizeManager.GetMessage( "confirmlimitbreak/plus_limit_level" ).message;
			// For example, levelMax 40, limitBreakingLevelUp 10 and count 2 give an old cap of 50
			// and a new cap of 60.
			int oldLimit = pMstCard.levelMax + (pMstCard.limitBreakingLevelUp * (sLimitBreakCount - 1));
			int newLimit = pMstCard.levelMax + (pMstCard.limitBreakingLevelUp * sLimitBreakCount);
			message = string.Format( message, oldLimit, newLimit );
			listRewardText.Add( message );
		}

		//--- 追加アイテム
		if( pLimitBreakCount != null ) {
			// One line is added for each master reward row sharing this entry's rewardSetId. A
			// null entry adds no item lines.
			List<HpMasterCardLimitBreakingCountRewards> listReward = CreateRewardList( pLimitBreakCount.rewardSetId );
			for( int i = 0; i < listReward.Count; i++ ) {
				string itemName = HpDef.GetItemName( listReward[ i ].itemId, listReward[ i ].itemType, false, true );

				string rewardText = HpLocalizeManager.GetMessage( "confirmlimitbreak/reward_item" ).message;
				rewardText = string.Format( rewardText, itemName, listReward[ i ].quantity );
				listRewardText.Add( rewardText );
			}
		}
		return listRewardText;
	}

	/// <summary>
	/// 報酬セットIDに関連する報酬リストを取得
	/// </summary>
	private List<HpMasterCardLimitBreakingCountRewards> CreateRewardList( int sRewardSetId )
	{
		List<HpMasterCardLimitBreakingCountRewards> listAllReward = HpMasterManager.GetMasterCardLimitBreakCountReward().Values.ToList();
		// Every call scans the whole reward master.
		List<HpMasterCardLimitBreakingCountRewards> listReward = listAllReward.Where( pReward => pReward.rewardSetId == sRewardSetId ).ToList();
		return listReward;
	}

	/// <summary>
	/// SPレッスンの解放情報が存在しているか確認
	/// </summary>
	private bool CheckReleaseCellExists( int sSpLessonId, int sLimitBreakNum )
	{
		bool releaseCellExists = false;
		// A cell qualifies when it adds a lesson menu and its limit-break condition equals the
		// count. The loop keeps going after a match, and any match makes the result true.
		List<HpMasterSpLessonCells> listCells = HpDef.GetSpLessonCellDictBySpLessonId( sSpLessonId ).Values.ToList();
		for( int i = 0; i < listCells.Count; i++ ) {
			//--- 解放したらSPマスが増えるか
			if( listCells[ i ].spLessonMenuId != 0 ) {
				//--- 解放したマスの条件値が突破回数を満たしているか
				List<HpMasterSpLessonCellCond> listCond = HpDef.FindCellConditionsList( listCells[ i ].conditionSetId );
				// Only the first limit-break condition of each cell is checked.
				HpMasterSpLessonCellCond cond = listCond.FirstOrDefault( pCond => pCond.GetCellConditionsType() == HpDef.eCELL_COND_TYPE.LIMITBREAKING );
				if( (cond != null) && (cond.requiringValue == sLimitBreakNum) ) {
					releaseCellExists = true;
				}
			}
		}
		return releaseCellExists;
	}

	/// <summary>
	/// 突破回数の情報を取得
	/// </summary>
	private HpMasterCardLimitBreakingCounts GetLimitBreakCount( HpUserCard pUsercard, int sLimitBreak, bool bIsOverLimitBerak )
	{
		// For normal rows this returns the first entry for this card whose count equals
		// sLimitBreak. Otherwise it returns the first entry for the card flagged by
		// CheckIsOverMaxLimitBreakCount. Either case gives null when nothing matches.
		if( !bIsOverLimitBerak ) {
			//--- 突破回数の情報を取得
			return HpMasterManager.GetMasterCardLimitBreakCounts().Select( pCount => pCount.Value ).
				Where( pCount => (pCount.cardId == pUsercard.cardId) && (pCount.limitBreakingsCount == sLimitBreak) ).FirstOrDefault();
		}
		//--- 最大値を超えたので、最大値を取得する
		return HpMasterManager.GetMasterCardLimitBreakCounts().Select( pCount => pCount.Value ).
			Where( pCount => (pCount.cardId == pUsercard.cardId) && pCount.CheckIsOverMaxLimitBreakCount() ).FirstOrDefault();
	}

	/// <summary>
	/// 突破数テキストの表示を更新
	/// </summary>
	private void SetLimitBreakCountText( int sLimitBreak, bool bIsOverLimitBreak )
	{
		if( bIsOverLimitBreak ) {
			//--- 突破回数がオーバーした時の処理
			string message = HpLocalizeManager.GetMessage( "confirmlimitbreak/max_over_limitbreak_count" ).message;
			// Shows one more than the maximum, so a maximum of 4 displays 5.
			limitBreakTimes.text = string.Format( message, (sLimitBreak + 1) );

		} else {
			//--- 通常の突破回数表示
			string message = HpLocalizeManager.GetMessage( "confirmlimitbreak/limitbreak_count" ).message;
			limitBreakTimes.text = string.Format( message, sLimitBreak );
		}
	}

	/// <summary>
	/// 完了日時テキストの表示を更新
	/// </summary>
	private void SetCompletedTimeText( HpUserLimitBreakingLogs pCompletedLog, bool bIsOverLimitBreak )
	{
		// With no log the text is left as it was. UpdatItemUi hides its parent in that case.
		if( pCompletedLog != null ) {
			string content = string.Empty;

			//--- 限界突破数で文言を変更する
			if( bIsOverLimitBreak ) {
				//--- 最大突破回数を超えている場合
				content = HpLocalizeManager.GetMessage( "confirmlimitbreak/leatest_update_time" ).message;

			} else {
				//--- 最大突破回数の範囲内の場合
				content = HpLocalizeManager.GetMessage( "confirmlimitbreak/completed_time" ).message;
			}
			// The label is followed by the log's updatedAt Unix time, formatted with the detailed
			// date format.
			completedTimeText.text = content + " : " + HpDef.ConvertUnixTimeToString( pCompletedLog.updatedAt,HpDef.s_DATE_FORMAT_DETAIL );
		}
	}
}
