/*
 * Wraps Unity IAP in a scene singleton. Products are queued with AddProduct, then Init builds a
 * configuration with a Google Play public key and registers this component as the store listener.
 * Store events arrive through the IStoreListener methods and are passed on to callbacks set
 * earlier with the Set methods. Valid purchases go to cbProcessPurchased, as do products still
 * holding a receipt at initialization. They stay pending until the caller hands that Product to
 * ConfirmPendingPurchase. BuyProductID and ConfirmPendingPurchase refuse to run until
 * OnInitialized has stored the controller and extension provider.
 */
using System.Collections.Generic;
using System;

using UnityEngine;
using UnityEngine.UI;

using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;

public class HpPurchaser : MonoBehaviour, IStoreListener
{
	//
	// 定義
	//

	public class PurchaseProduct
	{
		public string ProductID;
		public ProductType Type;
		public PurchaseProduct(string pProductID, ProductType eType)
		{
			ProductID = pProductID;
			Type = eType;
		}
	}

	// 
	// 変数
	// 

	private IStoreController mbrStoreController = null;
	private IExtensionProvider mbrStoreExtensionProvider = null;
	/// <summary>
	/// Products queued by AddProduct. InternalInit reads them only while it builds the
	/// configuration, so products added after Init are not registered with the store.
	/// </summary>
	List<PurchaseProduct> mbrItems = new List<PurchaseProduct>();

	/// <summary>
	/// Each callback stays null until its Set method runs. Every event checks for null and simply
	/// skips the call when no callback is set.
	/// </summary>
	Action cbOnInitialized = null;
	Action<Product> cbProcessPurchased = null;
	Action<Product, PurchaseFailureReason> cbPurchaseFailed = null;
	Action<InitializationFailureReason> cbOnInitializeFailed = null;
	Action cbOnGetInvalidProduct = null;

	//
	// シングルトンインスタンス
	//

	public static HpPurchaser I = null;

	public void Awake()
	{
		// The most recently awakened instance becomes I; OnDestroy sets it back to null.
		I = this;
	}

	public void OnDestroy()
	{
		I = null;
	}


	//
	// IAP バックエンド 関数
	//

	//
	// Init
	//
	void InternalInit( string pOptionalKey=null )
	{
		var module = StandardPurchasingModule.Instance();
		var Builder = ConfigurationBuilder.Instance(module);
		
		string strKey;
		// With no key given, the key is the Base64 text of the bytes GooglePlayTangle.Data
		// returns. A non-empty pOptionalKey is used as is.
		if( string.IsNullOrEmpty(pOptionalKey) )
		{
			strKey = Convert.ToBase64String(GooglePlayTangle.Data());
		}
		else
		{
			strKey = pOptionalKey;
		}

		Builder.Configure<IGooglePlayConfiguration>().SetPublicKey(strKey);
		
		for( int ii=0; ii<mbrItems.Count; ++ii )
		{
			var item = mbrItems[ii];
			// Each product is registered under the same ID for both Google Play and the Apple App
			// Store.
			Builder.AddProduct( item.ProductID, item.Type, new IDs { { item.ProductID, GooglePlay.Name, AppleAppStore.Name } } );
		}

		// 初期化
		UnityPurchasing.Initialize( this, Builder );

	}

	//
	// IStoreListener インターフェース
	//

	//
	// 初期化完了時処理
	//
	public void OnInitialized(IStoreController pStoreController, IExtensionProvider pExtensions)
	{
		// ストア初期化済み情報取得 //
		mbrStoreController = pStoreController;
		// Storing both references is what makes IsInitialized return true from here on.
		mbrStoreExtensionProvider = pExtensions;

		// 未処理の課金済みトランザクションは消化する
		foreach( Product product in pStoreController.products.all )
		{
			// Products that already hold a receipt at startup go straight to cbProcessPurchased,
			// without the receipt and transaction ID checks of IsValidProduct.
			if( product.hasReceipt && null!=cbProcessPurchased ) {
				cbProcessPurchased(product);
			}
		}

		//★Initial OK//
		if( null!=cbOnInitialized ) {
			cbOnInitialized();
		}
	}

	//
	// 未処理購入確認
	//
	public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
	{
		Product item = e.purchasedProduct;

		// A product passes only when both its receipt and its transaction ID are non-empty;
		// otherwise cbOnGetInvalidProduct runs instead of cbProcessPurchased.
		if( IsValidProduct(item) )
		{
			//★Purchase OK//
			if( null!=cbProcessPurchased ) {
				cbProcessPurchased(item);
			}
		}
		else
		{
			//★Validation Error//
			if( null!=cbOnGetInvalidProduct ) {
				cbOnGetInvalidProduct();
			}
		}

		// Pending is returned in every case, so the store keeps the transaction open until
		// ConfirmPendingPurchase is called with this product.
		return PurchaseProcessingResult.Pending;
	}

	//
	// 初期化失敗時処理
	//
	public void OnInitializeFailed(InitializationFailureReason pReason)
	{
		// Only three reasons are logged; any other value skips the log, but cbOnInitializeFailed
		// is still called below.
		switch (pReason )
		{
			case InitializationFailureReason.AppNotKnown:
				HpDebug.Log("iap init failure: AppNotKnown");
				break;
			case InitializationFailureReason.NoProductsAvailable:
				HpDebug.Log("iap init failure: NoProductsAvailable");
				break;
			case InitializationFailureReason.PurchasingUnavailable:
				HpDebug.Log("iap init failure: PurchasingUnavailable");
				break;
		}

		//★Initial Error//
		if( null!=cbOnInitializeFailed ) {
			cbOnInitializeFailed(pReason);
		}
	}

	//
	// 購入失敗時処理
	//
	public void OnPurchaseFailed( Product item, PurchaseFailureReason pReason)
	{
		//★Purchase Error/User canceled//
		if( null!=cbPurchaseFailed ) {
			cbPurchaseFailed(item, pReason);
		}
	}


	//
	// 初期化済みかどうか
	//
	private bool IsInitialized()
	{
		// Both references are set together in OnInitialized, so a null in either one means
		// initialization has not completed.
		return mbrStoreController!=null && mbrStoreExtensionProvider!=null;
	}
	
	//
	// Valid product with google play
	//
	private bool IsValidProduct(Product pProduct)
	{
		// Empty receipt is invalid
		if( String.IsNullOrEmpty(pProduct.receipt) ) {
			HpDebug.Log( "[HpPurchaserImpl][ValidateWithGoogle] Invalid Product[No receipt]" );
			return false;
		}

		// Empty transactionID is invalid
		if( String.IsNullOrEmpty(pProduct.transactionID) ) {
			HpDebug.Log( "[HpPurchaserImpl][ValidateWithGoogle] Invalid Product[transactionID is null]" );
			return false;
		}

		return true;
	}

	#region IStoreListener public methods

	//
	// InitializePurchasing
	//
	public void Init( string pOptionalKey=null )
	{
		// Call AddProduct for every product before this, because the configuration is built from
		// mbrItems right here.
		InternalInit(pOptionalKey);
	}

	//
	// Set the callback on complete initialize
	//
	public void SetOnInitialized( Action cbOnInitialized )
	{
		this.cbOnInitialized = cbOnInitialized;
	}

	//
	// Set the callback on get invalid product
	//
	public void SetOnGetInvalidProduct( Action cbOnGetInvalidProduct )
	{
		this.cbOnGetInvalidProduct = cbOnGetInvalidProduct;
	}

	//
	// Set the callback on failed initialize
	//
	public void SetOnInitializeFailed( Action<InitializationFailureReason> cbOnInitializeFailed )
	{
		this.cbOnInitializeFailed = cbOnInitializeFailed;
	}

	//
	// Set the callback on precess purchase
	//
	public void SetOnProcessPurchase( Action<Product> cbProcessPurchased )
	{
		this.cbProcessPurchased = cbProcessPurchased;
	}

	//
	// Set the callback on failed purchase
	//
	public void SetOnPurchaseFailed(Action<Product, PurchaseFailureReason> cbPurchaseFailed)
	{
		this.cbPurchaseFailed = cbPurchaseFailed;
	}


	//
	// AddProduct
	//
	public void AddProduct( string pProductId, ProductType eType=ProductType.Consumable )
	{
		// Each call adds a new entry, and an ID added twice is added to the builder twice. Type
		// defaults to Consumable.
		mbrItems.Add( new PurchaseProduct(pProductId,eType) );
	}


	//
	// 課金処理開始
	//
	public bool BuyProductID( string pProductID, string pDeveloperPayload=null )
	{
		// Buying process of the product with product ID

		//
		// ストアが初期化できなかったら処理終了
		//
		if( !IsInitialized() ) {
			HpDebug.Log( "[HpPurchaserImpl][BuyProductID] Store Not Initialized" );
			return false;
		}

		// 購入前にインターネット接続チェック
		if (!HpDef.HasNetworkConnection())
		{
			HpDebug.Log( "[HpPurchaserImpl][BuyProductID] Not Network Connected" );
			return false;
		}

		//
		// 課金ストアから対象商品を取り出す
		//
		try
		{
			// A null product, a product not available to purchase and any exception all fall
			// through to the log and return false.
			Product product = mbrStoreController.products.WithID(pProductID);
			if( null!=product && product.availableToPurchase ) {
				// True only means the purchase was started; the outcome arrives later through
				// ProcessPurchase or OnPurchaseFailed.
				mbrStoreController.InitiatePurchase(product,pDeveloperPayload);
				return true;
			}
		}
		catch(Exception)
		{
		}


		HpDebug.Log( "[HpPurchaserImpl][BuyProductID] Undefined Product[" + pProductID + "]" );
		return false;
	}

	//
	// 課金処理確認
	//
	// note:消費型商品のProduct取得にはstoreController.products.all[xx]で取得したリストからインスタンスを取り出すしか無い。よって、
	//      処理上ちょっとややこしくなるが、コールバックPurchasedで受け取ったproductはこの関数に引数として渡すしか無い。
	//      product.definition.idは識別用IDとして使う事は可能。
	//

	public bool ConfirmPendingPurchase(Product pProduct)
	{
		//
		// ストアが初期化できなかったら処理終了
		//
		if( !IsInitialized() ) {
			HpDebug.Log( "[HpPurchaserImpl][BuyProductID] Store Not Initialized" );
			return false;
		}

		// 購入前にインターネット接続チェック
		if (!HpDef.HasNetworkConnection())
		{
			HpDebug.Log("[HpPurchaserImpl][BuyProductID] Not Network Connected");
			return false;
		}

		// とりあえず常にtrue返す
		I.mbrStoreController.ConfirmPendingPurchase(pProduct);
		return true;
	}

	//
	// デバッグ表示
	//
	public void DebugDump()
	{
		foreach( Product item in mbrStoreController.products.all )
		{
		}
	}

	#endregion
}
