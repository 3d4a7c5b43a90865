/*
 * Represents one row of the story type scroll grid. On Start it hooks its button and asks
 * HpStoryTypeSelect.I to fill it for its scroll index, which arrives through SetData. A click
 * reaches the stored callback only when the scroll item reports no movement, so dragging the list
 * does not select a row.
 */
using UnityEngine;
using UnityEngine.UI;

public class HpStoryTypeSelectScrollItem : MonoBehaviour
{
	public HpScrollItem scrollItem		= null;
	
	public HpButtonEX button			= null;
	
	public Image buttonImage			= null;
	public Text buttonText				= null;
	public Text badgeText				= null;

	private System.Action mbrOnClickedButton = null;
	
	void Start ()
	{
		button.OnClickUp(CbOnClickedButton);
		HpStoryTypeSelect.I.SetDataToScrollItem(this, scrollItem.itemIndex);
	}

	public void SetData(Sprite buttonSprite, bool bRemoveMaterial, string pButtonText, string pBadgeText, System.Action cbOnClickUpButton)
	{
		mbrOnClickedButton = cbOnClickUpButton;

		buttonImage.sprite = buttonSprite;
		
		// Clearing the material happens only when asked; otherwise the prefab's material stays.
		if (bRemoveMaterial) buttonImage.material = null;
		
		if (pButtonText != null && pButtonText != string.Empty)
		{
			buttonText.text			= pButtonText;
		}
		else buttonText.gameObject.SetActive(false);

		// A null, empty or "0" badge text hides the badge's parent, so a zero count shows no
		// badge.
		if (pBadgeText != null && pBadgeText != string.Empty && pBadgeText != "0")
		{
			badgeText.text			= pBadgeText;
		}
		else badgeText.transform.parent.gameObject.SetActive(false);
	}

	private void CbOnClickedButton()
	{
		// A click that ends a scroll drag is ignored, and a missing callback is skipped.
		if (!scrollItem.IsMoved())
		{
			if (mbrOnClickedButton != null)
			{
				mbrOnClickedButton();
			}
		}
	}
}
