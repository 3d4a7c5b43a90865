/*
 * Describes one login bonus item and loads or destroys its thumbnail sprite; LoadItemSprite hands
 * itemId and itemType to HpItemThumbnail.LoadSprite and stores the sprite it gets back.
 */
using UnityEngine;

[System.Serializable]
public class HpResponseLoginBonusItem
{
    public int itemId;

    public int quantity;

    public Sprite itemSprite;

    public string itemType = string.Empty;

    public int level = 1;

    public void LoadItemSprite(System.Action cbLoadCompleted = null)
    {
        HpItemThumbnail.LoadSprite(this.itemId, this.itemType, delegate(Sprite pItemSprites)
            {
                this.itemSprite = pItemSprites;
				// The callback is optional and runs only after itemSprite has been set.
				if (cbLoadCompleted != null) 
				{
					cbLoadCompleted();
				}
            });
    }

    public void UnloadItemSprite()
    {
        // Destroys the texture together with the sprite; does nothing if no sprite was loaded.
        if (itemSprite != null)
        {
            GameObject.Destroy(itemSprite.texture);
            GameObject.Destroy(itemSprite);
        }
    }
}
