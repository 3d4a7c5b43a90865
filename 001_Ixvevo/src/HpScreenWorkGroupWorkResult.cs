/*
 * Plays the post-work result screen as a state machine that runs START, MOTIVATION, PERFORMANCE,
 * an optional KIZUNA_ICON step, then KIZUNA, TRUST and END. Each frame every result item is
 * updated, but the state machine pauses while any dialog is open. A screen touch during the
 * motivation or performance animations stops pending waits and finishes all the animations at
 * once. The KIZUNA and TRUST phases each walk a target level upward from 1, opening one dialog per
 * level-up. The next-screen buttons only become usable, and only act, once END is reached.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


/// <summary>
/// Pairs a bond level with an event type string passed to the image description dialog.
/// </summary>
[Serializable]
public class HpLvAndEventTypeSet {
	public int level;
	public string eventType;
}


public class HpScreenWorkGroupWorkResult : HpScreenWorkGroupBase {


	public static HpScreenWorkGroupWorkResult I = null;


	// --------------------------------------------------


	[SerializeField] private Transform transformHeaderParent = null;
	[SerializeField] private Text textDeckName = null;
	[SerializeField] private HpCenteredList idolList = null;
	[SerializeField] private HpButtonEX[]  buttonsToNextScreen = null;
	[SerializeField] private float timePerformanceUp = 1.0f;
	/// <summary>
	/// Searched linearly by level; the first entry with a matching level is used.
	/// </summary>
	[SerializeField] private List<HpLvAndEventTypeSet> kizunaLvAndEventTypes = null;


	// --------------------------------------------------


	private HpScreenWorkGroupWorkResultItem[]   mbrIdolItems                = null;
	private HpWorkPartIdolModel[]               mbrIdolModels               = null;
	private HpWorkPartKizunaModels              mbrKizunaModels             = null;
	/// <summary>
	/// Starts at END so MainUpdate runs no phase before SetUp sets START.
	/// </summary>
	private HpScreenWorkGroupWorkResult.eSTATE  mbrState                    = HpScreenWorkGroupWorkResult.eSTATE.END;
	private int                                 mbrKizunaLevelTarget        = 0;
	/// <summary>
	/// Highest bond level the user held at Initialize. It is raised when an event dialog is shown
	/// so that the same level's event is not shown twice.
	/// </summary>
	private int                                 mbrKizunaLevelHighest        = 0;
	private int									mbrTrustLevelTarget = 0;


	// --------------------------------------------------


	enum eSTATE {
		START,
		MOTIVATION,
		PERFORMANCE,
		KIZUNA_ICON,
		KIZUNA,
		TRUST,
		END
	}


	// --------------------------------------------------


	void OnDestroy() {
		I = null;
	}


	// --------------------------------------------------


	public override void Initialize() {


		base.Initialize();
		I = this;


		mbrIdolModels   = HpScreenWorkGroup.I.GetIdolModels();
		mbrKizunaModels = HpScreenWorkGroup.I.GetKizunaModels();
		mbrKizunaLevelHighest   = HpUserData.GetUserKizunas().FindHighestLevel().GetLevel();


		idolList.Create();
		List<HpScrollItem>  cScrollItems    = idolList.GetListItems();
		// Result items and idol models are paired by position, since later loops use the same
		// index into both arrays.
		mbrIdolItems   = new HpScreenWorkGroupWorkResultItem[cScrollItems.Count];
		for (int ii=0; ii<cScrollItems.Count; ii++) {
			mbrIdolItems[ii]    = cScrollItems[ii].gameObject.GetComponent<HpScreenWorkGroupWorkResultItem>();
			mbrIdolItems[ii].Initialize(ii);
		}

		textDeckName.text = HpScreenWorkGroup.I.GetUserDeck().name;


		HpDef.eQUEST_TYPE  cWorkFlowRoute = HpScreenWorkGroup.I.GetWorkParam().MakeQuestInfo().GetQuestType();
		for (int ii=0; ii<buttonsToNextScreen.Length; ii++) {
			// A button's index equals the quest type's enum value, so only the matching button is
			// visible; for example, a quest type of value 1 shows only buttonsToNextScreen[1].
			buttonsToNextScreen[ii].gameObject.SetActive((cWorkFlowRoute == (HpDef.eQUEST_TYPE)ii));
			// Kept disabled until ProcessTrust reaches END.
			buttonsToNextScreen[ii].enabled = false;
			buttonsToNextScreen[ii].OnClickUp(RequestNextScreen);
		}


		HpUIScreenTitle cElm    = HpUIScreenTitle.Load(transformHeaderParent, "work/work_result");
		cElm.SetBackButtonActive(false);
	}


	// --------------------------------------------------


	public override void SetUp() {
		for (int ii=0; ii<mbrIdolItems.Length; ii++) {
			mbrIdolItems[ii].SetUp();
		}
		mbrState			= eSTATE.START;


		// Both level walks restart at 1 each time the screen is set up.
		mbrKizunaLevelTarget = 1;
		mbrTrustLevelTarget = 1;


		for (int ii=0; ii<buttonsToNextScreen.Length; ii++) {
			buttonsToNextScreen[ii].SwitchToggle(false);
		}
	}


	// --------------------------------------------------


	public override void MainUpdate() {
		for (int ii=0; ii<mbrIdolItems.Length; ii++) {
			mbrIdolItems[ii].MainUpdate();
		}


		// Items keep animating, but phase changes wait for dialogs to close.
		if (HpUIManager.IsDialogExistOnScreen()) {
			return;
		}


		if (mbrState == eSTATE.START) {
			ProcessStart();


		} else if (mbrState == eSTATE.MOTIVATION) {
			ProcessMotivation();


		} else if (mbrState == eSTATE.PERFORMANCE) {
			ProcessPerformance();


		} else if (mbrState == eSTATE.KIZUNA_ICON) {
			ProcessKizunaIcon();


		} else if (mbrState == eSTATE.KIZUNA) {
			ProcessKizuna();


		} else if (mbrState == eSTATE.TRUST) {
			ProcessTrust();


		}
	}


	// --------------------------------------------------


	public override void OnBackKeyPressed() {
		HpUIManager.ReqDialog(HpDef.eDIALOGPATHTYPE.WORK_MENU);
	}


	// --------------------------------------------------


	private void ProcessStart() {
		HpWorkPartIdolModel cMaxMotivationIdolModel   = FindMaxMotivationIdolModel();
		for (int ii=0; ii<mbrIdolItems.Length; ii++) {
			// Only the highest-motivation idol gets true, as chosen by FindMaxMotivationIdolModel.
			mbrIdolItems[ii].PlayMotivaionUp(mbrIdolModels[ii] == cMaxMotivationIdolModel);
		}


		mbrState        = eSTATE.MOTIVATION;
	}


	// --------------------------------------------------


	private void ProcessMotivation() {


		// A touch skips the remaining animations and goes straight to KIZUNA, bypassing both
		// PERFORMANCE and the KIZUNA_ICON wait.
		if (HpDef.CheckIsScreenTouched()) {
			HpWait.StopAll();
			FinishMotivationAndPerformanceUp();


			if (mbrKizunaModels.FindKizunaPerformance() != null) {
				PlayKizunaEffect();
			}


			if (CheckMaxMotivationAllIdol()) {
				this.PlayVoiceMaxMorivation();
			}


			mbrState        = eSTATE.KIZUNA;
		}


		else if (CheckHaveFinishedMotivationUpped()) {


			for (int ii=0; ii<mbrIdolItems.Length; ii++) {
				// The copy gives each lambda its own index; the for loop's variable is shared by
				// every iteration and would be read after the loop ended.
				int sIndex      = ii;
				// Staggers the starts; for example, with timePerformanceUp 1.0 and five items the
				// delays are 0, 0.2, 0.4, 0.6 and 0.8 seconds.
				float cSec      = ii * timePerformanceUp / mbrIdolItems.Length;
				HpWait.WaitSeconds(cSec, () => {
					mbrIdolItems[sIndex].PlayPerformanceUp(true);
				});

			}


			if (CheckMaxMotivationAllIdol()) {
				this.PlayVoiceMaxMorivation();
			}


			mbrState        = HpScreenWorkGroupWorkResult.eSTATE.PERFORMANCE;
		}
	}


	// --------------------------------------------------


	private void ProcessPerformance() {
		if (HpDef.CheckIsScreenTouched()) {
			HpWait.StopAll();


			FinishMotivationAndPerformanceUp();


			if (mbrKizunaModels.FindKizunaPerformance() != null) {
				PlayKizunaEffect();
				mbrState    = eSTATE.KIZUNA_ICON;
			} else {
				mbrState    = eSTATE.KIZUNA;
			}
		}


		else if (CheckHaveFinishedPerformanceUp()) {
			// Cancels any timed callbacks still pending before moving on.
			HpWait.StopAll();
			if (mbrKizunaModels.FindKizunaPerformance() != null) {
				PlayKizunaEffect();
				mbrState    = eSTATE.KIZUNA_ICON;
			} else {
				mbrState    = eSTATE.KIZUNA;
			}
		}
	}


	private void ProcessKizunaIcon() {
		if (!HpDef.CheckIsScreenTouched()) {
			return;
		}


		mbrState        = eSTATE.KIZUNA;
	}


	// --------------------------------------------------


	private void ProcessKizuna() {
		// Waits until motivation, performance and any bond icon effects have all finished.
		if (HpUIManager.IsDialogExistOnScreen() || !CheckHaveFinishedAllEffects()) {
			return;
		}


		if (CheckIsKizunaLevelUpped(mbrKizunaLevelTarget)) {

			HpLvAndEventTypeSet cLvAndEventType = null;
			// An event dialog is shown only for a level above the previous highest. The target is
			// not advanced here, so after the dialog closes the same level is checked again;
			// because the highest now equals the target, the normal level-up dialog is shown next
			// and the target advances.
			if (mbrKizunaLevelTarget > mbrKizunaLevelHighest) {
				cLvAndEventType  = this.FindKizunaLvAndEventTypeSet(mbrKizunaLevelTarget);
			}


			if (cLvAndEventType != null) {
				HpDialogImageDescription.SetEventType(cLvAndEventType.eventType,0);
				HpUIManager.ReqDialog(HpDef.eDIALOGPATHTYPE.IMAGE_DESCRIPTION);
				mbrKizunaLevelHighest = mbrKizunaLevelTarget;
			} else {
				HpDialogWorkGroupKizunaLevelUp.SetKizunaLevel(mbrKizunaLevelTarget);
				HpUIManager.ReqDialog(HpDef.eDIALOGPATHTYPE.WORK_KIZUNA_LEVEL_UP);
				mbrKizunaLevelTarget++;
			}


		} else {
			// The walk ends once no bond is at or above the new target. For example, with bonds at
			// levels 2 and 3, the targets run 1, 2, 3 and 4, and at 4 the state moves to TRUST.
			mbrKizunaLevelTarget++;
			if (CheckNeedsEndProcessKizuna()) {
				mbrState    = HpScreenWorkGroupWorkResult.eSTATE.TRUST;
			}
		}
	}


	// --------------------------------------------------


	private void ProcessTrust() {
		if (HpUIManager.IsDialogExistOnScreen()) {
			return;
		}


		// Same walk as ProcessKizuna, over each idol's trust level and without event dialogs.
		if (CheckIsTrustLevelUpped(mbrTrustLevelTarget)) {
			HpDialogWorkGroupTrustLevelUp.SetTrustLevel(mbrTrustLevelTarget);
			HpUIManager.ReqDialog(HpDef.eDIALOGPATHTYPE.WORK_TRUST_LEVEL_UP);
			mbrTrustLevelTarget++;
		} else {
			mbrTrustLevelTarget++;
			if (CheckNeedsEndProcessTrust()) {
				for (int ii = 0; ii < buttonsToNextScreen.Length; ii++) {
					buttonsToNextScreen[ii].enabled = true;
					buttonsToNextScreen[ii].SwitchToggle(true);
				}


				if (HpTutorialManager.IsInTutorial()) {
					
					// In the tutorial the pointer is placed on the first button, which is hidden
					// on press.
					HpButtonEX cCompletButton = this.buttonsToNextScreen[0];

					HpTutorialManager.I.ShowFocusingPointer(cCompletButton.gameObject,Vector3.up);
					cCompletButton.OnClickDown (HpTutorialManager.I.HidePointer);				

				}

				mbrState    = eSTATE.END;
			}

		}
	}


	// --------------------------------------------------


	private bool CheckHaveFinishedMotivationUpped() {
		for (int ii=0; ii<mbrIdolItems.Length; ii++) {
			if (!mbrIdolItems[ii].GetHasFinishedMotivationUp()) {
				return false;
			}
		}
		return true;
	}


	// --------------------------------------------------


	private bool CheckHaveFinishedPerformanceUp() {
		for (int ii=0; ii<mbrIdolItems.Length; ii++) {
			if (!mbrIdolItems[ii].GetHasFinishedPerformanceUp()) {
				return false;
			}
		}
		return true;
	}


	private bool CheckMaxMotivationAllIdol() {
		for (int ii=0; ii<mbrIdolModels.Length; ii++) {
			if (!mbrIdolModels[ii].GetMotivation().IsMax()) {
				return false;
			}
		}
		return true;
	}


	// --------------------------------------------------


	private void FinishMotivationAndPerformanceUp() {
		HpUIAudioPlayer.StopSe();
		HpWorkPartIdolModel cMaxMotivationIdolModel   = FindMaxMotivationIdolModel();
		for (int ii=0; ii<mbrIdolItems.Length; ii++) {
			if (!mbrIdolItems[ii].GetHasFinishedMotivationUp()) {
				mbrIdolItems[ii].FinishMotivationUp();
			}
			if (!mbrIdolItems[ii].GetHasStartedPerformanceUp()) {
				mbrIdolItems[ii].PlayPerformanceUp(mbrIdolModels[ii] == cMaxMotivationIdolModel);
			}
		}
	}


	// --------------------------------------------------


	private HpWorkPartIdolModel FindMaxMotivationIdolModel() {
		// Because the comparison is >=, ties go to the later idol. The result is null only when
		// there are no models.
		HpWorkPartIdolModel cRet = null;
		for (int ii=0; ii<mbrIdolModels.Length; ii++) {
			if (null == cRet) {
				cRet    = mbrIdolModels[ii];
			} else {
				int cValue  = mbrIdolModels[ii].GetMotivation().Get();
				int cMaxValue   = cRet.GetMotivation().Get();
				if (cValue >= cMaxValue) {
					cRet    = mbrIdolModels[ii];
				}
			}
		}
		return cRet;
	}


	// --------------------------------------------------


	private void PlayKizunaEffect() {
		HpWorkPartKizunaModel cKizunaModel  = mbrKizunaModels.FindKizunaPerformance();
		if (cKizunaModel == null) {
			return;
		}


		for (int ii=0; ii<mbrIdolItems.Length; ii++) {
			if (cKizunaModel.Contains(mbrIdolModels[ii])) {
				mbrIdolItems[ii].PlayKizunaIcon();
			}
		}
	}


	// --------------------------------------------------


	private bool CheckHaveFinishedKizunaEffect() {
		// With no bond performance there is no effect to wait for, so this counts as finished.
		HpWorkPartKizunaModel cKizunaModel  = mbrKizunaModels.FindKizunaPerformance();
		if (cKizunaModel == null) {
			return true;
		}


		for (int ii=0; ii<mbrIdolItems.Length; ii++) {
			if (cKizunaModel.Contains(mbrIdolModels[ii])
				&& !mbrIdolItems[ii].GetHasFinishedKizunaEffect()) {
				return false;
			}
		}
		return true;
	}


	// --------------------------------------------------


	private bool CheckHaveFinishedAllEffects() {
		if (!CheckHaveFinishedMotivationUpped())	{ return false; }
		if (!CheckHaveFinishedPerformanceUp())		{ return false; }
		if (!CheckHaveFinishedKizunaEffect())		{ return false; }


		return true;
	}


	// --------------------------------------------------


	private HpLvAndEventTypeSet FindKizunaLvAndEventTypeSet(int sLevel) {
		// Returns null when the list is unset or no entry has the level, and ProcessKizuna then
		// shows the plain level-up dialog.
		if (null == this.kizunaLvAndEventTypes) return null;

		for(int i = 0; i < this.kizunaLvAndEventTypes.Count;i++){
			if (this.kizunaLvAndEventTypes[i].level == sLevel) {
				return this.kizunaLvAndEventTypes [i];
			}
		}
		return null;
	}


	// --------------------------------------------------


	private bool CheckIsKizunaLevelUpped(int sTargetLevel) {
		HpWorkPartKizunaModel[] cKizunaModels    = mbrKizunaModels.GetKizunas();
		for (int ii=0; ii<cKizunaModels.Length; ii++) {
			int cLevel  = cKizunaModels[ii].GetUserKizuna().GetLevel();
			// Compares against the field mbrKizunaLevelTarget; the argument is not read.
			if (cLevel == mbrKizunaLevelTarget) {
				if (cKizunaModels[ii].GetIsLevelUpped()) {
					return true;
				}
			}
		}
		return false;
	}


	// --------------------------------------------------


	private bool CheckNeedsEndProcessKizuna() {
		HpWorkPartKizunaModel[]  cKizunaModels    = mbrKizunaModels.GetKizunas();
		for (int ii=0; ii<cKizunaModels.Length; ii++) {
			int cLevel  = cKizunaModels[ii].GetUserKizuna().GetLevel();
			if (cLevel >= mbrKizunaLevelTarget) {
				return false;
			}
		}

		return true;
	}


	// --------------------------------------------------


	private bool CheckIsTrustLevelUpped(int sTargetLevel) {
		for (int ii = 0; ii < mbrIdolModels.Length; ii++) {
			int cLevel = mbrIdolModels [ii].GetUserCharacter ().GetTrustLevel ();
			if (cLevel == mbrTrustLevelTarget) {
				if (mbrIdolModels [ii].GetIsTrustLevelUpped ()) {
					return true;
				}
			}
		}
		return false;
	}


	// --------------------------------------------------


	private bool CheckNeedsEndProcessTrust() {
		for (int ii = 0; ii < mbrIdolModels.Length; ii++) {
			int cLevel = mbrIdolModels [ii].GetUserCharacter ().GetTrustLevel ();
			if (cLevel >= mbrTrustLevelTarget) {
				return false;
			}

		}
		return true;
	}

	// --------------------------------------------------

	private void PlayVoiceMaxMorivation(){
		// The integer Range excludes its upper bound, so any idol index can be picked.
		int randomCharaIndex = UnityEngine.Random.Range (0, this.mbrIdolModels.Length);
		int characterId = (int)this.mbrIdolModels [randomCharaIndex].GetMstChara ().keyId;

		HpUIAudioPlayer.RequestSystemVoice( characterId, () => {
			HpUIAudioPlayer.PlaySystemVoice( characterId, HpAcbManager.eSYSTEM_VOICE_CUE_ID.SYSTEM03003_MOTIVATION_MAX);
		});
	}

	// --------------------------------------------------


	private void RequestNextScreen() {
		// Button clicks before END do nothing.
		if (mbrState == eSTATE.END) {
			HpScreenWorkGroup.I.ChangeScreen(HpScreenWorkGroup.eSCREEN.END);
		}
	}
}
