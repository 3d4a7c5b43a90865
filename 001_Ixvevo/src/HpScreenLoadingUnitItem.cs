/*
 * Builds one unit's card in a list of loading-screen items, using the HpScrollItem index to choose
 * the unit, its layout entry and its logo sprite. Start pairs the unit's characters with image
 * slots by position and loads each standing sprite by callback. It then places and orders the
 * slots from the layout.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using System.Collections.Generic;

public class HpScreenLoadingUnitItem : MonoBehaviour
{

	/// <summary>
	/// Per-character placement: order sets the draw order among the character images, and position
	/// and namePosition place the portrait and the name plate.
	/// </summary>
	[System.Serializable]
	public struct CharacterLayout
	{
		public int order;
		public Vector3 position;
		public Vector3 namePosition;
		
		public CharacterLayout(Vector3 position, int order, Vector3 namePosition)
		{
			this.position = position;
			this.order = order;
			this.namePosition = namePosition;
		}
	}

	[System.Serializable]
	public struct UnitLayout
	{
		public Vector3 logoPosition;
		public Color backgroundColor;
		public Color nameColor;
		public float scale;
		/// <summary>
		/// Entry i is applied to characterImages[i] and characterNameImages[i].
		/// </summary>
		public List<CharacterLayout> characterPositions;
	}

	public HpScrollItem thisItem;
	public Image unitLogo;
	public Image unitBackground;
	public List<Image> characterImages;
	public List<Image> characterNameImages;
	public List<Sprite> unitLogoImages;
	public List<UnitLayout> unitLayout;

	// Use this for initialization
	void Start () 
	{
		HpMasterUnit unit = HpScreenAssetDownload.I.masterUnit[thisItem.itemIndex];
		List<HpMasterCharacter> characters = HpScreenAssetDownload.I.masterCharacter.Where(c => c.unitId == unit.keyId).ToList();
		UnitLayout layout = unitLayout[thisItem.itemIndex];
		// Character i uses slot i, so both image lists need at least as many entries as the unit
		// has characters.
		for (int i = 0; i < characters.Count; i++)
		{
			// Per-iteration locals give each callback its own slot, master row and scale.
			HpMasterCharacter characterMaster = characters[i];
			Image characterImage = characterImages[i];
			Image characterNameImage = characterNameImages[i];
			float scale = layout.scale;
			characters[i].GetSpriteStanding((sprite) =>
			{
				if (characterImage == null) 
				{ 
					return;
				}
				characterImage.sprite = sprite;
				characterImage.SetNativeSize();
				// Multiplies the existing scale, so the layout scale stacks on whatever scale the
				// Image already has.
				characterImage.transform.localScale *= scale;
				characterImage.gameObject.SetActive(true);
				characterNameImage.gameObject.SetActive(true);
				// The name plate appears only once the portrait sprite has arrived.
				characterNameImage.GetComponent<HpScreenLoadingCharacterName>().SetCharacterData(characterMaster.name, characterMaster.nameKana);
			}, false);
		}

		unitBackground.color = layout.backgroundColor;
		unitLogo.transform.localPosition = layout.logoPosition;

		for (int i = 0; i < layout.characterPositions.Count; i++)
		{
			CharacterLayout characterPosition = layout.characterPositions[i];
			characterImages[i].transform.localPosition = characterPosition.position;
			// Later siblings draw on top, so with 4 images, order 1 gets index 3 (front) and order
			// 4 gets index 0 (back).
			characterImages[i].transform.SetSiblingIndex(characterImages.Count - characterPosition.order);
			characterNameImages[i].transform.localPosition = characterPosition.namePosition;
			characterNameImages[i].GetComponent<HpScreenLoadingCharacterName>().SetColor(layout.nameColor);
		}

		unitLogo.sprite = unitLogoImages[thisItem.itemIndex];
		unitLogo.SetNativeSize();
		unitLogo.transform.localPosition = layout.logoPosition;
	}
}
