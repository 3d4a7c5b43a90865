using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One reward slot: a thumbnail loaded asynchronously and a quantity.
/// </summary>
public class HpMissionGridItem : MonoBehaviour
{
	public Image thumbnailImage;
	public Text numberText;

    // Use this for initialization
    void Start ()
    {
	}

	/// <summary>
	/// データセット
	/// </summary>
	public void SetData( int sItemId, string pItemType, int sNum )
	{
		// サムネイル
		HpItemThumbnail.LoadSprite( sItemId, pItemType, ( Sprite pSprite )=> {
			// Assigned in the load callback, so the sprite may appear after SetData returns.
			thumbnailImage.sprite = pSprite;
		});

		// 数
		numberText.text = sNum.ToString();
	}
}
