/*
 * Fills one reward row with an item's name and quantity. SetInputParam has to store the id, type
 * and quantity before Start runs. Start then looks up the name from item or card master data,
 * chosen by the type's major category.
 */
using UnityEngine;
using UnityEngine.UI;

public class HpScreenEventEncounterLiveRewardListItem : MonoBehaviour 
{
	public HpScrollItem selfItem;
	public Text V_ITEM_NAME;
	public Text V_ITEM_NUM;
	public Image itemImage;
	
	/// <summary>
	/// For a quantity of 5 this produces "×5".
	/// </summary>
	private string c_ITEM_NUM_FORMAT = "×{0}";
	private int mbrItemId = -1;
	private string mbrItemType = string.Empty;
	private int mbrQuantity = 1;
	
	public void Start() 
	{
		ErrorCheck();
		
		HpDef.eMAJOR_ITEM majorItemEnum = HpDef.SearchItemMajorTypeEnum(mbrItemType);
		if (majorItemEnum == HpDef.eMAJOR_ITEM.ITEM)
		{
			HpMasterItems masterItem = HpMasterManager.GetMasterItems()[mbrItemId];
			V_ITEM_NAME.text = masterItem.name;
		}
		else if (majorItemEnum == HpDef.eMAJOR_ITEM.CARD)
		{
			HpMasterCard card = HpMasterManager.GetMasterDataCard()[mbrItemId];
			V_ITEM_NAME.text = card.GetFormattedOneLinedName(card.IsChangeOnly());
		}
		V_ITEM_NUM.text = string.Format(c_ITEM_NUM_FORMAT, mbrQuantity);
	}
	
	public void SetInputParam(int sItemId, string pItemType, int sQuantity)
	{
		mbrItemId = sItemId;
		mbrItemType = pItemType;
		mbrQuantity = sQuantity;
	}
	
	private void ErrorCheck()
	{
	}
}
