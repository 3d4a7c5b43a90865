/*
 * Holds the package product list and each product's price, stock, image paths and item set, and
 * loads all of a product's images behind one completion callback. A product's LoadSpriteAll waits
 * for two completions: its item set's LoadSpriteAll and its own background load.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

// パッケージ商品一覧(DB項目参照:response).

[Serializable]
public class HpResponsePackageProducts : HpResponseBase
{
	/// <summary>
	/// Starts null rather than empty, so it must be checked before iterating.
	/// </summary>
	public List<HpResponsePackageProduct>	packageProducts = null;
}

[Serializable]
public class HpResponsePackageProduct
{
	public int					id;
	public int					priority;
	public string				name = string.Empty ;
	public int					currencyId;
	public string				currencyType = string.Empty;
	public int					price;
	public string				imagePath = string.Empty ;
	public bool					isImageOnly;
	public bool					isInfinite;
	public int					purchaseLimitCount;					// 購入回数.
	public int					purchasableCount;
	public long					endAt;
	public HpResponsePackageItemSet	itemSet;
	public Sprite				imageBackground = null;
	public string				imageBackgroundPath = string.Empty ;

	public bool CanBuyOnlyPaidStone()
	{
		// True only when currencyId equals 5.
		return (this.currencyId == 5);
	}

	public bool IsSoldOut()
	{
		// Infinite products are never sold out; otherwise a purchasableCount of 0 or less, e.g. 0,
		// means sold out.
		return (!this.isInfinite && (this.purchasableCount <= 0));
	}

	//画像を読み込む
	public void		LoadSprite( Action cbLoadCompleted = null )
	{
		// An empty path skips the request and calls back at once, which still counts toward the
		// total in LoadSpriteAll.
		if( !string.IsNullOrEmpty( this.imageBackgroundPath ) )
		{
			HpSpriteManager.RequestSprite( this.imageBackgroundPath, ( pSprites ) => {
				this.imageBackground = pSprites;
				if( cbLoadCompleted != null )
				{
					cbLoadCompleted();
				}
			}, HpSpriteManager.GetCurrentScreenName() );
		}
		else
		{
			if( cbLoadCompleted != null )
			{
				cbLoadCompleted();
			}
		}
	}

	public void LoadSpriteAll( Action cbLoadCompleted = null )
	{
		// One completion comes from the item set, which itself waits for all of its items and its
		// image, and one from the background; itemSet must be non-null.
		int totalLoadCount = 2;
		int loadCompletedCount = 0;

		this.itemSet.LoadSpriteAll(() =>
		{
			++loadCompletedCount;

			if(loadCompletedCount >= totalLoadCount
			   && cbLoadCompleted != null)
			{
				cbLoadCompleted();
			}
		});

		this.LoadSprite(() =>
		{
			++loadCompletedCount;

			if(loadCompletedCount >= totalLoadCount
			   && cbLoadCompleted != null)
			{
				cbLoadCompleted();
			}
		});
	}

	public void UnloadSprite()
	{
		// Only the background is destroyed; the item set's sprites need its own UnloadSprite.
		if (this.imageBackground != null)
		{
			GameObject.Destroy(this.imageBackground.texture);
			GameObject.Destroy(this.imageBackground);
		}
	}
	// End 画像を読み込む
}
