using UnityEngine;

public class HpScreenGashaCommonUI : MonoBehaviour
{

    #region Material

    [Header("Card Material")]
    public Material nCardMaterial;
    public Material rCardMaterial;
    public Material srCardMaterial;
    public Material ssrCardMaterial;

    #endregion //Material

    /// <summary>ライトエフェクトの光の色定数。</summary>
    [Header("Light Color")]
    public Color physicalLightColor = Color.white;
    /// <summary>ライトエフェクトの光の色定数。</summary>
    public Color intelliLightColor = Color.white;
    /// <summary>ライトエフェクトの光の色定数。</summary>
    public Color mentalLightColor = Color.white;

    /// <summary>
    /// ガシャ演出背景スプライトのコンテナ。
    /// </summary>
    private Sprite mbrEffectBackground;

    /// <summary>
    /// ガシャ演出のズームイン背景スプライトのコンテナ。
    /// </summary>
    private Sprite mbrEffectZoomInBackground;

    public static HpScreenGashaCommonUI I = null;

    private void Awake()
    {
        I = this;
    }

    private void OnDestroy()
    {
        I = null;
    }

    /// <summary>
    /// 人影画像に対したMaterial
    /// </summary>
    public Material GetSilhouetteMaterial(HpDef.eRARITY rarity)
    {
        switch (rarity)
        {
            case HpDef.eRARITY.N:
                return this.nCardMaterial;
            case HpDef.eRARITY.R:
                return this.rCardMaterial;
            case HpDef.eRARITY.SR:
                return this.srCardMaterial;
            case HpDef.eRARITY.SSR:
                return this.ssrCardMaterial;
        }
        // Any rarity other than N, R, SR or SSR yields null, leaving the silhouette without a
        // material.
        return null;
    }

    /// <summary>
    /// カードの属性定義Enumで取得した属性色。
    /// </summary>
    public Color GetEffectLightColor(HpDef.eCHARATYPE element)
    {
        switch (element)
        {
            case HpDef.eCHARATYPE.PHYSICAL:
                return physicalLightColor;
            case HpDef.eCHARATYPE.INTELLI:
                return intelliLightColor;
            case HpDef.eCHARATYPE.MENTAL:
                return mentalLightColor;
            default:
                // Elements other than the three listed fall back to plain white instead of an
                // Inspector color.
                return Color.white;
        }
    }

    /// <summary>
    /// ガシャ演出背景の画像を設定する。
    /// </summary>
    public void SetEffectBackground(Sprite background)
    {
        this.mbrEffectBackground = background;
    }

    /// <summary>
    /// ガシャ演出背景の画像を取得する。
    /// </summary>
    public Sprite GetEffectBackground()
    {
        return this.mbrEffectBackground;
    }

    /// <summary>
    /// Stores the zoom-in background that HpScreenGashaContents.Start copies into its background
    /// image, so it must be set before that component starts.
    /// </summary>
    public void SetEffectZoomInBackgroud(Sprite background)
    {
        this.mbrEffectZoomInBackground = background;
    }

    public Sprite GetEffectZoomInBackground()
    {
        return this.mbrEffectZoomInBackground;
    }
}
