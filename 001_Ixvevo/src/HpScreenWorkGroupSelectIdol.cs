/*
 * Runs the idol selection screen. Initialize builds one item per list entry plus a cut-in, a
 * calendar icon and an optional appeal-time window, and wires the menu and tips buttons. SetUp
 * marks kizuna icons, gives the cut-in the first SPECIAL idol, and schedules the calendar and
 * feeling animations on timers. A clicked item calls SelectIdol through the static I, which acts
 * only in WAIT_SELECT_IDOL. A SPECIAL idol plays the cut-in, which MainUpdate polls until it
 * finishes. Any other idol goes straight to the work selection screen.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class HpScreenWorkGroupSelectIdol : HpScreenWorkGroupBase
{
	/// <summary>
	/// Set in Initialize and cleared in OnDestroy; clicked items reach the screen through it.
	/// </summary>
	public static HpScreenWorkGroupSelectIdol I		= null;

	/// <summary>
	/// SetUp enters WAIT_SELECT_IDOL, SelectIdol moves to ANIM_CUTIN or END, and ProcessAnimCutIn
	/// leaves the cut-in with END.
	/// </summary>
	private enum eSTATE
	{
		ANIM_SLIDE_IN,
		WAIT_SELECT_IDOL,
		ANIM_CUTIN,
		END
	}

	[SerializeField]
	private GameObject						prefabCutIn;
	[SerializeField]
	private GameObject						prefabCalendar;
	[SerializeField]
	private GameObject						gameObjectCutInParent;
	[SerializeField]
	private GameObject						gameObjectCalenderParent;
	[SerializeField]
	private HpCenteredList					idolList;
	[SerializeField]
	private HpButtonEX						buttonMenu;
	[SerializeField]
	private HpButtonEX						buttonTips;
	[SerializeField]
	private HpUnityAnimation				animDesc;
	[SerializeField]
	private HpScreenTutorialSelectIdol		tutorialManager;		// チュートリアル.

	[SerializeField]
	private float							waitTimeForCalendar;
	[SerializeField]
	private float							waitTimeForSlideIn;
	[SerializeField]
	private float							waitTimeForInterval;
	[SerializeField]
	private float							waitTimeForDesc;
	[SerializeField]
	private float							waitTimeForFeeling;

	private HpScreenWorkGroupSelectIdolItem[]	mbrIdolItems	= null;
	private HpWorkPartInputParam				mbrInputParam	= null;
	private HpWorkPartIdolModel[]				mbrIdolModels	= null;
	private HpWorkPartKizunaModels				mbrKizunaModels	= null;
	private HpWorkPartLogic						mbrLogic		= null;
	private HpRequestingIdolCutIn				mbrCutIn		= null;
	private HpCalendarIcon						mbrCalendar		= null;
	private HpAppealTimeWindow					mbrAppealTimeWindow	= null;

	/// <summary>
	/// Starts at END, so SelectIdol ignores any click that arrives before SetUp.
	/// </summary>
	private eSTATE	mbrState	= eSTATE.END;

	private void OnDestroy()
	{
		I	= null;
		// Delayed callbacks scheduled here use this screen's fields, so pending waits are stopped,
		// but only while the wait manager still exists.
		if( HpWait.I != null )
		{
			HpWait.StopAll();
		}
	}

	public override void Initialize()
	{
		base.Initialize();
		
		// Assigned before the items are created, because item clicks call back through I.
		I	= this;
		
		ErrorCheck();

		mbrInputParam	= HpScreenWorkGroup.I.GetWorkParam();

		mbrIdolModels	= HpScreenWorkGroup.I.GetIdolModels();
		mbrKizunaModels	= HpScreenWorkGroup.I.GetKizunaModels();

		HpDef.eQUEST_TYPE eQuestType	= mbrInputParam.MakeQuestInfo().GetQuestType();

		mbrLogic		= HpScreenWorkGroup.I.GetLogic();

		//-------------------------------------------

		// リストアイテム作成..
		idolList.Create();

		// アイドルのアイテムスクリプト格納..
		List<HpScrollItem> pList = idolList.GetListItems();
		mbrIdolItems	= new HpScreenWorkGroupSelectIdolItem[pList.Count];
		// The index passed to each item pairs item i with idol model i, so SetUp can walk
		// mbrIdolItems and mbrIdolModels with the same index.
		for( int i = 0; i < pList.Count; i++ )
		{
			// アイドルのアイテムスクリプト格納..
			mbrIdolItems[i]	= pList[i].gameObject.GetComponent<HpScreenWorkGroupSelectIdolItem>();
			mbrIdolItems[i].Initialize( i );
			
			//チュートリアル中ならば、センターへ持っていくアイドルのボタンオブジェクトを渡す
			if( HpTutorialManager.IsInTutorial() == true && i == 2)
			{
				tutorialManager.SetCenterIdolButton( mbrIdolItems[i].GetSelectButton() );
			}
		}
		
		//-------------------------------------------

		GameObject pCutInObj	= GameObject.Instantiate( prefabCutIn ) as GameObject;
		mbrCutIn		= pCutInObj.GetComponent<HpRequestingIdolCutIn>();
		mbrCutIn.Initialize();
		pCutInObj.transform.SetParent( gameObjectCutInParent.transform, false );
		// The cut-in stays hidden until SelectIdol activates it for a SPECIAL idol.
		pCutInObj.SetActive( false );
		
		//-------------------------------------------

		GameObject pCalender	= GameObject.Instantiate( prefabCalendar ) as GameObject;
		mbrCalendar				= pCalender.GetComponent<HpCalendarIcon>();
		mbrCalendar.Initialize();
		pCalender.transform.SetParent( gameObjectCalenderParent.transform, false );

		//-------------------------------------------

		mbrAppealTimeWindow	= eQuestType.LoadAppealTimeWindow( this.transform );
		if( mbrAppealTimeWindow != null ){
			// Auto-destroy is turned off so the window remains available to be hidden and shown
			// again on each SetUp.
			mbrAppealTimeWindow.SetAutoDestory( false );
			mbrAppealTimeWindow.HideSelf();
		}

		//-------------------------------------------

		buttonMenu.OnClickUp
		(
			delegate(){
				HpUIManager.ReqDialog( HpDef.eDIALOGPATHTYPE.WORK_MENU );
			}
		);

		buttonTips.OnClickUp
		(
			delegate(){
				// The loading indicator shown here is hidden in CbGetDialogImageDescription when
				// the description list arrives.
				HpLoadingManager.ShowLoading( HpLoadingManager.eLOADTYPE.DIALOG );
				HpWorkPartQuestInfo pQuest	= mbrInputParam.MakeQuestInfo();
				// Event quests also pass their event id when building the description list.
				if( mbrInputParam.IsEvent() ){
					HpDescriptionSet.CreateList( eQuestType.GetDescriptionType(), pQuest.GetEventId(), CbGetDialogImageDescription );
				}else{
					HpDescriptionSet.CreateList( eQuestType.GetDescriptionType(), CbGetDialogImageDescription );
				}
			}
		);

		//-------------------------------------------
	}

	public override void SetUp()
	{
		mbrState	= eSTATE.WAIT_SELECT_IDOL;

		//-------------------------------------------

		HpWorkPartKizunaModel pModel			= mbrKizunaModels.FindKizunaPerformance();
		HpWorkPartIdolModel pExistenceKizunaIdol1	= null;
		HpWorkPartIdolModel pExistenceKizunaIdol2	= null;

		if( pModel != null ){
			pExistenceKizunaIdol1	= pModel.GetIdolModel1();
			pExistenceKizunaIdol2	= pModel.GetIdolModel2();
		}

		// アイテムの初期化..
		for( int i = 0; i < mbrIdolItems.Length; i++ )
		{
			//マスターから絆レアを指定して活動実行可能かどうか
			bool bActiveKizunaIcon	= false;

			HpDef.eQUEST_TYPE eQuestType	= mbrInputParam.MakeQuestInfo().GetQuestType();
			// Example: if idols 1 and 3 form the pair and the quest type enables kizuna, items 1
			// and 3 show the icon and every other item hides it.
			if( eQuestType.IsKizunaPerformanceEnabled() ){					// 現在は常設と絆レアのみON..
				bActiveKizunaIcon	=  mbrIdolModels[i] == pExistenceKizunaIdol1 ||
										mbrIdolModels[i] == pExistenceKizunaIdol2;
			}
			//-------------------------------------------
			mbrIdolItems[i].SetUp( bActiveKizunaIcon );
		}
		
		//-------------------------------------------

		// カットインの特別アイドルを探す..
		for( int i = 0; i < mbrIdolModels.Length; i++ ){
			if( mbrIdolModels[i].GetFeeling() == HpDef.eIDOL_FEELING.SPECIAL ){
				mbrCutIn.SetUp( mbrIdolModels[i] );
				break;
			}
		}
		
		//-------------------------------------------

		mbrCalendar.SetUp();
		WaitAndPlayCalendar();
		
		WaitAndPlayFeeling();

		//-------------------------------------------

		if( mbrAppealTimeWindow != null ){
			mbrAppealTimeWindow.HideSelf();
		}
		ShowAppealTimeWindow();
	}

	public override void MainUpdate()
	{
		// Only the cut-in state needs per-frame work; the other states wait on clicks or timers.
		if( mbrState == eSTATE.ANIM_CUTIN ){
			ProcessAnimCutIn();
		}
	}

	public override void OnBackKeyPressed()
	{
		HpUIManager.ReqDialog( HpDef.eDIALOGPATHTYPE.WORK_MENU );
	}

	public void SelectIdol( HpScreenWorkGroupSelectIdolItem pSelectedIdolItem )
	{
		// Clicks during the cut-in or after END are dropped, so an idol cannot be selected twice.
		if( mbrState != eSTATE.WAIT_SELECT_IDOL ){
			return;
		}
		
		HpWorkPartIdolModel pIdolModel	= pSelectedIdolItem.GetIdolModel();
		
		// The chosen idol is flagged first so the logic can assign the remaining idols to works
		// around it. The assignment info is then refreshed.
		pIdolModel.SetIsSelected( true );
		mbrLogic.AssignIdolsToWorksWithoutSelected();
		
		mbrLogic.UpdateAssignInfo();
		
		// スペシャルの場合はカットインの再生..
		if( pIdolModel.GetFeeling() == HpDef.eIDOL_FEELING.SPECIAL ){
			// Only the selected item is recoloured with its desired work's colour.
			pSelectedIdolItem.ShowFeelingColor();	// 自分だけ色を変えたいので..
			mbrCutIn.gameObject.SetActive( true );
			mbrCutIn.Play();
			mbrState	= eSTATE.ANIM_CUTIN;
		}else{
			// 次の画面へ発景..
			RequestNextScreen();
			mbrState	= eSTATE.END;
		}
	}

	private void ErrorCheck()
	{
	}

	private void WaitAndPlayCalendar()
	{
		HpWait.WaitSeconds( waitTimeForCalendar, delegate(){
			mbrCalendar.Play();
		});
	}
	
	private void WaitAndPlayDescription()
	{
		HpWait.WaitSeconds( waitTimeForDesc, delegate(){
			this.animDesc.gameObject.SetActive( true );		// 念のため..
			this.animDesc.Play();
		});
	}
	
	private void WaitAndPlaySlideIn( System.Action pCallback )
	{
		HpWait.WaitSeconds( waitTimeForSlideIn, delegate(){
			PlaySlideIn( pCallback );
		});
	}
	
	private void PlaySlideIn( System.Action pCallback )
	{
		// Item 0 slides in at once, and item i starts after waitTimeForInterval * i seconds. Only
		// the last item receives the callback. Example: an interval of 0.1 with four items starts
		// them at 0, 0.1, 0.2 and 0.3 seconds.
		for( int i = 0; i < mbrIdolItems.Length; i++ ){
			if( i == 0 ){		// 最初の..一個目のみ特殊対応
				
				HpScreenWorkGroupSelectIdolItem pIdolItem	= mbrIdolItems[i];

				pIdolItem.gameObject.SetActive( true );		// 念のため..
				pIdolItem.PlaySlideIn();

			}else if( i == mbrIdolItems.Length - 1 ){		// 一番最後のViewにCallbackをセット..

				// The index is copied to a local so each delayed delegate reads its own item
				// instead of the shared loop variable.
				int pIndex	= i;

				HpWait.WaitSeconds( waitTimeForInterval * i, delegate(){
					HpScreenWorkGroupSelectIdolItem pIdolItem	= mbrIdolItems[pIndex];

					pIdolItem.gameObject.SetActive( true );		// 念のため..
					pIdolItem.PlaySlideIn( pCallback );
				});

			}else{
				int pIndex	= i;

				HpWait.WaitSeconds( waitTimeForInterval * i, delegate(){
					HpScreenWorkGroupSelectIdolItem pIdolItem	= mbrIdolItems[pIndex];
					pIdolItem.gameObject.SetActive( true );		// 念のため..
					pIdolItem.PlaySlideIn();
				});
			}
		}
	}

	private void WaitAndPlayFeeling()
	{
		HpWait.WaitSeconds( waitTimeForFeeling, PlayFeeling );
	}
	
	private void PlayFeeling()
	{
		for( int i = 0; i < mbrIdolItems.Length; i++ )
		{
			mbrIdolItems[i].PlayFeeling();
		}
	}

	private void ProcessAnimCutIn()
	{
		mbrCutIn.MainUpdate();
		
		// Once the animation reports finished, the cut-in is hidden and the screen moves on. END
		// then stops MainUpdate from polling.
		if( mbrCutIn.GetIsFinished() ){			// アニメ終了を待つ..
			mbrCutIn.gameObject.SetActive( false );
			RequestNextScreen();
			mbrState	= eSTATE.END;
		}
	}
		
	/// <summary>
	/// 次の画面に遷移
	/// </summary>
	private void RequestNextScreen()
	{
		HpScreenWorkGroup.I.ChangeScreen( HpScreenWorkGroup.eSCREEN.SELECT_WORK );
	}

	private void CbGetDialogImageDescription( List<HpDescriptionSet> pDescriptionList )
	{
		// This completes the tips request from Initialize: the loading indicator is hidden, the
		// image description dialog is requested, and the list is passed to it.
		HpLoadingManager.HideLoading( HpLoadingManager.eLOADTYPE.DIALOG );
		HpUIManager.ReqDialog( HpDef.eDIALOGPATHTYPE.IMAGE_DESCRIPTION );
		HpDialogImageDescription.I.SetImageDescriptionData( pDescriptionList );
	}

	private void ShowAppealTimeWindow()
	{
		// The window is shown only while the quest type reports remaining appeal time. ShowWindow
		// receives the bonus percent and the remaining seconds.
		if( mbrAppealTimeWindow == null ){
			return;
		}

		HpDef.eQUEST_TYPE eQuestType	= mbrInputParam.MakeQuestInfo().GetQuestType();

		System.TimeSpan pTime	= eQuestType.GetRemainingAppealTime();
		if( !HpDef.IsRemaining( pTime ) ){
			return;
		}
		
		int sPercent	= eQuestType.GetAppealTimeAdditionalPercent();

		int sLimitCount	= eQuestType.GetAppealTimeRemainCount();
		// A count of zero or less leaves the window's limit count unchanged.
		if( sLimitCount > 0 ){
			mbrAppealTimeWindow.SetLimitCount( sLimitCount );
		}

		mbrAppealTimeWindow.ShowWindow( sPercent, pTime.TotalSeconds );
	}
}
