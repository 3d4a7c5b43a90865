/*
 * On Start, and only when HpIphoneXJudger.IsIphoneX() reports true, makes the assigned
 * RectTransform taller by adjustValue and then moves it by half that amount, so the edge picked by
 * anchorPos keeps its place.
 */
using UnityEngine;

/// <summary>
/// IPhoneXのセーフエリア分UI縦幅を調整
/// </summary>
public class HpIphoneXUIHeightAdjuster : MonoBehaviour
{
    private enum eANCHORPOS
    {
        TOP,
        CENTER,
        BOTTOM,
    }

    [SerializeField] private float adjustValue;

    [SerializeField] private eANCHORPOS anchorPos;

    [SerializeField] private RectTransform thisRectTransform;

    private void Start()
    {
        if (false == HpIphoneXJudger.IsIphoneX()) { return; }

        AdjustSize();
        AdjustPosition();
    }

    /// <summary>
    /// サイズ調整を行う
    /// </summary>
    private void AdjustSize()
    {
        var diffSizeDelta = UnityEngine.Vector2.up * adjustValue;

        thisRectTransform.sizeDelta += diffSizeDelta;
    }

    /// <summary>
    /// 調整位置の設定
    /// </summary>
    private void AdjustPosition()
    {
        // With adjustValue 100 the rect grows by 100 and moves 50 down for TOP or 50 up for
        // BOTTOM. CENTER has no case, so it keeps its position and, with a centred pivot, grows 50
        // each way.
        var halfValue = adjustValue / 2;

        switch (anchorPos)
        {
            case eANCHORPOS.TOP:
                thisRectTransform.localPosition += Vector3.down * halfValue;
                break;
            case eANCHORPOS.BOTTOM:
                thisRectTransform.localPosition += Vector3.up * halfValue;
                break;
        }
    }
}
