/*
 * Builds a grid with one cell per product held by the mstar manager and scrolls it to the top; it
 * registers with that manager after the first build.
 */
using UnityEngine;
using UnityEngine.UI;

public class HpPurchaseMstarGridUI : MonoBehaviour
{
    [SerializeField]
    private HpScrollGrid scrollGrid;

    [SerializeField]
    private ScrollRect scrollRect;

    private void Start()
    {
        NullCheck();

        RefreshItemList();

        HpPurchaseMstarManager.I.SetMstarGridUI(this);
    }

    /// <summary>
    /// リストを再生成する
    /// </summary>
    public void RefreshItemList()
    {
        this.scrollGrid.itemNumPerGroup = HpPurchaseMstarManager.I.products.Count;
        this.scrollGrid.Create(0);

        this.scrollRect.movementType = ScrollRect.MovementType.Clamped;
        // 1.0 is the top of a vertical ScrollRect.
        this.scrollRect.verticalNormalizedPosition = 1.0f;
    }

    /// <summary>
    /// リスト内の要素をすべて削除する
    /// </summary>
    public void RemoveGridItems()
    {
        this.scrollGrid.Destroy();
    }

    private void NullCheck()
    {
    }
}
