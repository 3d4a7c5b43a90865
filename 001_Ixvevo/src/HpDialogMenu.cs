using UnityEngine;

public class HpDialogMenu : MonoBehaviour
{
	[SerializeField]
	private HpDialog thisDialog;

	[SerializeField]
	private HpButton buttonClose;

	[SerializeField]
	private HpButton buttonExitProduce;

	[SerializeField]
	private HpButton buttonBackToOffice;

	[SerializeField]
	private HpButton buttonQuestMissionDetail;

	[SerializeField]
	private HpButton buttonUnitIdle;

	[SerializeField]
	private HpButton buttonReward;


	/// <summary>
	/// Static handle to the awake menu so other code can reach it without a reference. It is null
	/// after the menu is destroyed.
	/// </summary>
	public static HpDialogMenu I = null;

	public void Awake()
	{
		I = this;
	}

	public void OnDestroy()
	{
		I = null;
	}


	// ----------------------------------------------

	private void Start()
	{
		Init();
	}

	public void Update()
	{
	}

	// ----------------------------------------------

	public void Init()
	{
		buttonClose.OnClickUp(CbClose);
		buttonExitProduce.OnClickUp(CbExitProduce);
		buttonBackToOffice.OnClickUp(CbBackToOffice);
		buttonQuestMissionDetail.OnClickUp(CbQuestMissionDetail);
		buttonUnitIdle.OnClickUp(CbUnitIdleList);
		buttonReward.OnClickUp(CbReward);
	}

	// ----------------------------------------------
	#region Callback Button events.

	public void CbClose()
	{
		thisDialog.CloseDialog();
	}

	public void CbExitProduce()
	{
		HpUIManager.ReqDialog(HpDef.eDIALOGPATHTYPE.CONFIRM_EXIT, null, true);
	}

	public void CbBackToOffice()
	{
		// Unlike the other buttons, this one changes the screen with the short screen loading type
		// rather than requesting a dialog.
		HpUIManager.ReqScreen(HpDef.eSCREENPATHTYPE.MY_PAGE, HpLoadingManager.eLOADTYPE.SCREEN_SHORT);
	}

	public void CbQuestMissionDetail()
	{
		HpUIManager.ReqDialog(HpDef.eDIALOGPATHTYPE.QUEST_MISSION_DETAIL, null, true);
	}
	public void CbUnitIdleList()
	{
		HpUIManager.ReqDialog(HpDef.eDIALOGPATHTYPE.UNIT_IDLE_LIST, null, true);
	}

	public void CbReward()
	{
		HpUIManager.ReqDialog(HpDef.eDIALOGPATHTYPE.GOT_REWARD, null, true);
	}

	#endregion


	// ----------------------------------------------
	#region Callback animation Events.

	public void SetOnPopDownEnd(System.Action cbAction)
	{
		// Forwards cbAction to thisDialog; the menu keeps no copy of it.
		thisDialog.SetOnPopDownEnd(cbAction);
	}

	#endregion
}
