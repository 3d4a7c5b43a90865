/*
 * Raises thisCanvas's sorting order to a fixed 10 when ChangeLayer is called.
 */
using UnityEngine;

public class HpScreenGashaChangeLayer : MonoBehaviour
{
    public Canvas thisCanvas;
    readonly int s_TargetOrder = 10;

    public void ChangeLayer()
    {
        this.thisCanvas.sortingOrder = this.s_TargetOrder;
    }
}
