using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// アイドルメモリー報酬ダイアログ.
/// Shows one item reward of an idol memory story. UpdateGui is called right after ReqDialog, while
/// the instance is already awake.
/// </summary>
public class HpDialogIdolMemoryReward : MonoBehaviour
{
	private HpDialog	thisDialog;
	public Transform	itemParent;
	public Text			itemText;
	public HpButtonEX	okButton;

	public static HpDialogIdolMemoryReward I = null;

	private HpItemThumbnail mbrThumbnail = null;

	public void Awake()
	{
		thisDialog = GetComponent<HpDialog>();
		I = this;
	}

	public void OnDestroy()
	{
		if (I == this)
		{
			I = null;
		}
	}

	private void Start()
	{
		okButton.OnClickUp(thisDialog.CloseDialog);
	}

	/// <summary>
	/// 報酬アイテムの表示を更新. A second call replaces the shown item.
	/// </summary>
	public void UpdateGui(HpResponseEndDramaItem pItem)
	{
		if (mbrThumbnail != null)
		{
			Destroy(mbrThumbnail.gameObject);
		}
		mbrThumbnail = HpItemThumbnail.Load(itemParent, pItem.itemId, pItem.itemType);

		string lItemName = HpDef.GetItemName(pItem.itemId, pItem.itemType);
		string lFormat = HpLocalizeManager.GetMessage("common/item_count").message;
		itemText.text = string.Format(lFormat, lItemName, pItem.quantity);
	}
}
