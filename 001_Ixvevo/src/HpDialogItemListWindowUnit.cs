using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// リワードリスト1個1個の管理クラス
/// </summary>
public class HpDialogItemListWindowUnit : MonoBehaviour
{
	/// <summary>
	/// 管理が必要なスクロールアイテムコンポーネント
	/// </summary>
	public HpScrollItem scrollItem;

	/// <summary>
	/// アイテム名に関するテキストコンポーネント
	/// </summary>
	public Text itemNameText;

	/// <summary>
	/// アイテムを表示する親
	/// </summary>
	public Transform itemParent;

	/// <summary>
	/// 初期化処理です。
	/// </summary>
	private void Start()
	{
		// index起点でデータを吸い取って配置する
		HpDialogItemListWindowUnitData l_itemData = HpDialogRewardItemListWindow.GetItemData(this.scrollItem.itemIndex);
		// If GetItemData returns null for an index out of range, this line throws.
		this.itemNameText.text = l_itemData.GetItemName();
		// ほぼ確実に画像参照は非同期処理でセットされるので、コールバックは不要。
		HpItemThumbnail.Load(this.itemParent, l_itemData.itemId, l_itemData.itemType);
	}
}
