using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class HpBeginnerMissionCell : MonoBehaviour
{
    public void SetMissionCellData(HpMasterBeginnerMissionCells missionCellMaster, bool isCleared, bool isLock)
    {
        ErrorCheck();

        mbrMissionCellMaster = missionCellMaster;

        // 詳細ボタン
        detailButton.OnClickUp(CbShowMissionDetail);
        detailButton.enabled = !isCleared && !isLock;

        // 達成済みマーク
        completeImage.SetActive(isCleared);

        // 背景
        cellBackground.sprite = mbrMissionCellMaster.keyId % 2 == 0 ? evenCellBg : oddCellBg;

        SetRewardInfo();
    }

    public int GetMasterId()
    {
        return (int)mbrMissionCellMaster.keyId;
    }

    public int GetRewardSetId()
    {
        return mbrMissionCellMaster.rewardSetId;
    }

    public string GetMissionTitle()
    {
        return mbrMissionCellMaster.title;
    }

    public void PlayCompleteEffect( System.Action onEffectEnd)
    {
        detailButton.enabled = false;
        completeAnimation.gameObject.SetActive( true);
        completeAnimation.Play(() =>
                               {
                                   completeImage.SetActive( true);
                                   completeAnimation.gameObject.SetActive( false);
                                   onEffectEnd();
                               },
                               null);
    }

    public List<HpMasterBeginnerMissionRewardItems> GetRewardItems()
    {
        return HpMasterManager.GetMasterData<HpMasterBeginnerMissionRewardItems>().Values
            .Where(item => item.rewardSetId == mbrMissionCellMaster.rewardSetId)
            .ToList();
    }

    private void SetRewardInfo()
    {
        var category = HpLocalizeManager.GetMessage("mission/category_frame").message;
        categoryText.text = string.Format(category, mbrMissionCellMaster.category);
        descriptionText.text = mbrMissionCellMaster.title;

        rewardIcon.SetRewardIcon(mbrMissionCellMaster.rewardSetId);
        rewardIcon.SetRewardNum(mbrMissionCellMaster.rewardSetId);
    }

    void CbShowMissionDetail()
    {
        HpDialogBeginnerMissionDetail.SetMissionCellId((int)mbrMissionCellMaster.keyId);
        HpUIManager.ReqDialog(HpDef.eDIALOGPATHTYPE.BEGINNER_MISSION_DETAIL);
    }

    private void ErrorCheck()
    {
#if UNITY_EDITOR
#endif
    }

    [SerializeField]
    private Text categoryText;

    [SerializeField]
    private Text descriptionText;

    [SerializeField]
    private Image cellBackground;

    [SerializeField]
    private Transform rewardParent;

    [SerializeField]
    private HpButtonEX detailButton;

    [SerializeField]
    private GameObject completeImage;

    [SerializeField]
    private HpUnityAnimation completeAnimation;

    [SerializeField]
    private HpBeginnerMissionRewardIcon rewardIcon;

    [SerializeField]
    private Sprite oddCellBg;

    [SerializeField]
    private Sprite evenCellBg;

    HpMasterBeginnerMissionCells mbrMissionCellMaster;
}
