/*
 * Card list page for one category. The category screen or group screen sets the category id and
 * owned cards in static fields before this page appears. Initialize collects the category's owned
 * cards and marks them released, then adds placeholder entries for unlockable master cards not yet
 * owned. It sorts the list, rebuilds the scroll grid and grid lines, and toggles the empty
 * message. List items get their card by index through SetItem. Owned cards open the card dialog,
 * and locked ones open the release dialog. A successful release adds the card to the owned arrays
 * of all three screens and rebuilds the list.
 */
using UnityEngine;
using System.Linq;
using System;
using System.Collections.Generic;

public class HpScreenMemorialCardList : MonoBehaviour
{
	public static HpScreenMemorialCardList I = null;
	
	private const int c_MIN_GRID_LINE = 3;
	
	//inputParameter
	private static int s_CATEGORY_ID;
	/// <summary>
	/// Starts as the array passed in; a successful release replaces it with a new, longer array.
	/// </summary>
	private static HpResponseMemorialCard[] s_OWN_MEMORIAL_CARDS;
	
	public HpSwitchListItem thisSwitchListItem;	// Link
	public HpScrollGridFast thisScrollGrid;		// Link
	public GameObject emptyText;				// Link
	public Transform horizontalGridContent; 	// Link
	public RectTransform[] verticalGridLines; 	// Link
	public GameObject horizontalGridLine; 		// Link
	
	/// <summary>
	/// Rebuilt by every Initialize; item indexes refer to its sorted order.
	/// </summary>
	private List<HpResponseMemorialCard> mbrCategorizedCards;
	
	void Awake()
	{
		I = this;
	}
	
	void OnDestroy()
	{
		s_CATEGORY_ID = 0;
		s_OWN_MEMORIAL_CARDS = null;
		I = null;
	}
	
	private void Start()
	{
		//ErrorCheck
		ErrorCheck();
		
		//Basic
		Initialize();
		// Runs Initialize again whenever the page switches in, so new static input takes effect.
		thisSwitchListItem.OnSwitchInStart = () => { Initialize(); }; //Load
	}
	
	public static void SetInputParameter(int sCategoryId, HpResponseMemorialCard[] pOwnCards)
	{
		s_CATEGORY_ID = sCategoryId;
		s_OWN_MEMORIAL_CARDS = pOwnCards;
	}
	
	public void SetItem(HpScreenMemorialCardListItem pItem, int sItemIndex)
	{
		// An index outside the list leaves the item's previous card unchanged.
		if(sItemIndex >= 0 && sItemIndex < mbrCategorizedCards.Count)
		{
			(pItem).SetItem(mbrCategorizedCards[sItemIndex]);
		}
	}

	public void DisplayMemorial(int sItemIndex)
	{
		// The index comes from the cell's own itemIndex.
		HpDialogMemorialCard.SetInputParameter(mbrCategorizedCards[sItemIndex]);
        HpUIManager.ReqDialog(HpDef.eDIALOGPATHTYPE.MEMORIAL_CARD);
	}

	public void DisplayMemorialReleaseDialog(int sItemIndex)
	{
		HpResponseMemorialCard pMemorialCard = mbrCategorizedCards[sItemIndex];
		
		HpDialogReleaseMemorial.SetMemorialToRelease(pMemorialCard);
		// The success callback is registered before the dialog is requested.
		HpDialogReleaseMemorial.SetMemorialReleaseSucceededCallback(
			new Action<HpResponseMemorialCard>(OnMemorialReleaseSucceeded));
		
		HpUIManager.ReqDialog(HpDef.eDIALOGPATHTYPE.RELEASE_MEMORIAL);
    }

	private void Initialize()
	{
		//Data Setting
		mbrCategorizedCards = new List<HpResponseMemorialCard>();
		
		// Get unlocked memories.
		for(int i = 0; i < s_OWN_MEMORIAL_CARDS.Length; i++)
		{
			HpResponseMemorialCard card = s_OWN_MEMORIAL_CARDS[i];
			HpMasterMemorialCard master = card.GetMasterMemorialCard();
			if(master.categoryId == s_CATEGORY_ID)
			{
				// Sets released on the shared card object itself, not on a copy.
				card.released = true;
				mbrCategorizedCards.Add(card);
			}
		}
		
		// Find unreleased unlockable memories.
		var unreleasedUnlockable = HpMasterManager.GetMasterData<HpMasterMemorialCard>().Values
			.Where(pMaster => (pMaster.categoryId == s_CATEGORY_ID) && (pMaster.IsUnlockable()));
		
		foreach(var master in unreleasedUnlockable)
		{
			// Matches the response id against the master keyId to skip cards already owned.
			if(mbrCategorizedCards.Any(pCard => pCard.id == master.keyId))
			{
				continue; // Already unlocked, skip adding it in list.
			}
			
			// Add locked unlockable memories.
			mbrCategorizedCards.Add(new HpResponseMemorialCard { id = (int)master.keyId });
		}

		//Setting Datas
		mbrCategorizedCards.Sort(delegate(HpResponseMemorialCard pA, HpResponseMemorialCard pB)
		{
			var masterA = pA.GetMasterMemorialCard();
			var masterB = pB.GetMasterMemorialCard();
			
			// Same order as the category screen: higher priority first, then higher keyId on ties.
			int order = masterB.priority - masterA.priority;
			
			//if we have same priority, compare ids.
			if(order == 0)
			{
				order = (int)masterB.keyId - (int)masterA.keyId;
			}
			
			return order;
		});
		
		thisScrollGrid.itemNumPerGroup = mbrCategorizedCards.Count;
		thisScrollGrid.Create();
		
		//Grid
		CreateGridLine();

		//empty text
		bool isEmptyText = (mbrCategorizedCards.Count <= 0);
		emptyText.SetActive(isEmptyText);
	}
	
	private void CreateGridLine()
	{
		//remove grid
		for(int i = 0; i < horizontalGridContent.childCount; i++)
		{
			GameObject.Destroy(horizontalGridContent.GetChild(i).gameObject);
		}
		
		//create grid line
		int lineCount = Mathf.Max((thisScrollGrid.itemNumPerGroup - 1)/thisScrollGrid.lineNum + 1, c_MIN_GRID_LINE);
		
		for(int i = 0; i < verticalGridLines.Length; i++)
		{
			//length
			Vector2 wSize = verticalGridLines[i].sizeDelta;
			wSize.y = (thisScrollGrid.itemToClone.heightY + thisScrollGrid.spacePerItem) * lineCount;
			verticalGridLines[i].sizeDelta = wSize;
		}
		
		horizontalGridLine.SetActive(true);
		for(int i = 0; i < lineCount - 1; i++)
		{
			RectTransform wGird = HpDef.Create<RectTransform>(horizontalGridLine, horizontalGridContent);
			Vector2 wPosition = wGird.anchoredPosition;
			wPosition.y = -((thisScrollGrid.itemToClone.heightY + thisScrollGrid.spacePerItem) * (i + 1))
				+ thisScrollGrid.spacePerItem * 0.5f;
			
			wGird.anchoredPosition = wPosition;
		}
		horizontalGridLine.SetActive(false);
	}
	
	private void OnMemorialReleaseSucceeded(HpResponseMemorialCard pMemorialCard)
	{
		List<HpResponseMemorialCard> cards = s_OWN_MEMORIAL_CARDS.ToList();
		// Marked released before the card is stored, so the rebuilt cell shows it unlocked.
		pMemorialCard.released = true;
		cards.Add(pMemorialCard);

		s_OWN_MEMORIAL_CARDS = cards.ToArray();
		
		HpScreenMemorialCardGroup.I.AddOwnMemorialCards(pMemorialCard);
		HpScreenMemorialCardCategory.I.AddOwnMemorialCards(pMemorialCard);
		
		// On rebuild the new card is found among owned cards, so its placeholder is skipped.
		Initialize();
	}
	
	/* Private Method */
	void ErrorCheck()
	{
	}
}
