/*
 * Registers itself with HpScreenInfiniteScroll under its item index on Start; SetText updates the
 * label.
 */
using UnityEngine;
using UnityEngine.UI;

public class HpInfiniteScrollListItem : MonoBehaviour
{ 
	[SerializeField] HpScrollItem item = null;
	[SerializeField] Text TextNum = null;
	
	void Start()
	{

		HpScreenInfiniteScroll.I.SetItem(item.itemIndex, this);
	}

	public void SetText(string sIndex)
	{
		TextNum.text = sIndex;
	}
}
