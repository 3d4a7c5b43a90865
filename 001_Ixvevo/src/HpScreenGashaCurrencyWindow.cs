/*
 * Shows the player's holdings of one currency beside a gasha card, reading icons and quantities
 * from HpScreenGasha.I. SetCurrencyAsGem shows the gem group with paid and free amounts, or only
 * the paid amount; SetCurrency hides that group and shows a single quantity.
 */
using UnityEngine;
using UnityEngine.UI;

public class HpScreenGashaCurrencyWindow : MonoBehaviour
{
	[HeaderAttribute("Game Object")]
	public Text amountText;
	public Image iconImage;
	public HpScreenGashaGashaListItem owner;

	[HeaderAttribute("For Gem")]
	public GameObject gemRootObj;
	public Text gemPaidText;
	public Text gemFreeText;

	void Start()
	{
	}

	// --------------
	// Public Method.
	// --------------
	public void SetCurrencyAsGem(bool isPaidOnly = false)
	{
		gemRootObj.SetActive(true);
		// In both modes the icon comes from the free-gem point id.
		iconImage.sprite = HpScreenGasha.I.GetItemSprite(HpScreenGashaCurrencyData.eCURRENCY_TYPE.TYPE_POINT, (int)HpResponseUserDataPointData.eID.FREE_GEM);
		iconImage.SetNativeSize();
		if (isPaidOnly)
		{
			gemPaidText.gameObject.SetActive(false);
			// In paid-only mode, the free-text field shows the paid gem quantity and the paid text
			// is hidden.
			gemFreeText.text = HpScreenGasha.I.GetOwnedCurrencyQuantity(HpScreenGashaCurrencyData.eCURRENCY_TYPE.TYPE_POINT, (int)HpResponseUserDataPointData.eID.PAID_GEM).ToString();
		}
		else
		{
			// Paid and free quantities come from separate point ids, not from the combined id 1.
			gemPaidText.text = HpScreenGasha.I.GetOwnedCurrencyQuantity(HpScreenGashaCurrencyData.eCURRENCY_TYPE.TYPE_POINT, (int)HpResponseUserDataPointData.eID.PAID_GEM).ToString();
			gemFreeText.text = HpScreenGasha.I.GetOwnedCurrencyQuantity(HpScreenGashaCurrencyData.eCURRENCY_TYPE.TYPE_POINT, (int)HpResponseUserDataPointData.eID.FREE_GEM).ToString();
		}
	}

	public void SetCurrency(HpScreenGashaCurrencyData currency)
	{
		gemRootObj.SetActive(false);
		// The amount comes from the currency record itself, not from a fresh
		// GetOwnedCurrencyQuantity lookup.
		amountText.text = currency.quantity.ToString();
		iconImage.sprite = HpScreenGasha.I.GetItemSprite(currency.type, currency.masterID);
		iconImage.SetNativeSize();
	}
}
