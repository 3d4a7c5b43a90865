/*
 * Builds the idol list's filter and sort dialog on HpDialogSortBase. Init registers ten filter
 * buttons, nine sort buttons and two order buttons, wires their events, then shows the filter,
 * sort and order cached in HpParamCache. CbSaveConditions writes the current choices back to that
 * cache, and CbReset returns them to the defaults. Init runs from Start.
 */
using UnityEngine;

/// <summary>
/// アイドル一覧の絞り込み・並び替えダイアログ.
/// The buttons are registered in the bit and index order of HpScreenIdolList.eFILTER and eSORT,
/// so the saved HpParamCache values read back the same way on the list screen.
/// </summary>
public class HpDialogIdolListSort : HpDialogSortBase
{
	// 属性フィルタ
	[SerializeField] private HpButtonEX buttonFilterAll;
	[SerializeField] private HpButtonEX buttonFilterPhysical;
	[SerializeField] private HpButtonEX buttonFilterIntelligence;
	[SerializeField] private HpButtonEX buttonFilterMental;
	// レアリティフィルタ
	[SerializeField] private HpButtonEX buttonFilterSSR;
	[SerializeField] private HpButtonEX buttonFilterSR;
	[SerializeField] private HpButtonEX buttonFilterR;
	[SerializeField] private HpButtonEX buttonFilterN;
	// 絶好調・対象効果フィルタ
	[SerializeField] private HpButtonEX buttonFilterGreatCondition;
	[SerializeField] private HpButtonEX buttonFilterSpecialEffect;

	// ソート
	[SerializeField] private HpButtonEX buttonSortTotal;
	[SerializeField] private HpButtonEX buttonSortVocal;
	[SerializeField] private HpButtonEX buttonSortDance;
	[SerializeField] private HpButtonEX buttonSortVisual;
	[SerializeField] private HpButtonEX buttonSortRarity;
	[SerializeField] private HpButtonEX buttonSortLevel;
	[SerializeField] private HpButtonEX buttonSortTrust;
	[SerializeField] private HpButtonEX buttonSortDate;
	[SerializeField] private HpButtonEX buttonSortIdolID;

	// 昇順(0)・降順(1)
	[SerializeField] private HpButtonEX buttonOrderAsc;
	[SerializeField] private HpButtonEX buttonOrderDesc;

	/// <summary>
	/// Rarity's eSORT value is also the index of its sort button. It is used when the cached sort
	/// is out of range and on reset.
	/// </summary>
	private const int c_DEFAULT_SORT = (int)HpScreenIdolList.eSORT.RARITY;
	/// <summary>
	/// 1 selects the second order button added, the descending one.
	/// </summary>
	private const int c_DEFAULT_ORDER = 1;

	/// <summary>
	/// Static handle to the open dialog. OnDestroy clears it only while it still points here, so a
	/// newer instance that has already replaced it keeps its handle.
	/// </summary>
	public static HpDialogIdolListSort I = null;
	public void Awake() { I = this; }
	public void OnDestroy() { if (I == this) { I = null; } }

	void Start()
	{
		Init();
	}

	/// <summary>
	/// 初期化
	/// </summary>
	public void Init()
	{
		CheckInitObjects();

		AddFilterButton(buttonFilterAll);
		AddFilterButton(buttonFilterPhysical);
		AddFilterButton(buttonFilterIntelligence);
		AddFilterButton(buttonFilterMental);
		AddFilterButton(buttonFilterSSR);
		AddFilterButton(buttonFilterSR);
		AddFilterButton(buttonFilterR);
		AddFilterButton(buttonFilterN);
		AddFilterButton(buttonFilterGreatCondition);
		AddFilterButton(buttonFilterSpecialEffect);

		AddSortButton(buttonSortTotal);
		AddSortButton(buttonSortVocal);
		AddSortButton(buttonSortDance);
		AddSortButton(buttonSortVisual);
		AddSortButton(buttonSortRarity);
		AddSortButton(buttonSortLevel);
		AddSortButton(buttonSortTrust);
		AddSortButton(buttonSortDate);
		AddSortButton(buttonSortIdolID);

		AddOrderButton(buttonOrderAsc);
		AddOrderButton(buttonOrderDesc);

		SetEvents();

		// The tutorial sort has no button; it is shown as the default sort until one is chosen.
		int sSort = HpParamCache.s_IDOL_LIST_SORT;
		// A cached sort outside the sort button list falls back to rarity. For example, -1 or any
		// value of nine or more fails this check when there are nine sort buttons.
		if (sSort < 0 || sSort >= mbrSortButtonList.Count)
		{
			sSort = c_DEFAULT_SORT;
		}
		mbrFilter = HpParamCache.s_IDOL_LIST_FILTER;
		InitConditions(mbrFilter, sSort, HpParamCache.s_IDOL_LIST_ORDER);
	}

	protected override void CbSaveConditions()
	{
		HpParamCache.s_IDOL_LIST_FILTER = mbrFilter;
		// The three cache fields are written together, so the list screen reads the same set this
		// dialog last showed.
		HpParamCache.s_IDOL_LIST_SORT = mbrSort;
		HpParamCache.s_IDOL_LIST_ORDER = mbrOrder;
	}

	/// <summary>
	/// 条件をデフォルト(全表示・レアリティ順・降順)に戻す
	/// </summary>
	protected override void CbReset()
	{
		// Like Init, this sets mbrFilter before InitConditions, which receives the same value.
		mbrFilter = c_FILTER_ALL;
		InitConditions(mbrFilter, c_DEFAULT_SORT, c_DEFAULT_ORDER);
	}
}
