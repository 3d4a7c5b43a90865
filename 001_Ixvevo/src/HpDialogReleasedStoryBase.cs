/*
 * Serves as the base dialog listing characters whose stories were released. Callers set the
 * character ids and a close callback through SetInputParams. Start runs the subclass Init, wires
 * the close button, and plays the unlock sound effect at pop-up end. It calls s_cbOnClose at
 * pop-down end only while mbrPressedState is NONE. It then builds the character list and lays out
 * the grid. Grid rows fetch their data through I.SetDataToItem.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;
using System;

public class HpDialogReleasedStoryBase : MonoBehaviour {
	//=========================================================================
	// enum
	//=========================================================================
	protected enum ePRESSED_STATE {
		/// <summary>
		/// NONE means no navigation button was pressed, so closing runs s_cbOnClose.
		/// </summary>
		NONE = 0,
		REQ_STORY_FILE,
	}

	//=========================================================================
	// var
	//=========================================================================
	protected static List<int> s_characters;
	protected static System.Action s_cbOnClose;

	/// <summary>
	/// The content position used when every character fits on one line; CreateGridList chooses
	/// between this and the two-line position.
	/// </summary>
	[SerializeField] protected Vector3	posContentAtOneLine		= Vector3.zero;
	[SerializeField] protected Vector3	posContentAtTwoLine		= Vector3.zero;

	[SerializeField] protected GameObject		goScrollBar;
	[SerializeField] protected HpScrollGrid		gridCharacter;
	[SerializeField] protected HpDialog			dialogThis;
	[SerializeField] protected HpButtonEX		btnClose;
	[SerializeField] protected HpScrollRectStopper scrollRectStopper;

	protected List<HpMasterCharacter> mbrMasterCharacters;
	protected ePRESSED_STATE mbrPressedState;

	//=========================================================================
	// interface
	//=========================================================================
	public static void SetInputParams( List<int> pCharacterIds, System.Action pCbOnClose ) {
		s_characters = pCharacterIds;
		s_cbOnClose = pCbOnClose;
	}

	/// <summary>
	/// sIndex indexes mbrMasterCharacters, which is sorted by character id.
	/// </summary>
	public void SetDataToItem( HpDialogReleasedStoryItem pItem, int sIndex ) {
		pItem.SetData( mbrMasterCharacters[ sIndex ] );
	}

	//=========================================================================
	// Singleton
	//=========================================================================
	public static HpDialogReleasedStoryBase I = null;

	//=========================================================================
	// MonoBehaviour
	//=========================================================================
	void Awake() {
		I = this;
	}

	void Start() {
		Init();

		btnClose.OnClickUp( () => dialogThis.CloseDialog() );

		dialogThis.SetOnPopUpEnd( () => HpUIAudioPlayer.PlaySe( HpAcbManager.eSE_CUE_ID.UI_UNLOCK_001 ) );
		dialogThis.SetOnPopDownEnd( () => {
			// Any other state means a subclass is navigating away, so the close callback is
			// skipped.
			if( mbrPressedState == ePRESSED_STATE.NONE ) {
				if( s_cbOnClose != null ) {
					s_cbOnClose();
				}
			}
		});


		if( mbrMasterCharacters == null ) {
			// Keeps the master characters whose key appears in s_characters and sorts them
			// ascending by key. Grid order therefore follows the ids, not the input order, and
			// duplicate input ids add no rows. The list is built only when it is null, so Init may
			// fill it first.
			mbrMasterCharacters = HpMasterManager.GetMasterData<HpMasterCharacter>().Where( sKVP => s_characters.Any( sCharaId => sCharaId == sKVP.Key ) ).OrderBy( sKVP => sKVP.Key ).Select( sKVP => sKVP.Value ).ToList();
		}

		CreateGridList();
	}



	void OnDestroy() {
		I = null;
		s_characters = null;
		s_cbOnClose = null;
	}

	//=========================================================================
	// private / protected
	//=========================================================================
	protected virtual void Init() {
	}

	private void CreateGridList() {
		// With lineNum 5: 4 characters shrink lineNum to 4 and use the one-line position, and 8
		// characters use the two-line position. Both cases disable scrolling and the scroll bar
		// and set the grid's x to 0. With 11 characters, scrolling stays on.
		if( gridCharacter.lineNum * 2 >= mbrMasterCharacters.Count ) {
			if( gridCharacter.lineNum >= mbrMasterCharacters.Count ) {
				gridCharacter.lineNum = mbrMasterCharacters.Count;
				gridCharacter.theScrollRect.content.localPosition = posContentAtOneLine;
			} else {
				gridCharacter.theScrollRect.content.localPosition = posContentAtTwoLine;
			}
			gridCharacter.theScrollRect.enabled = false;
			scrollRectStopper.enabled = false;
			goScrollBar.SetActive( false );
			Vector3 icons = gridCharacter.transform.localPosition;
			icons.x = 0;
			gridCharacter.transform.localPosition = icons;
		}

		gridCharacter.itemNumPerGroup = mbrMasterCharacters.Count;
		gridCharacter.Create();
	}
}
