/*
 * Shows the item-pack list. On Start it registers itself with the manager so later refreshes can
 * call back into it. It then sizes the scroll list to the number of packs in the manager's
 * response and builds it. When there are no packs, it shows a no-items message instead of the
 * scroll bar.
 */
using UnityEngine;

/// <summary>
/// ItemPurchaseシーンのリストを表示するForgeObject
/// </summary>
public class HpPurchaseItemPackScrollUI : MonoBehaviour
{
    //================================================================================
    // Inspector - ここから
    //================================================================================
    /// <summary>
    /// ScrollListの実装を行うコンポーネント
    /// </summary>
    [SerializeField]
    private HpScrollList thisScrollList;

    /// <summary>
    /// アイテム設定のスクロールバー全体を表すオブジェクト
    /// 表示アイテムがない場合無効化を行う
    /// </summary>
    [SerializeField]
    private GameObject scrollBarObject;

    /// <summary>
    /// アイテムパックが存在しない場合に表示を行う
    /// </summary>
    [SerializeField]
    private GameObject noItemMessageObject;
    //================================================================================
    // Inspector - ここまで
    //================================================================================

    //================================================================================
    // MonoBehaviour - ここから
    //================================================================================
    /// <summary>
    /// Unityによって呼ばれる初期化処理
    /// </summary>
    private void Start()
    {
        // Registered before the first build so RefreshItemPackScrollList can later pass
        // RefreshItemList as its completion action.
        HpPurchaseItemPackManager.I.RegisterItemPackScrollList(this);
        this.RefreshItemList();
    }
    //================================================================================
    // MonoBehaviour - ここまで
    //================================================================================

    //================================================================================
    // Public methods
    //================================================================================
    /// <summary>
    /// アイテム一覧の更新を呼ぶ
    /// </summary>
    public void RefreshItemList()
    {
        // Reads the manager's cached response, so the manager must have finished Initialize before
        // this runs.
        int lNumberOfItem = HpPurchaseItemPackManager.I.GetResponsePackageProducts().packageProducts.Count;

        bool lIsEmptyItems = lNumberOfItem <= 0;
        scrollBarObject.SetActive(!lIsEmptyItems);
        noItemMessageObject.SetActive(lIsEmptyItems);

        // One group holds every pack; Create(0) builds the rows, and each row then fetches its
        // pack from the manager by index.
        thisScrollList.itemNumPerGroup = lNumberOfItem;
        thisScrollList.Create(0);
    }
}
