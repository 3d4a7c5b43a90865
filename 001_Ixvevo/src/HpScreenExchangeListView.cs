/*
 * Builds the scroll list of exchange lists from the main view's count. It rebuilds from the top
 * each time its page is switched in.
 */
using UnityEngine;
using UnityEngine.UI;

//アイテム交換用
public class HpScreenExchangeListView : MonoBehaviour
{
	[SerializeField] private HpScrollList scrollList;
	[SerializeField] private ScrollRect scrollRect;
	[SerializeField] private HpSwitchListItem switchListItem;

	private void Start()
	{
		LoadUI();
		switchListItem.OnSwitchInStart = LoadUI;
	}

	private void LoadUI()
	{
		scrollList.itemNumPerGroup = HpScreenExchangeMainView.I.GetScrollItemNum();
		scrollList.Create(0);
		scrollRect.verticalNormalizedPosition = 1f;
	}
}
