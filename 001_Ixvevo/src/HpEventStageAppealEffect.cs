/*
 * Shows one stage's appeal result. It turns on one of four appeal variants, writes the stage's
 * appeal totals into each label list and hands the motivation to every
 * HpEventStageAppealMotivation in its list. HpEventStageEffect calls Init once per stage score,
 * passing the card's special-effect percent as sAdditional.
 */
using TMPro;
using UnityEngine;

/// <summary>
/// アピールのエフェクト表示
/// </summary>
public class HpEventStageAppealEffect : MonoBehaviour
{
    public GameObject appealObject;
    public GameObject additionalAppealObject;
    public GameObject performenceObject;
    public GameObject additionalPerformenceObject;
    public GameObject[] maxMotivationEffectList;

    public TextMeshProUGUI[] V_APPEAL_LIST;
    public TextMeshProUGUI[] V_ADDITIONAL_APPEAL_LIST;
    public TextMeshProUGUI[] V_PERFORMANCE_APPEAL_LIST;

    public HpEventStageAppealMotivation[] motivationList;

    public void Init(HpResponseEventStageScore pScore, int sAdditional, HpMotivation pMotivation)
    {
        ErrorCheck();

        // A positive sAdditional selects the additional variant; with isPerformance false, only
        // appealObject or additionalAppealObject is active, never both.
        var isAdditional = sAdditional > 0;
        var isPerformance = false;
        appealObject.SetActive(!isAdditional && !isPerformance);
        additionalAppealObject.SetActive(isAdditional && !isPerformance);
        performenceObject.SetActive(!isAdditional && isPerformance);
        additionalPerformenceObject.SetActive(isAdditional && isPerformance);

        // 大すき度MaxエフェクトをActive
        for (int i = 0; i < maxMotivationEffectList.Length; i++)
        {
            maxMotivationEffectList[i].SetActive(isPerformance && pMotivation.IsMax());
        }

        // ステージ毎のアピール値
        for (int i = 0; i < V_APPEAL_LIST.Length; i++)
        {
            // The plain label shows the raw card and performance card scores, while the other two
            // lists show the sums from GetScore and GetPerformanceScore.
            V_APPEAL_LIST[i].text = (pScore.cardScore + pScore.performanceCardScore).ToString();
        }
        // ステージ毎の追加アピール値
        for (int i = 0; i < V_ADDITIONAL_APPEAL_LIST.Length; i++)
        {
            V_ADDITIONAL_APPEAL_LIST[i].text = (pScore.GetScore() + pScore.GetPerformanceScore()).ToString();
        }
        // ステージ毎のパフォーマンスアピール値
        for (int i = 0; i < V_PERFORMANCE_APPEAL_LIST.Length; i++)
        {
            V_PERFORMANCE_APPEAL_LIST[i].text = (pScore.GetScore() + pScore.GetPerformanceScore()).ToString();
        }

        for (var i = 0; i < motivationList.Length; i++)
        {
            motivationList[i].Init(pMotivation);
        }
    }

    private void ErrorCheck()
    {

    }
}
