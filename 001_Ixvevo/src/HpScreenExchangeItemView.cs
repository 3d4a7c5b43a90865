/*
 * Fills one recycled row of the item exchange list and forwards its button presses. At start the
 * row asks the main view singleton for the data at its scroll index. It asks again each time the
 * scroll list reassigns that index, and the main view calls back into SetItemData. Thumbnails are
 * created once per row and then updated in place. Presses are ignored while the row is moving or a
 * dialog is open.
 */
using UnityEngine;
using UnityEngine.UI;

//アイテム交換リスト
public class HpScreenExchangeItemView : MonoBehaviour
{
	#region constant value
	#endregion

	#region public : Exposed to Unity
	/// <summary>
	/// Recycling scroll slot; its itemIndex is the position in the main view's filtered, sorted
	/// item list.
	/// </summary>
	[SerializeField, Header("Core")] private HpScrollItemFast thisItem;
	[SerializeField] private HpButton distDetailButton;
	[SerializeField] private HpButton exchangeButton;

	[SerializeField, Header("UI")] private Text titileText;
	[SerializeField] private Text timeLimitText;
	[SerializeField] private GameObject newIconObject;
	[SerializeField] private Transform requiringItemParent;
	[SerializeField] private Text requiringItemCountText;
	[SerializeField] private Transform distItemParent;
	[SerializeField] private Text distItemCountText;
	[SerializeField] private Text exchangeButtonText;
	[SerializeField] private GameObject disableMaskObject;
	[SerializeField] private Text disableItemText;
	[SerializeField] private Text exchangeableCountText;
	[SerializeField] private Text exchangeCountResetText;
	[SerializeField] private HpLabel.HpLabelParameter exchangeLimitParam;
	[SerializeField] private HpLabel.HpLabelParameter needItemCountParam;
	#endregion

	#region public : Unity から参照されないメンバ変数
	#endregion

	#region private : Unity から参照されないメンバ変数
	private HpItemThumbnail mbrDistItemThumbnail;
	private HpItemThumbnail mbrSrcItemThumbnail;
	#endregion

	#region public : Unity関数
	private void Start()
	{
		this.NullCheck();
		this.AddButtonAction();

		// Fills the row for the index already assigned before Start; the subscription below
		// handles later reassignments.
		this.ApplyItemData(thisItem.itemIndex);

		thisItem.cb_OnItemIndexChanged += OnItemChanged;
	}
	#endregion

	#region public : ビルド防止用
	/// <summary>
	/// Called back by HpScreenExchangeMainView.SetItemData. Every field is rewritten because a
	/// recycled row may now show a different entry.
	/// </summary>
	public void SetItemData(HpExchangeItemData pData)
	{
		var item = pData.master;
		this.titileText.text = HpDef.GetItemName(item.distItemId, item.distItemType, true, true);
		this.newIconObject.SetActive(pData.isNew);
		this.SetTimeLimitText(pData.endAt);
		this.CreateLabel();
		this.SetRequiringItemInfo(item);
		this.SetDistItemInfo(item);
		this.SetExchangeableCountText(pData);
		this.SetDisableMaskAvailable(pData);
		this.SetExchangeButtonText(item.distItemType);
		this.SetExchangeResetFrequencyText(pData);
		this.SetDetailButtonActive(item);
	}
	#endregion

	#region private : 内部作業用関数
	private void AddButtonAction()
	{
		distDetailButton.OnClickUp(OnClickDistDetail);
		exchangeButton.OnClickUp(OnClickExchange);
	}

	// アイテムのデータをセット
	private void ApplyItemData(int sIndex)
	{
		HpScreenExchangeMainView.I.SetItemData(this, sIndex);
	}

	private void SetTimeLimitText(long lEndAt)
	{
		// An empty expiration string means there is no deadline, and the localized no-time-limit
		// text is shown instead.
		var timeLimitStr = HpDef.CreateItemExpirationDateString(lEndAt);
		if (string.IsNullOrEmpty(timeLimitStr))
		{
			timeLimitStr = HpLocalizeManager.GetMessage("common/no_time_limit").message;
		}
		this.timeLimitText.text = timeLimitStr;
	}

	private void CreateLabel()
	{
		var needItemStr = HpLocalizeManager.GetMessage("common/need_text_num").message;
		// Runs on every SetItemData call, including each time the row is recycled.
		HpLabel.Create(needItemStr, needItemCountParam);

		var exchangeLimitStr = HpLocalizeManager.GetMessage("common/time_limit").message;
		HpLabel.Create(exchangeLimitStr, exchangeLimitParam);
	}

	//消費アイテムのセット
	private void SetRequiringItemInfo(HpMasterExchangeItems pItems)
	{
		// The first call loads a thumbnail under the parent; later calls reuse it through
		// UpdateItem, so recycling does not add more thumbnails.
		if (mbrSrcItemThumbnail == null)
		{
			mbrSrcItemThumbnail = HpItemThumbnail.Load(requiringItemParent, pItems.srcItemId, pItems.srcItemType);
		}
		else
		{
			mbrSrcItemThumbnail.UpdateItem(pItems.srcItemId, pItems.srcItemType);
		}
		var multiple = HpLocalizeManager.GetMessage("common/multiple").message;
		// The quantity is appended directly after the localized multiplier text rather than
		// formatted into it.
		requiringItemCountText.text = multiple + pItems.srcQuantity;
	}

	private void SetDistItemInfo(HpMasterExchangeItems pItems)
	{
		if (mbrDistItemThumbnail == null)
		{
			mbrDistItemThumbnail = HpItemThumbnail.Load(distItemParent, pItems.distItemId, pItems.distItemType);
		}
		else
		{
			mbrDistItemThumbnail.UpdateItem(pItems.distItemId, pItems.distItemType);
		}
		var format = HpLocalizeManager.GetMessage("common/count").message;
		// Unlike the requiring count, the distributed quantity is inserted through the localized
		// count format.
		distItemCountText.text = string.Format(format, pItems.distQuantity);
	}

	private void SetExchangeButtonText(string pItemType)
	{
		this.exchangeButtonText.text = this.GetExchangeActionStr(pItemType);
	}


	// 交換不可アイテムの場合はマスク表示
	private void SetDisableMaskAvailable(HpExchangeItemData pData)
	{
		// An unavailable entry gets the mask and a message built from the same verb the exchange
		// button uses.
		if (pData.IsAvailable())
		{
			this.disableMaskObject.SetActive(false);
		}
		else
		{
			this.disableMaskObject.SetActive(true);
			var format = HpLocalizeManager.GetMessage("common/actioned").message;
			this.disableItemText.text = string.Format(format, this.GetExchangeActionStr(pData.master.distItemType));
		}
	}

	/// <summary>
	/// Chooses the verb from the distributed item's major type: cards use the scout text, songs use
	/// the release text, and every other type uses the trade text.
	/// </summary>
	private string GetExchangeActionStr(string pItemType)
	{
		var actionCategoryKey = string.Empty;
		switch (HpDef.SearchItemMajorTypeEnum(pItemType))
		{
			case HpDef.eMAJOR_ITEM.CARD:
				actionCategoryKey = "common/scout";
				break;
			case HpDef.eMAJOR_ITEM.SONG:
				actionCategoryKey = "common/release";
				break;
			default:
				actionCategoryKey = "common/trade";
				break;
		}
		return HpLocalizeManager.GetMessage(actionCategoryKey).message;
	}

	private void SetExchangeableCountText(HpExchangeItemData pItems)
	{
		var countText = string.Empty;
		// A max count of zero means unlimited. Otherwise the remaining availableCount is formatted
		// in; for example, availableCount 2 gives the rest-count text with 2.
		if (pItems.master.maxExchangeCount == 0)
		{
			countText = HpLocalizeManager.GetMessage("common/unlimited").message;
		}
		else
		{
			var remainingFormat = HpLocalizeManager.GetMessage("common/rest_count").message;
			countText = string.Format(remainingFormat, pItems.availableCount);
		}

		this.exchangeableCountText.text = countText;
	}

	private void SetExchangeResetFrequencyText(HpExchangeItemData pItem)
	{
		var items = pItem.master;

		var frequencyKey = string.Empty;
		// None or any unlisted frequency leaves the key empty, and the check below then clears the
		// reset text.
		switch (items.GetResetFrequency())
		{
			case HpMasterExchangeItems.eRESETFREQUENCY.Dialy:
				frequencyKey = "common/day";
				break;
			case HpMasterExchangeItems.eRESETFREQUENCY.Weekly:
				frequencyKey = "work/week";
				break;
			case HpMasterExchangeItems.eRESETFREQUENCY.Monthly:
				frequencyKey = "common/month";
				break;
			case HpMasterExchangeItems.eRESETFREQUENCY.None:
			default:
				break;
		}

		if (string.IsNullOrEmpty(frequencyKey))
		{
			this.exchangeCountResetText.text = string.Empty;
			return;
		}

		var resetFrequency = HpLocalizeManager.GetMessage(frequencyKey).message;
		var format = HpLocalizeManager.GetMessage("exchange/reset_frequency").message;
		this.exchangeCountResetText.text = string.Format(format, resetFrequency);
	}

	// 詳細ボタンの有効化を決める
	private void SetDetailButtonActive(HpMasterExchangeItems pItems)
	{
		var majorType = HpDef.SearchItemMajorTypeEnum(pItems.distItemType);
		var active = true;

		// ポイント型の場合は、有効ポイントのみボタンをアクティブにする
		if (majorType == HpDef.eMAJOR_ITEM.POINT)
		{
			// For point items the item id holds the point type, so it is cast to ePOINT_TYPE.
			var pointType = (HpDef.ePOINT_TYPE)pItems.distItemId;

			// 魔法石の場合はディスエーブルにする
			if (pointType == HpDef.ePOINT_TYPE.STONE_FREE || pointType == HpDef.ePOINT_TYPE.STONE_PAID)
			{
				active = false;
			}
		}

		// Hides the button rather than disabling it; only the two stone point types lose it.
		this.distDetailButton.gameObject.SetActive(active);
	}

	// アイテムが切り替わったとき(セット直前)
	private void OnItemChanged(int sIndex)
	{
		// Raised by the scroll item when its index changes; requests the data for the new index
		// before the row is shown.
		ApplyItemData(sIndex);
	}

	private void OnClickDistDetail()
	{
		if (this.IsButtonDisable()) { return; }
		// Reads itemIndex at click time, so a recycled row reports the entry it currently shows.
		HpScreenExchangeMainView.I.ShowItemDetail(this.thisItem.itemIndex);
	}

	private void OnClickExchange()
	{
		if (this.IsButtonDisable()) { return; }
		HpScreenExchangeMainView.I.ShowItemExchangeDialog(this.thisItem.itemIndex);
	}

	// ボタン押下が可能かどうか
	private bool IsButtonDisable()
	{
		// True while the scroll item reports movement, so a drag released over a button does
		// nothing. Also true when any dialog is already on screen.
		return thisItem.IsMoved() || HpUIManager.IsDialogExistOnScreen();
	}

	private void NullCheck()
	{

	}
	#endregion
}
