/*
 * Fills one idol's appeal panel from a stage score. It chooses which of four appeal display
 * objects is active, writes score totals into each label array and passes the motivation to each
 * motivation gauge component. Init is the only entry point and does all of this in a single call.
 */
using TMPro;
using UnityEngine;

/// <summary>
/// スコア表示調整用クラス
/// </summary>
public class HpMarathonStageAppealEffect : MonoBehaviour
{
	#region フィールド変数
	public GameObject appealObject;
	public GameObject additionalAppealObject;
	public GameObject performenceObject;
	public GameObject additionalPerformenceObject;
	public GameObject[] maxMotivationEffectList;
	public TextMeshProUGUI[] V_APPEAL_LIST;
	public TextMeshProUGUI[] V_ADDITIONAL_APPEAL_LIST;
	public TextMeshProUGUI[] V_PERFORMANCE_APPEAL_LIST;

	public HpMarathonStageAppealMotivation[] motivationList;
	#endregion

	/// <summary>
	/// 初期化処理
	/// </summary>
	/// <param name="pScore"></param>
	/// <param name="sAdditional"></param>
	public void Init(HpResponseEventStageScore pScore, int sAdditional, HpMotivation pMotivation)
	{
		//エラーチェック
		ErrorCheck();

		// Any positive sAdditional counts as additional, while zero or negative keeps the plain
		// display; the stage effect passes the card's special effect percent here.
		bool isAdditional = sAdditional > 0;
        bool isPerformanceScore = false;

        // The two flags match exactly one of the four combinations, so exactly one of the four
        // objects is activated and the other three are deactivated, which also clears whatever an
        // earlier Init showed.
        appealObject.SetActive(!isAdditional && !isPerformanceScore);
        additionalAppealObject.SetActive(isAdditional && !isPerformanceScore);

        performenceObject.SetActive(!isAdditional && isPerformanceScore);
        additionalPerformenceObject.SetActive(isAdditional && isPerformanceScore);

        for(int i = 0; i < maxMotivationEffectList.Length; i++)
        {
            maxMotivationEffectList[i].SetActive(isPerformanceScore && pMotivation.IsMax());
        }

		for (int i = 0; i < V_APPEAL_LIST.Length; i++)
        {
            // Plain appeal labels show the cardScore and performanceCardScore fields added
            // together, e.g. 1200 + 300 shows "1500"; the other two label sets use GetScore() +
            // GetPerformanceScore() instead.
            V_APPEAL_LIST[i].text = (pScore.cardScore + pScore.performanceCardScore).ToString();
        }

		for(int i = 0; i < V_ADDITIONAL_APPEAL_LIST.Length; i++)
		{
            V_ADDITIONAL_APPEAL_LIST[i].text = (pScore.GetScore() + pScore.GetPerformanceScore()).ToString();
        }

        for (int i = 0; i < V_PERFORMANCE_APPEAL_LIST.Length; i++)
		{
            V_PERFORMANCE_APPEAL_LIST[i].text = (pScore.GetScore() + pScore.GetPerformanceScore()).ToString();
        }

        for(int i = 0; i < motivationList.Length; i++)
        {
            // Each component only stores the motivation here and hands it to its gauge in its own
            // Start, so this call has to happen before that Start runs.
            motivationList[i].Init(pMotivation);
        }
    }

	/// <summary>
	/// エラーチェック
	/// </summary>
	private void ErrorCheck()
	{
	}
}
