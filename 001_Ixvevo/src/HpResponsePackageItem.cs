/*
 * Describes one item inside a package or priced product and manages its thumbnail. LoadItemSprite
 * asks HpItemThumbnail.LoadSprite by itemId and itemType and stores the result, and UnloadSprite
 * destroys it.
 */
using System;
using UnityEngine;

// 購入商品( アイテム、カード、衣装ではなくて、商品一覧で返ってくるもの ) (パッケージ商品、値札販売商品のアイテム.
// アイテム.

[Serializable]
public class HpResponsePackageItem
{
	public int				priority;
	public int				itemId;
	public string			itemType = string.Empty;
	public int				level;
	public int				quantity;
	public long				endAt;
	public Sprite			itemSprite = null;

	public void LoadItemSprite( Action cbLoadCompleted = null )
	{
		HpItemThumbnail.LoadSprite( this.itemId, this.itemType, ( pItemSprites ) => {
			this.itemSprite = pItemSprites;
			// The completion callback is optional and runs only after itemSprite is set.
			if( cbLoadCompleted != null )
			{
				cbLoadCompleted();
			}
		} );
	}

	public void UnloadSprite()
	{
		if (this.itemSprite != null)
		{
			GameObject.Destroy(this.itemSprite.texture);
			GameObject.Destroy(this.itemSprite);
		}
	}
}
