/*
 * Fills one reward slot with its sprite and a label made of the item name, a full-width space and
 * the quantity in a blue color tag. When bTextOverflow is true, the label may run past its width.
 */
using UnityEngine;
using UnityEngine.UI;

public class HpDialogMissionInfoGridItem : MonoBehaviour
{
	public Image	thumbnailImage;
	public Text		itemNameText;

	private const string c_ITEM_NAME_FORMAT = "{0}　x<color={1}>{2}</color>";

	private void Start() {}

	public void SetData(HpMasterMissionRewardItem pMstRewardItem, Sprite pItemSprite, bool bTextOverflow)
	{
		itemNameText.text = string.Format(c_ITEM_NAME_FORMAT, 
			HpDef.GetItemName(pMstRewardItem.itemId, pMstRewardItem.itemType, true, true), "#0066ff", pMstRewardItem.quantity);
		if(bTextOverflow)
		{
			itemNameText.horizontalOverflow = HorizontalWrapMode.Overflow;
		}

		thumbnailImage.sprite = pItemSprite;
	}
}
