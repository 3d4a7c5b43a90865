/*
 * Fills a card detail dialog with a card's fully grown figures: name, element icon, level, the
 * three stats, limit-break count, special-lesson progress and its solo and special performances.
 * The serializable parameter classes group, per row, the row's root object, its label settings and
 * the texts (plus a gauge for the level row) that SetData writes into. SetData takes every value
 * from one master card record and the performance tables in HpDef. It builds each row's HpLabel
 * only on its first call, so the dialog can be refilled with another card without stacking labels.
 */
using System;
using UnityEngine;
using UnityEngine.UI;


[Serializable]
public class HpDialogCardDetailParam
{
    /// <summary>
    /// Root object of the row; the special performance row switches it off to hide itself when the
    /// card has none.
    /// </summary>
    public GameObject           thisObject;
    /// <summary>
    /// Settings handed to HpLabel.Create for the row's caption.
    /// </summary>
    public HpLabel.HpLabelParameter   labelParam;
}
[Serializable]
public class HpDialogCardDetailParamValue : HpDialogCardDetailParam
{
    public Text valueText;
}
[Serializable]
public class HpDialogCardDetailParamValueGauge : HpDialogCardDetailParamValue
{
    /// <summary>
    /// Filled to 1.0 and captioned with the MAX text by SetData, since the dialog shows the level
    /// at its cap.
    /// </summary>
    public HpUIGauge gauge;
    public Text gaugeValueText;
}
[Serializable]
public class HpDialogCardDetailParamPaformance : HpDialogCardDetailParamValue
{
    public Text descriptionText;
}

public class HpDialogCardDetailParams : MonoBehaviour
{
    private const   string  c_MAX_TEXT          = "MAX";
    private const   float   c_MAX_GAUGE_VALUE   = 1.0f;

    private const   string  c_PROGRESS_FORMAT   = "{0}%";

    public Text cardName;
    public Image element;
    /// <summary>
    /// Indexed by the value FindElement returns, so it needs one sprite per element, in that order.
    /// </summary>
    public Sprite[] elementSprites;
    public HpDialogCardDetailParamValueGauge cardLevel;
    public HpDialogCardDetailParamValue vocal;
    public HpDialogCardDetailParamValue dance;
    public HpDialogCardDetailParamValue visual;
    public HpDialogCardDetailParamValue limitBreakingCount;
    public HpDialogCardDetailParamValue specialLesson;
    public HpDialogCardDetailParamPaformance soloPaformance;
    public HpDialogCardDetailParamPaformance spPaformance;

    /// <summary>
    /// Caption labels, created lazily by SetData and kept for later calls; a null field means that
    /// row has not been filled yet.
    /// </summary>
    private HpLabel mbrCardLevelLabel;
    private HpLabel mbrVocalLabel;
    private HpLabel mbrDanceLabel;
    private HpLabel mbrVisualLabel;
    private HpLabel mbrLimitBreakingCountLabel;
    private HpLabel mbrSpecialLessonLabel;
    private HpLabel mbrSoloPaformanceLabel;
    private HpLabel mbrSpPaformanceLabel;

    void Start()
    {
    }

    public void SetData(HpMasterCard pMasterCard)
    {
        cardName.text = pMasterCard.GetFormattedOneLinedName(true);

        int enumIndex = pMasterCard.FindElement();
        element.sprite = elementSprites[enumIndex];

        if (mbrCardLevelLabel == null)
        {
            mbrCardLevelLabel = HpLabel.Create(HpLocalizeManager.GetMessage("common/lv").message, cardLevel.labelParam);
        }
        // Both sides use the max level, so a card capped at 80 reads 80/80, matching the full
        // gauge below.
        cardLevel.valueText.text = pMasterCard.CalcMaxLevel() + "/" + pMasterCard.CalcMaxLevel();
        cardLevel.gauge.UpdateGauge(c_MAX_GAUGE_VALUE);
        cardLevel.gaugeValueText.text = c_MAX_TEXT;

        if (mbrVocalLabel == null)
        {
            mbrVocalLabel = HpLabel.Create(HpLocalizeManager.GetMessage("common/status_vocal").message, vocal.labelParam);
        }
        // Stat at max level plus the bonus summed over the card's special lessons; e.g. 3000 at
        // max level and 450 from lessons shows 3450. Dance and visual below use the same sum.
        vocal.valueText.text = (pMasterCard.GetVocal(pMasterCard.CalcMaxLevel()) + pMasterCard.SumAdditonalVocalValueSpLessons(pMasterCard.spLessonId)).ToString();

        if (mbrDanceLabel == null)
        {
            mbrDanceLabel = HpLabel.Create(HpLocalizeManager.GetMessage("common/status_dance").message, dance.labelParam);
        }
        dance.valueText.text = (pMasterCard.GetDance(pMasterCard.CalcMaxLevel()) + pMasterCard.SumAdditonalDanceValueSpLessons(pMasterCard.spLessonId)).ToString();

        if (mbrVisualLabel == null)
        {
            mbrVisualLabel = HpLabel.Create(HpLocalizeManager.GetMessage("common/status_visual").message, visual.labelParam);
        }
        visual.valueText.text = (pMasterCard.GetVisual(pMasterCard.CalcMaxLevel()) + pMasterCard.SumAdditonalVisualValueSpLessons(pMasterCard.spLessonId)).ToString();

        if (mbrLimitBreakingCountLabel == null)
        {
            mbrLimitBreakingCountLabel = HpLabel.Create(HpLocalizeManager.GetMessage("common/limitbreak").message, limitBreakingCount.labelParam);
        }
        // Shown as max over max, e.g. 4/4, in line with the other maxed values.
        limitBreakingCount.valueText.text = pMasterCard.limitBreakingsMaxCount + "/" + pMasterCard.limitBreakingsMaxCount;

        if (mbrSpecialLessonLabel == null)
        {
            mbrSpecialLessonLabel = HpLabel.Create(HpLocalizeManager.GetMessage("carddetail/sp_lesson_progress").message, specialLesson.labelParam);
        }
        specialLesson.valueText.text = String.Format(c_PROGRESS_FORMAT, 200); // 画面にはカードLvが200になったら表示されるので200固定

        if (mbrSoloPaformanceLabel == null)
        {
            mbrSoloPaformanceLabel = HpLabel.Create(HpLocalizeManager.GetMessage("common/solo_performance").message, soloPaformance.labelParam);
        }
        // The solo performance and its first effect are read without null checks, so every card
        // must reference an existing performance that has a first effect.
        HpMasterPerformance soloMasterPerformance = HpDef.SearchPerformance(pMasterCard.soloPerformanceId);
        HpMasterPerformanceEffect soloMasterPerformanceEffect1 = HpDef.FindPerformanceEffect(soloMasterPerformance.effect1Id);
        soloPaformance.valueText.text = soloMasterPerformance.name;
        soloPaformance.descriptionText.text = soloMasterPerformanceEffect1.description;

        // The second effect is optional; when present, its description follows a slash, e.g. Score
        // up and Combo up give Score up/Combo up.
        HpMasterPerformanceEffect soloMasterPerformanceEffect2 = HpDef.FindPerformanceEffect(soloMasterPerformance.effect2Id);
        if(soloMasterPerformanceEffect2 != null)
        {
            soloPaformance.descriptionText.text += "/";
            soloPaformance.descriptionText.text += soloMasterPerformanceEffect2.description;
        }

        HpMasterPerformance spMasterPerformance = HpDef.SearchPerformance(pMasterCard.spPerformanceId);
        // The whole row is hidden when the card has no special performance, and its label is then
        // never created.
        spPaformance.thisObject.SetActive(spMasterPerformance != null);
        if (spMasterPerformance != null)
        {
            if (mbrSpPaformanceLabel == null)
            {
                mbrSpPaformanceLabel = HpLabel.Create(HpLocalizeManager.GetMessage("common/sp_performance").message, spPaformance.labelParam);
            }
            // Same layout as the solo row: the first effect's description, then the optional
            // second one after a slash.
            HpMasterPerformanceEffect spMasterPerformanceEffect1 = HpDef.FindPerformanceEffect(spMasterPerformance.effect1Id);
            spPaformance.valueText.text = spMasterPerformance.name;
            spPaformance.descriptionText.text = spMasterPerformanceEffect1.description;

            HpMasterPerformanceEffect spMasterPerformanceEffect2 = HpDef.FindPerformanceEffect(spMasterPerformance.effect2Id);
            if (spMasterPerformanceEffect2 != null)
            {
                spPaformance.descriptionText.text += "/";
                spPaformance.descriptionText.text += spMasterPerformanceEffect2.description;
            }
        }
    }
}
