/*
 * Holds the priced product list and, for each product, its sale state and a lazily created sprite
 * cache for its image. GetSpriteItem builds an HpSpriteCache from imagePath on first use and
 * passes the callback to its GetAsync.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

// 値札販売商品一覧(商品ID、価格)(DB項目参照:packageProducts).
[Serializable]
public class HpResponsePurchaseProducts : HpResponseBase
{
	public List<HpResponsePurchaseProductsContainer> products = new List<HpResponsePurchaseProductsContainer>();
}


[Serializable]
public class HpResponsePurchaseProductsContainer
{
	private const int	c_INVALID_PRODUCT_STATUS_CODE = 1;

	public string	productId;						// 商品ID。マスターのアイテムIDではない.
	public int		quantity;						// 販売個数.
	public int		price;							// 値段.
	public string	imagePath;						// 商品画像
	public int		status;							// 区分
	public int		remainPurchasingCount;			// 残り購入可能回数.
	public long		endAt;							// 販売終了日時. NULL可
	public int		priceBeforeDiscount;			// 元値段. NULL可
	public int		priority;						// 優先順

	// ここは アクセスするメソッドがあるので、名前を変更してはいけない.
	private HpSpriteCache		mbrItemCached;			// [Lazy initialization].

	public void GetSpriteItem( Action<Sprite> pLoaded )
	{
		if( this.mbrItemCached == null )
		{
			// Created only once, and later calls reuse it, so an imagePath changed afterwards is
			// not picked up.
			this.mbrItemCached = new HpSpriteCache( this.imagePath, true );
		}
		this.mbrItemCached.GetAsync( pLoaded );
	}

	public void UnloadSpriteCache()
	{
		if( this.mbrItemCached != null )
		{
			// The cache object is kept, so a later GetSpriteItem reuses it.
			this.mbrItemCached.Unload();
		}
	}

	// セール中の商品.
	public bool IsSaleItem()
	{
		// Needs a nonzero original price and a client time before endAt; with endAt 1000, time 999
		// is on sale and 1000 is not.
		return ( this.priceBeforeDiscount != 0
				&& HpDef.GetCurrentClientTime() < this.endAt );
	}

	// 有効な商品.
	public bool IsValidItem()
	{
		// Only status 1 marks a product invalid; any other value, e.g. 0, is valid.
		return !( this.status == c_INVALID_PRODUCT_STATUS_CODE );
	}
}
