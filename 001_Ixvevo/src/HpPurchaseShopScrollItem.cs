/*
 * Shows one Mstar product in the purchase scroll list. In Start the row asks
 * HpPurchaseMstarManager.I for its data by itemIndex, and the manager answers by calling the
 * public SetItemData. That method stores the product and switches the row between sale and normal
 * layouts before filling texts and the sprite. Pressing the row forwards the same index to the
 * manager's purchase flow, so itemIndex must keep pointing at the same entry of the manager's
 * products list.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Mstar購入画面でスクロールに表示されるShopアイテム情報の管理
/// </summary>
public class HpPurchaseShopScrollItem : MonoBehaviour
{
    [Header("Core")]
    public HpScrollItem thisItem;
    public HpButtonEX thisButton;

    [Header("Common UI")]
    public Image itemImage;
    public Text nameText;

    [Header("Background")]
    public Image itemBackgroundImage;
    public Sprite normalBackgroundSprite;
    /// <summary>
    /// Only one of these two sprites is shown, picked by InitBackground from the sale state.
    /// </summary>
    public Sprite saleBackgroundSprite;

    [Header("Normal UI")]
    public GameObject nomalPriceParentObject;
    public Text currentPriceTextForNormal;

    [Header("Sale UI")]
    public Text availablePurchaseCountText;
    public Text salesDealLineText;
    public Text currentPriceTextForSale;
    public Text beforeDiscountPriceForSale;
    /// <summary>
    /// SetUiObjectActive shows or hides these sale objects and nomalPriceParentObject as opposite
    /// sets.
    /// </summary>
    public GameObject salePriceParentObject;

    //--受け取ったアイテム情報を格納する構造体
    private HpResponsePurchaseProductsContainer mbrPurchaseProducts;

    private void Start()
    {
        // The data request depends on HpPurchaseMstarManager.I, which the manager sets in its
        // Awake.
        ErrorCheck();
        SetItemData();
        thisButton.OnClickUp(cbPressThisButton);
    }

    /// <summary>
    /// 購入画面のスクロールアイテムに受け取ったアイテム情報を渡す
    /// </summary>
    public void SetItemData(HpResponsePurchaseProductsContainer pPurcPurchaseProducts)
    {
        mbrPurchaseProducts = pPurcPurchaseProducts;
        ApplyProductData(mbrPurchaseProducts);
    }

    /// <summary>
    /// MStar情報の初期化を依頼する
    /// </summary>
    private void SetItemData()
    {
        HpPurchaseMstarManager.I.SetItemData(this);
    }

    /// <summary>
    /// 製品の内容をUIに設定する
    /// </summary>
    /// <param name="pProduct"></param>
    private void ApplyProductData(HpResponsePurchaseProductsContainer pProduct)
    {
        // The layout is switched before filling, so only the texts for the current sale state are
        // visible.
        bool sIsInSale = pProduct.IsSaleItem();
        SetUiObjectActive(sIsInSale);

        InitCommonUI(pProduct);
        InitBackground(sIsInSale);
        if (sIsInSale)
        {
            InitSaleUI(pProduct);
        }
        else
        {
            InitNormalUI(pProduct);
        }
    }

    /// <summary>
    /// 共通のUIを初期化する
    /// </summary>
    /// <param name="pProduct"></param>
    private void InitCommonUI(HpResponsePurchaseProductsContainer pProduct)
    {
        var sNameTextMessage = HpLocalizeManager.GetMessage("shop/purchase_products_name").message;
        nameText.text = string.Format(sNameTextMessage, pProduct.quantity);

        // The sprite may arrive after this row is gone; Unity's null check on itemImage skips the
        // assignment in that case.
        pProduct.GetSpriteItem((sprite) =>
        {
            if (null != itemImage)
            {
                itemImage.sprite = sprite;
            }
        });
    }

    /// <summary>
    /// セール状態に合わせて背景画像を設定する
    /// </summary>
    /// <param name="bInSale">セール中かどうか</param>
    private void InitBackground(bool bInSale)
    {
        itemBackgroundImage.sprite = bInSale ? saleBackgroundSprite : normalBackgroundSprite;
    }

    /// <summary>
    /// セール中でない時のUIを初期化する
    /// </summary>
    private void InitNormalUI(HpResponsePurchaseProductsContainer pProduct)
    {
        var sPriceTextMessage = HpLocalizeManager.GetMessage("shop/price").message;
        currentPriceTextForNormal.text = string.Format(sPriceTextMessage, pProduct.price);
    }

    /// <summary>
    /// セール中のUIを初期化する
    /// </summary>
    private void InitSaleUI(HpResponsePurchaseProductsContainer pProduct)
    {
        // UI初期値
        var sAvailableTextMessage = HpLocalizeManager.GetMessage("common/rest_count").message;
        availablePurchaseCountText.text = string.Format(sAvailableTextMessage, pProduct.remainPurchasingCount);

        // 切れやDealの終了日の設定
        var sEndDate = HpDef.ConvertUnixTimeToLocalTime(pProduct.endAt);
        // endAt is a unix time, converted to local time and formatted with the gacha period date
        // format.
        var sSalesDealMessage = HpLocalizeManager.GetMessage("common/expiration_date_format").message;
        salesDealLineText.text = string.Format(sSalesDealMessage, HpDef.FormatDateToString(sEndDate, HpDef.s_DATE_FORMAT_GASHA_PERIOD));

        // 価格はDeal前後で変わるので別々に設定する。
        var sPriceMessage = HpLocalizeManager.GetMessage("shop/price").message;
        currentPriceTextForSale.text = string.Format(sPriceMessage, pProduct.price);
        // Both prices use the same localized price pattern, so the sale price and the pre-sale
        // price read alike.
        beforeDiscountPriceForSale.text = string.Format(sPriceMessage, pProduct.priceBeforeDiscount);
    }

    /// <summary>
    /// UIの表示/非表示を切り替える
    /// </summary>
    /// <param name="bIsSale">切り替えるステータス</param>
    private void SetUiObjectActive(bool bIsSale)
    {
        availablePurchaseCountText.gameObject.SetActive(bIsSale);
        salesDealLineText.gameObject.SetActive(bIsSale);
        salePriceParentObject.SetActive(bIsSale);
        nomalPriceParentObject.gameObject.SetActive(!bIsSale);
    }

    /// <summary>
    /// スクロールバー一つ一つに登録されるメソッド
    /// </summary>
    private void cbPressThisButton()
    {
        // Purchases go through the manager by index, so its minor check and validation apply to
        // every row.
        HpPurchaseMstarManager.I.CbOnPurchaseClick(thisItem.itemIndex);
    }

    /// <summary>
    /// エラーチェック
    /// </summary>
    private void ErrorCheck()
    {

    }
}
