/*
 * Shows the promotion's logo in the title animation, assigning the sprite when it arrives; playing
 * and skipping come from the base controller.
 */
using UnityEngine;
using UnityEngine.UI;

public class HpScreenEventStartEffectTitle : HpAnimSkipController {

    public Image logoImage;

    public void SetData( HpResponseEventPromotion pPrpmotion ) {
        
        pPrpmotion.GetLogoImage(
        (Sprite pSprite ) => {
            if( logoImage != null ) {
                logoImage.sprite = pSprite;
                logoImage.SetNativeSize();
            }
        });
    }
}
