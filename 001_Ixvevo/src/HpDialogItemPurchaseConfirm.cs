/*
 * Confirms the purchase of a package product paid with a stone or point currency.
 * SetInputParameter stages the product. Awake publishes this instance through I, so that list rows
 * can fetch their data, and registers sprite loading for every package item. Start decides whether
 * the user can afford the price and wires OK either to the purchase request or to the shop. On
 * success the local currency is reduced, a completion message is shown and the item pack list is
 * refreshed. One specific error code gets its own error dialog.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Linq;

public class HpDialogItemPurchaseConfirm : MonoBehaviour {
  /// <summary>
  /// Set in Awake and cleared in OnDestroy. List rows call SetItemDate through it, so it must be
  /// set while the scroll list builds its rows.
  /// </summary>
  public static HpDialogItemPurchaseConfirm I = null;

  public HpDialog thisDialog;
  public Text V_DESCRIPTION;
  public HpScrollList itemList;
  public Text V_QUANTITY_NOW;
  public Text V_QUANTITY_REDUCED;
  public Text V_CURRENCY;
  public Text V_QUANTITY_STONE;
  public Image arrowImage;
  public HpButtonEX okBtn;
  public Text okBtnText;
  public HpButtonEX cancelBtn;
  public HpButtonEX sctBtn;
  public HpButtonEX closeBtn;

  /// <summary>
  /// Counts completed sprite loads, so that loading ends only after every package item has reported
  /// back.
  /// </summary>
  private int mbrLoadSpriteCount;
  private int mbrMStarQuantity = 0;
  private HpResponsePackageItem[] mbrPackageItems;

  private static HpResponsePackageProduct s_PURCHASE_ITEMS = null;

  void Awake() {
    I = this;
    HpLoadingManager.SetLoadingProcessOnAwake(LoadSprite);
  }

  void OnDestroy() {
    s_PURCHASE_ITEMS = null;
    I = null;
  }

  void Start() {
    ErrorCheck();

    var userData = HpUserData.GetUserDataCommon();
    // Paid stone always counts, and free stone is added only when the product is not
    // paid-stone-only. Example: paid 30, free 50 and price 60 is affordable; if the product is
    // paid-only, 30 < 60 and it is not.
    var userHavingStone = userData.paidStone;

    if (!s_PURCHASE_ITEMS.CanBuyOnlyPaidStone()) {
      userHavingStone += userData.freeStone;
    }

    var isEnoughStone = (userHavingStone >= s_PURCHASE_ITEMS.price);
    // The button stays disabled until ReqActOnSctDialog calls back, so repeated taps do not start
    // it twice.
    sctBtn.OnClickUp(() => {
      sctBtn.enabled = false;
      HpDef.ReqActOnSctDialog(() => { sctBtn.enabled = true; });
    });
    closeBtn.OnClickUp(thisDialog.CloseDialog);
    cancelBtn.OnClickUp(thisDialog.CloseDialog);

    // Set okBtn eventhandler.
    if (isEnoughStone) {
      okBtn.OnClickUp(CbPurchase);
    }
    else {
      okBtn.OnClickUp(cbReqShopScreen);
    }

    mbrPackageItems = s_PURCHASE_ITEMS.itemSet.items;
    // Rows are shown in descending priority, and SetItemDate indexes this sorted array. LoadSprite
    // still iterates the unsorted itemSet.items.
    mbrPackageItems = mbrPackageItems.OrderByDescending((HpResponsePackageItem pData) => pData.priority).ToArray();
    var jsonKey = "confirmusenstar/possession_mstar";
    var eMajor = HpDef.SearchItemMajorTypeEnum(s_PURCHASE_ITEMS.currencyType);
    // The paid wording is used only for POINT currency with id 5; every other currency uses the
    // possession wording.
    if (IsGemPaid(eMajor)) {
      jsonKey = "confirmusenstar/paid_mstar";
    }

    // The count displayed is the user's holding of the product's own currency, which is looked up
    // separately from userHavingStone used for the affordability test.
    mbrMStarQuantity = HpDef.GetPossessionItemNum(s_PURCHASE_ITEMS.currencyId, s_PURCHASE_ITEMS.currencyType);
    var currency = HpLocalizeManager.GetMessage(jsonKey).message;
    var temp = HpLocalizeManager.GetMessage("item_shop/item_purchase_confirm").message;
    var needStone = s_PURCHASE_ITEMS.price;

    // The localized template receives the currency label, the price and the product name, in that
    // order.
    V_DESCRIPTION.text = string.Format(temp,
                                       currency,
                                       needStone,
                                       s_PURCHASE_ITEMS.name);

    if (isEnoughStone) {
      V_QUANTITY_NOW.text = mbrMStarQuantity.ToString();
      // Example: holding 100 at a price of 30 shows 100 now and 70 after the purchase.
      V_QUANTITY_REDUCED.text = (mbrMStarQuantity - needStone).ToString();
    }
    else {
      // Shortfall is the price minus the counted stone. Example: price 60 with 30 counted means 30
      // more is needed, and that amount is shown in the unable-to-purchase message.
      var sum = s_PURCHASE_ITEMS.price - userHavingStone;

      temp = HpLocalizeManager.GetMessage("item_shop/item_unable_purchase").message;
      V_DESCRIPTION.text = string.Format(temp, currency, sum);
      // The before/after counts and the arrow are hidden; only the current holding appears in
      // V_QUANTITY_STONE, and OK is relabelled as a to-shop button.
      V_QUANTITY_NOW.enabled = false;
      V_QUANTITY_REDUCED.enabled = false;
      V_QUANTITY_STONE.gameObject.SetActive(true);
      arrowImage.enabled = false;
      okBtnText.text = HpLocalizeManager.GetMessage("gasha/to_shop").message;

      V_QUANTITY_STONE.text = mbrMStarQuantity.ToString();
    }

    V_CURRENCY.text = currency;
    CreateList();
  }

  public static void SetInputParameter(HpResponsePackageProduct pPurchaseItems) {
    s_PURCHASE_ITEMS = pPurchaseItems;
  }

  public void SetItemDate(HpDialogItemPurchaseConfirmListItem pItem, int sItemIndex) {
    pItem.SetItem(mbrPackageItems[sItemIndex]);
  }

  private void CreateList() {
    // The row count equals the package item count, so every index from 0 to Length-1 maps onto the
    // sorted array.
    itemList.itemNumPerGroup = mbrPackageItems.Length;
    itemList.Create();
  }

  private bool IsGemPaid(HpDef.eMAJOR_ITEM eMajor) {
    if ((eMajor == HpDef.eMAJOR_ITEM.POINT)
        && (s_PURCHASE_ITEMS.currencyId == 5)) {
      return true;
    }
    return false;
  }

  private void LoadSprite() {
    for (int i = 0; i < s_PURCHASE_ITEMS.itemSet.items.Length; i++) {
      s_PURCHASE_ITEMS.itemSet.items[i].LoadItemSprite(() => {
        mbrLoadSpriteCount++;
        // Callbacks may arrive in any order; the counter reaches the item count only after all of
        // them have fired, and then loading ends.
        if (mbrLoadSpriteCount >= s_PURCHASE_ITEMS.itemSet.items.Length) {
          HpLoadingManager.EndLoading();
        }
      });
    }
  }

  private void ErrorCheck() {
  }

  private void cbReqShopScreen() {
    // Reuses an open shop screen by switching it to the MSTAR tab, otherwise requests the shop
    // screen; this dialog closes either way.
    if (HpScreenPurchaseShop.I != null) {
      HpScreenPurchaseShop.I.SwitchScreen(HpScreenPurchaseShop.eShopKind.MSTAR);
    }
    else {
      HpUIManager.ReqScreen(HpDef.eSCREENPATHTYPE.PURCHASE_SHOP);
    }
    thisDialog.CloseDialog();
  }

  private void CbPurchase() {
    // The dialog loading indicator stays up while the request runs; CbOnError hides it explicitly.
    HpLoadingManager.ShowLoading(HpLoadingManager.eLOADTYPE.DIALOG);
    var requestData = new HpRequestPurchasePackageProducts();
    requestData.packageProductId = s_PURCHASE_ITEMS.id;
    CbRequestPurchasePackageProducts(requestData, CbOnSuccess, CbOnError);
  }

  private void CbRequestPurchasePackageProducts(HpRequestPurchasePackageProducts pRequestData,
                                                Action<HpResponsePurchasePackageProducts> pSuccessCallback,
                                                Func<HpAPIError, bool> pErrorCallback) {
    // Generic request typed by the response class; the success and error callbacks are passed
    // through unchanged.
    HpAPIManager.ReqAPI<HpResponsePurchasePackageProducts> (HpAPIDef.eAPITYPE.PURCHASE_PACKAGE_PRODUCTS,
                                                            pSuccessCallback,
                                                            pRequestData,
                                                            pErrorCallback
                                                            );
  }

  private void CbOnSuccess(HpResponsePurchasePackageProducts pRes) {
    // Deducts the price from the locally held amount of the product's currency type and id.
    HpDef.ReducePossessionItem(s_PURCHASE_ITEMS.currencyId, s_PURCHASE_ITEMS.currencyType, s_PURCHASE_ITEMS.price);
    HpDialogMessageWindow.SetTexts(HpLocalizeManager.GetMessage("shop/item_purchase_complete").message,
                                   string.Format(HpLocalizeManager.GetMessage("item_shop/item_purchase").message, s_PURCHASE_ITEMS.name));
    // The message texts and the button are staged before the MESSAGE_WINDOW_SS dialog is
    // requested.
    HpDialogCommonWindowBase.AddButton(true, "common/ok_button", HpDialogCommonWindowBase.Close);
    HpUIManager.ReqDialog(HpDef.eDIALOGPATHTYPE.MESSAGE_WINDOW_SS, null, true);
    thisDialog.CloseDialog();
    // The item pack list is refreshed only if its manager instance exists.
    if (HpPurchaseItemPackManager.I != null) {
      HpPurchaseItemPackManager.I.RefreshItemPackScrollList();
    }
  }

  /// <summary>
  /// Only error code 212202 is handled here: the method returns true for it and false for any other
  /// code.
  /// </summary>
  private bool CbOnError(HpAPIError pApiError) {
    HpLoadingManager.HideLoading(HpLoadingManager.eLOADTYPE.DIALOG);
    if (pApiError.errorCode == 212202) {
      HpDialogErrorMessageWindow.SetTexts(pApiError.message);
      HpDialogCommonWindowBase.AddButton(false, "common/cancel_button", () => {
                                           HpDialogCommonWindowBase.Close();
                                           // Captures the shop's current tab, so the reopened
                                           // purchase shop screen starts on the same tab.
                                           var current = (int)HpScreenPurchaseShop.I.currentScreenKind;
                                           HpScreenPurchaseShop.SetInitailScreenKind((HpScreenPurchaseShop.eShopKind)current);
                                           HpUIManager.ReqScreen(HpDef.eSCREENPATHTYPE.PURCHASE_SHOP);
                                         });
      // An empty handler makes the back key do nothing on this error window.
      HpDialogCommonWindowBase.SetOnPressBackKey(() => { });
      HpUIManager.ReqDialog(HpDef.eDIALOGPATHTYPE.ERROR_MESSAGE_WINDOW, null, false);
      return true;
    }
    return false;
  }
}
