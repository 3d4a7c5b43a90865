/*
 * Fills the change-card animation with the promotion's summary image and, for each card, its
 * before and after standing sprites in paired Image slots. A missing summary sprite hides the
 * summary's parent node. StartFadeAnim passes a request on to the running effect screen so that it
 * starts its fade.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

[System.Serializable]
public class HpScreenEventStartEffectChangeCardData {

    public Image charaBefore;
    public Image charaAfter;

    public void SetData( HpResponseEventPromotionCard pCardData ) {
        
        var beforeCostume = pCardData.GetBeforeCardCostume();
        // Standing sprites load asynchronously; each callback writes only to its own Image.
        beforeCostume.GetSpriteStanding((Sprite pSprite ) => {
            charaBefore.sprite = pSprite;
            charaBefore.SetNativeSize();
        });

        var afterCostume = pCardData.GetAfterCardCotume();
        afterCostume.GetSpriteStanding((Sprite pSprite ) => {
            charaAfter.sprite = pSprite;
            charaAfter.SetNativeSize();
        });
    }
}

public class HpScreenEventStartEffectChangeCard : HpAnimSkipController {

    public HpScreenEventStartEffectChangeCardData[] cardDatas;
    public Image synopsisImage;

    public void SetData( HpResponseEventPromotion pPromotion ) {

        pPromotion.GetSummaryImage( 
        (Sprite pSprite ) => {
            if( pSprite != null ) {
                synopsisImage.sprite = pSprite;
                synopsisImage.SetNativeSize();
            }
            else {
                // With no summary sprite the whole parent group is hidden, not just the image.
                var baseNode = synopsisImage.transform.parent.gameObject;
                baseNode.SetActive( false );
            }
        });

        // Cards map to cardDatas by position, so the prefab chosen for this card count needs at
        // least that many slots.
        for( int i = 0; i < pPromotion.cards.Length; i ++ ) {
            var cardData = cardDatas[i];
            cardData.SetData( pPromotion.cards[i] );
        }
    }

    // フェードアニメ開始
    public void StartFadeAnim() {
        // Does nothing when no effect screen instance exists.
        if( HpScreenEventStartEffect.I != null ) {
            HpScreenEventStartEffect.I.StartFadeAnimation();
        }
    }
}
