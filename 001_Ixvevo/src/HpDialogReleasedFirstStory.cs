/*
 * Specialises HpDialogReleasedStoryBase for newly released idol memory stories. Init wires the
 * story button and sets the description texts. It also shows the first-visit rule once the pop-up
 * ends, unless a tutorial is running, and updates the idol memory new badge. ToStory marks the
 * pressed state so that the base class skips its close callback. It then picks a story list type
 * depending on whether the released characters share one unit, and requests the STORY_FILE screen.
 */
using UnityEngine;
using System.Collections.Generic;

public class HpDialogReleasedFirstStory : HpDialogReleasedStoryBase {
	//=========================================================================
	// member
	//=========================================================================
	private const string c_DIALOG_NAME = "IdolMemory";
	/// <summary>
	/// The dialog and event names passed to ShowRuleIfFirstVisit.
	/// </summary>
	private const string c_EVENT_NAME = "IdolMemory";

	//=========================================================================
	// Inspector
	//=========================================================================
	public UnityEngine.UI.Text textTitle;
	public UnityEngine.UI.Text textDescription;
	public UnityEngine.UI.Text textHowToConfirm;
	public HpButtonEX buttonToStory;

	//=========================================================================
	// override
	//=========================================================================
	protected override void Init() {
		buttonToStory.OnClickUp( ToStory );
		SetTexts();
		scrollRectStopper.SetOnPopUpEnd( delegate{
			if( !HpTutorialManager.IsInTutorial() ) {
				HpCheckWhetherFirstVisit.ShowRuleIfFirstVisit( c_DIALOG_NAME, c_EVENT_NAME, null );
			}
		});
		HpDef.UpdateIdolMemoryNewBatch();
	}

	private void SetTexts() {
		var defaultString = HpLocalizeManager.GetMessage( "work/trust_level_up_description_1" ).message;
		// The literal 1 and the string "#0066ff" fill the first two placeholders of the localized
		// description.
		textDescription.text = string.Format( defaultString, 1, "#0066ff" );
		textHowToConfirm.text = HpLocalizeManager.GetMessage( "common/can_confirm_by_story" ).message;
	}

	private void ToStory() {
		// Setting REQ_STORY_FILE makes the base class's pop-down handler skip s_cbOnClose.
		mbrPressedState = ePRESSED_STATE.REQ_STORY_FILE;

		// Example: characters 10 and 11 both belonging to unit 3 give a CountUnits result of 1.
		// That opens the IDOL_MEMORY_LIST for unit 3 and restores character 10. Characters spread
		// over several units open the general IDOL_MEMORY list.
		if( s_characters.Count == 1 || CountUnits( s_characters ) == 1 ) {
			int unitId = HpMasterManager.GetMasterDataSingle<HpMasterCharacter>( s_characters[ 0 ], null ).unitId;

			HpScreenStoryGroup.SetInputParam( HpScreenStoryGroup.eSTORYTYPE.IDOL_MEMORY_LIST );
			HpIdolMemoryIdolSelect.SetRestoreCharacterId( s_characters[ 0 ] );
			HpIdolMemoryIdolSelect.SetUnitId( unitId );
		} else {
			HpScreenStoryGroup.SetInputParam( HpScreenStoryGroup.eSTORYTYPE.IDOL_MEMORY );
		}

		HpUIManager.ReqScreen( HpDef.eSCREENPATHTYPE.STORY_FILE, HpLoadingManager.eLOADTYPE.SCREEN_SHORT );
	}

	/// <summary>
	/// Counts distinct unit ids. Null or empty input gives 0, and a single id gives 1 without a
	/// master lookup. Otherwise it dedupes linearly; for example, units [3, 3, 5] give 2.
	/// </summary>
	private int CountUnits( List<int> pCharacterIds ) {
		if( pCharacterIds == null || pCharacterIds.Count == 0 ) {
			return 0;
		} else if( pCharacterIds.Count == 1 ) {
			return 1;
		}

		var unitIds = new List<int>();
		for( int i = 0; i < pCharacterIds.Count; i++ ) {
			var unitId = HpMasterManager.GetMasterDataSingle<HpMasterCharacter>( pCharacterIds[ i ], null ).unitId;
			var isSame = false;
			for( int j = 0; j < unitIds.Count; j++ ) {
				if( unitIds[ j ] == unitId ) {
					isSame = true;
					break;
				}
			}
			if( !isSame ) {
				unitIds.Add( unitId );
			}
		}

		return unitIds.Count;
	}
}
