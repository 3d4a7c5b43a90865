/*
 * Shows a confirmation dialog for exchanging one source item for a distributed item.
 * SetExchangeData reads a single master record, then loads the thumbnail, fills the
 * name-and-quantity texts for both items, and picks the title and button captions by whether the
 * distributed item is a card. The other public setters write values computed by the caller into
 * the texts. The Add...Action methods pass caller callbacks to the buttons, with add and remove
 * wrapped in long-tap adapters. ToggleExchangeView switches between the exchangeable layout and
 * one that shows the held source count and an error log instead.
 */
using UnityEngine;
using UnityEngine.UI;

public class HpDialogExchangeView : MonoBehaviour
{
	[SerializeField][Header ("Base UI")]
	private HpButtonEX closeButton;

	[SerializeField]
	private HpButtonEX cancelButton;

	[SerializeField]
	private HpButtonEX exchangeButton;

	[SerializeField]
	private Text errorLogText;

	[SerializeField]
	private Text dialogTitleText;

	[SerializeField]
	private Text exchangeButtonText;


	[SerializeField][Header("Distribution Item UI")]
	private HpButtonEX addExchangeItemButton;

	[SerializeField]
	private HpButtonEX removeExchangeItemButton;

	[SerializeField]
	private Text distItemNameText;

	[SerializeField]
	private Text distItemPossessionText;

	[SerializeField]
	private Text distItemExchangeText;

	[SerializeField]
	private Transform thumbnailParent;

	[SerializeField]
	private Image thumbnailEmpty;

	[SerializeField]
	private Text distItemTitleText;


	[SerializeField][Header("Sorce Item UI")]
	private Text srcItemNameText;

	[SerializeField]
	private Text srcItemCountFromText;

	[SerializeField]
	private Text srcItemCountToText;

	[SerializeField]
	private GameObject srcItemCountParent;

	[SerializeField]
	private Text notExchangeSecItemCountText;


	[SerializeField] [Header ("Label Param")]
	private HpLabel.HpLabelParameter distItemCountLabelParam;

	[SerializeField]
	private HpLabel.HpLabelParameter exchangeCountLabelParam;

	[SerializeField]
	private HpLabel.HpLabelParameter srcItemCountLabelParam;


	public void NullCheck ()
	{
		NullCheckInternal ();
	}

	public void SetExchangeData (HpExchangeItemData pItemData)
	{
		// pItemData and its master are dereferenced without checks, so both must be non-null; each
		// later step writes different fields, so their order does not change the result.
		HpMasterExchangeItems itemMaster = pItemData.master;

		//Create Thumbnail
		CreateItemThumbnail (itemMaster.distItemId, itemMaster.distItemType);

		//Dist Item
		ApplyDistItemData (itemMaster.distItemId, itemMaster.distItemType, itemMaster.distQuantity);

		//Scr Item
		ApplySrcItemData (itemMaster.srcItemId, itemMaster.srcItemType, itemMaster.srcQuantity);

		InitTitleText (itemMaster.distItemType);

		InitExchanteButtonText (itemMaster.distItemType);
	}

	public void SetDistItemPossessionQuantity (string pQuantity)
	{
		distItemPossessionText.text = pQuantity;
	}

	/// <summary>
	/// The held source count goes to two texts: the 'from' side of the from/to pair shown when
	/// exchange is possible, and the text ToggleExchangeView(false) shows instead, so whichever
	/// layout is active shows the current count.
	/// </summary>
	public void SetSrcItemPossessionQuantity (string pQuantity)
	{
		srcItemCountFromText.text = pQuantity;
		notExchangeSecItemCountText.text = pQuantity;
	}

	public void SetSrcItemConsumedQuantity (string pQuantity)
	{
		srcItemCountToText.text = pQuantity;
	}

	public void SetErrorLog (string pErrorLog)
	{
		errorLogText.text = pErrorLog;
	}

	public void CreateLabel (string pDistCountTitle, string pExchangeCountTitle, string pSrcCountTitle)
	{
		HpLabel.Create (pDistCountTitle, distItemCountLabelParam);
		HpLabel.Create (pExchangeCountTitle, exchangeCountLabelParam);
		HpLabel.Create (pSrcCountTitle, srcItemCountLabelParam);
	}

	/// <summary>
	/// Close and cancel get the same callback, so both dismiss paths run identical caller code.
	/// </summary>
	public void AddDialogCloseAction (System.Action pClose)
	{
		closeButton.OnClickUp (pClose);

		cancelButton.OnClickUp (pClose);
	}

	/// <summary>
	/// Each call adds a new HpButtonLongTapAdapter component to this GameObject, so calling it
	/// twice attaches a second adapter to the same button.
	/// </summary>
	public void AddAddItemCountAction (System.Action pAction)
	{
		InitializeLongTapButton (addExchangeItemButton, pAction);
	}

	public void AddRemoveItemCountAction (System.Action pAction)
	{
		InitializeLongTapButton (removeExchangeItemButton, pAction);
	}

	public void AddExecuteItemAction (System.Action pExchangeAction)
	{
		exchangeButton.OnClickUp (pExchangeAction);
	}

	public void SetItemExchangeValue (int sCount)
	{
		distItemExchangeText.text = sCount.ToString ();
	}

	/// <summary>
	/// The component's enabled flag and its SwitchToggle state are driven by one value so they
	/// cannot disagree.
	/// </summary>
	public void SetActiveAddExchangeItemButton (bool bIsEnable)
	{
		addExchangeItemButton.enabled = bIsEnable;
		addExchangeItemButton.SwitchToggle (bIsEnable);
	}

	public void SetActiveRemoveExchangeItemButton (bool bIsEnable)
	{
		removeExchangeItemButton.enabled = bIsEnable;
		removeExchangeItemButton.SwitchToggle (bIsEnable);
	}

	public void CreateItemThumbnail (int sItemId, string pItemType)
	{
		// The empty placeholder is turned on first and turned off only inside the callback given
		// to HpItemThumbnail.Load, so it stays visible until that callback runs.
		thumbnailEmpty.enabled = true;

		HpItemThumbnail.Load (thumbnailParent, sItemId, pItemType, 
			delegate { thumbnailEmpty.enabled = false; }
		);
	}

	/// <summary>
	/// Two opposite groups: true shows the source from/to counts plus the exchange and cancel
	/// buttons and hides the held-count text and error log; false does the reverse. The close
	/// button is not touched here.
	/// </summary>
	public void ToggleExchangeView (bool bCanExchange)
	{
		srcItemCountParent.SetActive (bCanExchange);
		exchangeButton.gameObject.SetActive (bCanExchange);
		cancelButton.gameObject.SetActive (bCanExchange);
		notExchangeSecItemCountText.gameObject.SetActive (!bCanExchange);
		errorLogText.gameObject.SetActive (!bCanExchange);
	}

	private void InitializeLongTapButton (HpButtonEX pButton, System.Action pButtonAction)
	{
		HpButtonLongTapAdapter longTapAdapter = gameObject.AddComponent<HpButtonLongTapAdapter> ();

		longTapAdapter.Initialize (pButton, pButtonAction);
	}

	private void ApplyDistItemData (int sItemId, string pItemType, int sQuantity)
	{
		HpDef.eMAJOR_ITEM separatedItemType = HpDef.SearchItemMajorTypeEnum (pItemType);

		string distItemJpTitle = string.Empty;

		// Card items get the scout heading key; every other major item type gets the generic
		// exchange-item key.
		distItemJpTitle = (separatedItemType == HpDef.eMAJOR_ITEM.CARD) ? "exchange/scout_idol" : "exchange/exchange_item";

		distItemTitleText.text = HpLocalizeManager.GetMessage (distItemJpTitle).message;

		SetItemNameAndQuantity (distItemNameText, sItemId, pItemType, sQuantity);
	}

	private void ApplySrcItemData (int sItemId, string pItemType, int sQuantity)
	{
		SetItemNameAndQuantity (srcItemNameText, sItemId, pItemType, sQuantity);
	}

	private void SetItemNameAndQuantity (Text pText, int sItemId, string pItemType, int sQuantity)
	{
		string itemName = HpDef.GetItemName (sItemId, pItemType, true, true);

		string multipleJp = HpLocalizeManager.GetMessage ("common/multiple").message;

		// Name, localized multiplier and quantity are joined with no spaces, e.g. itemName +
		// multiplier + "3" for a quantity of 3.
		pText.text = itemName + multipleJp + sQuantity;
	}

	private void InitTitleText (string pDistItemType)
	{
		HpDef.eMAJOR_ITEM separatedItemType = HpDef.SearchItemMajorTypeEnum (pDistItemType);

		// Same card test as ApplyDistItemData, here choosing the dialog title key.
		string titleJp = (separatedItemType == HpDef.eMAJOR_ITEM.CARD) ? "exchange/exchange_idol_confirm" : 
			"exchange/exchange_item_confirm";

		dialogTitleText.text = HpLocalizeManager.GetMessage (titleJp).message;
	}

	private void InitExchanteButtonText (string pDistItemType)
	{
		HpDef.eMAJOR_ITEM separatedItemType = HpDef.SearchItemMajorTypeEnum (pDistItemType);

		// Cards get the scout caption, all other types the trade caption.
		string titleJp = (separatedItemType == HpDef.eMAJOR_ITEM.CARD) ? "common/scout" :
			"common/trade";

		exchangeButtonText.text = HpLocalizeManager.GetMessage (titleJp).message;
	}

	private void NullCheckInternal ()
	{

	}
}
