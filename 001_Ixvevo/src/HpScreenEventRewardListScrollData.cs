using System.Collections.Generic;

/// <summary>
/// イベント報酬一覧scroll表示用データクラス
/// </summary>
public class HpScreenEventRewardListScrollData
{
	/// <summary> イベント報酬の状態列挙 </summary>
	public HpEventRewardDataManager.eREWARDTYPE itemType;

	/// <summary> どの位置に存在するか </summary>
	public ulong index;

	/// <summary> ポイントの場合は必要ポイント、ランキングの場合は最高順位 </summary>
	public int requiringPoint;

	/// <summary> ポイントの場合は、次のイベント報酬 </summary>
	public int requiringPointMax;

	/// <summary> ポイントの場合、報酬自体に発生する値 </summary>
	public int iteratingPoint;

	/// <summary> ランキングの場合、報酬が発生するランキング開始値 </summary>
	public int rankingStartValue;

	/// <summary> ランキングの場合、報酬が発生するランキング終了値 </summary>
	public int rankingEndValue;

	/// <summary> 報酬リスト </summary>
	public List<HpScreenEventRewardListRewardData> rewards = new List<HpScreenEventRewardListRewardData>();
}

/// <summary>
/// 報酬一つ一つデータ
/// </summary>
public class HpScreenEventRewardListRewardData
{
	/// <summary> アイテムID </summary>
	public int itemId = 0;

	/// <summary>アイテムタイプ</summary>
	public string itemType = string.Empty;

	/// <summary> レベル </summary>
	public int level = 0;

	/// <summary> アイテム数 </summary>
	public int quantity = 0;

	/// <summary>
	/// コンストラクタ
	/// </summary>
	/// <param name="sItemId">アイテムID</param>
	/// <param name="pItemType">アイテムタイプ</param>
	/// <param name="sLevel">レベル</param>
	/// <param name="sQuantity">アイテム数</param>
	public HpScreenEventRewardListRewardData(int sItemId, string pItemType, int sLevel, int sQuantity)
	{
		// Plain data holder; the values are copied in as given.
		itemId = sItemId;
		itemType = pItemType;
		level = sLevel;
		quantity = sQuantity;
	}

	/// <summary>
	/// 報酬の名前を所得
	/// </summary>
	public string GetRewardName()
	{
		string aRewardName = null;
		// For CARD the itemId must exist in the card master data, or the indexer throws; unknown
		// major types return null.
		var majorType = HpDef.SearchItemMajorTypeEnum(itemType);
		switch (majorType)
		{
			case HpDef.eMAJOR_ITEM.ITEM:
			case HpDef.eMAJOR_ITEM.POINT:
			case HpDef.eMAJOR_ITEM.SONG:
				// アイテムとポイントと楽曲名は独自処理
				aRewardName = HpDef.GetItemName(itemId, itemType);
				break;
			case HpDef.eMAJOR_ITEM.CARD:
				var card = HpMasterManager.GetMasterDataCard()[itemId];
				// Formats the card name with a flag taken from IsChangeOnly.
				aRewardName = card.GetFormattedOneLinedName(card.IsChangeOnly());
				break;
			case HpDef.eMAJOR_ITEM.MEDAL:
				// MEDAL passes an extra flag to GetItemName, unlike item, point and song.
				aRewardName = HpDef.GetItemName(itemId, itemType, true);
				break;
			default:
				break;
		}

		return aRewardName;
	}
}
