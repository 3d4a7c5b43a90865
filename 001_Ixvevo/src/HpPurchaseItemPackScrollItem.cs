using System.Linq;

using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ItemPurchaseシーンのリストUIのスクロールアイテムにアタッチしているスクリプト
/// ItemPurchaseResourceを参照して各フィールドを設定する
/// </summary>
public class HpPurchaseItemPackScrollItem : MonoBehaviour
{
    //================================================================================
    // Const
    //================================================================================
    /// <summary>
    /// 表示する付加情報の最大数
    /// </summary>
    private const int c_MaxItemDetailLineCount = 3;

    /// <summary>
    /// アイテムパックの配布物のThumbnailIconのローカルスケールにかける値
    /// </summary>
    private const float c_ThumbnailIconLocalScale = 0.83f;

    //================================================================================
    // Inspector
    //================================================================================
    [Header("Base components")]
    /// <summary>
    /// ScrollList上で表示された際に起動するイベントをアタッチしているボタン
    /// </summary>
    [SerializeField]
    private HpButtonEX thisButton;

    /// <summary>
    /// このスクリプトを管理する全容としてScrollListを持つスクリプト
    /// </summary>
    [SerializeField]
    private HpScrollItem thisScrollItem;

    [Header("Normal item components")]
    /// <summary>
    /// 通常のアイテムセットの場合に有効化するコンポーネント達
    /// </summary>
    [SerializeField]
    private GameObject normalItemComponents;

    /// <summary>
    /// 新規アイテムの場合に表示するアイコン
    /// </summary>
    [SerializeField]
    private GameObject newIconImage;

    /// <summary>
    /// ItemPackのImage
    /// </summary>
    [SerializeField]
    private Image itemPackImage;

    /// <summary>
    /// ItemPackの名前を表示するText
    /// </summary>
    [SerializeField]
    private Text itemPackName;

    /// <summary>
    /// ItemPack付加情報を表示するText
    /// </summary>
    [SerializeField]
    private Text itemDetails;

    /// <summary>
    /// "ほか=(etc)"の表示を行っているText
    /// </summary>
    [SerializeField]
    private Text etceteraText;

    [Header("Common item components")]
    /// <summary>
    /// 購入可能回数を表示するText
    /// </summary>
    [SerializeField]
    private Text purchaseAvailableCountText;

    /// <summary>
    /// 残り購入可能回数/購入可能期限が無限であることを表す場合なら非アクティブ
    /// </summary>
    [SerializeField]
    private GameObject availablePurchaseUI;

    /// <summary>
    /// アイテムパックの購入期限を表示するText
    /// </summary>
    [SerializeField]
    private Text timeLimitText;

    /// <summary>
    /// アイテムパックの購入期限を表示するBalloon
    /// </summary>
    [SerializeField]
    private GameObject timeLimitBalloonObject;

    /// <summary>
    /// アイテムパックの値段を表示するText
    /// </summary>
    [SerializeField]
    private Text itemPackPrice;

    /// <summary>
    /// 有償のみで購入可能であることを表示するオブジェクト
    /// </summary>
    [SerializeField]
    private GameObject paidOnlyText;

    /// <summary>
    /// アイテムパックの背景のImage
    /// </summary>
    [SerializeField]
    private Image backgroundImage;

    /// <summary>
    /// 売り切れの場合のメッセージ/背景のImageなどを管理するオブジェクト
    /// </summary>
    [SerializeField]
    private GameObject disabledItemImage;

    //================================================================================
    // Reference
    //================================================================================
    /// <summary>
    /// アイテムパックAPIのアイテムパック情報を直接参照する
    /// </summary>
    private HpResponsePackageProduct mbrProduct;

    //================================================================================
    // MonoBehaviour
    //================================================================================
    /// <summary>
    /// Unityによって呼ばれる初期化処理
    /// </summary>
    private void Start()
    {
        this.ErrorCheck();

        HpPurchaseItemPackManager.I.SetItemPack(this, thisScrollItem.itemIndex); //データの設定を行う

        thisButton.OnClickUp(this.OnClickTheButton);
    }

    //================================================================================
    // Public methods
    //================================================================================
    /// <summary>
    /// 引数のアイテムパックの情報をこのオブジェクトにセットする
    /// </summary>
    /// <param name="pProduct">セットするアイテムパック情報</param>
    public void SetItemPackData(HpResponsePackageProduct pProduct)
    {
        mbrProduct = pProduct;

        itemPackName.text = pProduct.name;

        // アイテムパックの付加情報を表示
        string lDetail = string.Empty;
        string lConjunctionText = HpLocalizeManager.GetMessage("common/multiple").message;
        var lMaxLineItems = pProduct.itemSet.items;

        for (int i = 0; i < lMaxLineItems.Length && i < c_MaxItemDetailLineCount; i++)
        {
            var lEachItem = lMaxLineItems[i];
            lDetail
                += HpDef.GetItemName(lEachItem.itemId, lEachItem.itemType, true, true)
                + lConjunctionText + lEachItem.quantity + System.Environment.NewLine;
        }

        itemDetails.text = lDetail;
        etceteraText.enabled = lMaxLineItems.Length > c_MaxItemDetailLineCount;

        itemPackPrice.text = pProduct.price.ToString();

        // 購入可能回数テキストを表示する
        string lCountStrTemplate = HpLocalizeManager.GetMessage("common/rest_count").message;
        purchaseAvailableCountText.text = string.Format(lCountStrTemplate, pProduct.purchasableCount);

        availablePurchaseUI.SetActive(!pProduct.isInfinite);
        paidOnlyText.SetActive(pProduct.CanBuyOnlyPaidStone());

        if (mbrProduct.itemSet.itemThumbnail != null)
        {
            itemPackImage.sprite = mbrProduct.itemSet.itemThumbnail;
        }
        else
        {
            // itemPackImageに高優先度のアイテムを表示する
            HpResponsePackageItem lTopPriorityItem = pProduct.itemSet.items.OrderByDescending(pItem => pItem.priority).First();
            var lItemView = HpItemThumbnail.Load(itemPackImage.transform, lTopPriorityItem.itemId, lTopPriorityItem.itemType);

            // Thumbnailのアイコンだけが画面から見切れてしまうため、ローカルスケールを縮小させる
            RectTransform lScaledLocalRectTf = lItemView.GetComponent<RectTransform>();
            lScaledLocalRectTf.localScale *= c_ThumbnailIconLocalScale;

            // Thumbnailの表示セットが優先されるため、アイテムパックのテクスチャは表示しない
            itemPackImage.enabled = false;
        }

        normalItemComponents.SetActive(!mbrProduct.isImageOnly);

        if (mbrProduct.imageBackground != null)
        {
            backgroundImage.sprite = mbrProduct.imageBackground;
            backgroundImage.material = null;
        }

        this.disabledItemImage.SetActive(this.mbrProduct.IsSoldOut());

        // アイテムパック購入期限の表示
        bool lhasTimeLimit = pProduct.endAt != 0;
        this.timeLimitBalloonObject.SetActive(lhasTimeLimit && !this.mbrProduct.IsSoldOut());
        if (lhasTimeLimit)
        {
            string lTimeFormat = HpLocalizeManager.GetMessage("common/time_limit_date_format").message;
            this.timeLimitText.text = HpDef.ConvertUnixTimeToString(pProduct.endAt, lTimeFormat);
        }

        // アイテムセットが新規(非表示のアイテムセットがなくから見たことない)ならアイコンを表示する
        // インゲームから直接ガシャ画面に飛んできた場合にこちらの値を上書きしないよう先にデータを書き換え、
        // アイコン表示などはホーム画面に戻ってから行う
        // 前提としてアイテムパックのデータ更新の際はデータを戻した状態でホーム画面を開きなおしてからの前提とする
        bool isNewItemSet = HpPurchaseItemPackManager.IsNewItemSetId(pProduct.id);
        this.newIconImage.SetActive(isNewItemSet);
        if (isNewItemSet)
        {
            //新規アイテムだったので閲覧済みとする
            HpPurchaseItemPackManager.I.RegisterViewItemSet(this.mbrProduct.id);
        }
    }

    //================================================================================
    // Private methods
    //================================================================================
    /// <summary>
    /// ボタンを押したときに起動するイベント
    /// </summary>
    private void OnClickTheButton()
    {
        if (thisScrollItem.IsMoved())
        {
            return; // スワイプ動作の場合は起動しない
        }

        if(this.mbrProduct.endAt > 0 && this.mbrProduct.endAt - HpDef.GetCurrentClientTime() <= 0)
        {
            ShowCanNotPurchaseDialog();
            return;
        }

        HpDialogItemPurchaseConfirm.SetInputParameter(mbrProduct);
        HpUIManager.ReqDialog(HpDef.eDIALOGPATHTYPE.ITEM_PURCHASE_CONFIRMATION, null, true);
    }

    /// <summary>
    /// 石不足エラーの際にメッセージを流すダイアログを表示する
    /// </summary>
    /// <param name="sPosessionMstar">現在の所持石数</param>
    private void ShowMstarShortageDialog(int sPosessionMstar)
    {
        HpDialogNotEnough.SetInputParameter(new HpDialogNotEnoughData()
        {
            currencyId = this.mbrProduct.currencyId,
            currencyType = this.mbrProduct.currencyType,
            possessionCurrency = sPosessionMstar,
            price = this.mbrProduct.price,
            headerTitle = HpLocalizeManager.GetMessage("confirmusenstar/mstar_shortage").message
        });

        HpUIManager.ReqDialog(HpDef.eDIALOGPATHTYPE.ITEM_PURCHASE_NOT_ENOUGH, null, true);
    }

    private void ShowCanNotPurchaseDialog()
    {
        // 選択肢の作成
        HpDialogCommonWindowBase.AddButton(true, "common/ok_button", HpDialogCommonWindowBase.Close);

        // メッセージウィンドウの作成
        HpDialogMessageWindow.SetCodes("shop/item_purchase_confirm", "item_shop/can_not_purchase");
        HpUIManager.ReqDialog(HpDef.eDIALOGPATHTYPE.MESSAGE_WINDOW_SS, null, true);
    }

    private void ErrorCheck()
    {
#if DEBUG
        if (thisButton == null) { Debug.LogError("thisButton is null"); }
        if (thisScrollItem == null) { Debug.LogError("thisScrollItem is null"); }
        if (normalItemComponents == null) { Debug.LogError("normalItemComponents is null"); }
        if (newIconImage == null) { Debug.LogError("newIconImage is null"); }
        if (itemPackImage == null) { Debug.LogError("itemPackImage is null"); }
        if (itemPackName == null) { Debug.LogError("itemPackName is null"); }
        if (itemDetails == null) { Debug.LogError("itemDetails is null"); }
        if (etceteraText == null) { Debug.LogError("etceteraText is null"); }
        if (purchaseAvailableCountText == null) { Debug.LogError("purchaseAvailableCountText is null"); }
        if (availablePurchaseUI == null) { Debug.LogError("availablePurchaseUI is null"); }
        if (timeLimitText == null) { Debug.LogError("timeLimitText is null"); }
        if (timeLimitBalloonObject == null) { Debug.LogError("timeLimitBalloonObject is null"); }
        if (itemPackPrice == null) { Debug.LogError("itemPackPrice is null"); }
        if (paidOnlyText == null) { Debug.LogError("paidOnlyText is null"); }
        if (backgroundImage == null) { Debug.LogError("backgroundImage is null"); }
        if (disabledItemImage == null) { Debug.LogError("disabledItemImage is null"); }
#endif
    }
}
