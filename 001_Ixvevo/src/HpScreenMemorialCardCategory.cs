/*
 * Shows the category grid of the memorial card screen. The group screen passes in the category
 * list and the user's owned cards through static fields before this page appears. Initialize sorts
 * the categories, sizes the scroll grid to their count, redraws the grid lines and shows the empty
 * message when there are none. Each category item calls SetItem with itself to get its category
 * and that category's owned cards. Selecting a category hands its id and the owned cards to the
 * card list screen and switches to page 1. Initialize runs in Start and again each time this page
 * switches in.
 */
using UnityEngine;
using System.Linq;
using System;
using System.Collections.Generic;

public class HpScreenMemorialCardCategory : MonoBehaviour
{
	/// <summary>
	/// Set in Awake and cleared in OnDestroy; category items reach this screen through it.
	/// </summary>
	public static HpScreenMemorialCardCategory I = null;
	
	/// <summary>
	/// Fewest grid rows drawn, even when the categories fill fewer rows.
	/// </summary>
	private const int c_MIN_GRID_LINE = 3;
	
	//inputParameter
	private static List<HpMasterMemorialCardCategory> s_MEMORIAL_CARDS_CATEGORIES;
	/// <summary>
	/// Replaced by a new, longer array in AddOwnMemorialCards instead of being changed in place.
	/// </summary>
	private static HpResponseMemorialCard[] s_OWN_MEMORIAL_CARDS;
	
	public HpSwitchListItem thisSwitchListItem; //Link
	public HpScrollGridFast thisScrollGrid; //Link
	public Transform horizontalGridContent; //Link
	public GameObject emptyText; //Link
	public RectTransform[] verticalGridLines; //Link
	public GameObject horizontalGridLine; //Link
	
	void Awake()
	{
		I = this;
	}
	
	void OnDestroy()
	{
		s_MEMORIAL_CARDS_CATEGORIES = null;
		s_OWN_MEMORIAL_CARDS = null;
		I = null;
	}
	
	private void Start()
	{
		//ErrorCheck
		ErrorCheck();
		
		//Basic
		thisSwitchListItem.OnSwitchInStart = () => { Initialize(); }; //Load
		Initialize();
	}
	
	public void SelectItem(HpMasterMemorialCardCategory pMasterCategory)
	{
		HpScreenMemorialCardList.SetInputParameter((int)pMasterCategory.keyId, s_OWN_MEMORIAL_CARDS);
		// Page 1 of the switch list is the card list page, matching eSCREEN_TYPE.CARD_LIST in the
		// group screen.
		thisSwitchListItem.SwitchScreen(1);
	}
	
	public void SetItem(HpScreenMemorialCardCategoryItem pItem)
	{
		// An index outside the sorted list leaves the item's previous data unchanged.
		if(pItem.thisItem.itemIndex >= 0 && pItem.thisItem.itemIndex < s_MEMORIAL_CARDS_CATEGORIES.Count)
		{
			//item Setting
			HpMasterMemorialCardCategory masterCategory = s_MEMORIAL_CARDS_CATEGORIES[pItem.thisItem.itemIndex];
			// Matches a card's master categoryId against the category keyId; the result may be
			// empty.
			HpResponseMemorialCard[] categoryCards = s_OWN_MEMORIAL_CARDS.Where(pData => pData.GetMasterMemorialCard().categoryId == (int)masterCategory.keyId).ToArray();
			
			pItem.SetItem(masterCategory, categoryCards);
		}
	}
	
	//inputParameter
	public static void SetInputParameter(List<HpMasterMemorialCardCategory> pCategories, HpResponseMemorialCard[] pOwnCards)
	{
		s_MEMORIAL_CARDS_CATEGORIES = pCategories;
		s_OWN_MEMORIAL_CARDS = pOwnCards;
	}
	
	public void AddOwnMemorialCards(HpResponseMemorialCard pMemorial)
	{
		// Arrays cannot grow, so the card is appended to a list copy. SetInputParameter must
		// already have set the array.
		List<HpResponseMemorialCard> cards = s_OWN_MEMORIAL_CARDS.ToList();
		cards.Add(pMemorial);
		
		s_OWN_MEMORIAL_CARDS = cards.ToArray();
	}
	
	/* Private Method */
	
	void ErrorCheck()
	{
	}
	
	private void Initialize()
	{
		//Sort categories.
		s_MEMORIAL_CARDS_CATEGORIES.Sort(delegate(HpMasterMemorialCardCategory pA, HpMasterMemorialCardCategory pB)
		{
			// A positive result puts pA after pB, so higher priority comes first. For example,
			// priority 5 against 3 gives -2. Ties put the higher keyId first.
			int order = pB.priority - pA.priority;
			
			//if we have same priority, compare ids.
			if (order == 0) order = (int)pB.keyId - (int)pA.keyId;
			
			return order;
		});
		
		// All categories go in one group; Create builds the grid cells from this count.
		thisScrollGrid.itemNumPerGroup = s_MEMORIAL_CARDS_CATEGORIES.Count;
		thisScrollGrid.Create();
		
		//Grid
		CreateGridLine();
		
		//empty text
		bool isEmptyText = (s_MEMORIAL_CARDS_CATEGORIES.Count <= 0);
		emptyText.SetActive(isEmptyText);
	}
	
	private void CreateGridLine()
	{
		//remove grid
		for(int i = 0; i < horizontalGridContent.childCount; i++)
		{
			// Destroy takes effect at the end of the frame, so childCount stays the same while the
			// loop runs and every old line is removed.
			GameObject.Destroy(horizontalGridContent.GetChild(i).gameObject);
		}
		
		//create grid line
		int lineCount = Mathf.Max((thisScrollGrid.itemNumPerGroup - 1)/thisScrollGrid.lineNum + 1, c_MIN_GRID_LINE);
		
		for(int i = 0; i < verticalGridLines.Length; i++)
		{
			//length
			Vector2 wSize = verticalGridLines[i].sizeDelta;
			// Each vertical line spans the full height of all rows.
			wSize.y = (thisScrollGrid.itemToClone.heightY + thisScrollGrid.spacePerItem) * lineCount;
			verticalGridLines[i].sizeDelta = wSize;
		}
		
		// The template is active while it is cloned so the clones start active; it is hidden again
		// after the loop.
		horizontalGridLine.SetActive(true);
		// One separator between each pair of rows, so lineCount - 1 lines.
		for(int i = 0; i < lineCount - 1; i++)
		{
			RectTransform wGird = HpDef.Create<RectTransform>(horizontalGridLine, horizontalGridContent);
			Vector2 wPosition = wGird.anchoredPosition;
			// Row pitch is item height plus spacing. With height 100 and spacing 20, the first
			// line sits at -120 + 10 = -110, half a gap above the row boundary.
			wPosition.y = -((thisScrollGrid.itemToClone.heightY + thisScrollGrid.spacePerItem) * (i + 1))
				+ thisScrollGrid.spacePerItem * 0.5f;
			
			wGird.anchoredPosition = wPosition;
		}
		horizontalGridLine.SetActive(false);
	}
}
