/*
 * Sets up one effect character for an award. It loads the card costume's standing sprite and shows
 * the award's words in the left or right speech balloon, with the character's name and an offset
 * taken from the award.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class HpScreenEventAwardsEffectCharacter : MonoBehaviour
{
    private const int c_LEFT_SIDE = 0;
    private const int c_RIGHT_SIDE = 1;

    [Header("Character Standing Image")]
    [SerializeField]
    private Image characterImage;

    [Header("Character Serif")]
    [SerializeField]
    private HpScreenEventAwardsEffectCharacterSerif leftSerif;

    [SerializeField]
    private HpScreenEventAwardsEffectCharacterSerif rightSerif;

    public void InitializeUI(HpResponseEventAward pAwards, Action pOnCompleted)
    {
        ErrorCheck();

        var card = HpMasterManager.GetMasterData<HpMasterCard>()[pAwards.cardId];
        var character = HpMasterManager.GetMasterData<HpMasterCharacter>()[card.characterId];
        var costume = HpDef.GetCardCostumeFromMasterCard(card);

        costume.GetSpriteStanding((pSprite) =>
        {
            // The completion callback runs before the sprite is assigned to the image.
            if (pOnCompleted != null)
            {
                pOnCompleted();
            }

            characterImage.sprite = pSprite;
            characterImage.SetNativeSize();
        });

        // wordsRight shifts the balloon on x, and wordsTop shifts it on y.
        Vector2 positionOffset = new Vector2(pAwards.wordsRight, pAwards.wordsTop);

        // wordsType 0 uses the left balloon and 1 uses the right, hiding the other one; any other
        // value leaves both balloons as they were.
        switch (pAwards.wordsType)
        {
            case c_LEFT_SIDE:
                leftSerif.InitializeUI(character.name, pAwards.words, positionOffset);
                leftSerif.Show();
                rightSerif.Hide();
                break;

            case c_RIGHT_SIDE:
                rightSerif.InitializeUI(character.name, pAwards.words, positionOffset);
                rightSerif.Show();
                leftSerif.Hide();
                break;

            default:
                break;
        }
    }

    private void ErrorCheck()
    {
    }
}
