using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// OrSelectCardSkillInfoUi
/// - カードスキル情報UI
/// </summary>
public class OrSelectCardSkillInfoUi {

    // ========================
    // ++ ロール ++
    // ========================

    // ========================
    // ++ パラメータ ++
    // ========================

    // ========================
    // ++ プロパティ ++
    // ========================

    // ========================
    // ++ フィールド ++
    // ========================

    // 画像 ========================

    /// <summary>
    /// カードサムネイル画像
    /// </summary>
    public OrUiHexagon pCardThumbImage;

    // テキスト ========================

    /// <summary>
    /// スキル名テキスト
    /// </summary>
    public UnityEngine.UI.Text pSkillNameText;

    /// <summary>
    /// スキル説明テキスト
    /// </summary>
    public UnityEngine.UI.Text pSkillDescText;

    // ========================
    // ++ メソッド ++
    // ========================
}
