/*
 * Fills one row of the work-group list when Start runs. It picks the idol model at this row's
 * scroll index, builds a motivation gauge under the given parent, and shows the idol's face, name,
 * trust level and trust-experience progress. The face sprite arrives through a callback, so it may
 * be set after Start has returned.
 */
using UnityEngine;
using UnityEngine.UI;

public class HpDialogWorkGroupMenuItem : MonoBehaviour
{
    [SerializeField]
    private GameObject gameObjectMotivationGaugeParent;

    [SerializeField]
    private Image imageIdolFace;

    [SerializeField]
    private Text textIdolName;

    [SerializeField]
    private Text textTrustLv;

    [SerializeField]
    private Text textTrustExp;

    [SerializeField]
    private HpScrollItem scrollItem;

    [SerializeField]
    private HpUIGauge gaugeTrustExp;

    private HpMotivationGauge mbrMotivationGauge;

    private void Start()
    {
        var idols = HpScreenWorkGroup.LoadIdolModelsByLocal();
        // The row's scroll index selects from the locally loaded idol list, so it must lie within
        // that list's range.
        var idol = idols[scrollItem.itemIndex];
        var mstCharacter = idol.GetMstChara();
        var userCharacter = idol.GetUserCharacter();

        mbrMotivationGauge = HpMotivationGauge.Load(gameObjectMotivationGaugeParent.transform);
        mbrMotivationGauge.Initialize();
        // The gauge is loaded, initialized and set up before any motivation value is passed to it,
        // and Play comes last.
        mbrMotivationGauge.SetUp(HpMotivationGauge.eMODE.NORMAL, 0f);
        mbrMotivationGauge.SetCurrentMotivation(idol.GetMotivation());
        mbrMotivationGauge.SetFeatureMotivation(idol.GetMotivation());
        mbrMotivationGauge.Play();

        idol.GetMstChara().GetSpriteThumbnailNormal(sprite =>
        {
            // This check skips the assignment when the image has been destroyed before the sprite
            // callback runs.
            if (this.imageIdolFace != null)
            {
                this.imageIdolFace.sprite = sprite;
            }
        }, false);

        int trustLevel = userCharacter.GetTrustLevel();
        int currentLevelExp = userCharacter.CalculateCurrentTrustExp();
        int nextLevelExp = userCharacter.CalculateNextTrustLevelExp();
        this.textIdolName.text = mstCharacter.name;
        this.textTrustLv.text = trustLevel.ToString();
        this.textTrustExp.text = currentLevelExp.ToString() + "/" + nextLevelExp.ToString();

        // A next-level requirement of zero is treated as max level. The gauge is filled, and the
        // count text set above is replaced with the localized max label, so there is no division
        // by zero.
        if (nextLevelExp == 0)
        {
            this.gaugeTrustExp.UpdateGauge(1f);
            this.textTrustExp.text = HpLocalizeManager.GetMessage("common/max").message;
        }
        else
        {
            // For example, 30 of 120 experience gives a fill of 0.25, and the float cast stops the
            // division from truncating to 0.
            this.gaugeTrustExp.UpdateGauge(currentLevelExp / (float)nextLevelExp);
        }
    }
}
