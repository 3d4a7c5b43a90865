/*
 * Runs the work-selection screen, where one selected idol is dragged onto one of four work sheets
 * while the other four idols sit on the sheets they are already assigned to. Initialize builds
 * five idol magnets and four sheets once, and SetUp places them each time the screen opens.
 * MainUpdate drives them every frame. TryShowNextValue starts a simulated preview for one sheet,
 * and the preview stays up only while that call keeps arriving between MainUpdate passes. Once the
 * selected magnet has stopped moving with both a sheet chosen and an assignment set, the real
 * parameters are computed, the log is updated and the WORKING screen is requested after a delay.
 */
using System;
using UnityEngine;
using UnityEngine.UI;


public class HpScreenWorkGroupSelectWork : HpScreenWorkGroupBase {


	/// <summary>
	/// Set in Initialize and cleared in OnDestroy, so it is null before the screen is initialized
	/// and after it is destroyed.
	/// </summary>
	public static HpScreenWorkGroupSelectWork I = null;


	// --------------------------------------------------


	[SerializeField] private         GameObject             prefabWorkSheet            = null;
	[SerializeField] private         Text                   textRemainingWeeks         = null;
	[SerializeField] private         Transform              transformWorkSheetParent   = null;
	[SerializeField] private         HpButtonEX             buttonMenu                 = null;
	[SerializeField] private         HpIdolMagnet           prefabIdolMagnet           = null;
	[SerializeField] private         RectTransform          rectTransformBorder        = null;
	/// <summary>
	/// Indexed by sheet number 0 to 3 in Initialize, so it needs at least four entries, as does the
	/// array below.
	/// </summary>
	[SerializeField] private         Vector3[]              positionsWorkSheet         = null;
	[SerializeField] private         Vector3[]              eulerAnglesWorkSheetMagnetIcon = null;
	[SerializeField] private         HpScreenTutorialSelectWork tutorialManager        = null;
	/// <summary>
	/// Delay in seconds between committing the choice and requesting the WORKING screen.
	/// </summary>
	[SerializeField]                 float                  waitTimeForNextScreen      = 0.3f;


	// --------------------------------------------------


	private HpWorkPartLog               mbrLog                  = null;
	private HpWorkPartLogic             mbrLogic                = null;
	private HpWorkPartInputParam        mbrInputParam           = null;
	private HpWorkPartQuestModel        mbrQuestModel           = null;
	private HpWorkPartIdolModel[]       mbrIdolModels           = null;
	private HpWorkPartKizunaModels      mbrKizunaModels         = null;
	private HpIdolMagnet[]              mbrIdolMagnets          = null;
	private HpIdolMagnet                mbrSelectedIdolMagnet   = null;
	private HpWorkSheet[]               mbrWorkSheets           = null;
	/// <summary>
	/// Sheet whose simulated result is on show; null means no preview is active.
	/// </summary>
	private HpWorkSheet                 mbrSelectedWorkSheet    = null;
	private HpAppealTimeWindow          mbrAppealTimeWindow     = null;
	private bool                        mbrIsFinished           = false;
	/// <summary>
	/// One-frame latch: TryShowNextValue sets it and MainUpdate clears it, so a preview that is not
	/// refreshed before the next check is torn down.
	/// </summary>
	private bool                        mbrIsShowNextValue      = false;


	// --------------------------------------------------


	void OnDestroy() {
		I = null;
	}


	// --------------------------------------------------


	public override void Initialize() {
		base.Initialize();


		I = this;


		mbrLog			    = HpScreenWorkGroup.I.GetLog();
		mbrLogic            = HpScreenWorkGroup.I.GetLogic();
		mbrInputParam		= HpScreenWorkGroup.I.GetWorkParam();
		mbrQuestModel       = HpScreenWorkGroup.I.GetQuestModel();
		mbrKizunaModels		= HpScreenWorkGroup.I.GetKizunaModels();

		HpDef.eQUEST_TYPE cWorkFlowRoute = mbrInputParam.MakeQuestInfo().GetQuestType();


		// Five idol slots; the slot index is also handed to each magnet and later maps each magnet
		// to its model.
		mbrIdolModels   = new HpWorkPartIdolModel[5];
		mbrIdolMagnets  = new HpIdolMagnet[5];
		for (int ii=0; ii<5; ii++) {
			mbrIdolModels[ii]   = HpScreenWorkGroup.I.GetIdolModel(ii);
			mbrIdolMagnets[ii]  = Instantiate(prefabIdolMagnet).GetComponent<HpIdolMagnet>();
			mbrIdolMagnets[ii].transform.SetParent(this.transform, false);
			mbrIdolMagnets[ii].Initialize(ii, rectTransformBorder);


			// In the tutorial, magnet 2 gives the tutorial its drag button.
			if (HpTutorialManager.IsInTutorial() && ii == 2) {

				this.tutorialManager.SetCenterIdolButton(mbrIdolMagnets[ii].GetGeo().GetButtonToDrag());


			}


		}


		mbrWorkSheets = new HpWorkSheet[4];
		for (int ii=0; ii<4; ii++) {
			GameObject  cObj    = (GameObject)Instantiate(prefabWorkSheet);
			cObj.transform.SetParent(this.transformWorkSheetParent, false);
			this.mbrWorkSheets[ii]  = cObj.GetComponent<HpWorkSheet>();
			this.mbrWorkSheets[ii].Initialize(ii, this.positionsWorkSheet[ii], this.eulerAnglesWorkSheetMagnetIcon[ii]);
		}


		// May return null for a quest type; every later use of the window checks for null first.
		mbrAppealTimeWindow = HpQuestTypeExtensions.LoadAppealTimeWindow(cWorkFlowRoute, this.transform);
		if(mbrAppealTimeWindow != null){
			mbrAppealTimeWindow.SetAutoDestory(false);
			mbrAppealTimeWindow.HideSelf();
		}


		buttonMenu.OnClickUp(() => {
			HpUIManager.ReqDialog(HpDef.eDIALOGPATHTYPE.WORK_MENU);
		});


		if (HpTutorialManager.IsInTutorial()) {

			this.tutorialManager.SetWorkSheetPositions(this.positionsWorkSheet);


		}

	}


	// --------------------------------------------------


	public override void SetUp() {
		// Refreshes assignment data before the idols' assigned work is read below.
		mbrLogic.UpdateAssignInfo();


		textRemainingWeeks.text = mbrQuestModel.GetRemainigWeeks().ToString();


		ResetWorkSheets();


		for (int ii=0; ii<mbrIdolMagnets.Length; ii++) {

			// Idols that are not selected are pinned to the sheet their assigned work model points
			// at. The selected idol is left free to drag and keeps its sound on. If several are
			// flagged as selected, the last one wins.
			if (!mbrIdolModels[ii].GetIsSelected()) {
				int cWorkSheetIndex = mbrIdolModels[ii].GetAssignedWorkModel().GetIndex();
				mbrWorkSheets[cWorkSheetIndex].Assign(mbrIdolMagnets[ii]);
				mbrIdolMagnets[ii].SetUp();
				mbrIdolMagnets[ii].SetSound(false);
			} else {
				mbrSelectedIdolMagnet   = mbrIdolMagnets[ii];
				mbrSelectedIdolMagnet.SetUp();
				mbrIdolMagnets[ii].SetSound(true);
			}
		}


		for (int ii=0; ii<mbrWorkSheets.Length; ii++) {


			// In the tutorial only the sheet matching the idol's desired work gets true; outside
			// it, every sheet gets true.
			if (HpTutorialManager.IsInTutorial()) {


				int dest = mbrSelectedIdolMagnet.GetIdolModel().GetDesiredWorkModel().GetIndex();


				mbrWorkSheets[ii].SetUp(mbrSelectedIdolMagnet, (dest == ii));


			} else {


				mbrWorkSheets[ii].SetUp(mbrSelectedIdolMagnet, true);


			}

		}


		if(mbrAppealTimeWindow != null){
			mbrAppealTimeWindow.HideSelf();
		}
		ShowAppealTimeWindow ();


		// Moves the draggable magnet to the end of its siblings so it draws above the others.
		mbrSelectedIdolMagnet.transform.SetAsLastSibling();


		mbrIsFinished = false;

		if (HpTutorialManager.IsInTutorial()) {

			this.tutorialManager.SetTraFrom(mbrSelectedIdolMagnet.transform);


		}
	}


	// --------------------------------------------------


	public override void MainUpdate() {

		// Once a choice is committed, nothing updates again until SetUp clears this flag.
		if (mbrIsFinished) {
			return;
		}



		for (int ii=0; ii<mbrIdolMagnets.Length; ii++) {
			mbrIdolMagnets[ii].MainUpdate();
		}

		for (int ii=0; ii<mbrWorkSheets.Length; ii++) {
			mbrWorkSheets[ii].MainUpdate();
		}


		if (mbrIsShowNextValue) {
			mbrIsShowNextValue  = false;
		} else {
			if (null != mbrSelectedWorkSheet) {
				// Preview dropped: the simulated assignment is cleared, so the commit check below
				// sees no assigned work.
				mbrSelectedIdolMagnet.GetIdolModel().SetAssignedWork(null);
				mbrSelectedIdolMagnet.HideNextMotivation();
				for (int ii=0; ii<mbrWorkSheets.Length; ii++) {
					mbrWorkSheets[ii].HideSimulatedValue();
				}
				mbrSelectedWorkSheet    = null;
			}
		}


		if (mbrSelectedIdolMagnet.IsMoveEnd()) {

			// A commit needs both an assignment from SimulateNextValue and a selected sheet, which
			// means a preview that survived this frame's latch check.
			bool cAssignesWorkSheet     = (null != mbrSelectedIdolMagnet.GetIdolModel().GetAssignedWorkModel());
			bool cSelectWorkSheet       = (null != mbrSelectedWorkSheet);
			if (cAssignesWorkSheet && cSelectWorkSheet) {
				HpWait.WaitSeconds(waitTimeForNextScreen, RequestNextScreen);
				// Stops later frames from committing or scheduling the next screen a second time.
				mbrIsFinished           = true;
				mbrLogic.UpdateAssignInfo();
				// Same calculation as the preview, but with isSimulation false.
				mbrLogic.CalcAndSetNextParameters(mbrSelectedWorkSheet.GetWorkModel(), isSimulation: false);
				mbrLog.UpdateLog(mbrIdolModels);


			} else if (HpTutorialManager.IsInTutorial()) {
				mbrSelectedIdolMagnet.EnableToDrag();
				this.tutorialManager.PlayFocusing();
			}
		}


		if (HpTutorialManager.IsInTutorial()) {
			if (this.mbrSelectedIdolMagnet.GetIsDraggingPrev()) {

				if (this.mbrSelectedIdolMagnet.Movable()) {
					this.tutorialManager.PlayFocusing();
				}


			}
		}
	}


	// --------------------------------------------------


	public override void OnBackKeyPressed() {
		HpUIManager.ReqDialog(HpDef.eDIALOGPATHTYPE.WORK_MENU);
	}


	// --------------------------------------------------


	public void TryShowNextValue(HpWorkSheet pWorkSheet) {
		// The first sheet to call while no preview exists takes the preview. Repeat calls from
		// that sheet only renew the latch, and calls from other sheets are ignored until the
		// preview lapses.
		if (!mbrIsShowNextValue) {
			if (null == mbrSelectedWorkSheet) {
				mbrSelectedWorkSheet    = pWorkSheet;
				mbrIsShowNextValue      = true;
				SimulateNextValue(pWorkSheet.GetWorkModel());
				mbrSelectedIdolMagnet.ShowNextMotivation();
				for (int ii=0; ii<mbrWorkSheets.Length; ii++) {
					mbrWorkSheets[ii].ShowSimulatedValue();
				}
			} else if (mbrSelectedWorkSheet == pWorkSheet) {
				mbrIsShowNextValue = true;
			}
		}
	}


	// --------------------------------------------------


	private void ResetWorkSheets() {
		for (int ii=0; ii<mbrWorkSheets.Length; ii++) {
			mbrWorkSheets[ii].Reset();
		}
	}


	// --------------------------------------------------


	private void SimulateNextValue(HpWorkPartWorkModel pSelectedWorkModel) {
		// Writes the choice onto the idol model and recomputes the parameters as a simulation.
		// MainUpdate later reads this assignment to decide whether to commit.
		HpWorkPartIdolModel cIdolModel  = mbrSelectedIdolMagnet.GetIdolModel();
		cIdolModel.SetAssignedWork(pSelectedWorkModel);


		mbrLogic.UpdateAssignInfo();
		mbrLogic.CalcAndSetNextParameters(pSelectedWorkModel, isSimulation: true);
	}


	// --------------------------------------------------


	private void RequestNextScreen() {
		HpScreenWorkGroup.I.ChangeScreen(HpScreenWorkGroup.eSCREEN.WORKING);
	}

	/// <summary>
	/// Shows the appeal-time window only when one was loaded and appeal time remains, passing the
	/// bonus percent and the remaining seconds.
	/// </summary>
	private void ShowAppealTimeWindow() {

		if(mbrAppealTimeWindow == null){
			return;
		}

		HpDef.eQUEST_TYPE cWorkFlowRoute = mbrInputParam.MakeQuestInfo().GetQuestType();
		TimeSpan cRemainingAppealTime = HpQuestTypeExtensions.GetRemainingAppealTime (cWorkFlowRoute);

		if(!HpDef.IsRemaining(cRemainingAppealTime)){
			return;
		}


		int cAdditionalPercent = HpQuestTypeExtensions.GetAppealTimeAdditionalPercent (cWorkFlowRoute);

		int remainCount = HpQuestTypeExtensions.GetAppealTimeRemainCount (cWorkFlowRoute);
		// The limit count is only set when at least one use remains.
		if (remainCount >= 1) {
			mbrAppealTimeWindow.SetLimitCount (remainCount);
		}
		mbrAppealTimeWindow.ShowWindow (cAdditionalPercent,cRemainingAppealTime.TotalSeconds);
	}
}
