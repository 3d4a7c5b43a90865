/*
 * Fills one comic panel for a drawn card. The character's standing sprite becomes the silhouette
 * and its comic sprite the background, each set when its callback runs. The light takes the
 * element color from HpScreenGashaCommonUI.I, and the silhouette material follows a rarity.
 */
using UnityEngine.UI;
using UnityEngine;

/// <summary>
/// コミック部分の絵を作る画面のクラス。
/// </summary>
public class HpScreenGashaComic : MonoBehaviour
{
    /// <summary>
    /// コミック背景のImage。
    /// </summary>
    public Image backgroundComic;

    /// <summary>
    /// 人影のImage。
    /// </summary>
    public Image characterSilhouette;

    /// <summary>
    /// 人影の後ろに照らされる光のImage。
    /// </summary>
    public Image lightEffectImage;

    /// <summary>
    /// カードに応じて、コミック背景・人影・光の色・人影のMaterialを設定する。
    /// </summary>
    public void InitializeUI(HpResponseGashaDrawItem cardItem)
    {
        this.ErrorCheckPublicObject();
        var masterCard = HpMasterManager.GetMasterDataCard()[cardItem.cardId];
        var masterChara = HpMasterManager.GetMasterDataCharacter()[masterCard.characterId];
        masterChara.GetSpriteStanding((sprite) =>
        {
            this.characterSilhouette.sprite = sprite;
            this.characterSilhouette.SetNativeSize();
        }, false);
        masterChara.GetSpriteComic((sprite) =>
        {
            this.backgroundComic.sprite = sprite;
        }, false);
        this.lightEffectImage.color = HpScreenGashaCommonUI.I.GetEffectLightColor((HpDef.eCHARATYPE)masterCard.FindElement());
        int cardRarity = masterCard.rarity;
        // A positive effectType replaces the rarity but never goes above the card's own. For
        // example, effectType 35 with card rarity 4 gives min(35 / 10, 4) = 3 through integer
        // division.
        if (cardItem.effectType > 0)
        {//演出タイプが指定されていたら、演出タイプのレアリティを使う。
            cardRarity = Mathf.Min(cardItem.effectType / 10, masterCard.rarity);
        }
        this.characterSilhouette.material = HpScreenGashaCommonUI.I.GetSilhouetteMaterial((HpDef.eRARITY)cardRarity);
    }

    public void ErrorCheckPublicObject()
    {
    }
}
