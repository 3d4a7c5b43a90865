/*
 * Drives Google Play in-app purchases through an HpPurchaser component. Init first fetches the
 * product list from the server, then registers each product as consumable and starts the purchaser
 * with the Base64 data from HpGooglePlayTangle. When a purchase is reported, SendReceipt unpacks
 * the receipt and its payload and posts them with currency, price and quantity to the payment API.
 * On the response it confirms the pending purchase, calls the completion callback and sends the
 * price to HpAdjustManager. Static methods work through the singleton I, which Awake sets.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using Log = HpDebug;
using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine.Purchasing.Security;

using AsyncOperationBase = UnityEngine.AsyncOperation;
using UnityEngineApplication = UnityEngine.Application;

/// <summary>
/// SendReceipt decodes Product.receipt into this; only Payload is read afterwards.
/// </summary>
[System.Serializable]
internal class UnityReceiptJson {
	public string	Store;
	public string	TransactionID;
	public string	Payload;
}
/// <summary>
/// Filled from the receipt's Payload; json and signature become the payment request's receipt and
/// signature.
/// </summary>
[System.Serializable]
internal class GooglePlayPayloadJson {
	public string	json;
	public string	signature;
}

public class HpPurchaseManager : MonoBehaviour{
	
	#region public 
	/// <summary>
	/// Set in Awake and cleared in OnDestroy; the static methods dereference it, so calling them
	/// with no live instance throws a NullReferenceException.
	/// </summary>
	public static HpPurchaseManager I = null;
	public void Awake() {
		I = this;
	}
	public void OnDestroy(){
		I = null;
	}

	#endregion public

	[SerializeField]
	private HpPurchaser		purchaser;

	/// <summary>
	/// Replaced wholesale by each successful product fetch; SendReceipt looks up products here by
	/// productId.
	/// </summary>
	private List<HpResponsePurchaseProductsContainer>	mbrProducts		= new List<HpResponsePurchaseProductsContainer>();
	private Action<Product,HpResponsePurchaseProductsContainer>		mbrPurchaseCompleted;

	/// <summary>
	/// Fixed to the Android product-list API; used both for fetching products and for the
	/// pre-purchase request in BuyProductID.
	/// </summary>
	private HpAPIDef.eAPITYPE	mbrApiType		= HpAPIDef.eAPITYPE.PRODUCT_ANDROID;

	/// <summary>
	/// 購入システムを初期化します.
	/// </summary>
	public static void Init( bool bSkipMaintenance ) {
		FetchPurchaseProductData(bSkipMaintenance, InitializePurchaser);
	}

	/// <summary>
	/// 購入商品データを取得します.
	/// </summary>
	/// <param name="bSkipMaintenance">true:触ったテストが落ちないよう defaultTrue:trueで落としても、AppSkipIapMainteを設定すれば飛ばしたい人だけ飛ばせる
	/// </param>
	public static void FetchPurchaseProductData( bool bSkipMaintenance, Action pOnFetched) {
		// 購入システム初期化
		HpRequestPurchaseProducts	pReq	= null;
		// Without the skip flag, pReq stays null and ReqAPI receives a null request.
		if( bSkipMaintenance ) {
			pReq	= new HpRequestPurchaseProducts();
			pReq.skip_iap_maintenance	= true;
		}

		HpAPIManager.ReqAPI<HpResponsePurchaseProducts>(I.mbrApiType, 
			delegate(HpResponsePurchaseProducts pRes) {
				// Products are stored before pOnFetched runs, so InitializePurchaser sees the
				// fresh list.
				I.mbrProducts = pRes.products;
				pOnFetched();
			},
			pReq);
	}
		
	/// <summary>
	/// PurchaseManagerが持つコールバックを全て削除します
	/// </summary>
	public static void ClaerCallbacks() {
		// Passes null for all five callbacks; the purchase-completed one is stored on this class
		// and the rest are forwarded to the purchaser.
		SetOnInitialized(null);
		SetOnInitializeFailed(null);
		SetOnPurchaseCompleted(null);
		SetOnPurchaseFailed(null);
		SetOnGetInvalidProduct(null);
	}

	public static void SetOnInitialized(Action cbOnInitialized) {
		I.purchaser.SetOnInitialized(cbOnInitialized);
	}

	public static void SetOnInitializeFailed(Action<InitializationFailureReason> cbOnInitializeFailed) {
		I.purchaser.SetOnInitializeFailed(cbOnInitializeFailed);
	}
	
	public static void SetOnPurchaseCompleted(Action<Product, HpResponsePurchaseProductsContainer> cbPurchaseCompleted) {
		I.mbrPurchaseCompleted = cbPurchaseCompleted;
	}
	
	public static void SetOnPurchaseFailed(Action<Product, PurchaseFailureReason> cbPurchaseFailed) {
		I.purchaser.SetOnPurchaseFailed(cbPurchaseFailed);
	}

	public static void SetOnGetInvalidProduct(Action cbOnGetInvalidProduct) {
		I.purchaser.SetOnGetInvalidProduct(cbOnGetInvalidProduct);
	}
	
	/// <summary>
	/// プロダクトIDを指定します.
	/// </summary>
	/// <param name="pProductId">購入ログに使われるプロダクトID.</param>
	public static void BuyProductID( string pProductId ) {
		// Shows the loading dialog, re-requests the product list and ignores the response, and
		// only then asks the purchaser to buy.
		HpLoadingManager.ShowLoading(HpLoadingManager.eLOADTYPE.DIALOG);
		HpAPIManager.ReqAPI<HpResponsePurchaseProducts>(I.mbrApiType, 
			delegate(HpResponsePurchaseProducts _NoUse) {
				I.purchaser.BuyProductID(pProductId);				
			});
	}

	/// <summary>
	/// 商品リストを取得します
	/// </summary>
	/// <returns>商品リスト</returns>
	public static List<HpResponsePurchaseProductsContainer> GetProducts() {
		return I.mbrProducts;
	}

	/// <summary>
	/// デバイスによる購入機能の初期化に失敗した時に、ユーザーへ通知するためのダイアログを表示します
	/// </summary>
	public static void ShowInitializationFailureDialog(InitializationFailureReason pReason) {
		string titleCode = "shop/title";
		string descriptionCode = "shop/init_disable_iap_error";
		// Unlisted reasons keep the default description, which is the same text
		// PurchasingUnavailable gets.
		switch (pReason) {
			case InitializationFailureReason.AppNotKnown:
				descriptionCode = "shop/init_unknown_app_error";
				break;
			case InitializationFailureReason.PurchasingUnavailable:
				descriptionCode = "shop/init_disable_iap_error";
				break;
			case InitializationFailureReason.NoProductsAvailable:
				descriptionCode = "shop/init_no_product_error";
				break;
		}

		HpDialogMessageWindow.SetCodes(titleCode, descriptionCode);
		HpDialogCommonWindowBase.AddButton(true, "common/ok_button", HpDialogCommonWindowBase.Close);
		HpUIManager.ReqDialog(HpDef.eDIALOGPATHTYPE.MESSAGE_WINDOW_SS);
	}

	/// <summary>
	/// セール中のアイテムが存在しているか
	/// </summary>
	/// <returns>存在していればtrue</returns>
	public static bool HasSaleItem() {
		// True when at least one product is both valid and on sale; false for an empty list.
		return I.mbrProducts.Any( pItem => pItem.IsValidItem() && pItem.IsSaleItem());
	}

	private static void InitializePurchaser() {
		for (int i = 0; i < I.mbrProducts.Count; ++i) {
			I.purchaser.AddProduct(I.mbrProducts[i].productId, ProductType.Consumable);
		}

		I.purchaser.SetOnProcessPurchase(SendReceipt);
		string tangle = Convert.ToBase64String(HpGooglePlayTangle.Data());
		I.purchaser.Init( tangle );
	}

	private static void SendReceipt(Product pPurchaseProduct) {
		UnityReceiptJson receiptJson = new UnityReceiptJson();
		HpJson.Decode( pPurchaseProduct.receipt, receiptJson );

		string productId = pPurchaseProduct.definition.id;
		// FirstOrDefault yields null when no fetched product matches the purchased ID.
		HpResponsePurchaseProductsContainer responseProduct = I.mbrProducts.FirstOrDefault( pProduct => pProduct.productId == productId );
		
		GooglePlayPayloadJson payloadJson = new GooglePlayPayloadJson();
		HpJson.Decode( receiptJson.Payload, payloadJson );

		HpRequestPaymentGooglePlay req = new HpRequestPaymentGooglePlay();
		req.receipt 	= payloadJson.json;
		req.signature 	= payloadJson.signature;
		req.currency 	= pPurchaseProduct.metadata.isoCurrencyCode;
		// The cast to int drops any fraction of localizedPrice, so 120.99 becomes 120.
		req.price 		= (int)pPurchaseProduct.metadata.localizedPrice;
		req.quantity 	= responseProduct.quantity;

		HpLoadingManager.ShowLoading(HpLoadingManager.eLOADTYPE.DIALOG);
		HpAPIManager.ReqAPI<HpResponseBase>(HpAPIDef.eAPITYPE.PAYMENT_ANDROID,
			delegate(HpResponseBase pRes) {
				HpLoadingManager.HideLoading(HpLoadingManager.eLOADTYPE.DIALOG);
				CompletePurchaseProcess(pPurchaseProduct, responseProduct);
			},
			req);
	}

	private static void CompletePurchaseProcess(Product pPurchaseProduct, HpResponsePurchaseProductsContainer pResponseProduct) {
		// The completion callback and the purchase event run only when ConfirmPendingPurchase
		// returns true; the event is sent even if no callback is set.
		if(I.purchaser.ConfirmPendingPurchase(pPurchaseProduct)) {
			if(I.mbrPurchaseCompleted != null) {
				I.mbrPurchaseCompleted(pPurchaseProduct, pResponseProduct);
			}
			HpAdjustManager.SendPurchaseEvent( pResponseProduct.price );
		}
	}
}
