/*
 * Fills the last-performance screen from one challenge performance score. It looks up the user
 * card and loads its costume's standing sprite into both character images. It also writes the
 * performance name, shows the score in the main, shadow and blur text layers, and sets the
 * background.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class HpMarathonStageLastPerformance : HpAnimSkipController
{
    public Image backCharacter;
    public Image performanceCharacter;
    public Text performanceName;

    public TextMeshProUGUI appealNumber;
    public TextMeshProUGUI appealNumberShadow;
    public TextMeshProUGUI appealNumberBlur;

    public Image bgImage;

    public void Init(HpResponseEventStageScore pPerformanceScore, string pPerformanceName, Sprite pBackGround)
    {
        ErrorCheck();

        HpUserCard userCard = HpUserData.FindUserCardByID((ulong)pPerformanceScore.userCardId);
        
        var constume = HpDef.GetCardCostumeFromUserCard(userCard);
        // The sprite arrives in a callback, possibly after Init has returned; each image is set
        // only if it is assigned.
        constume.GetSpriteStanding((pSprite) => {
            if (backCharacter != null)
            {
                backCharacter.sprite = pSprite;
                backCharacter.SetNativeSize();
            }
            if (performanceCharacter != null)
            {
                performanceCharacter.sprite = pSprite;
                performanceCharacter.SetNativeSize();
            }
        });
        
        performanceName.text = pPerformanceName;
        var score = pPerformanceScore.GetPerformanceScore();
        // The three text layers must show the same value, so each is given the same score string.
        appealNumber.text = score.ToString();

        appealNumberShadow.text = score.ToString();
        appealNumberBlur.text = score.ToString();

        bgImage.sprite = pBackGround;
        bgImage.SetNativeSize();
    }

    private void ErrorCheck()
    {

    }


}
