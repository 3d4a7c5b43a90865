/*
 * A not-enough-currency dialog for item purchases. The shop button opens the shop or switches it
 * to the MSTAR tab, and the description format depends on the currency type.
 */
using UnityEngine;

public class HpDialogItemPurchaseNotEnough : HpDialogNotEnough {
  protected override void cbReqShopScreen() {
    if (HpScreenPurchaseShop.I != null) {
      HpScreenPurchaseShop.I.SwitchScreen(HpScreenPurchaseShop.eShopKind.MSTAR);
    }
    else {
      HpUIManager.ReqScreen(HpDef.eSCREENPATHTYPE.PURCHASE_SHOP);
    }
    thisDialog.CloseDialog();
  }

  protected override string GetDescFormat(HpDef.eMAJOR_ITEM eMajor) {
    // POINT currency with id 5 or 1, and any ITEM currency, get a localized format; every other
    // combination returns an empty string.
    if (eMajor == HpDef.eMAJOR_ITEM.POINT) {
      if (s_NOT_ENOUGH_DATA.currencyId == 5) {
        return HpLocalizeManager.GetMessage("shop/not_enough").message;
      }
      else if (s_NOT_ENOUGH_DATA.currencyId == 1) {
        return HpLocalizeManager.GetMessage("shop/not_enough").message;
      }
    }
    else if (eMajor == HpDef.eMAJOR_ITEM.ITEM) {
      return HpLocalizeManager.GetMessage("shop/not_enough_item").message;
    }
    return string.Empty;
  }
}
