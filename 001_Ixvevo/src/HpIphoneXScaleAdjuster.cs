/*
 * On Start, and only when HpIphoneXJudger.IsIphoneX() reports true, adds each serialized entry's
 * adjustmentValue to the localScale of every GameObject in that entry's uiList. The offset is
 * added, not assigned, so (0.1, 0.1, 0) turns a scale of 1 into 1.1.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Iphone X のスケール調整用
/// </summary>
public class HpIphoneXScaleAdjuster : MonoBehaviour
{
    [SerializeField]
    private List<UIAdjustmentData> adjustmentDataList = new List<UIAdjustmentData>();

    private void Start()
    {
        if (false == HpIphoneXJudger.IsIphoneX()) { return; }

        for (int lListIndex = 0; lListIndex < adjustmentDataList.Count; lListIndex++)
        {
            UIAdjustmentData lAdjustmentData = adjustmentDataList[lListIndex];

            for (int lIndex = 0; lIndex < lAdjustmentData.uiList.Count; lIndex++)
            {
                lAdjustmentData.uiList[lIndex].transform.localScale += lAdjustmentData.adjustmentValue;
            }
        }
    }
}
