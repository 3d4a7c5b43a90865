/*
 * Runs the Mstar purchase page. It gates the page on a locally stored birthday, loads the valid
 * products from HpPurchaseManager sorted by priority, and waits for every product sprite before
 * reporting back through a callback so the shop screen can finish loading. Clicks from scroll rows
 * arrive by index and may first pass a minor confirmation. They then pass local checks for sale
 * end, network and status, and a server validation call, before HpPurchaseManager.BuyProductID
 * starts the store purchase. Purchase, failure and invalid-product outcomes come back through
 * callbacks registered before HpPurchaseManager.Init runs. UpdatePurchaseProducts clears and
 * re-registers those callbacks and reloads the list whenever the products may have changed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;

/// <summary>
/// Mstar購入画面を司る
/// </summary>
public class HpPurchaseMstarManager : MonoBehaviour
{
    /// <summary>
    /// 誕生日の保存先Key
    /// </summary>
    private const string c_BIRTHDAY_DATA_KEY = "User_Birthday";

    /// <summary>
    /// 未成年判定の境
    /// </summary>
    private const int c_AGE_MINOR_BORDERS = 20;

    /// <summary>
    /// 製品の商品存在チェックAPI
    /// </summary>
    private const HpAPIDef.eAPITYPE c_PRODUCT_VALID_CHECK_API = HpAPIDef.eAPITYPE.PRODUCT_VALIDATION_ANDROID;

    /// <summary>
    /// 初期化に失敗したかどうか
    /// </summary>
    private bool mbrIsInitializationFailure;

    /// <summary>
    /// サークルアイコンの表示Gridを管理するクラス
    /// </summary>
    private HpPurchaseMstarGridUI mbrMsterItemGridUI;

    /// <summary>
    /// 初期化完了後に呼びたいコールバック
    /// </summary>
    private Action mbrOnInitializeFinished;

    /// <summary>
    /// 購入可能な製品一覧
    /// </summary>
    public List<HpResponsePurchaseProductsContainer> products = new List<HpResponsePurchaseProductsContainer>();

    /// <summary>
    /// 購入処理の初期化に失敗した理由
    /// </summary>
    private InitializationFailureReason mbrInitializationFailureReason = InitializationFailureReason.AppNotKnown;

    /// <summary>
    /// 購入アイテムのステータス
    /// </summary>
    private enum ePurchaseStatus
    {
        /// <summary>
        /// StartPurchasing casts the product's integer status to this enum, so declaration order
        /// fixes the values: AVAILABLE is 0, IMPOSSIBLE 1, MAX_AMOUNT 2, UPPER_OFQUANTITY 3 and
        /// OVER_PAID_MSTAR_LIMIT 4.
        /// </summary>
        AVAILABLE,                          // 購入可能
        IMPOSSIBLE,                         // 購入不可能
        MAX_AMOUNT,                         // 購入上限に達している
        UPPER_OFQUANTITY,                   // 個数上限値になっている(現時点で不使用)
        OVER_PAID_MSTAR_LIMIT,              // 累積課金金額制限の上限に達している
    }

    /// <summary>
    /// Set in Awake and cleared in OnDestroy so scroll rows can reach the live manager; it is null
    /// outside that window.
    /// </summary>
    public static HpPurchaseMstarManager I = null;

    private void Awake()
    {
        I = this;
    }

    private void Start()
    {
        // With a birthday stored, InitializePurchaseItems has already fetched the products during
        // screen loading, so only the voice and purchase state are updated here. Without one, the
        // birthday dialog runs and UpdatePurchaseProducts loads the products once it closes.
        if (IsUserBirthdayRegistered())   // 誕生日が登録されていればそのままItem一覧を表示
        {
            // サポーターボイスを再生
            PlaySupporterVoice();
            HpDef.UpdateItemPurchase(HpDef.GetCurrentClientTime());
        }
        else      // 誕生日が登録されていないので誕生日入力Dialogを表示する
        {
            // 誕生日確認Dialogが閉じられたときにコールバックを登録
            HpDialogPurchaseBirthdayInput.SetParameter(UpdatePurchaseProducts);
            HpUIManager.ReqDialog(HpDef.eDIALOGPATHTYPE.PURCHASE_BIRTHDAY_INPUT);
        }

        // ※誕生日確認中に初期化失敗Dialogが閉じるのを防ぐ為に初期化失敗Dialogの呼出し位置を変更
        if (mbrIsInitializationFailure)
        {
            // 初期化失敗Dialogは内部でコールバックの登録と解除を行なっている
            HpPurchaseManager.ShowInitializationFailureDialog(mbrInitializationFailureReason);
        }
    }

    private void OnDestroy()
    {
        // Releases each product's cached sprite and the supporter voice, and clears the
        // HpPurchaseManager callbacks so none of them reach this destroyed object.
        for (int i = 0; i < products.Count; i++)
        {
            products[i].UnloadSpriteCache();
        }
        HpUIAudioPlayer.StopVoice();
        HpUIAudioPlayer.UnloadSupporterVoice();
        HpPurchaseManager.ClaerCallbacks();
        I = null;
    }

    /// <summary>
    /// 製品情報の初期化
    /// </summary>
    public void SetItemData(HpPurchaseShopScrollItem pItem)
    {
        // The row's itemIndex must be a valid index into products, which holds the filtered and
        // sorted list from LoadMstatSprites.
        pItem.SetItemData(products[pItem.thisItem.itemIndex]);
    }

    /// <summary>
    /// ユーザー生年月日の保存
    /// </summary>
    /// <param name="pBirthday"></param>
    public void SaveUserBirthday(DateTime pBirthday)
    {
        // Stored as DateTime.ToString text and read back with DateTime.Parse in LoadUserBirthday.
        HpLocalDataManager.Set(c_BIRTHDAY_DATA_KEY, pBirthday.ToString());
        HpLocalDataManager.Save();

        // 未成年かどうか判定
        CheckMinorUser();
    }

    /// <summary>
    /// 未成年かどうかの判定
    /// </summary>
    public bool CheckMinorUser()
    {
        DateTime sUserBirthday = LoadUserBirthday();         // 登録されている誕生日を読み込む
        DateTime sCurrentServerTime = HpDef.ConvertUnixTimeToUTC(HpDef.GetCurrentClientTime());

        // Starts with the plain year difference and subtracts one if this year's birthday is still
        // ahead. Example: with a difference of 20 and the birthday later in the year than today,
        // shifting today back 20 years lands before the birthday, so the age becomes 19 and the
        // check below reports a minor.
        int sAge = sCurrentServerTime.Year - sUserBirthday.Year;
        if (sUserBirthday > sCurrentServerTime.AddYears(-sAge)) sAge--;

        return sAge < c_AGE_MINOR_BORDERS;
    }

    /// <summary>
    /// 購入ボタンを押したときのリスナ登録メソッド
    /// </summary>
    public void CbOnPurchaseClick(int sIndex)
    {
        HpResponsePurchaseProductsContainer sProduct = products[sIndex];
        // Minors reach StartPurchasing only through the confirm dialog's yes action; everyone else
        // goes straight in.
        if (CheckMinorUser())
        {
            ShowMinorConfirmDialog(sProduct, () =>
            {
                StartPurchasing(sProduct);
            });
        }
        else
        {
            StartPurchasing(sProduct);
        }
    }

    /// <summary>
    /// Mstar購入グリッド管理クラスの登録
    /// </summary>
    public void SetMstarGridUI(HpPurchaseMstarGridUI pGridUI)
    {
        mbrMsterItemGridUI = pGridUI;
    }

    /// <summary>
    /// プロダクトの初期化
    /// </summary>
    /// <param name="pOnFinishInitialization"></param>
    public void InitializePurchaseItems(Action pOnFinishInitialization)
    {
        // コールバックを取得
        mbrOnInitializeFinished = pOnFinishInitialization;

        // 誕生日が登録されていない場合はそのまま終わり
        if (!IsUserBirthdayRegistered())
        {
            // Without a birthday no products are fetched here. The callback is still invoked so
            // the screen's load count advances, and the products are loaded later through
            // UpdatePurchaseProducts.
            pOnFinishInitialization();
            return;
        }

        //--購入成功コールバックの設定
        SetOnPurchaseCompleted();

        //--初期化成功時に呼ばれるコールバック
        HpPurchaseManager.SetOnInitialized(() =>
        {
            // Reads the stored field rather than the parameter; both hold the same action.
            LoadMstatSprites(mbrOnInitializeFinished);
        });

        //--初期化失敗時に呼ばれるコールバック
        HpPurchaseManager.SetOnInitializeFailed((InitializationFailureReason pReason) =>
        {
            // 初期化失敗理由と失敗フラグを保存
            // ※この処理は誕生日をどのタイミングで取得するか決まっていない為、ここからグローバルメニューに表示する様に変更
            mbrInitializationFailureReason = pReason;
            // Only records the failure and reports loading as done; Start shows the failure dialog
            // from these values.
            mbrIsInitializationFailure = true;
            mbrOnInitializeFinished();
        });

        //--現在利用出来ない製品一覧取得成功時に呼ばれるコールバックの登録
        SetOnGetInvalidProduct();

        //--購入失敗通知のリスナを設定
        HpPurchaseManager.SetOnPurchaseFailed(CbPurchaseFailed);

        //--アイテムの取得開始
        HpPurchaseManager.Init(false);
    }

    /// <summary>
    /// 誕生日の登録されているかどうか
    /// </summary>
    public bool IsUserBirthdayRegistered()
    {
        return LoadUserBirthday() != DateTime.MinValue;
    }

    /// <summary>
    /// Replaces products with the valid entries in ascending priority order, then requests each
    /// sprite and calls pOnLoadFinidhed once every request has answered. With three products, the
    /// first two callbacks only raise the counter to 1 and 2; the third makes it equal to 3 and
    /// fires the callback. An empty list calls it at once, since no sprite callback would arrive.
    /// </summary>
    private void LoadMstatSprites(Action pOnLoadFinidhed)
    {
        // 表示指定済/読み込み成功の製品情報をソートし、リスト変換
        // ※本来であれば、スコープを限定して変数名変更すべきだが、スコープのネストが深くなるため変更していない。
        products = HpPurchaseManager.GetProducts()
              .Where(pProduct => pProduct.IsValidItem())                              // 有効なItemを洗い出す
              .OrderBy(pProduct => pProduct.priority)                                 // priority(表示指定)でソートする
              .ToList()                                                               // OrderByの返り値はListではないのでToList変換
              ;

        // 製品情報が無ければ、画像読込みを行わない
        if (products.Any())
        {
            // The total is captured before the loop so every lambda compares against the same
            // fixed number.
            Int32 sProductCount = products.Count;
            Int32 sLoadedSpriteCount = 0;
            for (int i = 0; i < products.Count; i++)
            {
                products[i].GetSpriteItem(
                    (item) =>
                    {
                        sLoadedSpriteCount++;
                        if (sLoadedSpriteCount == sProductCount)
                        {
                            // すべてのSpriteの読み込みが終わったら
                            pOnLoadFinidhed();
                        }
                    });
            }
        }
        else
        {
            // Sprite画像が無い時は次に進む
            pOnLoadFinidhed();
        }
    }

    /// <summary>
    /// ユーザー誕生日取得
    /// </summary>
    private DateTime LoadUserBirthday()
    {
        // A missing key yields the given default, which this method maps to DateTime.MinValue, the
        // value IsUserBirthdayRegistered tests for.
        var birthday = HpLocalDataManager.Get<string>(c_BIRTHDAY_DATA_KEY, null, string.Empty);
        if (birthday == string.Empty)
        {
            return DateTime.MinValue;
        }
        // DateTime.Parse throws FormatException if the stored text cannot be parsed.
        return DateTime.Parse(birthday);
    }

    /// <summary>
    /// 購入画面時のサポーターボイスを再生
    /// </summary>
    private void PlaySupporterVoice()
    {
        HpUIAudioPlayer.RequestSupporterVoice(() =>
        {
            // The voice is loaded asynchronously; Unity's null check on gameObject skips playback
            // if this object was destroyed in the meantime.
            if (gameObject != null)
            {
                HpUIAudioPlayer.PlaySupporterVoice(HpAcbManager.eSUPPORTER_VOICE_CUE_ID.SUPPORTER_SHOP);
            }
        }, gameObject.name);
    }

    /// <summary>
    /// 購入製品の更新
    /// </summary>
    private void UpdatePurchaseProducts()
    {
        //--製造情報チェックが始まるので、ローディング開始
        HpLoadingManager.ShowLoading(HpLoadingManager.eLOADTYPE.DIALOG);

        //--コールバックのクリア
        HpPurchaseManager.ClaerCallbacks();

        //--購入成功コールバックの設定
        SetOnPurchaseCompleted();

        //--既に表示されている製品情報をクリア
        mbrMsterItemGridUI.RemoveGridItems();

        //--初期化成功コールバックの設定
        HpPurchaseManager.SetOnInitialized(() =>
        {
            // This refresh path runs after the birthday dialog, a finished purchase, an expired
            // sale and a forced reload. Before LoadMstatSprites replaces products, the old entries
            // release their sprites here, because afterwards they are no longer reachable through
            // products.
            for (int i = 0; i < products.Count; i++)
            {
                products[i].UnloadSpriteCache();
            }

            //--画像を読み込む
            LoadMstatSprites(() =>
            {
                //--画像の読込みが完了したのでローディング完了
                HpLoadingManager.HideLoading(HpLoadingManager.eLOADTYPE.DIALOG);

                //--製品情報の表示準備
                mbrMsterItemGridUI.RefreshItemList();

                // アイテム購入状態を更新
                HpDef.UpdateItemPurchase(HpDef.GetCurrentClientTime());
            });
        });

        //--初期化失敗コールバックの設定
        HpPurchaseManager.SetOnInitializeFailed((InitializationFailureReason pReason) =>
        {
            // On this refresh path a failure shows its dialog at once instead of leaving it to
            // Start.
            HpPurchaseManager.ShowInitializationFailureDialog(pReason);
        });

        //--現在利用出来ない製品一覧取得成功時に呼ばれるコールバックの登録
        SetOnGetInvalidProduct();

        //--購入失敗通知のリスナを設定
        HpPurchaseManager.SetOnPurchaseFailed(CbPurchaseFailed);

        //--アイテムの取得開始
        HpPurchaseManager.Init(false);
    }

    /// <summary>
    /// 購入開始
    /// </summary>
    private void StartPurchasing(HpResponsePurchaseProductsContainer pProduct)
    {
        // 購入終了日チェック(Mstarは販売終了なし)
        if (pProduct.IsSaleItem() && HpDef.GetCurrentClientTime() > pProduct.endAt)
        {
            // Only sale items can expire. A past endAt shows the expiry dialog, whose OK reloads
            // the product list.
            ShowItemExpiredDialog();
            return;
        }

        // ネットワークエラーチェック
        if (!HpDef.HasNetworkConnection())
        {
            ShowNetworkErrorDialog();
            return;
        }

        // 購入状態チェック
        var sState = (ePurchaseStatus)pProduct.status;
        // Any status other than AVAILABLE stops here with a status-specific dialog; for example, a
        // status of 2 casts to MAX_AMOUNT and shows the purchase-limit message.
        if (ePurchaseStatus.AVAILABLE != sState)
        {
            HandleInvalidProductState(sState);
            return;
        }

        // 製品ID検証
        var reqProductValidation = new HpRequestProductValidation()
        {
            // 製品ID指定(複数リクエストの対応も可能)
            productId = pProduct.productId
        };

        // The loading overlay goes up before the validation API call. The success handler hides it
        // and starts the store purchase; errors go to OnProductValidationFailed.
        HpLoadingManager.ShowLoading(HpLoadingManager.eLOADTYPE.DIALOG);
        HpAPIManager.ReqAPI<HpResponseNull>(c_PRODUCT_VALID_CHECK_API, (response) =>
        {
            HpLoadingManager.HideLoading(HpLoadingManager.eLOADTYPE.DIALOG);
            //--製品購入開始
            HpPurchaseManager.BuyProductID(pProduct.productId);
        }, reqProductValidation, OnProductValidationFailed);
    }

    /// <summary>
    /// 未成年用確認ウィンドウ表示
    /// </summary>
    /// <param name="pProduct">購入対象の製品</param>
    /// <param name="pOnConfirmed">はいボタン押下時の挙動</param>
    private void ShowMinorConfirmDialog(HpResponsePurchaseProductsContainer pProduct, Action pOnConfirmed)
    {
        var sNameMessageCode = HpLocalizeManager.GetMessage("shop/purchase_products_name").message;
        // Uses the same localized name pattern as the scroll rows, formatted with the product
        // quantity.
        var sNameText = string.Format(sNameMessageCode, pProduct.quantity);

        HpDialogPurchaseAgreeConfirm.SetParameter(sNameText, pProduct.price, pOnConfirmed);
        HpUIManager.ReqDialog(HpDef.eDIALOGPATHTYPE.PURCHASE_AGREE_CONFIRM);
    }

    /// <summary>
    /// アイテム期限切れ警告表示
    /// </summary>
    private void ShowItemExpiredDialog()
    {
        // Dialogの設定
        HpDialogCommonWindowBase.AddButton(false, "common/ok_button", () =>
        {
            // OK closes the dialog and reloads the products so the list reflects current product
            // data.
            HpDialogCommonWindowBase.Close();
            // 製品を再度兼用し最新状態へ更新
            UpdatePurchaseProducts();
        });

        string sMessage = HpLocalizeManager.GetMessage("shop/mstar_expired").message;
        HpDialogErrorMessageWindow.SetTexts(sMessage);
        HpUIManager.ReqDialog(HpDef.eDIALOGPATHTYPE.ERROR_MESSAGE_WINDOW);
    }

    /// <summary>
    /// 商品存在チェック失敗
    /// </summary>
    private bool OnProductValidationFailed(HpAPIError pError)
    {
        // Returns true only for the FORCE_RELOAD_SCREEN action, after queuing its own dialog whose
        // OK reloads the products. Any other error returns false, with nothing done here.
        if (pError.action == "FORCE_RELOAD_SCREEN")
        {
            // Dialogの設定
            HpDialogCommonWindowBase.AddButton(false, "common/ok_button", () =>
            {
                HpDialogCommonWindowBase.Close();
                // 製品を再度兼用し最新状態へ更新
                UpdatePurchaseProducts();
            });

            // Dialogの表示
            HpDialogErrorMessageWindow.SetTexts(pError.message);
            HpUIManager.ReqDialog(HpDef.eDIALOGPATHTYPE.ERROR_MESSAGE_WINDOW);
            return true;
        }
        return false;
    }

    /// <summary>
    /// 購入時にネットワークを開けなかった場合に開くダイアログ
    /// </summary>
    private void ShowNetworkErrorDialog()
    {
        HpDialogMessageWindow.SetCodes("common/error", "common/error_dialog");
        HpUIManager.ReqDialog(HpDef.eDIALOGPATHTYPE.MESSAGE_WINDOW_SS);
    }

    /// <summary>
    /// 購入不可能な状態だった時のエラーメッセージ表示
    /// </summary>
    private void HandleInvalidProductState(ePurchaseStatus eState)
    {
        // UPPER_OFQUANTITY shows nothing. AVAILABLE never arrives here because StartPurchasing
        // returns before calling this for that status.
        switch (eState)
        {
            case ePurchaseStatus.IMPOSSIBLE:
                cbErrorPurchaseImpossible();
                break;
            case ePurchaseStatus.MAX_AMOUNT:
                cbErrorUpperLimitPurchase();
                break;
            case ePurchaseStatus.UPPER_OFQUANTITY:
                // 現状利用無し
                break;
            case ePurchaseStatus.OVER_PAID_MSTAR_LIMIT:
                cbErrorOverPaidMStarLimit();
                break;
        }
    }

    /// <summary>
    /// 購入失敗時のコールバック
    /// </summary>
    private void CbPurchaseFailed(Product pProduct, PurchaseFailureReason pReason)
    {
        ShowPurchaseFailedDialog(pReason);
    }

    /// <summary>
    /// 購入失敗時のダイアログを表示する
    /// </summary>
    /// <param name="pReason"></param>
    private void ShowPurchaseFailedDialog(PurchaseFailureReason pReason)
    {
        // The title stays fixed; the body message code depends on the store's failure reason.
        HpDialogMessageWindow.SetCodes("shop/item_purchase_confirm", GetPurchaseFailderDialogMessageCode(pReason));
        HpDialogCommonWindowBase.AddButton(true, "common/ok_button", HpDialogCommonWindowBase.Close);
        HpUIManager.ReqDialog(HpDef.eDIALOGPATHTYPE.MESSAGE_WINDOW_SS);
    }

    /// <summary>
    /// 購入失敗時のgrobalize-messages-term内メッセージコードを理由別に取得する
    /// </summary>
    /// <param name="pReason"></param>
    /// <returns></returns>
    private string GetPurchaseFailderDialogMessageCode(PurchaseFailureReason pReason)
    {
        switch (pReason)
        {
            case PurchaseFailureReason.PurchasingUnavailable:
                return "shop/purchase_unavailable";
            case PurchaseFailureReason.ExistingPurchasePending:
                return "shop/existing_purchase_pending";
            case PurchaseFailureReason.ProductUnavailable:
                return "shop/product_unavailable";
            case PurchaseFailureReason.SignatureInvalid:
                return "shop/signature_invalid";
            case PurchaseFailureReason.UserCancelled:
                return "shop/cancel_purchase";
            case PurchaseFailureReason.PaymentDeclined:
                return "shop/payment_declined";
            // DuplicateTransaction shares the generic message with every reason not listed above.
            case PurchaseFailureReason.DuplicateTransaction:
            default:
                return "shop/unknown_purchase_failed";
        }
    }

    /// <summary>
    /// 購入成功時のコールバックを登録する
    /// </summary>
    private void SetOnPurchaseCompleted()
    {
        HpPurchaseManager.SetOnPurchaseCompleted((Product pPurchaseProduct, HpResponsePurchaseProductsContainer pResponseProduct) =>
        {
            // 多重購入(あり得ないと思うが）があった場合は購入処理を無視する
            var sDialogs = HpUIManager.GetCurrentDialogs();
            // If a result dialog is already open for the same receipt, this completion has already
            // been shown, so it is ignored rather than adding the stones a second time.
            for (int i = 0; i < sDialogs.Count(); i++)
            {
                var sDialog = sDialogs[i];
                if (null != sDialog.GetComponent<HpDialogPurchaseResult>())
                {
                    if (HpDialogPurchaseResult.GetReceipt().Equals(pPurchaseProduct.receipt))
                    {
                        return;
                    }
                }
            }

            // レシート情報を新たなやり方でダイアログに渡す
            HpUserDataCommon sUserData = HpUserData.GetUserDataCommon();
            // The local paid-stone balance is raised by the bought quantity so GetTotalStone below
            // includes it.
            sUserData.paidStone += pResponseProduct.quantity;
            var sMstarString = HpLocalizeManager.GetMessage("common/m_star").message;
            // The receipt passed here is what GetReceipt is compared against in the duplicate
            // check above, and UpdatePurchaseProducts is handed over to refresh the list.
            HpDialogPurchaseResult.SetParameter(sMstarString, sUserData.GetTotalStone(), pPurchaseProduct.receipt, UpdatePurchaseProducts);
            HpUIManager.ReqDialog(HpDef.eDIALOGPATHTYPE.PURCHASE_RESULT);
        });
    }

    // 現在利用出来ない製品一覧取得成功時に呼ばれるコールバックの登録
    private void SetOnGetInvalidProduct()
    {
        // Any report of invalid products ends with a dialog whose OK sends the user back to the
        // title screen.
        HpPurchaseManager.SetOnGetInvalidProduct(() =>
        {
            // Dialogの設定
            HpDialogErrorMessageWindow.SetCodes("shop/purchase_error_invalid_product");
            HpDialogCommonWindowBase.AddButton(true, "common/ok_button", () =>
            {
                HpUIManager.ReqScreen(HpDef.eSCREENPATHTYPE.TITLE, HpLoadingManager.eLOADTYPE.SCREEN_SHORT);
            });

            // Dialogの表示
            HpUIManager.ReqDialog(HpDef.eDIALOGPATHTYPE.ERROR_MESSAGE_WINDOW);
        });
    }

    private void cbErrorPurchaseImpossible()
    {
        HpDialogMessageWindow.SetCodes("shop/purchase_error_title", "shop/purchase_error_text");
        // An impossible status also leads to the title screen, while the purchase-limit case below
        // only closes its dialog.
        HpDialogCommonWindowBase.AddButton(true, "common/ok_button", () =>
        {
            HpUIManager.ReqScreen(HpDef.eSCREENPATHTYPE.TITLE, HpLoadingManager.eLOADTYPE.SCREEN_SHORT);
        });
        HpUIManager.ReqDialog(HpDef.eDIALOGPATHTYPE.MESSAGE_WINDOW_SS);
    }


    // ユーザーが購入可能な個数に達してしまっている場合
    private void cbErrorUpperLimitPurchase()
    {
        HpDialogMessageWindow.SetCodes("shop/item_purchase_confirm", "shop/upper_limit_purchase_text");
        HpDialogCommonWindowBase.AddButton(true, "common/ok_button", HpDialogCommonWindowBase.Close);
        HpUIManager.ReqDialog(HpDef.eDIALOGPATHTYPE.MESSAGE_WINDOW_SS);
    }

    private void cbErrorOverPaidMStarLimit()
    {
        // This dialog is requested without any parameters being set here.
        HpUIManager.ReqDialog(HpDef.eDIALOGPATHTYPE.PURCHASE_ERROR_OVER_PAID_MSTAR_LIMIT);
    }
}
