/*
 * In Awake, and only when HpIphoneXJudger.IsIphoneX() reports true, adds each entry's
 * adjustmentValue to the localPosition of every GameObject in its uiList. UIAdjustmentData pairs a
 * GameObject list with one Vector3 offset, and the scale adjuster reads the same type.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Iphone X の下部中央UI調整
/// </summary>
public class HpIphoneXUIPositionAdjuster : MonoBehaviour
{
    [SerializeField]
    private List<UIAdjustmentData> adjustmentDataList = new List<UIAdjustmentData>();

    private void Awake()
    {
        if (false == HpIphoneXJudger.IsIphoneX()) { return; }

        for (int lListIndex = 0; lListIndex < adjustmentDataList.Count; lListIndex++)
        {
            UIAdjustmentData lAdjustmentData = adjustmentDataList[lListIndex];

            for (int lIndex = 0; lIndex < lAdjustmentData.uiList.Count; lIndex++)
            {
                lAdjustmentData.uiList[lIndex].transform.localPosition += lAdjustmentData.adjustmentValue;
            }
        }
    }
}

[System.Serializable]
public class UIAdjustmentData
{
    public List<GameObject> uiList = new List<GameObject>();
    public Vector3 adjustmentValue = Vector3.zero;
}
