/*
 * Builds one deck-member slot. Each UpdateItemUi call loads a motivation gauge under
 * motivationGaugeParent, positions and scales it, and initializes it before setting the
 * motivation. It then loads a medium face icon under this object, gives it the card, hides its
 * kizuna button and scales it to 0.7.
 */
using UnityEngine;
using System.Collections.Generic;

public class HpDeckMemberIconListItem : MonoBehaviour {
    private const float c_FACEICON_SCALE = 0.7f;
    private const float c_MOTIVATION_GAUGE_SCALE = 1.5f;
    private readonly Vector3 c_MOTIVATION_GAUGE_POS  = new Vector3(4, -221, 0);
    protected HpFaceIcon mbrFaceIcon = null;
    public HpMotivationGauge motivationGaugePrefab;
    public RectTransform motivationGaugeParent;

    void Start()
    {
        ErrorCheckObject();
    }

    /*カードの情報を更新*/
    public virtual void UpdateItemUi(HpUserCard pCard, HpMotivation pMotivation)
    {
        HpMotivationGauge gauge = HpMotivationGauge.Load(motivationGaugeParent);
        gauge.transform.localPosition = c_MOTIVATION_GAUGE_POS;
        // Z stays at 1, so only the gauge's width and height grow by 1.5.
        gauge.transform.localScale = new Vector3(c_MOTIVATION_GAUGE_SCALE, c_MOTIVATION_GAUGE_SCALE, 1f);
        gauge.Initialize();
        gauge.SetCurrentMotivation(pMotivation);

        mbrFaceIcon = HpFaceIcon.LoadFaceIconM(this.transform);
        mbrFaceIcon.SetCardData(pCard, false, false,null);
        mbrFaceIcon.SetKizunaButtonActive(false);
        mbrFaceIcon.SetScale(c_FACEICON_SCALE);
        mbrFaceIcon.SetSpecialIcon(true);
    }

    protected virtual void ErrorCheckObject()
    {
    }
}
