/*
 * Fills the party live starting animation. Each supporter slot gets its producer name, comment,
 * comment sprite, song title, friend or guest label and a standing card sprite, and the own card
 * image gets the player's costume sprite. Slot i of the animation is matched with entry i of the
 * supporter data. The card sprites are set in callbacks, whenever GetSpriteStanding delivers them.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class HpAnimationPartyLiveStartingSupporter
{
    public Image charaImage;
    public Text V_PRODUCER_NAME;
    public Text V_COMMENT;
    public Image commentImage;
    public Text V_SONG_NAME;
    public Image friendLabel;
    public Image guestLabel;

    public void ErrorCheck()
    {
    }

    /// <summary>
    /// A FRIEND type shows only the friend label; every other type shows only the guest label.
    /// </summary>
    public void SetSupporterTypeLabel(HpDef.eSUPPORTER_TYPE eSupporterType)
    {
        bool isFriend = (eSupporterType == HpDef.eSUPPORTER_TYPE.FRIEND);
        friendLabel.gameObject.SetActive(isFriend);
        guestLabel.gameObject.SetActive(!isFriend);
    }
}

public class HpAnimationPartyLiveStarting : HpAnimSkipController
{
    public HpAnimationPartyLiveStartingSupporter[] supporters;
    public Image ownCardImage;
    public Sprite[] commentSprites;

    public void Initialize(HpScreenPartyLiveStartingEffectSupporter[] pSupporterDatas, HpMasterCardCostume pMasterCardCostume)
    {
        // The slot count drives the loop, so the supporter data must have at least as many entries
        // as there are slots.
        for (int i = 0; i < supporters.Length; i++)
        {
            HpAnimationPartyLiveStartingSupporter pUiSupporter = supporters[i];
            HpScreenPartyLiveStartingEffectSupporter data = pSupporterDatas[i];
            pUiSupporter.ErrorCheck();

            data.masterCardCostume.GetSpriteStanding((Sprite pSprite) =>
            {
                if (pUiSupporter.charaImage != null)
                {
                    pUiSupporter.charaImage.sprite = pSprite;
                    pUiSupporter.charaImage.SetNativeSize();
                }
            });
            pUiSupporter.V_PRODUCER_NAME.text = data.producerName;
            pUiSupporter.V_COMMENT.text = data.comment;
            // The supporter type's integer value picks the comment sprite, so the sprite array
            // must follow the enum order.
            pUiSupporter.commentImage.sprite = commentSprites[(int)data.supporterType];
            pUiSupporter.V_SONG_NAME.text = data.masterSong.title;
            pUiSupporter.SetSupporterTypeLabel(data.supporterType);
        }

        pMasterCardCostume.GetSpriteStanding((Sprite pSprite) =>
        {
            if (ownCardImage != null)
            {
                ownCardImage.sprite = pSprite;
                ownCardImage.SetNativeSize();
            }
        });
    }
}
