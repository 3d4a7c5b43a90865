/*
 * Fills the reward-card animation for a promotion's pickup cards. It sets the appeal image and,
 * for each pickup card, the full-screen after-costume sprite, rarity icons, background, reward
 * label, names and element colour. Any slot whose sprite comes back null is hidden instead.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Linq;

[System.Serializable]
public class HpScreenEventStartEffectRewardCardData {

    public Transform[] bgImageParents;
    public Image[] characterImages;
    public Transform[] rarityIconParents;
    public Image labelImage;
    public Image[] rewardTypeImage;
    public Text V_CHARACTER_NAME;
    public Text V_CHARACTER_KANA;
    public Text V_ANOTHER_NAME;
    public Outline[] textOutlines;

    public void SetData( HpResponseEventPromotionCard pCardData ) {

        var masterCard = pCardData.GetMasterCard();
        var masterCharacter = masterCard.GetMasterCharacter();
        var costume = pCardData.GetAfterCardCotume();

        for( int i = 0; i < characterImages.Length; i ++ ) {
            // The loop variable is copied so each callback writes to its own Image; the same
            // costume sprite is requested once per image.
            int index = i;
            costume.GetSpriteFullScreen(
            ( Sprite pSprite ) => {
                characterImages[index].sprite = pSprite;
                characterImages[index].SetNativeSize();
            });
        }

        for( int i = 0; i < rarityIconParents.Length; i ++ ) {
            var rarityIcon = HpRarityIcon.Load( rarityIconParents[i] );
            rarityIcon.SetCardData( (int)masterCard.keyId );
            rarityIcon.SetNativeSize();
        }

        for( int i = 0; i < bgImageParents.Length; i ++ ) {
            // The common card background is loaded only for rarity 1 or lower; for higher rarities
            // the background parent is hidden.
            if( ( masterCard.rarity <= 1 ) ) {
                var bg = HpCommonCardBg.Load( bgImageParents[i] );
                bg.SetBg( masterCard );
            }
            else {
                bgImageParents[i].gameObject.SetActive( false );
            }
        }

        for( int i = 0; i < rewardTypeImage.Length; i ++ ) {
            int index = i;
            pCardData.GetRewardLabelImage((Sprite pSprite) =>
            {
                if( pSprite != null ) {
                    rewardTypeImage[index].sprite = pSprite;
                    rewardTypeImage[index].SetNativeSize();
                }
                else {
                    // With no reward label sprite, that image is hidden.
                    rewardTypeImage[index].gameObject.SetActive( false );
                }
            });
        }

        // Reads the label sprite through the static I, so this needs a live effect screen and an
        // element value within the sprite array.
        labelImage.sprite = HpScreenEventStartEffect.I.characterLabelSprites[masterCharacter.element];

        // Uses the second part returned by GetSplitNames.
        V_CHARACTER_NAME.text = masterCard.GetSplitNames()[1];
        V_CHARACTER_KANA.text = masterCharacter.nameRoman;
        V_ANOTHER_NAME.text = masterCard.nickname;

        // One element colour drives every text outline and the nickname text colour.
        Color elementColor = HpDef.GetElementTypeTextColor( (HpDef.eCHARATYPE)masterCharacter.element );
        for( int i = 0; i < textOutlines.Length; i ++ ) {
            textOutlines[i].effectColor = elementColor;
        }
        V_ANOTHER_NAME.color = elementColor;
    }
}

public class HpScreenEventStartEffectRewardCard : HpAnimSkipController {

    public HpScreenEventStartEffectRewardCardData[] cardDatas;
    public Image appealImage;

    public void SetData( HpResponseEventPromotion pPromotion ) {
        
        pPromotion.GetAppealImage( 
        (Sprite pSprite ) => {
            if( appealImage != null ) {
                if( pSprite != null ) {
                    appealImage.sprite = pSprite;
                    appealImage.SetNativeSize();
                }
                else {
                    // With no appeal sprite, its whole parent group is hidden.
                    var baseNode = appealImage.transform.parent.gameObject;
                    baseNode.SetActive( false );
                }
            }
        });

        // Pickup cards keep their original order and fill cardDatas by position; the reward prefab
        // was chosen by the pickup count.
        var pickupCards = pPromotion.cards.Where( pCard => pCard.isPickup ).ToArray();

        for( int i = 0; i < pickupCards.Length; i ++ ) {
            cardDatas[i].SetData( pickupCards[i] );
        }
    }
}
