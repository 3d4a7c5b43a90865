/*
 * Recovery prompt for when stamina (AP) or LP runs short. Static setters store the recovery type
 * and a completion callback before the dialog opens, and Start builds the localized texts from the
 * type. The item button opens a list of held recovery items, and picking one forwards type, item
 * and callback to the item-use confirmation dialog. The M-star button forwards type and callback
 * to its own confirmation dialog. The callback is cleared on destroy; the type stays set until
 * changed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class HpDialogStaminaLpRecovery : MonoBehaviour
{
	public const string		s_RECOVERY_AP_MASTER_ITEM_TYPE = "Item::ApRecovery";
	public const string		s_RECOVERY_LP_MASTER_ITEM_TYPE = "Item::LpRecovery";

	/// <summary>
	/// Passed on to the follow-up confirmation dialogs; cleared in OnDestroy.
	/// </summary>
	protected static Action s_CbRecovered;

	public Text				titleText;
	public Text				insufficientText;
	public Text				descriptionText;

	public HpDialog			thisDialog;
	public HpButtonEX		closeButton;
	public HpButtonEX		useItemButton;
	public HpButtonEX		useMStarButton;

	protected static HpDef.eRECOVERY_TYPE s_RecoveryType;

	protected virtual void OnDestroy()
	{
		s_CbRecovered = null;
	}

	protected virtual void Start()
	{
		ErrorCheck();
		SetButtonCallback();

		string titleString			= HpDef.GetRecoveryTargetString(s_RecoveryType);
		string confirmRecoveryMsg	= HpLocalizeManager.GetMessage("common/confirm_recovery").message;
		titleText.text				= string.Format(confirmRecoveryMsg, titleString);

		string lackPointMsg			= HpLocalizeManager.GetMessage("common/insufficient_lp_or_stamina").message;
		insufficientText.text		= string.Format(lackPointMsg, titleString);

		string confirmDescMsg		= HpLocalizeManager.GetMessage("common/confirm_recovery_description").message;
		descriptionText.text		= string.Format(confirmDescMsg, titleString);
	}

	/// <summary>
	/// Collects held recovery items of the current type with quantity above zero, then orders
	/// time-limited items first by soonest expiry, ties and unlimited items by item id.
	/// </summary>
	private List<HpUserItem> SearchPossessionRecoveryItemList()
	{
		string recoveryType									= s_RECOVERY_AP_MASTER_ITEM_TYPE;
		if (s_RecoveryType == HpDef.eRECOVERY_TYPE.LP)
		{
			recoveryType									= s_RECOVERY_LP_MASTER_ITEM_TYPE;
		}

		// Matches by substring, so any master item type containing the chosen marker counts.
		List<HpMasterItems> apRecoveryList					= HpMasterManager.GetMasterData<HpMasterItems>().Values.Where(pItem => pItem.type.Contains(recoveryType)).ToList();
		HpUserItems possessionItems							= HpUserData.GetUserItems();
		List<HpUserItem> possessionRecoveryItemList			= new List<HpUserItem>();
		for (int apRecoveryIdx = 0; apRecoveryIdx < apRecoveryList.Count; apRecoveryIdx++)
		{
			int itemId										= (int)apRecoveryList[apRecoveryIdx].keyId;
			int itemQuantity								= possessionItems.GetItemQuantity(itemId);

			if (itemQuantity > 0)
			{
				possessionRecoveryItemList.Add(possessionItems.Find(itemId));
			}
		}

		possessionRecoveryItemList.Sort(
			(HpUserItem a, HpUserItem b) =>
			{
				// An endAt of 0 is treated as no expiry.
				const int NO_LIMIT_ENDAT						= 0;
				// 期限付き・無期限優先ソート
				int aEndAt										= (int)a.endAt;
				int bEndAt										= (int)b.endAt;
				// With a.endAt 0 and b.endAt 100 this gives 100, placing a after b; with 100 and
				// 200, both limited, the next branch gives -100 and a comes first; equal endAt
				// falls back to item id.
				int limitedComparsion							= bEndAt - aEndAt;
				if (limitedComparsion == 0)
				{
					// item_idのソート
					return a.itemId - b.itemId;
				}
				else if (aEndAt > NO_LIMIT_ENDAT && bEndAt > NO_LIMIT_ENDAT)
				{
					// endAtのソート
					return aEndAt - bEndAt;
				}
				else
				{
					// 期限付きのソート
					return limitedComparsion;
				}
			}
		);

		return possessionRecoveryItemList;
	}

	protected void ErrorCheck()
	{
	}

	protected void SetButtonCallback()
	{
		closeButton.OnClickUp(thisDialog.CloseDialog);
		useItemButton.OnClickUp(CbItemRecovery);
		useMStarButton.OnClickUp(CbMStarRecovery);
	}

	public static void SetRecoveryType(HpDef.eRECOVERY_TYPE eType)
	{
		s_RecoveryType = eType;
	}

	public static void SetRecoveredCallback(Action cbRecovered)
	{
		s_CbRecovered = cbRecovered;
	}

	//////////////////////////////////////////////////////////////////////////
	// Private
	//////////////////////////////////////////////////////////////////////////
	private void CbItemRecovery()
	{
		// The search runs at click time, so the list reflects holdings when the button is pressed.
		HpDialogSelectableItemList.SetInputParam(
			new HpDialogSelectableItemListParam(
				SearchPossessionRecoveryItemList().ToArray(),
				CbPressScrollItemButton)
			{
				pTitleText = HpLocalizeManager.GetMessage("common/item_use_confirm").message,
				pNullListText = HpLocalizeManager.GetMessage("common/no_available_item").message,
				pSelectText = HpLocalizeManager.GetMessage("common/use_btn").message
			}
		);
		
		HpUIManager.ReqDialog(HpDef.eDIALOGPATHTYPE.SELECTABLE_ITEM_LIST);
	}

	private void CbMStarRecovery()
	{
		HpDialogRecoveryUseMStarConfirm.SetRecoveryType(s_RecoveryType, s_CbRecovered);
		HpUIManager.ReqDialog(HpDef.eDIALOGPATHTYPE.STAMINA_LP_RECOVERY_USE_MSTSR);
	}

	private void CbPressScrollItemButton(HpDialogSelectableItemListResult pSelectItem)
	{
		// The chosen entry's shown item goes to the confirmation dialog together with the type and
		// callback.
		HpDialogRecoveryUseItemConfirm.SetUseItemId(s_RecoveryType, pSelectItem.GetSelectedListItem().GetShowingItem(), s_CbRecovered);
		HpUIManager.ReqDialog(HpDef.eDIALOGPATHTYPE.STAMINA_LP_RECOVERY_CONFIRM_USE_ITEM);
	}
}
