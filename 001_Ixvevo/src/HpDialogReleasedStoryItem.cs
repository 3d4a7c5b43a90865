/*
 * Acts as one character cell in the released story grid. Start asks the base dialog singleton for
 * the master character at this cell's itemIndex. SetData sets the name directly and sets the face
 * image when the thumbnail sprite arrives through its callback.
 */
using UnityEngine;

public class HpDialogReleasedStoryItem : MonoBehaviour {
	//=========================================================================
	// Inspector
	//=========================================================================
	[SerializeField] UnityEngine.UI.Image	imageCharacterFace;
	[SerializeField] UnityEngine.UI.Text	textCharacterName;
	[SerializeField] HpScrollItem			scrollItem;

	//=========================================================================
	// MonoBehaviour
	//=========================================================================
	void Start () {
		// Relies on HpDialogReleasedStoryBase.I being set and on mbrMasterCharacters having been
		// built by the base class's Start.
		HpDialogReleasedStoryBase.I.SetDataToItem( this, scrollItem.itemIndex );
	}

	//=========================================================================
	// interface
	//=========================================================================
	public void SetData( HpMasterCharacter pMasterCharacter ) {
		pMasterCharacter.GetSpriteThumbnailNormal( ( Sprite pSprite ) => {
			imageCharacterFace.sprite = pSprite;
		} );
		textCharacterName.text = pMasterCharacter.name;
	}
}
