/*
 * Drives the scrolling list of exchangeable items. On start it registers with the main view so
 * that sort changes can reload it. It then rebuilds the list each time its page is switched in.
 */
using UnityEngine;
using UnityEngine.UI;

public class HpScreenExchangeItemListView : MonoBehaviour
{
	[SerializeField] private HpScrollListFast scrollList;
	[SerializeField] private ScrollRect scrollRect;
	[SerializeField] private HpSwitchListItem switchListItem;

	private void Start()
	{
		HpScreenExchangeMainView.I.RegisterItemListView(this);

		switchListItem.OnSwitchInStart = this.LoadUI;
		switchListItem.OnSwitchOutStart = ()=>
		{
			scrollRect.velocity = Vector2.zero;
		};

		LoadUI();
	}

	public void LoadUI()
	{
		// The count comes from the main view's current filtered item list, so LoadUI must run
		// after that list is rebuilt. A normalized position of 1 returns the view to the top.
		scrollList.itemNumPerGroup = HpScreenExchangeMainView.I.GetScrollItemNum();
		scrollList.Create(0);
		scrollRect.verticalNormalizedPosition = 1f;
	}
}
