/*
 * Shows one featured gasha card's details at max level and lets the player switch between its
 * default and transformed costume art. Start clears the texts and fills them through UpdateGUI,
 * which also builds the costume detail views once via SetCardImage. Start then shows the default
 * view, or the transformed one for a change-only card. The costume button calls ChangeCostume and
 * then UpdateGUI, so mbrIsCostumeChanged flips before the flavour text is read again. The card is
 * looked up each time from the gasha screen's feature card ids at thisItem.itemIndex.
 */
using UnityEngine;
using UnityEngine.UI;

public class HpGashaScoutIdolDetailItem : MonoBehaviour
{
    /// <summary>
    /// Scale applied to each loaded card detail view in SetCardDetailImage.
    /// </summary>
    private const float c_CHARACTER_IMAGE_SIZE = 0.85f;

    public HpScrollItem thisItem;

    public Transform defaultCostumeCharacterImage;              //デフォルト衣装のカード詳細画像
    public Transform changedCostumeCharacterImage;              //変身後衣装のカード詳細画像

    public Text characterNameText;                              //アイドル名
    public Text characterLevelText;                             //アイドルレベル
    public Text characterVocalText;                             //アイドルVocal
    public Text characterDanceText;                             //アイドルDance
    public Text characterVisualText;                            //アイドルVisual

    public Text soloPerformanceNameText;                        //ソロアピール名
    public Text soloPerformanceDiscriptionText;                 //ソロアピール説明文

    public Text specialPerformanceNameText;                     //スペアピ名
    public Text specialPerformanceDiscriptionText;              //スペアピ説明文

    public Text flavorText;                                     //フレーバーテキスト

    public Image charaTypeImage;                                //属性画像
    public Sprite[] charaTypeIconSprites;                       //属性スプライト画像

    public GameObject specialPerformanceObj;                    //スペシャルアピールオブジェ

    public HpButtonEX changeCustumeButton;                      //衣装切替ボタン

    /// <summary>
    /// Default-costume detail view; it stays null for a change-only card because SetCardImage skips
    /// it.
    /// </summary>
    private HpCardDetail mbrBeforeCardDetail;
    private HpCardDetail mbrAfterCardDetail;

    /// <summary>
    /// True while the transformed view is shown; it decides which costume's flavour text UpdateGUI
    /// reads.
    /// </summary>
    bool mbrIsCostumeChanged = false;

    void Start()
    {
        ErrorCheck();

        // The order matters: ChangeCostume updates the flag and the active views first, so the
        // UpdateGUI call after it picks the matching flavour text.
        this.changeCustumeButton.OnClickUp(() =>
        {
            ChangeCostume();
            UpdateGUI();
        }
        );

        InitializeText();
        UpdateGUI();

        int[] cardIds = HpScreenGasha.I.GetCurrentGashaFeatureCardsId();

        HpMasterCard again = HpDef.GetMasterCardByCardID(cardIds[thisItem.itemIndex]);

        // By now UpdateGUI has created the views, except the default one for a change-only card.
        // The transformed view is shown only for change-only cards, so one view starts visible.
        if (mbrBeforeCardDetail != null)
        {
            mbrBeforeCardDetail.gameObject.SetActive(true);
        }
        if (mbrAfterCardDetail != null)
        {
            if (again.IsChangeOnly())
            {
                mbrAfterCardDetail.gameObject.SetActive(true);
            }
            else
            {
                mbrAfterCardDetail.gameObject.SetActive(false);
            }
        }
    }

    private void ErrorCheck()
    {
        
    }

    /// <summary>
    /// 画像以外の情報を読み込む
    /// </summary>
    void UpdateGUI()
    {

        int[] cardIds = HpScreenGasha.I.GetCurrentGashaFeatureCardsId();

        HpMasterCard masterCard = HpDef.GetMasterCardByCardID(cardIds[thisItem.itemIndex]);

        if (masterCard != null)
        {
            characterNameText.text = masterCard.GetFormattedOneLinedName(true);
            // Both sides of the slash are the card's max level, so a card whose max is 70 shows
            // "70/70".
            characterLevelText.text = masterCard.CalcMaxLevel().ToString() + "/" + masterCard.CalcMaxLevel().ToString();
            // Each stat is the base value at max level plus the card's SP lesson bonus for that
            // stat; for example, a base of 5000 and a bonus of 300 shows 5300.
            characterVocalText.text = (masterCard.GetVocal(masterCard.CalcMaxLevel()) + masterCard.SumAdditonalVocalValueSpLessons(masterCard.spLessonId)).ToString();
            characterDanceText.text = (masterCard.GetDance(masterCard.CalcMaxLevel()) + masterCard.SumAdditonalDanceValueSpLessons(masterCard.spLessonId)).ToString();
            characterVisualText.text = (masterCard.GetVisual(masterCard.CalcMaxLevel()) + masterCard.SumAdditonalVisualValueSpLessons(masterCard.spLessonId)).ToString();

            HpMasterPerformance soloPerformanceData = HpDef.SearchPerformance(masterCard.soloPerformanceId);
            HpMasterPerformanceEffect soloPerformanceEffectData = HpDef.FindPerformanceEffect(soloPerformanceData.effect1Id);

            soloPerformanceNameText.text = soloPerformanceData.name;
            soloPerformanceDiscriptionText.text = soloPerformanceEffectData.description;

            HpMasterPerformance spPerformanceMasterData = HpDef.SearchPerformance(masterCard.spPerformanceId);

            // With no special appeal the whole block is hidden, and its texts keep their previous
            // values, which are empty after InitializeText.
            specialPerformanceObj.SetActive(!(spPerformanceMasterData == null));
            if (spPerformanceMasterData != null)
            {
                HpMasterPerformanceEffect spPerformanceMasterEffectData = HpDef.FindPerformanceEffect(spPerformanceMasterData.effect1Id);

                specialPerformanceNameText.text = spPerformanceMasterData.name;
                specialPerformanceDiscriptionText.text = spPerformanceMasterEffectData.description;
            }

            HpMasterCardCostume cardCostumeData = null;
            if (mbrIsCostumeChanged)
            {
                cardCostumeData = HpDef.GetCardCostumeFromMasterCard(masterCard, HpDef.eCHANGE_STATE.CHANGE);
            }
            else
            {
                cardCostumeData = HpDef.GetCardCostumeFromMasterCard(masterCard, HpDef.eCHANGE_STATE.NOT_CHANGE);
            }

            // If no costume record matches, the flavour text is left as it was.
            if(cardCostumeData != null)
            {
                flavorText.text = cardCostumeData.flavorText;
            }

            // Passes false for a change-only card, which has no default view to switch to.
            changeCustumeButton.SwitchToggle(!masterCard.IsChangeOnly());
            SetCardImage(masterCard);

            // The result of FindElement is used directly as the index, so the sprite array must be
            // ordered to match the values it returns.
            charaTypeImage.sprite = charaTypeIconSprites[masterCard.FindElement()];
        }
    }

    /// <summary>
    /// デフォルト衣装<->変身後衣装の切り替え
    /// </summary>
    public void ChangeCostume()
    {
        //画像の非表示
        if (mbrBeforeCardDetail.gameObject.activeSelf)
        {
            // Flips which view is active: from default to transformed here, and back again in the
            // else branch. Both views must already exist, since SetCardImage creates them during
            // UpdateGUI.
            mbrAfterCardDetail.gameObject.SetActive(true);
            mbrBeforeCardDetail.gameObject.SetActive(false);
            mbrIsCostumeChanged = true;
        }
        else
        {
            mbrBeforeCardDetail.gameObject.SetActive(true);
            mbrAfterCardDetail.gameObject.SetActive(false);
            mbrIsCostumeChanged = false;
        }
    }

    /// <summary>
    /// cardDetailImageの中身を決定する
    /// </summary>
    /// <param name="pMasterCard">読み込むmasterData</param>
    public void SetCardImage(HpMasterCard pMasterCard)
    {
        //初期値に値が入っていない場合も、changeOnlyカードなら入れる必要はない
        if (mbrBeforeCardDetail == null && !pMasterCard.IsChangeOnly())
        {
            // Each view is created only while its field is null, so repeated UpdateGUI calls reuse
            // the loaded views instead of loading new ones.
            mbrBeforeCardDetail = SetCardDetailImage(defaultCostumeCharacterImage, pMasterCard, HpDef.eCHANGE_STATE.NOT_CHANGE);
        }

        if (mbrAfterCardDetail == null)
        {
            mbrAfterCardDetail = SetCardDetailImage(changedCostumeCharacterImage, pMasterCard, HpDef.eCHANGE_STATE.CHANGE);
        }
    }

    private HpCardDetail SetCardDetailImage(Transform pParent, HpMasterCard pMasterCard, HpDef.eCHANGE_STATE custumeType)
    {
        // Loads a card detail view under the given parent, fills it for the requested costume and
        // scales it by c_CHARACTER_IMAGE_SIZE.
        HpCardDetail pCardDetail = HpCardDetail.Load(pParent);
        pCardDetail.SetDataFromMasterCard(pMasterCard, custumeType, true);
        pCardDetail.SetScale(c_CHARACTER_IMAGE_SIZE);
        return pCardDetail;
    }

    /// <summary>
    /// テキスト情報のリセット
    /// </summary>
    private void InitializeText()
    {
        // Clears every text field so nothing from before shows until UpdateGUI fills them.
        characterNameText.text = string.Empty;
        characterLevelText.text = string.Empty;
        characterVocalText.text = string.Empty;
        characterDanceText.text = string.Empty;
        characterVisualText.text = string.Empty;

        soloPerformanceNameText.text = string.Empty;
        soloPerformanceDiscriptionText.text = string.Empty;

        specialPerformanceNameText.text = string.Empty;
        specialPerformanceDiscriptionText.text = string.Empty;

        flavorText.text = string.Empty;
    }
}
