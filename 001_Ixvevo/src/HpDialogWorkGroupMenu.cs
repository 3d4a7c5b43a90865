/*
 * Drives the work group menu dialog. Start builds the idol list, binds each button to a handler
 * and loads the saved input parameters. Those parameters decide which buttons show and where the
 * navigation handlers lead. Cancelling produce opens a confirm dialog whose OK button deletes the
 * saved work data and goes to my page. The mission button opens either the special or the normal
 * mission dialog for the current quest.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class HpDialogWorkGroupMenu : MonoBehaviour {
	[SerializeField]
	private HpDialog					dialogThis;
	[SerializeField]
	private HpCenteredList				idolList;
	[SerializeField]
	private HpButtonEX					buttonCloseDialog;
	[SerializeField]
	private HpButtonEX					buttonCancelProduce;
	[SerializeField]
	private HpButtonEX					buttonBackToMyDesk;
	[SerializeField]
	private HpButtonEX					buttonBackToEventTop;
	[SerializeField]
	private HpButtonEX					buttonConfirmMission;
	[SerializeField]
	private HpButtonEX					buttonConfirmKizuna;
	[SerializeField]
	private GameObject					gameObjectConfirmMission;
	[SerializeField]
	private GameObject					gameObjectBackToMyDesk;
	[SerializeField]
	private GameObject					gameObjectBackToEventTop;

	private HpWorkPartInputParam		mbrInputParam;

	private void Start() {
		idolList.Create();
		buttonCloseDialog.OnClickUp( CloseDialog );
		buttonCancelProduce.OnClickUp( OpenCancelProduceDialog );
		buttonBackToMyDesk.OnClickUp( BackToMyDesk );
		buttonBackToEventTop.OnClickUp( BackToEventTop );
		buttonConfirmMission.OnClickUp( OpenProduceMissionDialog );
		buttonConfirmKizuna.OnClickUp( OpenKizunaListDialog );

		mbrInputParam = HpScreenWorkGroup.LoadInputParamByLocal();

		// nullをこないようにしとくため
		if( mbrInputParam != null ) {
			gameObjectConfirmMission.SetActive( mbrInputParam.IsNormal() );
			gameObjectBackToMyDesk.SetActive( mbrInputParam.IsNormal() );
			gameObjectBackToEventTop.SetActive( mbrInputParam.IsEvent() ); 
		}
	}

	private void CloseDialog() {
		dialogThis.CloseDialog();
	}

	private void OpenCancelProduceDialog() {
		// Without saved parameters there is no quest to cancel, so no dialog is opened.
		if( mbrInputParam == null ) {
			return;
		}
		// The quest type picks the cancel pack, which supplies both the message code and the
		// dialog to open.
		HpDef.eQUEST_TYPE fQuestType = mbrInputParam.MakeQuestInfo().GetQuestType();
		HpWorkPartCancelPack fCancelPack = fQuestType.GetWorkCancelPack( HpDef.eCANCEL_WORK_SCENE.WORK );
		// The window's codes and buttons are registered through static calls before ReqDialog is
		// issued. OK runs CancelProduce and cancel just closes.
		HpDialogMessageWindow.SetCodes( "work/confirm" , fCancelPack.pMessageCode );
		HpDialogCommonWindowBase.AddButton( false , "common/cancel_button" , HpDialogCommonWindowBase.Close );
		HpDialogCommonWindowBase.AddButton( true , "common/ok_button" , CancelProduce );
		HpUIManager.ReqDialog( fCancelPack.eDialog );
	}

	private void CancelProduce() {
		HpLoadingManager.ShowLoading( HpLoadingManager.eLOADTYPE.DIALOG );
		// The loading overlay stays up until the delete callback fires; the callback then hides it
		// and moves to my page.
		HpScreenWorkGroup.Delete( () => {
			HpLoadingManager.HideLoading( HpLoadingManager.eLOADTYPE.DIALOG );
			HpUIManager.ReqScreen( HpDef.eSCREENPATHTYPE.MY_PAGE , HpLoadingManager.eLOADTYPE.SCREEN_SHORT );
		} );
	}

	private void BackToMyDesk() {
		HpUIManager.ReqScreen( HpDef.eSCREENPATHTYPE.MY_PAGE , HpLoadingManager.eLOADTYPE.SCREEN_SHORT );
	}

	private void BackToEventTop() {
		if( mbrInputParam == null ) {
			HpUIManager.ReqScreen( HpDef.eSCREENPATHTYPE.MY_PAGE , HpLoadingManager.eLOADTYPE.SCREEN_SHORT );
			return;
		}
		HpWorkPartQuestInfo fQuestInfo = mbrInputParam.MakeQuestInfo();
		HpDef.eQUEST_TYPE fQuestType = fQuestInfo.GetQuestType();
		// Marathon and cycle quests hand their event id to the target screen before the request.
		// Any other quest type falls back to my page.
		if ( fQuestType.IsMarathon() ) {
			HpScreenMarathonEvent.SetInputParam( fQuestInfo.GetEventId() );
			HpUIManager.ReqScreen( HpDef.eSCREENPATHTYPE.MARATHON_TOP , HpLoadingManager.eLOADTYPE.SCREEN_SHORT );
		} else if( fQuestType.IsCycle() ) {
			HpScreenCycleEvent.SetInputParam( fQuestInfo.GetEventId() );
			HpUIManager.ReqScreen( HpDef.eSCREENPATHTYPE.CYCLE_TOP , HpLoadingManager.eLOADTYPE.SCREEN_SHORT );
		} else {
			HpUIManager.ReqScreen( HpDef.eSCREENPATHTYPE.MY_PAGE , HpLoadingManager.eLOADTYPE.SCREEN_SHORT );
		}
	}

	private void OpenProduceMissionDialog() {
		// トップレベルで保存していた、hpWorkPartDataStoreから参照しても良い。ここでロードするほどではないので
		HpWorkPartInputParam pWorkParam = HpScreenWorkGroup.LoadInputParamByLocal();
		if( pWorkParam == null ) {
			return;
		}
		// Selects every condition mission whose questId matches the saved quest's id.
		List<HpMasterMainQuestConditionMission> fMissionData = HpMasterManager.GetMasterData<HpMasterMainQuestConditionMission>().Values
			.Where( pMission => pMission.questId == pWorkParam.MakeQuestInfo().GetQuestId() )
			.ToList();

		// If any mission is special, only the first mission in the filtered list goes to the
		// special dialog. With no matching missions Any is false, so the normal dialog opens with
		// an empty list.
		bool fIsSpMission = fMissionData.Any(pMission => pMission.IsSpecialMission());
		if ( fIsSpMission ) {
			HpDialogWorkGroupProduceSpMission.SetMissionData( fMissionData[ 0 ] );
			HpUIManager.ReqDialog( HpDef.eDIALOGPATHTYPE.WORK_PRODUCE_SP_MISSION );
		} else {
			HpDialogWorkGroupProduceMission.SetMissionData( fMissionData );
			HpUIManager.ReqDialog( HpDef.eDIALOGPATHTYPE.WORK_PRODUCE_MISSION );
		}
	}

	private void OpenKizunaListDialog() {
		HpUIManager.ReqDialog( HpDef.eDIALOGPATHTYPE.WORK_KIZUNA_LIST );
	}
}
