/*
 * Shows the player's marathon event decks as a scrolling list, along with the shown deck's total,
 * vocal, dance and visual points, and starts the chosen quest with that deck. The shown deck index
 * is kept in mbrSelectUnitIndex. Unit buttons, the left and right cursors and horizontal swipes
 * all move it through UpdateDisplayedUnit, which keeps the buttons, list scroll and texts in step.
 * Quest data comes in through the static SetSelectQuestData before the start button is pressed,
 * and it is cleared when the screen is destroyed.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;

public class HpScreenMarathonConfirmPrepare : MonoBehaviour
{
	public HpSwitchListItem	switchListItem;

	[ Header( "Event Unit Info UI" )]
	public Text unitNameText;
	public Text totalParamText;
	public Text vocalPointText;
	public Text dancePointText;
	public Text visualPointText;

	public HpInertList unitInertList;
	public HpButtonEX rightCursorButton;
	public HpButtonEX leftCursorButton;
	public HpButtonEX deckEditButton;
	public HpButtonEX performanceButton;
	[ Header( "Swipe Param" )]
	public float swipeDistance = 0.01f;

	[ Header( "Select Unit Button" )]
	public HpButtonEX[] selectUnitButtonArray;

	[ Header( "Footer Button" )]
	public HpButtonEX startProduceButton;

	/// <summary>
	/// Index into the user's marathonDecks list of the deck now shown; UpdateDisplayedUnit also
	/// compares against it to pick the scroll direction.
	/// </summary>
	private int mbrSelectUnitIndex;
	private static HpMasterMarathonQuest s_SelectQuestData = null;
	/// <summary>
	/// Set on mouse press only when the press lands inside the list's scrollable area, and cleared
	/// on release, so swipes that begin elsewhere are ignored.
	/// </summary>
	private bool mbrIsMouseInScrorableArea;

	public void OnDestroy()
	{
		// Clears the static quest data so a later instance does not pick it up.
		s_SelectQuestData = null;
	}

	public void Start()
	{
		ErrorCheckObject();
		SetButtonCallback();
		// The deck edit input mode is set to event before the unit index is read from the same
		// class.
		HpScreenDeckEdit.SetInputParam( HpScreenDeckEdit.eSCREEN_MODE.EVENT );
		mbrSelectUnitIndex = HpScreenDeckEdit.GetUnitIndex();
		CreateUnitInertList();

		// Runs each time this screen is switched back in, so the index is read again and the list
		// is rebuilt for the current decks.
		switchListItem.OnSwitchInStart = () => {
			mbrSelectUnitIndex = HpScreenDeckEdit.GetUnitIndex();
			CreateUnitInertList();
		};
	}

	private void Update()
	{
		CheckSwipe();
	}

	public static void SetSelectQuestData( HpMasterMarathonQuest pQuestData )
	{
		s_SelectQuestData = pQuestData;
	}

	// 初期化失敗時のエラーチェック
	private void ErrorCheckObject()
	{
	}

	private void SetButtonCallback()
	{
		deckEditButton.OnClickUp( CbPressDeckEditButton );
		startProduceButton.OnClickUp( CbPressStartProduceButton );
		performanceButton.OnClickUp( CbPressPerformanceButton );
		rightCursorButton.OnClickUp( CbPressRightCursorButton );
		leftCursorButton.OnClickUp( CbPressLeftCursorButton );
		for ( int n = 0; n < selectUnitButtonArray.Length; n++ ) {
			// A fresh copy of n is captured for each button, because the lambda would otherwise
			// see the shared loop variable, which equals Length once the loop ends.
			int sButtonIndex = n;
			selectUnitButtonArray[ n ].OnClickUp( () => {
				// Clicks are ignored while the list is still animating, the same as for the cursor
				// buttons.
				if ( unitInertList.IsTweening() ) {
					return;
				}
				UpdateDisplayedUnit( sButtonIndex );
			} );
		}
	}

	/// <summary>
	/// スワイプ判定
	/// </summary>
	private void CheckSwipe()
	{
		Vector3 vec = HpUIManager.GetMouseSwipeVector();
		// The swipe test runs before this frame's press check, so it uses the scrollable-area flag
		// set by an earlier press.
		if ( Mathf.Abs( vec.x ) >= swipeDistance ) {
			if ( !mbrIsMouseInScrorableArea ) {
				return;
			}

			if ( HpUIManager.IsDialogExistOnScreen() ) {
				return;
			}

			// A positive x swipe moves to the previous deck and a negative one to the next, and
			// both wrap at the ends.
			if ( vec.x > 0.0f ) {
				CbPressLeftCursorButton();
			} else {
				CbPressRightCursorButton();
			}
		}

		if ( Input.GetMouseButtonDown( 0 ) ) {
			mbrIsMouseInScrorableArea = unitInertList.IsMouseInsideScrollableArea( HpUIManager.GetMainCanvas() );
		} else if ( Input.GetMouseButtonUp( 0 ) ) {
			mbrIsMouseInScrorableArea = false;
		}
	}

	/// <summary>
	/// 表示するユニットを指定するボタンのUI更新
	/// </summary>
	/// <param name="sIndex"></param>
	private void UpdateDisplayedUnit( int sIndex )
	{
		for ( int n = 0; n < selectUnitButtonArray.Length; n++ ) {
			selectUnitButtonArray[ n ].SwitchToggle( n == sIndex );
		}

		// The direction flag must be computed before mbrSelectUnitIndex is overwritten: going from
		// 2 to 0 passes false, and showing the same index again, as CreateUnitInertList does,
		// passes true.
		unitInertList.GoToIndex( sIndex >= mbrSelectUnitIndex, sIndex );
		UpdateUnitInfoUi( sIndex );

		mbrSelectUnitIndex = sIndex;
	}

	/// <summary>
	/// ユニット情報のUI更新
	/// </summary>
	private void UpdateUnitInfoUi( int sIndex )
	{
		List<HpUserDeck> userDecks = HpUserData.GetUserDecks().marathonDecks;
		HpUserDeck userDeck = userDecks[ sIndex ];
		HpDeckParam totalParam = HpScreenMarathonEvent.GetDeckTotalParam( userDeck );
		unitNameText.text = userDeck.name;
		totalParamText.text = totalParam.GetTotalAllParam().ToString();
		vocalPointText.text = totalParam.vocalPoint.ToString();
		dancePointText.text = totalParam.dancePoint.ToString();
		visualPointText.text = totalParam.visualPoint.ToString();
	}

	/// <summary>
	/// 製作ユニットインタートリスト作成
	/// </summary>
	private void CreateUnitInertList()
	{
		// The item count is set before Create so the list is sized to the current number of decks,
		// and then the stored index is shown.
		unitInertList.itemNum = HpUserData.GetUserDecks().marathonDecks.Count;
		unitInertList.Create( mbrSelectUnitIndex );
		UpdateDisplayedUnit( mbrSelectUnitIndex );
	}

	private void CbPressDeckEditButton()
	{
		HpScreenDeckEdit.SetCurrentUnitIndex( HpScreenDeckEdit.eSCREEN_MODE.EVENT, mbrSelectUnitIndex );
		HpScreenDeckEdit.SetProducingDeckId( false, 0, null );
		HpScreenDeckEdit.SetInputParam( HpScreenDeckEdit.eSCREEN_MODE.EVENT, HpDef.eSCREENPATHTYPE.MARATHON_EPISODE_SELECT );
		switchListItem.SwitchScreen();
	}

	private void CbPressStartProduceButton()
	{
		int nowAp = HpUserData.GetUserDataCommon().ap;
		// With too little AP, the recovery dialog opens and nothing is spent.
		if ( nowAp < s_SelectQuestData.ap ) {
			HpDialogStaminaLpRecovery.SetRecoveryType( HpDef.eRECOVERY_TYPE.STAMINA );
			HpUIManager.ReqDialog( HpDef.eDIALOGPATHTYPE.STAMINA_LP_RECOVERY );
			return;
		}

		ulong deckId = HpUserData.GetUserDecks().marathonDecks[ mbrSelectUnitIndex ].id;
		// Builds marathon quest info from the event id and quest key, then input params with the
		// shown deck's id. AP is subtracted locally only inside the callback given to
		// PrepareCharageki, just before the work screen is requested.
		HpWorkPartQuestInfo partInfo = HpWorkPartQuestInfo.CreateEventQuestInfo( HpDef.eQUEST_TYPE.MARATHON, HpScreenMarathonEvent.GetMarathonsId(), ( int )s_SelectQuestData.keyId );
		HpWorkPartInputParam param = HpWorkPartInputParam.Create( partInfo, deckId );
		// ユニットインデックスを保存しておく
		HpScreenDeckEdit.SetCurrentUnitIndex( HpScreenDeckEdit.eSCREEN_MODE.EVENT, mbrSelectUnitIndex );

		HpScreenWorkGroup.UpdateQuestParam( param );

		// 今回プレイしたドラマがすでに配布済みかどうか
		bool isNewDrama = false;
		if ( param.charagekiParam != null ) {
			// The newness result is written back into the charageki parameters, and it also
			// decides whether voice is played.
			isNewDrama = HpScreenMarathonEpisodeSelectGroup.I.CheckIsNewDrama( param.charagekiParam.dramaId );
			param.charagekiParam.isNewCharageki = isNewDrama;
		}

		// ローディングに表示するTipsを変更
		HpScreenLoadingProduce.SetInstanceTipsType( HpDef.eLOADING_TIPS_TYPE.MARATHON_EVENT );
		// 再生するキャラ劇があるか、新規の劇か、ボイスがあるか
		bool isPlayVoice = ( param.charagekiParam != null )
			&& isNewDrama
			&& param.charagekiParam.hasVoice;

		// 再生準備、再生処理、後処理をまとめたものをコールしてもらう
		HpScreenCharageki.PrepareCharageki( param.charagekiParam, isPlayVoice, () => {
			// スタミナを消費する
			HpUserData.GetUserDataCommon().ap -= s_SelectQuestData.ap;

			// 再生が終わったら次の画面へ
			HpUIManager.ReqScreen( HpDef.eSCREENPATHTYPE.WORK, HpLoadingManager.eLOADTYPE.SCREEN_PRODUCE);
		} );
	}

	private void CbPressPerformanceButton()
	{
		HpUserDeck deck = HpUserData.GetUserDecks().marathonDecks[ mbrSelectUnitIndex ];
		HpDialogPerformanceList.SetDeckDara( deck );
		HpUIManager.ReqDialog( HpDef.eDIALOGPATHTYPE.PERFORMANCE_LIST );
	}

	private void CbPressRightCursorButton()
	{
		if ( unitInertList.IsTweening() ) {
			return;
		}

		// Wraps to the first deck: with four decks, pressing right on index 3 gives 4, which
		// resets to 0. UpdateDisplayedUnit then sees 0 below 3 and passes false as its direction
		// flag.
		int targetIndex = mbrSelectUnitIndex + 1;
		if ( targetIndex >= HpUserData.GetUserDecks().marathonDecks.Count ) {
			targetIndex = 0;
		}

		UpdateDisplayedUnit( targetIndex );
	}

	private void CbPressLeftCursorButton()
	{
		if ( unitInertList.IsTweening() ) {
			return;
		}

		// Wraps to the last deck: with four decks, pressing left on index 0 gives -1, which
		// becomes 3.
		int targetIndex = mbrSelectUnitIndex - 1;
		if ( targetIndex < 0 ) {
			targetIndex = HpUserData.GetUserDecks().marathonDecks.Count - 1;
		}

		UpdateDisplayedUnit( targetIndex );
	}

}
