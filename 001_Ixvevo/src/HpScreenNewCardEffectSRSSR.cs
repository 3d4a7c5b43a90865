/*
 * After the shared setup, adds the default-costume full-screen image and puts the character's sign
 * sprite on every sign image.
 */
using UnityEngine;
using UnityEngine.UI;

public class HpScreenNewCardEffectSRSSR : HpScreenNewCardEffectBase
{
	public Image		characterImage;
	public Image[]		characterSignImage;

	// MonoBehaviour
	private void Start()
	{
	}

	// Init
	public override void InitializeUI(HpMasterCard masterCard)
	{
		base.InitializeUI(masterCard);

		//	Sign
		HpMasterCharacter		masterCharacter = HpMasterManager.GetMasterData<HpMasterCharacter>()[masterCard.characterId];

		// Card
		masterCard.GetDefaultCostume().GetSpriteFullScreen(delegate(Sprite sprite)
		{
			if (characterImage != null)
			{
				characterImage.sprite = sprite;
				characterImage.SetNativeSize();
			}
		});

		// Sends one sign request per image. Each callback captures its own img, so every image
		// gets the sprite and its native size.
		foreach (Image img in characterSignImage)
		{
			masterCharacter.GetSpriteSign(delegate(Sprite sprite)
			{
				img.sprite = sprite;
				img.SetNativeSize();
			}, false);
		}
	}
}
