/// <summary>
/// リワードアイテムリストの情報を格納するクラス
/// </summary>
public class HpDialogEventRewardItemListWindowUnitData : HpDialogItemListWindowUnitData
{
	/// <summary>
	/// コンストラクタです。
	/// </summary>
	/// <param name="sItemId"></param>
	/// <param name="pItemType"></param>
	/// <param name="sItemNum"></param>
	public HpDialogEventRewardItemListWindowUnitData(int sItemId, string pItemType, int sItemNum) : base(sItemId, pItemType, sItemNum)
	{
	}

	/// <summary>
	/// リワード用にマスタ結合
	/// </summary>
	/// <returns></returns>
	public override string GetItemName()
	{
		// Uses the same format text as the base class, but a type that matches no case yields an
		// empty string instead of null.
		string l_sMessage = HpLocalizeManager.GetMessage("marathon/reward_item_format").message;
		HpDef.eMAJOR_ITEM eItemType = HpDef.SearchItemMajorTypeEnum(this.itemType);

		switch (eItemType)
		{
			case HpDef.eMAJOR_ITEM.ITEM:
				// itemId等でアイテムのマスターデータ参照
				HpMasterItems l_drabbleMasterItem = HpMasterManager.GetMasterItems()[this.itemId];
				// The item's master name and its count fill format arguments 0 and 1.
				return string.Format(l_sMessage, l_drabbleMasterItem.name, this.itemNum);
			case HpDef.eMAJOR_ITEM.CARD:
				HpMasterCard l_drabbleMasterCard = HpMasterManager.GetMasterDataCard()[this.itemId];
				// The card's IsChangeOnly result is passed to its name formatter, so the name
				// follows whether the card has only its changed form.
				return string.Format(l_sMessage, l_drabbleMasterCard.GetFormattedOneLinedName(l_drabbleMasterCard.IsChangeOnly()), this.itemNum);
			case HpDef.eMAJOR_ITEM.POINT:
			case HpDef.eMAJOR_ITEM.MEDAL:
				return string.Format(l_sMessage, HpDef.GetItemName(this.itemId, this.itemType, false, true), this.itemNum);
		}
		return string.Empty;
	}
}
