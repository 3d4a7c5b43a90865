/*
 * Tells the player they lack enough of a currency or item to pay a price. A caller fills an
 * HpDialogNotEnoughData and passes it to SetInputParameter before the dialog starts. Start
 * resolves the major item type from the currency type string. It shows the shop button only for
 * points with currency id 5 or 1, and the other action button for those or for items whose type
 * starts with Item::GashaTicket. It then writes the title, shortfall, held amount, currency name
 * and icon. Subclasses supply the shop request and the description format.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;


/// <summary>
/// Plain input record whose fields default to empty, zero or null.
/// </summary>
public class HpDialogNotEnoughData
{
	public string headerTitle = string.Empty;
	public string currencyType = string.Empty;

	public int price = 0;
	public int possessionCurrency = 0;
	public int currencyId = 0;

	public Sprite currencySprite = null;
}

public abstract class HpDialogNotEnough : MonoBehaviour
{
	public HpDialog	thisDialog;
	public HpButtonEX	buttonClose;
	public HpButtonEX	buttonShop;
	public HpButtonEX	buttonSct;
	public Text			titleText;
	public Text			descriptionText;
	public Text			currentItemText;
	public Text			currencyNameText;
	public Image		currencyIcon;
	
	protected static HpDialogNotEnoughData s_NOT_ENOUGH_DATA = null;


	private void Start()
	{
		ErrorCheck();

		buttonClose.OnClickUp(thisDialog.CloseDialog);
		buttonShop.OnClickUp(cbReqShopScreen);
		buttonSct.OnClickUp(() => 
		{
			// The button stays disabled until ReqActOnSctDialog calls back, so repeated taps
			// cannot stack requests.
			buttonSct.enabled = false;
			HpDef.ReqActOnSctDialog(() => buttonSct.enabled = true);
		});

		HpDef.eMAJOR_ITEM eMajor = HpDef.SearchItemMajorTypeEnum(s_NOT_ENOUGH_DATA.currencyType);

		buttonSct.gameObject.SetActive(IsGem(eMajor) || IsTicket(eMajor));
		buttonShop.gameObject.SetActive(IsGem(eMajor));

		titleText.text = s_NOT_ENOUGH_DATA.headerTitle;

		// The shortfall shown to the user: a price of 300 with 120 held gives 180.
		int required = s_NOT_ENOUGH_DATA.price - s_NOT_ENOUGH_DATA.possessionCurrency;

		string format = GetDescFormat(eMajor);
		string currencyName = GetDiscCurrencyName(eMajor);

		// The subclass format receives the currency name as {0} and the shortfall as {1}.
		descriptionText.text = string.Format(format, currencyName, required);
		currentItemText.text = s_NOT_ENOUGH_DATA.possessionCurrency.ToString();
		currencyNameText.text = GetCurrencyName(eMajor);

		currencyIcon.sprite = s_NOT_ENOUGH_DATA.currencySprite;
		// Without a sprite, the icon is hidden instead of showing an empty image.
		currencyIcon.gameObject.SetActive(s_NOT_ENOUGH_DATA.currencySprite != null);
	}

	public static void SetInputParameter(HpDialogNotEnoughData pNotEnoughData)
	{
		s_NOT_ENOUGH_DATA = pNotEnoughData;
	}

	private string GetCurrencyName(HpDef.eMAJOR_ITEM eMajor)
	{
		if(eMajor == HpDef.eMAJOR_ITEM.POINT)
		{
			if(s_NOT_ENOUGH_DATA.currencyId == 5)
			{
				return HpLocalizeManager.GetMessage("confirmusenstar/paid_mstar").message;
			}
			else if(s_NOT_ENOUGH_DATA.currencyId == 1)
			{
				return HpLocalizeManager.GetMessage("confirmusenstar/possession_mstar").message;
			}
		}
		else if(eMajor == HpDef.eMAJOR_ITEM.ITEM && IsTicket(eMajor))
		{
			return HpLocalizeManager.GetMessage("common/possession_ticket").message;
		}

		return string.Empty;
	}

	private string GetDiscCurrencyName(HpDef.eMAJOR_ITEM eMajor)
	{
		if(eMajor == HpDef.eMAJOR_ITEM.POINT)
		{
			if(s_NOT_ENOUGH_DATA.currencyId == 5)
			{
				return HpLocalizeManager.GetMessage("confirmusenstar/paid_mstar").message;
			}
			else if(s_NOT_ENOUGH_DATA.currencyId == 1)
			{
				return HpLocalizeManager.GetMessage("confirmusenstar/possession_mstar").message;
			}
		}
		else if(eMajor == HpDef.eMAJOR_ITEM.ITEM)
		{
			// Unlike GetCurrencyName, this uses the item master entry's name for any ITEM
			// currency.
			return HpMasterManager.GetMasterData<HpMasterItems>()[s_NOT_ENOUGH_DATA.currencyId].name;
		}

		return string.Empty;
	}

	private bool IsGem(HpDef.eMAJOR_ITEM eMajor)
	{
		if(eMajor == HpDef.eMAJOR_ITEM.POINT)
		{
			if(s_NOT_ENOUGH_DATA.currencyId == 5 || s_NOT_ENOUGH_DATA.currencyId == 1)
			{
				return true;
			}
		}

		return false;
	}

	private bool IsTicket(HpDef.eMAJOR_ITEM eMajor)
	{
		if(eMajor == HpDef.eMAJOR_ITEM.ITEM)
		{
			HpMasterItems masterItems = HpMasterManager.GetMasterData<HpMasterItems>()[s_NOT_ENOUGH_DATA.currencyId];
			
			if(masterItems.type.StartsWith("Item::GashaTicket"))
			{
				return true;
			}
		}

		return false;
	}

	protected abstract void cbReqShopScreen();
	protected abstract string GetDescFormat(HpDef.eMAJOR_ITEM eMajor);


	private void ErrorCheck()
	{
	}
}
