/*
 * Displays one background image and the gasha's logo inside a gasha card; Start loads both, and
 * OnDestroy destroys their sprites and textures.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ガシャ画面の1つ分の背景画像を操作するスクリプト.
/// </summary>
public class HpScreenGashaBackgroundImage : MonoBehaviour
{
	public HpScreenGashaGashaListItem parent;
	public HpScrollItem thisItem;
	public Image thisImage;
	public Image thisLogoImage;
	private Sprite bgSprite = null;
	private Sprite logoSprite = null;

	void OnDestroy()
	{
		if (bgSprite != null)
		{
			Destroy(bgSprite.texture);
			Destroy(bgSprite);
		}
		if (logoSprite != null)
		{
			Destroy(logoSprite.texture);
			Destroy(logoSprite);
		}
	}

	void Start ()
	{
		// The parent's index selects the gasha and this item's index selects the image; an item
		// with a negative index shows nothing.
		if (thisItem.itemIndex >= 0)
		{
			// 画像の取得
			string sBackgroundPath = HpScreenGasha.I.GetBackgroundSpritePaths(parent.thisItem.itemIndex)[thisItem.itemIndex];
			bgSprite = HpSpriteManager.LoadSprite(sBackgroundPath);

			// 瞬断対策のためにNativeサイズを取得して、画像を表示
			thisImage.sprite = bgSprite;
			thisImage.SetNativeSize();

			// The logo object is hidden when the gasha has no description sprite.
			logoSprite = HpScreenGasha.I.gashaData[parent.thisItem.itemIndex].GetDescriptionSprite();
			thisLogoImage.gameObject.SetActive(logoSprite != null);
			thisLogoImage.sprite = logoSprite;
			thisLogoImage.SetNativeSize();
		}
	}
}
