/*
 * Fills one row of the selectable item list with a user item's icon, name, description, quantity
 * and expiry, and reports the row itself when its select button is clicked. SetData stores the
 * item and the callback and redraws the row; Start wires the click handler.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class HpSelectableItemListItem : MonoBehaviour
{
	[SerializeField]
	private HpScrollItem thisScrollItem;

	[SerializeField]
	private Image itemIconImage;

	[SerializeField]
	private HpButtonEX selectButton;

	[SerializeField]
	private Text selectButtonText;

	[SerializeField]
	private Text itemNameText;

	[SerializeField]
	private Text itemDetailText;

	[SerializeField]
	private HpTicker itemDetailTicker;

	[SerializeField]
	private Text expirationDateText;

	[SerializeField]
	private Text possessionNum;

	private HpUserItem mbrShowingItem;

	private Action<HpSelectableItemListItem> mbrCbOnSelected;

	private void Start()
	{
		selectButton.OnClickUp(CbOnSelected);
		itemDetailTicker.SetTickerMode(HpTicker.eTickerMode.Auto, false);
	}

	private void CbOnSelected()
	{
		// Passes this row, so the receiver can read the item through GetShowingItem and the row's
		// position through GetListIndex.
		mbrCbOnSelected(this);
	}

	public void SetData(HpUserItem pUserItem, string pSelectText, Action<HpSelectableItemListItem> onSelected)
	{
		mbrShowingItem = pUserItem;
		mbrCbOnSelected = onSelected;
		UpdateUI(pSelectText);
	}

	public int GetListIndex()
	{
		return thisScrollItem.itemIndex;
	}

	public HpUserItem GetShowingItem()
	{
		return mbrShowingItem;
	}

	private void UpdateUI(string pSelectText)
	{
		HpMasterItems masterItems = mbrShowingItem.GetMasterItems();
		// The icon loads asynchronously, so the Image is checked in case the row was destroyed in
		// the meantime.
		masterItems.GetSpriteIcon(delegate(Sprite pSprite)
		{
			if (itemIconImage != null) {
				itemIconImage.sprite = pSprite;
			}
		});
		// A null or empty label keeps the button's existing text.
		if (!string.IsNullOrEmpty(pSelectText)) {
			selectButtonText.text = pSelectText;
		}
		itemNameText.text = mbrShowingItem.name;
		itemDetailText.text = mbrShowingItem.GetMasterItems().description;
		possessionNum.text = mbrShowingItem.GetQuantity().ToString();
		string text = HpDef.CreateItemExpirationDateString(mbrShowingItem.endAt);
		bool flag = string.IsNullOrEmpty(text);
		// An empty expiry string is shown as the localized no-time-limit message.
		if (flag) {
			expirationDateText.text = HpLocalizeManager.GetMessage("common/no_time_limit").message;
		}
		else {
			expirationDateText.text = text;
		}
	}
}
