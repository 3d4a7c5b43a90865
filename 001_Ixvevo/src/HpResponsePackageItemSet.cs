/*
 * Holds a package's items plus the package's own image, and loads all of their sprites behind one
 * completion callback. LoadSpriteAll starts every item's thumbnail load and the set image load,
 * and counts finished loads in a counter that the closures share.
 */
using System;
using UnityEngine;

[Serializable]
public class HpResponsePackageItemSet
{
	public HpResponsePackageItem[]	items;
	public Sprite				itemThumbnail = null;		//  商品・パッケージイメージ
	public string				imagePath = string.Empty;

	//画像を読み込む
	public void		LoadSprite( Action cbLoadCompleted = null )
	{
		// With a null or empty path, no request is made and the callback runs at once, so callers
		// still get their completion.
		if( !string.IsNullOrEmpty( this.imagePath ) )
		{
			HpSpriteManager.RequestSprite( this.imagePath, ( pSprites ) => {
				this.itemThumbnail = pSprites;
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
		// One load per item plus the set image: with 3 items, the callback fires on the 4th
		// completion. items must be non-null.
		int totalLoadCount = this.items.Length + 1;
		int loadCompletedCount = 0;

		for (int i = 0; i < this.items.Length; i++)
		{
			this.items[i].LoadItemSprite (() =>
			{
				++loadCompletedCount;

				if(loadCompletedCount >= totalLoadCount
				   && cbLoadCompleted != null)
				{
					cbLoadCompleted();
				}
			});
		}

		LoadSprite(() =>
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
		if (this.itemThumbnail != null)
		{
			GameObject.Destroy(this.itemThumbnail.texture);
			GameObject.Destroy(this.itemThumbnail);
		}
	}
}
