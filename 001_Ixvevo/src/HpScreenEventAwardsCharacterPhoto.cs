/*
 * Shows one awarded card as a photo. Cards of rarity 2 or higher use a single full-screen picture,
 * and lower rarities use a standing character over the event background. The sprite arrives
 * through a callback, and pOnInitialized fires only after it is assigned.
 */
using UnityEngine;
using UnityEngine.UI;
public class HpScreenEventAwardsCharacterPhoto : MonoBehaviour
{
    [SerializeField]
    private Image onePictureImage;

    [SerializeField]
    private Image eventBackgroundImage;

    [SerializeField]
    private Image characterStandingImage;

    public void InitializeUI(int sCardId, Sprite pBackground, System.Action pOnInitialized)
    {
        ErrorCheck();

        var cardData = HpMasterManager.GetMasterData<HpMasterCard>()[sCardId];

        var costume = HpDef.GetCardCostumeFromMasterCard(cardData);

        // For example, rarity 1 uses the standing layout, while rarity 2 or 3 uses the single
        // picture.
        bool isOnePicture = cardData.rarity >= 2;

        //一枚絵か立ち絵かで表示する情報を変更
        if (isOnePicture)
        {
            costume.GetSpriteFullScreen(
                (pSprite) =>
                {
                    onePictureImage.sprite = pSprite;
                    onePictureImage.SetNativeSize();

                    pOnInitialized?.Invoke();
                });
        }
        else
        {
            costume.GetSpriteFullScreen(
                (pSprite) =>
                {
                    characterStandingImage.sprite = pSprite;
                    eventBackgroundImage.sprite = pBackground;
                    characterStandingImage.SetNativeSize();
                    eventBackgroundImage.SetNativeSize();

                    pOnInitialized?.Invoke();
                });
        }

        //アクティブ状態の切り替え
        onePictureImage.enabled = isOnePicture;
        eventBackgroundImage.enabled = !isOnePicture;
        characterStandingImage.enabled = !isOnePicture;
    }

    private void ErrorCheck()
    {
    }
}
