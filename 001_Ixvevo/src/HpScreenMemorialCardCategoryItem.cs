/*
 * One cell of the category grid. In Start, and each time the scroll grid gives it a new index, it
 * asks the category screen for its data. It then shows the title and thumbnail, plus a new icon if
 * any owned card in the category has not been viewed. A click opens that category's card list
 * unless the grid was being dragged.
 */
using UnityEngine;
using UnityEngine.UI;

public class HpScreenMemorialCardCategoryItem : MonoBehaviour
{
	//inputParameter
	private HpMasterMemorialCardCategory mbrMasterCategory;
	private HpResponseMemorialCard[] mbrCategoryCards;
	
	public HpScrollItemFast thisItem;	// Link
	public HpButtonEX thisButton;		// Link
	public Image thumbnailImage;		// Link
	public Text V_TITLE;				// Link
	public GameObject newIcon;			// Link

	private void Start()
	{
		//ErrorCheck
		ErrorCheck();
        // Basic
        Initialize(thisItem.itemIndex);
		thisButton.OnClickUp(delegate
		{
			// A click that ends a scroll drag is ignored.
			if(thisItem.IsMoved()) return;
			HpScreenMemorialCardCategory.I.SelectItem(mbrMasterCategory);
		});
		thisItem.cb_OnItemIndexChanged += Initialize;
	}

	//inputParameter
	public void SetItem(HpMasterMemorialCardCategory pMasterCategory, HpResponseMemorialCard[] pCategoryCards)
	{
		mbrMasterCategory = pMasterCategory;
		mbrCategoryCards = pCategoryCards;
	}
	
	/* Private Method */
	
	private void ErrorCheck()
	{
	}

	private void Initialize(int sItemIndex)
	{
		//item 묶음
		HpScreenMemorialCardCategory.I.SetItem(this);
		
		V_TITLE.text = mbrMasterCategory.title;
		mbrMasterCategory.RequestThumbnail((pSprite) =>
		{
			// The cell may be destroyed before the thumbnail callback arrives.
			if(thumbnailImage != null)
			{
				thumbnailImage.sprite = pSprite;
				thumbnailImage.SetNativeSize();
			}
		});
		
		bool isNew = false;
		// The loop stops at the first unviewed card; an empty array leaves the icon hidden.
		for(int i = 0; i < mbrCategoryCards.Length; i++)
		{
			HpMasterMemorialCard data = mbrCategoryCards[i].GetMasterMemorialCard();
			isNew = !HpScreenMemorialCardGroup.I.IsViewedMemorialCard((int)data.keyId);
			
			if (isNew) break;
		}
		
		newIcon.SetActive(isNew);
	}
}
