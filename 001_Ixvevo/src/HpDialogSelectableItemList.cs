/*
 * Opens a dialog that lists user items, each with a select button, and reports the chosen item
 * back to the caller. The caller fills an HpDialogSelectableItemListParam and passes it to
 * SetInputParam before the dialog starts. Start copies the callbacks, builds the list only when
 * the parameter is valid, and then clears the static slot. Selecting an item gives the caller a
 * result holding the dialog and the chosen row and does not close the dialog. Cancel, from the
 * close button or the back key, runs the optional cancel callback and closes the dialog itself.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class HpDialogSelectableItemListParam
{
	public HpUserItem[] pItems;

	public string pTitleText;

	public string pNullListText;

	public string pSelectText;

	public Action<HpDialogSelectableItemListResult> pCbOnSelected;

	public Action pCbOnCancel;

	public HpDialogSelectableItemListParam(HpUserItem[] pItems, Action<HpDialogSelectableItemListResult> pCbOnSelected)
	{
		this.pItems = pItems;
		this.pCbOnSelected = pCbOnSelected;
	}

	/// <summary>
	/// The items and the selected callback are required; the title, empty-list text, select label
	/// and cancel callback may be null.
	/// </summary>
	public bool IsValid()
	{
		if (pItems == null) {
			return false;
		}
		if (pCbOnSelected == null) {
			return false;
		}
		return true;
	}
}

public class HpDialogSelectableItemListResult
{
	private HpDialog mbrDialog;

	private HpSelectableItemListItem mbrSelectedListItem;

	public HpDialogSelectableItemListResult(HpDialog pDialog, HpSelectableItemListItem pSelectedListItem)
	{
		mbrDialog = pDialog;
		mbrSelectedListItem = pSelectedListItem;
	}

	public HpDialog GetDialog()
	{
		return mbrDialog;
	}

	public HpSelectableItemListItem GetSelectedListItem()
	{
		return mbrSelectedListItem;
	}
}

public class HpDialogSelectableItemList : MonoBehaviour
{
	[SerializeField]
	private HpDialog thisDialog;

	[SerializeField]
	private Text titleText;

	[SerializeField]
	private Text noAvailableItemText;

	[SerializeField]
	private HpButtonEX closeButton;

	[SerializeField]
	private HpScrollList scrollList;

	private Action<HpDialogSelectableItemListResult> mbrCbOnSelected;

	private Action mbrCbOnCancel;

    private static HpDialogSelectableItemListParam s_PARAM = null;

	private void Start()
	{
		mbrCbOnSelected = s_PARAM.pCbOnSelected;
		mbrCbOnCancel = s_PARAM.pCbOnCancel;
		if (s_PARAM.IsValid()) {
			ConstructUI(s_PARAM);
		}
		// Clearing the slot means each parameter object is used by only one dialog.
		s_PARAM = null;
	}

	private void OnDestroy()
	{
		mbrCbOnSelected = null;
		mbrCbOnCancel = null;
	}

	private void CbOnItemSelected(HpSelectableItemListItem pSelectedListItem)
	{
		HpDialogSelectableItemListResult obj = new HpDialogSelectableItemListResult(thisDialog, pSelectedListItem);
		mbrCbOnSelected(obj);
	}

	private void CbOnCancel()
	{
		if (mbrCbOnCancel != null) {
			mbrCbOnCancel();
		}
		thisDialog.CloseDialog();
	}

	public static void SetInputParam(HpDialogSelectableItemListParam pParam)
	{
        s_PARAM = pParam;
	}

	private void ConstructUI(HpDialogSelectableItemListParam pParam)
	{
		bool flag = pParam.pItems.Length > 0;
		thisDialog.OnBackKeyPressed(CbOnCancel);
		closeButton.OnClickUp(CbOnCancel);
		if (!string.IsNullOrEmpty(pParam.pTitleText)) {
			titleText.text = pParam.pTitleText;
		}
		noAvailableItemText.enabled = !flag;
		if (!string.IsNullOrEmpty(pParam.pNullListText)) {
			noAvailableItemText.text = pParam.pNullListText;
		}
		// Creates one group that holds every item; with zero items the list is still created
		// empty, and the empty-list text is shown.
		scrollList.itemNumPerGroup = pParam.pItems.Length;
		scrollList.Create(0);
		if (!flag) {
			return;
		}
		List<HpScrollItem> scrollItems = scrollList.GetScrollItems();
		// Scroll items are matched to parameter items by index, so row i shows pItems[i].
		for (int i = 0; i < scrollItems.Count; i++) {
			HpScrollItem hpScrollItem = scrollItems[i];
			HpSelectableItemListItem component = hpScrollItem.GetComponent<HpSelectableItemListItem>();
			HpUserItem pUserItem = pParam.pItems[i];
			component.SetData(pUserItem, pParam.pSelectText, CbOnItemSelected);
		}
	}
}
