/*
 * Builds one row of the purchase-confirm list. In Start the row pulls its package item from the
 * confirm dialog by scroll index, then shows the name with count and the thumbnail. For non-card
 * items it also shows the owned count and, when an end time is set, the expiration date.
 */
using UnityEngine;
using UnityEngine.UI;

public class HpDialogItemPurchaseConfirmListItem : MonoBehaviour {
  public HpScrollItem thisItem;
  public Transform itemIconParent;
  public Text V_ITEM_NAME;
  public Text V_POSSESSION_NUM;
  public Text V_EXPIRATION_DATE;

  private HpResponsePackageItem mbrItemData;

  void Start() {
    ErrorCheck();
    // Must run first, because the lines below read mbrItemData, which only the dialog's
    // SetItemDate call fills.
    SetItem();

    var itemName = HpDef.GetItemName(mbrItemData.itemId, mbrItemData.itemType, true, true);
    var count = string.Format(HpLocalizeManager.GetMessage("common/count").message, mbrItemData.quantity);
    V_ITEM_NAME.text = itemName + count;
    HpItemThumbnail.Load(itemIconParent, mbrItemData.itemId, mbrItemData.itemType);

    var isCard = HpDef.IsCard(mbrItemData.itemType);
    // An endAt of zero or less means there is no expiration; cards never show the expiration or
    // possession rows.
    var hasEndTime = mbrItemData.endAt > 0;
    var expirationParentObj = V_EXPIRATION_DATE.transform.parent;
    expirationParentObj.gameObject.SetActive(hasEndTime && !isCard);
    var possessionParentObj = V_POSSESSION_NUM.transform.parent;
    possessionParentObj.gameObject.SetActive(!isCard);

    if (!isCard) {
      var itemNum = HpDef.GetPossessionItemNum(mbrItemData.itemId, mbrItemData.itemType);
      V_POSSESSION_NUM.text = itemNum.ToString();
      // The text is built for every non-card item, but its parent stays hidden when endAt is not
      // positive.
      var timeText = HpDef.ConvertUnixTimeToString(mbrItemData.endAt, HpDef.s_DATE_FORMAT_GASHA_PERIOD) + HpLocalizeManager.GetMessage("common/until").message;
      V_EXPIRATION_DATE.text = timeText;
    }
  }

  public void SetItem(HpResponsePackageItem pItemData) {
    mbrItemData = pItemData;
  }

  private void SetItem() {
    HpDialogItemPurchaseConfirm.I.SetItemDate(this, thisItem.itemIndex);
  }

  private void ErrorCheck() {
  }
}
