/*
 * Fronts the exchange screen for the presenter and routes each call to the common, main, category
 * and sort sub-views so they stay in step. Selecting a category shows its lists and hides sorting.
 * Selecting a list shows its items, highlights the category it belongs to, and shows the sort
 * button with the current kind.
 */
using UnityEngine;
using UnityEngine.UI;

// アイテム交換画面のmvp view
public class HpScreenExchangeView : MonoBehaviour
{
	#region constant value
	#endregion

	#region public : Exposed to Unity
	[SerializeField] private HpScreenExchangeCommonView commonView;
	[SerializeField] private HpScreenExchangeMainView mainView;
	[SerializeField] private HpScreenExchangeCategoryView categoryView;

	[SerializeField] private HpScreenExchangeSortView sortView;
	#endregion

	#region public : Unity から参照されないメンバ変数
	#endregion

	#region private : Unity から参照されないメンバ変数
	#endregion

	#region public : Unity関数
	private void Start()
	{
	}
	#endregion

	#region public : ビルド防止用
	public void InitializeCommonView(System.Action pBackAction)
	{
		commonView.Initialize(pBackAction);
	}

	public void InitializeCategoryView(HpExchangeData pData, System.Action<long> pOnSelectCategory)
	{
		categoryView.Initialize(pData, pOnSelectCategory);
	}

	public void InitializeMainView(
		System.Action<int> pOnSelectList,
		System.Action<HpExchangeItemData> pOnSelectItemDetail,
		System.Action<HpExchangeItemData> pOnSelectItem)
	{
		mainView.Initialize(pOnSelectList, pOnSelectItemDetail, pOnSelectItem);
	}

	public void InitializeSortView(System.Action pOnSelectNextType)
	{
		sortView.Initialize(pOnSelectNextType);
	}

	public void UpdateSortType(HpScreenExchangeDomain.eSORTKIND eSortKind)
	{
		// The button text updates even when the main view ignores the change because no item list
		// is open.
		sortView.UpdateSortButtonText(eSortKind);
		mainView.UpdateSortType(eSortKind);
	}

	public void SelectCategory(HpExchangeCategoryData pCategory)
	{
		categoryView.SelectCategory(pCategory.master.keyId);
		mainView.ShowList(pCategory);

		sortView.Hide();
	}

	public void SelectList(HpExchangeListData pList, HpScreenExchangeDomain.eSORTKIND eSortKind)
	{
		// The items are shown first; the category highlight and the sort button follow.
		mainView.ShowListContents(pList, eSortKind);
		categoryView.SelectCategory(pList.master.categoryId);

		sortView.UpdateSortButtonText(eSortKind);
		sortView.Show();
	}

	public void UpdateCategoryBrowsedState(HpExchangeData pData)
	{
		categoryView.UpdateCategoryBrowsedState(pData);
	}

	public void ShowConnectionUI()
	{
		commonView.ShowConnectionUI();
	}

	public void HideConnectionUI()
	{
		commonView.HideConnectionUI();
	}

	public void ShowNoCategoryAlert()
	{
		mainView.ShowNoCategoryAlert();
		sortView.Hide();
	}
	#endregion
}
