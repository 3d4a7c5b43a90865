/*
 * Creates and controls a small text badge: Load instantiates the prefab at s_PREFAB_PATH under a
 * parent transform and sets its label, defaulting to "!", while SetText and SetActive change the
 * label and visibility afterwards.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// バッヂを追加する処理を行う
/// </summary>
public class HpBadge : MonoBehaviour
{
    //プレハブパス
    private static string s_PREFAB_PATH = "Effects/Badge";

    public Text V_BADGE_TEXT;

    /// <summary>
    /// バッヂの文字を設定する
    /// </summary>
    public void SetText(string pStr)
    {
        V_BADGE_TEXT.text = pStr;
    }

    /// <summary>
    /// アクティブの設定用
    /// </summary>
    public void SetActive(bool bIsActive)
    {
        // Toggles the whole badge GameObject, not just its text component.
        this.gameObject.SetActive(bIsActive);
    }

    /// <summary>
    /// 実際にバッヂを生成する処理
    /// </summary>
    public static HpBadge Load(Transform pParent, string pStr = "!")
    {
        GameObject prefab = HpResourceManager.LoadResource<GameObject>(s_PREFAB_PATH);
        HpBadge pBadge = HpDef.Create<HpBadge>(prefab, pParent);
        pBadge.SetText(pStr);

        return pBadge;
    }
}
