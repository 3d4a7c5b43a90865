/*
 * Fills one reward row. It loads the item thumbnail under itemIconParent and writes the item name
 * and quantity through itemTextFormat as arguments {0} and {1}.
 */
using UnityEngine;
using UnityEngine.UI;

public class HpDialogSpecialLessonPresentItem : MonoBehaviour
{
    //
    // 報酬アイテム表示
    //
    // プレハブ参照
    public Transform itemIconParent;
    public Text itemNameText;

	[Header("Text Format")]
	public string itemTextFormat = string.Empty;

	private void Start()
	{
		this.ErrorCheckObject();
	}

	/// <summary>
	/// 特訓マス報酬アイテム更新
	/// </summary>
	/// <param name="pReward"></param>
	public void UpdateRewardItem( HpMasterSpLessonCellRewards pReward)
	{
		string itemName = string.Empty;
        
		// The thumbnail loads without a callback, so the name text is written without waiting for
		// it.
		HpItemThumbnail.Load(itemIconParent, pReward.itemId, pReward.itemType, null);
		itemName = HpDef.GetItemName(pReward.itemId, pReward.itemType, false, true);
		itemNameText.text = string.Format(itemTextFormat, itemName, pReward.quantity);
    }

	//----------------------
	// other method
	//----------------------

	// プレハブの setting 漏れ チェック
	private void ErrorCheckObject()
	{ 
	}
}
