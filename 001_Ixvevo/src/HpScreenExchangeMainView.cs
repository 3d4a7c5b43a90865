/*
 * Holds the exchange screen's current data and serves it to recycled rows through the static I,
 * which is set only between Awake and OnDestroy. ShowList stores a category's lists by priority.
 * ShowListContents stores a list's items and derives the filtered, sorted subset to display. Both
 * update the scroll count before switching pages, so views that reload on switch-in read the new
 * count. Row clicks arrive as indexes and become data for the callbacks passed to Initialize, so
 * Initialize must run before any click.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class HpScreenExchangeMainView : MonoBehaviour
{
	private enum eLISTKIND : int
	{
		LISTS = 0,
		ITEMS = 1,
	}

	public static HpScreenExchangeMainView I = null;
	[SerializeField] private GameObject noItemObject;
	[SerializeField] private Text noItemText;
	[SerializeField] private HpSwitchList switchList;

	private System.Action<int> mbrOnSelectList;
	private System.Action<HpExchangeItemData> mbrOnSelectItemDetail;
	private System.Action<HpExchangeItemData> mbrOnSelectItem;

	/// <summary>
	/// Rows index mbrList and mbrItems by itemIndex, which ranges from zero to mbrScrollItemNum
	/// minus one.
	/// </summary>
	private List<HpExchangeListData> mbrList;
	private List<HpExchangeItemData> mbrItems;
	/// <summary>
	/// Unfiltered items of the open list; mbrItems is its subset for the current sort kind.
	/// </summary>
	private List<HpExchangeItemData> mbrTotalItems;
	/// <summary>
	/// True only while an item list is shown; sort changes are ignored otherwise.
	/// </summary>
	private bool mbrDisplayList;

	private int mbrScrollItemNum;

	private HpScreenExchangeItemListView mbrItemListView;

	private void Awake()
	{
		I = this;
	}

	private void OnDestroy()
	{
		I = null;
	}

	public void Initialize(
		System.Action<int> pOnSelectList,
		System.Action<HpExchangeItemData> pOnSelectItemDetail,
		System.Action<HpExchangeItemData> pOnSelectItem)
	{
		NullCheck();
		this.mbrOnSelectList = pOnSelectList;
		this.mbrOnSelectItem = pOnSelectItem;
		this.mbrOnSelectItemDetail = pOnSelectItemDetail;
	}

	public void SetListItemData(HpScreenExchangeListItemView pItem, int sIndex)
	{
		pItem.SetListData(this.mbrList[sIndex]);
	}

	public void SetItemData(HpScreenExchangeItemView pItem, int sIndex)
	{
		pItem.SetItemData(this.mbrItems[sIndex]);
	}

	public void ShowList(HpExchangeCategoryData pCategory)
	{
		ShowListInternal(pCategory);
	}

	public void ShowListContents(HpExchangeListData pList, HpScreenExchangeDomain.eSORTKIND eSortKind)
	{
		ShowListContentsInternal(pList, eSortKind);
	}

	public void SelectList(int sIndex)
	{
		// Hands back the list's keyId cast to int.
		mbrOnSelectList((int)mbrList[sIndex].master.keyId);
	}

	public void ShowItemDetail(int sIndex)
	{
		mbrOnSelectItemDetail(this.mbrItems[sIndex]);
	}

	public void ShowItemExchangeDialog(int sIndex)
	{
		mbrOnSelectItem(this.mbrItems[sIndex]);
	}

	public void UpdateSortType(HpScreenExchangeDomain.eSORTKIND eSortKind)
	{
		if (!mbrDisplayList) { return; }

		ShowSortedItemLists(eSortKind);
		
		// mbrItemListView is set by the item list view in its Start, which must have run first.
		mbrItemListView.LoadUI();
	}

	public int GetScrollItemNum()
	{
		return mbrScrollItemNum;
	}

	public void RegisterItemListView(HpScreenExchangeItemListView pView)
	{
		mbrItemListView = pView;
	}

	public void ShowNoCategoryAlert()
	{
		noItemText.text = HpLocalizeManager.GetMessage("exchange/no_category_alert").message;
		noItemObject.SetActive(true);
	}

	private void ShowListInternal(HpExchangeCategoryData pCategory)
	{
		// Highest priority first.
		mbrList = pCategory.lists.OrderByDescending(pData => pData.master.priority).ToList();
		mbrScrollItemNum = mbrList.Count;

		switchList.SwitchScreen((int)eLISTKIND.LISTS);

		noItemObject.SetActive(false);
		mbrDisplayList = false;
	}

	private void ShowListContentsInternal(HpExchangeListData pList, HpScreenExchangeDomain.eSORTKIND eSortKind)
	{
		// Runs before mbrTotalItems is replaced, so leaving a list clears isNew on that list's
		// items.
		UpdateItemNewFlag();

		mbrTotalItems = pList.items;

		ShowSortedItemLists(eSortKind);

		switchList.SwitchScreen((int)eLISTKIND.ITEMS);

		mbrDisplayList = true;
	}

	// 表示できるアイテムで絞ってソート
	private void ShowSortedItemLists(HpScreenExchangeDomain.eSORTKIND eSortKind)
	{
		// Filter: All keeps everything, Idol keeps cards, Item keeps items, and Other keeps
		// anything that is neither. Sort: available entries first, because false orders before
		// true, then by higher priority. Example: an available entry with priority 1 comes before
		// an unavailable one with priority 9.
		mbrItems =
			mbrTotalItems
				.Where(pItem =>
				{
					var isCard = pItem.GetDistItemType() == HpDef.eMAJOR_ITEM.CARD;
					var isItem = pItem.GetDistItemType() == HpDef.eMAJOR_ITEM.ITEM;
					return eSortKind == HpScreenExchangeDomain.eSORTKIND.All ||
					       (eSortKind == HpScreenExchangeDomain.eSORTKIND.Idol && isCard) ||
					       (eSortKind == HpScreenExchangeDomain.eSORTKIND.Item && isItem) ||
					       (eSortKind == HpScreenExchangeDomain.eSORTKIND.Other && ! isCard && ! isItem);
				})
				.OrderBy(pData => !pData.IsAvailable())
				.ThenByDescending(pData => pData.master.priority)
				.ToList();
		mbrScrollItemNum = mbrItems.Count;

		var noListItem = mbrItems.Count == 0;
		if (noListItem)
		{
			ShowNoItemObjectText(eSortKind);
			noItemObject.SetActive(true);
		}
		else
		{
			noItemObject.SetActive(false);
		}
	}

	private void ShowNoItemObjectText(HpScreenExchangeDomain.eSORTKIND eSortKind)
	{
		var itemKkey = string.Empty;
		// Only Idol has its own noun; All, Item and Other all use the item text.
		switch (eSortKind)
		{
			case HpScreenExchangeDomain.eSORTKIND.Idol:
				itemKkey = "common/idol";
				break;
			default:
				itemKkey = "common/item";
				break;
		}
		var item = HpLocalizeManager.GetMessage(itemKkey).message;
		var format = HpLocalizeManager.GetMessage("exchange/no_item_alert").message;

		this.noItemText.text = string.Format(format, item);
	}

	private void UpdateItemNewFlag()
	{
		// Null on the first list opened, since no items have been stored yet.
		if (mbrTotalItems == null) { return; }

		for (var i = 0; i < mbrTotalItems.Count; i++)
		{
			mbrTotalItems[i].isNew = false;
		}
	}

	private void NullCheck()
	{
	}
}
