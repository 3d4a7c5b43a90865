/*
 * After the shared setup, adds the card background and the unchanged-costume full-screen image.
 * The image is set inside a callback, so it may appear after InitializeUI returns.
 */
using UnityEngine;
using UnityEngine.UI;

public class HpScreenNewCardEffectR : HpScreenNewCardEffectBase
{
    public Image		characterImage;
    public Transform    characterBackgroundParent;

    // MonoBehaviour
    private void Start()
    {
        ErrorCheckCommonOjbect();
    }

    // Init
    public override void InitializeUI(HpMasterCard masterCard)
    {
        base.InitializeUI(masterCard);

        HpCommonCardBg cardBg = HpCommonCardBg.Load(characterBackgroundParent);
        cardBg.SetBg(masterCard, false);

        // Card
        HpDef.GetCardCostumeFromMasterCard(masterCard, HpDef.eCHANGE_STATE.NOT_CHANGE).GetSpriteFullScreen(delegate(Sprite sprite)
        {
            characterImage.sprite = sprite;
            characterImage.SetNativeSize();
        });
    }
}
