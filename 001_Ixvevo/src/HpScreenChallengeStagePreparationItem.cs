/*
 * Shows one deck member in the preparation list: the face icon, the motivation gauge and a
 * highlight when this card is the chosen performance card. When choosing is allowed, clicking the
 * icon sends the item's index to the preparation screen, which then updates every item.
 */
using UnityEngine;

public class HpScreenChallengeStagePreparationItem : MonoBehaviour
{
    const float c_FACEICON_SCALE = 0.44f;
    public HpScrollItem thisItem = null;
    public Transform faceIconParent = null;
    public Transform motivationGaugeParent = null;
    public GameObject performanceSelectFrame = null;
    public GameObject performanceSelectIcon = null;

    HpFaceIcon mbrFaceIcon = null;
    HpMotivationGauge mbrMotivationGauge = null;
    public void Start()
    {
        ErrorCheckPublicObject();
    }
    public void UpdateItemUi(HpUserCard pCharaData, HpMotivation pMotivation, bool bIsChoosePerformance)
    {
        // The face icon is created only on the first call and reused afterwards; its card data and
        // settings are applied again on each call.
        if (this.mbrFaceIcon == null)
        {
            this.mbrFaceIcon = HpFaceIcon.LoadFaceIconM(this.faceIconParent);
        }
        this.mbrFaceIcon.SetCardData(pCharaData);
        this.mbrFaceIcon.SetKizunaButtonActive(false);
        this.mbrFaceIcon.SetScale(c_FACEICON_SCALE);
        this.mbrFaceIcon.SetSpecialIcon(true);
        this.mbrFaceIcon.SetClickUpSoundON(true);
        if (bIsChoosePerformance)
        {
            this.mbrFaceIcon.SetClickUp(() =>
            {
                cbOnClickUpFaceIcon();
            });
        }
        this.mbrMotivationGauge = HpMotivationGauge.Load(motivationGaugeParent);
        this.mbrMotivationGauge.Initialize();
        this.mbrMotivationGauge.SetCurrentMotivation(pMotivation);
    }

    public void SetPerformanceSkill(int sCurrentIndex)
    {
        // Frame and icon show only when the chosen index matches this item's index, so -1 hides
        // them on every item.
        this.performanceSelectFrame.SetActive(sCurrentIndex == thisItem.itemIndex);
        this.performanceSelectIcon.SetActive(sCurrentIndex == thisItem.itemIndex);
    }

    /// <summary>
    /// Public オブジェクトのエラーチェック
    /// </summary>
    private void ErrorCheckPublicObject()
    {

    }

    void cbOnClickUpFaceIcon()
    {
        // Goes through the preparation screen's static instance, which exists only while that
        // screen is alive.
        HpScreenChallengeStagePreparation.I.SetPerformanceSkill(this.thisItem.itemIndex);
    }
}
