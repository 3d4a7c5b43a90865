/// <summary>
/// リワードアイテムリストの情報を格納するクラス
/// </summary>
public class HpDialogItemListWindowUnitData
{
	/// <summary>
	/// アイテムのId
	/// </summary>
	public int itemId;

	/// <summary>
	/// アイテムの個数
	/// </summary>
	public int itemNum;

	/// <summary>
	/// アイテムの種別
	/// </summary>
	public string itemType = string.Empty;

	/// <summary>
	/// コンストラクタです。
	/// </summary>
	/// <param name="sItemId"></param>
	/// <param name="pItemType"></param>
	/// <param name="sItemNum"></param>
	public HpDialogItemListWindowUnitData(int sItemId, string pItemType, int sItemNum)
	{
		itemId = sItemId;
		itemType = pItemType;
		itemNum = sItemNum;
	}

	/// <summary>
	/// アイテム名を返します。
	/// </summary>
	/// <returns></returns>
	public virtual string GetItemName()
	{
		// The format text is looked up on every call and receives a display name and itemNum.
		string l_sMessage = HpLocalizeManager.GetMessage("marathon/reward_item_format").message;
		// The type string is mapped to a major category. Only ITEM, CARD, POINT and MEDAL produce
		// text.
		HpDef.eMAJOR_ITEM l_itemManageId = HpDef.SearchItemMajorTypeEnum(itemType);

		switch (l_itemManageId)
		{
			case HpDef.eMAJOR_ITEM.ITEM:
				// itemId等でアイテムのマスターデータ参照
				HpMasterItems l_drabbleMasterItem = HpMasterManager.GetMasterItems()[itemId];
				return string.Format(l_sMessage, l_drabbleMasterItem.name, itemNum);
			case HpDef.eMAJOR_ITEM.CARD:
				HpMasterCard l_drabbleMasterCard = HpMasterManager.GetMasterDataCard()[itemId];
				return string.Format(l_sMessage, l_drabbleMasterCard.GetFormattedOneLinedName(l_drabbleMasterCard.IsChangeOnly()), itemNum);
			case HpDef.eMAJOR_ITEM.POINT:
			case HpDef.eMAJOR_ITEM.MEDAL:
				// Points and medals share this branch and take their name from HpDef.GetItemName
				// instead of master data.
				return string.Format(l_sMessage, HpDef.GetItemName(this.itemId, this.itemType, false, true), this.itemNum);
		}
		// Any other category returns null here. The event reward subclass returns an empty string
		// instead.
		return null;
	}
}
