/*
 * Shows the player's owned cards in a scrolling list and lets them pick up to five for an outwork,
 * then sends the picks to the server and moves to the outwork start screen. SetResponseData must
 * store the target outwork and the characters already out on other outworks before Start runs
 * Init, because Init reads that outwork at once. Init builds one dataset per owned card, then
 * filters, sorts and numbers them into the displayed list, which the scroll list reads back row by
 * row through SetItem. ClickItem keeps the ordered selection, the badge numbers, the graying of
 * same-character cards and the condition count in step, and the sort dialog's decide callback
 * rebuilds the list.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System;
using System.Collections.Generic;
using System.Linq;

// Character select list.
public class HpScreenOutworkIdolSelectList : MonoBehaviour
{
	#region Class, Enum, Struct

	/// <summary>
	/// Sort keys; the chosen value is kept as an int in HpParamCache.s_OUTWORK_SORT and read by
	/// SortingScrollList and SetSortCondition.
	/// </summary>
	public enum eSORT
	{
		ALL				= 0,
		VOCAL			= 1,
		DANCE			= 2,
		VISUAL			= 3,
		RARITY			= 4,
		LEVEL			= 5,
		TRUST			= 6,
		DATE			= 7,
		IDOL_ID			= 8,
	}

	/// <summary>
	/// Bit flags with two groups: element bits (PHYSICAL, INTELLIGENCE, MENTAL) and rarity bits.
	/// FilteringScrollList ORs bits inside one group and ANDs the groups, and the ALL bit turns off
	/// both groups.
	/// </summary>
	public enum eTYPE_FILTER
	{
		ALL				= 1 << 0,
		PHYSICAL		= 1 << 1,
		INTELLIGENCE	= 1 << 2,
		MENTAL			= 1 << 3,

		RARITY_SSR		= 1 << 4,
		RARITY_SR		= 1 << 5,
		RARITY_R		= 1 << 6,
		RARITY_N		= 1 << 7,
	}

	/// <summary>
	/// Unit bit flags; FilteringScrollList matches a unit by the base-2 logarithm of its bit, so
	/// JUPITER (1 &lt;&lt; 1) matches unit 1.
	/// </summary>
	enum eUNIT_FILTER
	{
		UNIT_ALL		= 1 << 0,
		JUPITER			= 1 << 1,
		DRAMATICSTARS	= 1 << 2,
		ALTESSIMO		= 1 << 3,

		BEIT			= 1 << 4,
		W				= 1 << 5,
		FRAME			= 1 << 6,
		SAI				= 1 << 7,

		HIGHJOKER		= 1 << 8,
		SHINSOKUIKKON	= 1 << 9,
		CAFEPARADE		= 1 << 10,
		MOFUMOFUEN		= 1 << 11,

		SEM				= 1 << 12,
		THEKOGADO		= 1 << 13,
		FLAGS			= 1 << 14,
		LEGENDERS		= 1 << 15,
	}

	#endregion



	#region Constant

	/// <summary>
	/// Size of the pool of datasets tracked as bound to visible rows in SetItem.
	/// </summary>
	const int c_sITEM_POOLING_NUM = 20;
	/// <summary>
	/// Most cards one outwork may take; ClickItem refuses new picks at this count.
	/// </summary>
	const int c_sMAX_OUTWORK_IDOL_COUNT = 5;
	/// <summary>
	/// Condition texts this long or longer scroll in the ticker instead of standing still.
	/// </summary>
	const int c_sMAX_CONDITION_TEXT_LENGTH = 30;

	/// <summary>
	/// Localization keys for the sort label, looked up by SetSortCondition.
	/// </summary>
	static readonly Dictionary<eSORT, string> c_pSortCodeDic = new Dictionary<eSORT, string>()
	{
		{ eSORT.ALL, "deckedit/sort_all_status" },
		{ eSORT.VOCAL, "deckedit/sort_vocal" },
		{ eSORT.DANCE, "deckedit/sort_dance" },
		{ eSORT.VISUAL, "deckedit/sort_visual" },
		{ eSORT.RARITY, "deckedit/sort_rarity" },
		{ eSORT.LEVEL, "deckedit/sort_level" },
		{ eSORT.TRUST, "deckedit/sort_trust" },
		{ eSORT.DATE, "deckedit/sort_obtain" },
		{ eSORT.IDOL_ID, "deckedit/sort_idol" },
	};

	#endregion


	/// <summary>
	/// Single live instance, set in Awake and cleared in OnDestroy.
	/// </summary>
	public static HpScreenOutworkIdolSelectList I = null;

	[SerializeField]	HpScrollList			scrollList				= null;
	[SerializeField] 	HpButton				buttonSort				= null;
	[SerializeField] 	HpButton				buttonDeside			= null;

	[SerializeField]    Text					textSort				= null;
	[SerializeField]    HpTicker				tickerCondition			= null;
	[SerializeField]    Text					textCondition			= null;

	[SerializeField] 	Text					textLimitCardCount		= null;
	[SerializeField] 	Text					textCurrentCardCount	= null;

	[SerializeField]	Transform				headerParent			= null;
	/// <summary>
	/// Its switch-in callback re-runs Init so each return to this screen starts from a fresh
	/// selection.
	/// </summary>
	[SerializeField] 	HpSwitchListItem		mbrSwitchListItem		= null;
	/// <summary>
	/// Hidden when the outwork's conditionCount is -1.
	/// </summary>
	[SerializeField] 	GameObject				targetIdolGameObject	= null;

	// user selected cardIds.
	List<int>								mbrSelectedCardIds					= new List<int>();

	// already running characterIds.
	List<int>								mbrRunningCharacterIds				= new List<int>();

	// IdolDataSets for all.
	List<HpOutworkIdolDataSet>				mbrOutworkIdolDataSetsAll			= new List<HpOutworkIdolDataSet>();

	// IdolDataSets for current displayed.
	List<HpOutworkIdolDataSet>				mbrOutworkIdolDataSetsDisp			= new List<HpOutworkIdolDataSet>();

	// user selected CharacterId dataset of HpOutworkIdolDataSet.
	List<HpOutworkIdolDataSet>				mbrSelectedSameCharacterDataSets	= new List<HpOutworkIdolDataSet>();

	// user clicked dataset (pool)
	List<HpOutworkIdolDataSet>				mbrCurrentItemDataSets				= new List<HpOutworkIdolDataSet>();

	// user selected condition count.
	int										mbrCurrentConditionCount			= 0;

	// target outwork data.
	HpMasterOutwork							mbrTargetOutwork;

	void Awake()
	{
		// Registered in Awake so it is in place before any Start runs.
		I = this;
	}

	// Use this for initialization
	void Start()
	{
		ErrorCheck();

		// Both handlers go in before Init so the buttons work as soon as the list is built.
		buttonSort.OnClickUp( CbSort );
		buttonDeside.OnClickUp( CbDeside );

		// Init runs again on every switch-in, dropping the current selection.
		mbrSwitchListItem.OnSwitchInStart = () =>
		{
			Init();
		};

		Init();
	}
	
	void OnDestroy()
	{
		I = null;
	}

	// set list item dataset.
	public void SetItem( int sIndex, HpScreenOutworkIdolSelectListItem pItem, bool isReuse = false )
	{
		// Negative row indexes from the scroll list are ignored.
		if(sIndex < 0)
		{
			return;
		}

		// last item.
		if( sIndex >= mbrOutworkIdolDataSetsDisp.Count )
		{
			// Rows past the end of the displayed list are hidden, not bound.
			pItem.gameObject.SetActive( false );

			// With a full pool, the entries with the lowest index are dropped and the entry with
			// the highest index is appended again.
			if( mbrCurrentItemDataSets.Count == c_sITEM_POOLING_NUM )
			{
				int sMax = mbrCurrentItemDataSets.Max( pDataSet => pDataSet.GetIndex() );
				int sMin = mbrCurrentItemDataSets.Min( pDataSet => pDataSet.GetIndex() );

				mbrCurrentItemDataSets.RemoveAll( pDataSet => pDataSet.GetIndex() == sMin );
				mbrCurrentItemDataSets.Add( mbrCurrentItemDataSets.Find( pDataSet => pDataSet.GetIndex() == sMax ) );
			}

			return;
		}

		if( !pItem.gameObject.activeSelf )
		{
			pItem.gameObject.SetActive( true );
		}

		// sIndex is the row number, so it matches the index SetIndex stored on this dataset.
		HpOutworkIdolDataSet pSet = mbrOutworkIdolDataSetsDisp[sIndex];

		// this object reuse.
		if( !pSet.IsBindComponents( pItem ) )
		{
			// Binds this row to the dataset so later SetSelected, SetGray and SetBadge calls on
			// the dataset reach it.
			pSet.AddBindComponent( pItem );
		}

		// reset item state.
		pItem.ResetBadge();

		// register dataset.
		pItem.SetUserCard( pSet.pUserCard );

		// toggle element.
		pSet.SetSelected( pSet.IsSelected() );

		// already running.
		bool isRunning = mbrRunningCharacterIds.Contains( pSet.GetCharacterID() );
		{
			// running character image show end set.
			pItem.SetRunning( isRunning );
		}

		// set same characterId setting.
		bool isInclude = mbrSelectedSameCharacterDataSets.Contains( pSet );
		// only selected element, other characterIds is gray.
		if( pSet.IsSelected() || isRunning || isInclude )
		{
			// Gray marks a card that can't be picked now: already picked, its character out on
			// another outwork, or another card of the same character picked.
			pSet.SetGray();
		}
		else
		{
			// White only when none of the three gray causes holds.
			pSet.SetWhite();
		}

		// Text Show or hide set.
		pItem.SetText( !( pSet.IsSelected() || isRunning ) );

		// badge set.
		pSet.SetBadge( pSet.IsSelected(), pSet.GetPositionNumber() );

		// add clicked element to list.
		bool isContains = mbrCurrentItemDataSets.Contains(pSet);
		// Below the pool size the dataset is simply added once.
		if( mbrCurrentItemDataSets.Count != c_sITEM_POOLING_NUM)
		{
			if( !isContains )
			{
				mbrCurrentItemDataSets.Add( pSet );
			}
		}
		else
		{
			// A full pool works as a window over row indexes; the far end is evicted by comparing
			// the new row with the window's bounds.
			int sMax = mbrCurrentItemDataSets.Max( pDataSet => pDataSet.GetIndex() );
			int sMin = mbrCurrentItemDataSets.Min( pDataSet => pDataSet.GetIndex() );

			int sCurrentIndex = pSet.GetIndex();

			// scroll down?
			if( sCurrentIndex > sMax )
			{
				// Row below the window: the lowest index is evicted. With a pool holding rows 0 to
				// 19, binding row 20 drops row 0.
				mbrCurrentItemDataSets.RemoveAll( pDataSet => pDataSet.GetIndex() == sMin );

				if( !isContains )
				{
					mbrCurrentItemDataSets.Add( pSet );
				}
			}
			// scroll up?
			else
			{
				// Any row not above the window is taken as scrolling up, so the highest index is
				// evicted.
				mbrCurrentItemDataSets.RemoveAll( pDataSet => pDataSet.GetIndex() == sMax );

				if( !isContains )
				{
					mbrCurrentItemDataSets.Add( pSet );
				}
			}
		}
	}

	// user clicked character Item.
	public void ClickItem( HpScreenOutworkIdolSelectListItem pItem )
	{
		// user clicked cardId.
		int pItemCardId = pItem.GetUserCard().cardId;

		// find dataset from displayed list.
		var pCurrentIdolDataSetPair = mbrOutworkIdolDataSetsDisp.Select( ( pDataSet, sIndex ) => new
		{
			pDataSet,
			sIndex
		} ).FirstOrDefault( pSet => pSet.pDataSet.pUserCard != null && pSet.pDataSet.pUserCard .cardId== pItemCardId );

		// Relies on the clicked card being in the displayed list.
		var pSelectDataSet = pCurrentIdolDataSetPair.pDataSet;

		// characterId.
		int sCharacterId = pSelectDataSet.GetCharacterID();

		// character already selected.
		if( mbrSelectedSameCharacterDataSets.Contains( pSelectDataSet ) )
		{
			// Another card of this character is already picked, so this one can't be.
			return;
		}

		// character already running.
		if( mbrRunningCharacterIds.Contains( sCharacterId ) )
		{
			// Characters out on another outwork can't be picked.
			return;
		}

		// other cards of the same character.
		var pUserCasinoIdolDataSet = mbrOutworkIdolDataSetsAll.Where( pDataSet => pDataSet.GetCharacterID() == sCharacterId
		                                                             && !( pDataSet.GetUserCardID() == pItem.GetUserCard().id ) );

		// this dataset if selected state.
		if( pSelectDataSet.IsSelected() )
		{
            // The card's position in the ordered selection is the badge number being freed; the
            // first pick is 0.
            int sCurrentIndex = mbrSelectedCardIds
                .Select( ( pCardId, sIndex ) => new { pCardId, sIndex } )
                .FirstOrDefault( pSet => pSet.pCardId == pItem.GetUserCard().cardId ).sIndex;

            // element select false.
			pSelectDataSet.SetSelected( false );

			// badge set.
			pSelectDataSet.SetBadge( false, sCurrentIndex );

			// white set.
			pSelectDataSet.SetWhite();

			// text Show or hide set.
			pSelectDataSet.SetText( true );

			// remove selected cardId list.
			mbrSelectedCardIds.RemoveAll( pCardId => pCardId == pItemCardId );

			// Only cards that meet the outwork's condition count toward it, so only they take one
			// off the counter.
			if( mbrTargetOutwork.CheckCondition( pSelectDataSet.pUserCard ) )
			{
                // current condition count.
                textCurrentCardCount.text = ( --mbrCurrentConditionCount ).ToString();
			}

			// is meet condition / is out of selected minimum.
			if( mbrCurrentConditionCount < mbrTargetOutwork.conditionCount
				|| mbrSelectedCardIds.Count == 0 )
			{
				// deside button ineffective.
				buttonDeside.SwitchToggle( false );
			}

			// check clicked dataset selected order.
			for (int sIndex = 0; sIndex < mbrOutworkIdolDataSetsAll.Count; ++sIndex)
			{
				// Every later pick moves one place down. Picks A, B, C at 0, 1, 2: removing B (1)
				// leaves C at 2, so C becomes 1.
				HpOutworkIdolDataSet pDataSet = mbrOutworkIdolDataSetsAll[sIndex];

				// get dataset selected order.
				int sPositionNumber = pDataSet.GetPositionNumber();

				// check dataset selected order.
				if (sPositionNumber <= sCurrentIndex)
				{
					// Picks at or before the freed place keep their number; the removed card's own
					// number is the freed place, so it is skipped too.
					continue;
				}

				// Rows in the bound pool get a new visible badge; others only have their stored
				// number changed, and SetItem shows it when they are bound.
				if( mbrCurrentItemDataSets.Contains(pDataSet) )
				{
					pDataSet.SetBadge(false, sPositionNumber);
					// The old badge is cleared first, then the one place lower is shown.
					pDataSet.SetBadge(true, sPositionNumber - 1);
				}
				else
				{
					// Off-screen datasets keep the new number until SetItem draws their badge.
					pDataSet.SetPositionNumber(sPositionNumber - 1);
				}
			}

			// user selected same characterId dataset.
			foreach (HpOutworkIdolDataSet pSameCharacterDataSet in pUserCasinoIdolDataSet)
			{
				// already show this index.
				if( mbrCurrentItemDataSets.Contains( pSameCharacterDataSet ) )
				{
					// Other cards of this character can be picked again; only bound rows are
					// redrawn, the rest turn white in SetItem.
					pSameCharacterDataSet.SetWhite();
				}

				// The query is evaluated here against the full list, so all cards of this
				// character lose the block.
				mbrSelectedSameCharacterDataSets.RemoveAll( pSelectedIdolDataSet => pSelectedIdolDataSet == pSameCharacterDataSet );
			}

			// Deselection ends here, so it stays possible at the five-card cap checked below.
			return;
		}

		// is selected idol maximum?
		if( mbrSelectedCardIds.Count >= c_sMAX_OUTWORK_IDOL_COUNT )
		{
			// No new picks past the cap; deselecting is still allowed above.
			return;
		}

		// user selected same characterId dataset.
		foreach (HpOutworkIdolDataSet pSameCharacterDataSet in pUserCasinoIdolDataSet)
		{
			// already show this index.
			if( mbrCurrentItemDataSets.Contains( pSameCharacterDataSet ) )
			{
				// All other cards of this character are blocked; off-screen ones are grayed in
				// SetItem via the list below.
				pSameCharacterDataSet.SetGray();
			}

			// This list is what SetItem and the early return above read to block the character.
			mbrSelectedSameCharacterDataSets.Add( pSameCharacterDataSet );
		}

		// element select true.
		pSelectDataSet.SetSelected( true );

		// set badge.
		pSelectDataSet.SetBadge( true, mbrSelectedCardIds.Count );

		// gray set.
		pSelectDataSet.SetGray();

		// text Show or hide set.
		pSelectDataSet.SetText( false );

		// add selected cardId list.
		mbrSelectedCardIds.Add( pItemCardId );

		// The badge number taken above is the count before the add, so picks are numbered 0 to 4
		// in order.
		if( mbrTargetOutwork.CheckCondition( pSelectDataSet.pUserCard ) )
		{
            // current condition count.
            textCurrentCardCount.text = ( ++mbrCurrentConditionCount ).ToString();
		}

		// is show status meet condition.
		if( mbrCurrentConditionCount >= mbrTargetOutwork.conditionCount )
		{
			// deside button able.
			buttonDeside.SwitchToggle( true );
		}
	}

	// user holded character Item.
	public void HoldItem( HpFaceIcon pFaceIcon )
	{
		// hold user cards is not found.
		HpUserCard pUserCard = pFaceIcon.GetUserCard();
		// Nothing to show for an icon without a card.
		if( pUserCard == null )
		{
			return;
		}

		ReqDialogIdolDetail( pFaceIcon );
	}

	// NO:008 set dialog info.
	public void SetResponseData( HpMasterOutwork pTargetOutwork, HpScreenOutworkRunning[] pRunningOutworks, Action cbFinished = null )
	{
		// Must run before Start, since Init reads this outwork's condition text and count.
		mbrTargetOutwork = pTargetOutwork;

		// current user cards.
		List<HpUserCard> pCurrentUserCards = HpUserData.GetUserCards().cards;

		// cardIds of running outwork.
		IEnumerable<int> pRunningCardIds = pRunningOutworks.Where( x => x != null ).SelectMany( pRunningOutwork => pRunningOutwork.response.cardIds );

		// set characterIds of running idols. 
		for (int sIndex = 0; sIndex < pCurrentUserCards.Count; ++sIndex)
		{
			// The running card ids are re-read from the running outworks on each Contains; null
			// entries in the array are skipped.
			if( pRunningCardIds.Contains( pCurrentUserCards[sIndex].cardId ) )
			{
				// Stored by character, so every card of a running character is blocked, not only
				// the running card. Init doesn't clear this list.
				mbrRunningCharacterIds.Add( pCurrentUserCards[sIndex].GetUserCharacter().characterId );
			}
		}

		if( cbFinished != null )
		{
			// Lets the caller continue once the data is stored.
			cbFinished();
		}
	}

	// sort button clicked
	void CbSort()
	{
		// sort dialog show
		HpUIManager.ReqDialog( HpDef.eDIALOGPATHTYPE.OUTWORK_IDOL_LIST_SORT );

		// set click event.
		if( HpDialogOutworkIdolListSort.I != null )
		{
			// The dialog instance is read right after the request; if it isn't there yet, no
			// decide callback is set.
			HpDialogOutworkIdolListSort.I.SetOnDecideClicked( () =>
			{
				// filtering scroll list.
				FilteringScrollList();

				// sort scroll list.
				SortingScrollList();

				// show current condition text.
				SetSortCondition();

				// clear pool components.
				for (int sIndex = 0; sIndex < mbrOutworkIdolDataSetsAll.Count; ++sIndex)
				{
					// Every dataset is unbound from its old rows before the list is rebuilt from
					// row 0.
					mbrOutworkIdolDataSetsAll[sIndex].ClearBindComponents();
				}

				// clear currentdataset pool.
				mbrCurrentItemDataSets.Clear();

				// set index.
				SetIndex();

				// scroll list update.
				scrollList.itemNumPerGroup = mbrOutworkIdolDataSetsDisp.Count;
				// One group holding every displayed dataset; Create rebinds rows through SetItem.
				scrollList.Create( 0 );

				// scroll reset.
				scrollList.theScrollRect.horizontalNormalizedPosition = 0f;
			} );
		}
	}

	// deside button clicked
	void CbDeside()
	{
		// outwork selected cardIds and outworkId.
		HpRequestOutworkStart pReq = new HpRequestOutworkStart();
		// The server gets the outwork key and card ids in the order the player picked them.
		pReq.outworkId = (int)mbrTargetOutwork.keyId;
		pReq.cardIds = mbrSelectedCardIds.ToArray();

		// Removes locally saved data keyed by this outwork's number before starting it.
		HpServiceLocator.GetOrCreateInstance().pLocalDataService.DeleteUserClass(string.Format("OUTWORK{0}_MAGNETS_TRANSFORM", mbrTargetOutwork.no));

		// dialog will disapair after io. 
		HpLoadingManager.ShowLoading( HpLoadingManager.eLOADTYPE.DIALOG );

		// NO:006 io start.
		HpAPIManager.ReqAPI<HpResponseOutworkStart>( HpAPIDef.eAPITYPE.OUTWORK_START_POST, pRes =>
		{
			// stop loading.
			HpLoadingManager.HideLoading( HpLoadingManager.eLOADTYPE.DIALOG );

			// regist selected cards in selected order.
			HpUserCard[] pSelectedUserCards = pReq.cardIds.Select( sCardId => HpUserData.GetUserCards().SearchCardFromCardId( sCardId ) ).ToArray();

			// convert output parameter.
			HpScreenOutworkStart.SetInputParameter( pSelectedUserCards );

			// screen change.
			HpUIManager.ReqScreen( HpDef.eSCREENPATHTYPE.OUTWORK_START, HpLoadingManager.eLOADTYPE.SCREEN_SHORT );
		}
		, pReq
		, pError => OnRequestFailed(pError)
		);
	}

	/// <summary>
	/// Called when [request failed].
	/// </summary>
	/// <param name="pError">The p error.</param>
	public bool OnRequestFailed(HpAPIError pError)
	{
		// Only FORCE_RELOAD_SCREEN is handled here: a message with an empty title, then the
		// outwork screen reloads once it closes.
		if (pError.action == "FORCE_RELOAD_SCREEN")
		{
			HpDialogMessageWindow.SetTexts("", pError.message);
			HpDialogMessageWindow.SetOnPopDownEnd(() => {
				// Reloading the outwork screen drops this selection.
				HpUIManager.ReqScreen(HpDef.eSCREENPATHTYPE.OUTWORK, HpLoadingManager.eLOADTYPE.SCREEN_SHORT);
			});
			HpUIManager.ReqDialog(HpDef.eDIALOGPATHTYPE.MESSAGE_WINDOW_SS);

			// True tells the caller this error was handled.
			return true;
		}

		// Any other action returns false.
		return false;
	}

	// initialize by scene start.
	void Init()
	{
		// clear datasets.
		mbrOutworkIdolDataSetsAll.Clear();
		// Every selection list is emptied so nothing from the last visit stays picked.
		mbrOutworkIdolDataSetsDisp.Clear();
		mbrSelectedSameCharacterDataSets.Clear();
		mbrCurrentItemDataSets.Clear();
		mbrSelectedCardIds.Clear();

		// select card reset.
		mbrCurrentConditionCount = 0;
		// The counter starts at 0 and the decide button starts off.
		textCurrentCardCount.text = mbrCurrentConditionCount.ToString();

		// deside button ineffective.
		buttonDeside.SwitchToggle( false );

		// set param.
		HpParamCache.s_OUTWORK_FILTER = (int)eTYPE_FILTER.ALL;
		// Filters reset to show everything: the ALL bits turn off both type groups and the unit
		// group.
		HpParamCache.s_OUTWORK_UNIT_FILTER = (int)eUNIT_FILTER.UNIT_ALL;

		// Default is rarity with order 1, which SortingScrollList reads as descending.
		HpParamCache.s_OUTWORK_SORT = (int)eSORT.RARITY;
		HpParamCache.s_OUTWORK_ORDER = 1;

		// condition text set.
		textCondition.text = mbrTargetOutwork.conditionText;
		// Text starts at its origin so a previous ticker scroll doesn't carry over.
		textCondition.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;

		// if text maximum then text ticker enabled.
		if( mbrTargetOutwork.conditionText.Length >= c_sMAX_CONDITION_TEXT_LENGTH )
		{
			// At 30 or more characters the condition text moves; shorter text stays still.
			tickerCondition.SetTickerMode( HpTicker.eTickerMode.Moving, false );
		}
		else
		{
			tickerCondition.SetTickerMode( HpTicker.eTickerMode.Still, false );
		}

		// condition count text set.
		textLimitCardCount.text = mbrTargetOutwork.conditionCount.ToString();

		// when conditionCount is -1(include target idol case), target idol disabled.
		bool isTargetIdolEnabled = mbrTargetOutwork.conditionCount != -1;

		// target idol set activeself when conditionCount is not -1.
		targetIdolGameObject.gameObject.SetActive( isTargetIdolEnabled );

		// clear pool components.
		for (int sIndex = 0; sIndex < mbrOutworkIdolDataSetsAll.Count; ++sIndex)
		{
			mbrOutworkIdolDataSetsAll[sIndex].ClearBindComponents();
		}

		// set idols data.
		SetIdolDataSets();

		// filtering scroll list.
		FilteringScrollList();

		// sort scroll list.
		SortingScrollList();

		// set current condition text.
		SetSortCondition();

		// set index.
		SetIndex();

		// set scroll list.
		scrollList.itemNumPerGroup = mbrOutworkIdolDataSetsDisp.Count;
		// Rows are bound through SetItem, which expects SetIndex to have numbered the displayed
		// list first.
		scrollList.Create( 0 );
	}

	// filtering scroll list.
	void FilteringScrollList()
	{
		// Both masks come from the shared param cache, which the sort dialog and Init write.
		var pTypeFilter = (eTYPE_FILTER)HpParamCache.s_OUTWORK_FILTER;
		var pUnitFilter = (eUNIT_FILTER)HpParamCache.s_OUTWORK_UNIT_FILTER;

		// filtering exist datasets.
		List<HpOutworkIdolDataSet> pDisplayDataSets = new List<HpOutworkIdolDataSet>(mbrOutworkIdolDataSetsAll);

		// element filtering.
		// condition filtering.
		List<Func<HpOutworkIdolDataSet, bool>> pFilters = new List<Func<HpOutworkIdolDataSet, bool>>();

		// With the ALL bit set, element and rarity filters are skipped.
		if( ( pTypeFilter & eTYPE_FILTER.ALL ) != eTYPE_FILTER.ALL )
		{
			if( ( pTypeFilter & eTYPE_FILTER.PHYSICAL ) == eTYPE_FILTER.PHYSICAL )
			{
				// Element mapping is PHYSICAL 0, MENTAL 1, INTELLIGENCE 2, so the flag order and
				// element values differ.
				pFilters.Add( pIdol => pIdol.GetElement() == 0 );
			}

			if( ( pTypeFilter & eTYPE_FILTER.MENTAL ) == eTYPE_FILTER.MENTAL )
			{
				pFilters.Add( pIdol => pIdol.GetElement() == 1 );
			}

			if( ( pTypeFilter & eTYPE_FILTER.INTELLIGENCE ) == eTYPE_FILTER.INTELLIGENCE )
			{
				pFilters.Add( pIdol => pIdol.GetElement() == 2 );
			}

			if( pFilters.Count > 0)
			{
				// A card passes if it matches any chosen element; no chosen element leaves the
				// list unchanged.
				pDisplayDataSets = pDisplayDataSets.Where(pIdol => pFilters.Any(pCond => pCond(pIdol))).ToList();
			}

			// Clearing keeps element tests out of the rarity pass.
			pFilters.Clear();

			if( ( pTypeFilter & eTYPE_FILTER.RARITY_SSR ) == eTYPE_FILTER.RARITY_SSR )
			{
				// Rarity mapping is SSR 3, SR 2, R 1, N 0.
				pFilters.Add( pIdol => pIdol.GetRarity() == 3 );
			}

			if( ( pTypeFilter & eTYPE_FILTER.RARITY_SR ) == eTYPE_FILTER.RARITY_SR )
			{
				pFilters.Add( pIdol => pIdol.GetRarity() == 2 );
			}

			if( ( pTypeFilter & eTYPE_FILTER.RARITY_R ) == eTYPE_FILTER.RARITY_R )
			{
				pFilters.Add( pIdol => pIdol.GetRarity() == 1 );
			}

			if( ( pTypeFilter & eTYPE_FILTER.RARITY_N ) == eTYPE_FILTER.RARITY_N )
			{
				pFilters.Add( pIdol => pIdol.GetRarity() == 0 );
			}

			if( pFilters.Count > 0)
			{
				// Applied to the element result, so a card must pass both groups: PHYSICAL plus
				// SSR keeps only physical SSR cards.
				pDisplayDataSets = pDisplayDataSets.Where(pIdol => pFilters.Any(pCond => pCond(pIdol))).ToList();
			}
		}

		// unit type filtering.
		if( ( pUnitFilter & eUNIT_FILTER.UNIT_ALL ) != eUNIT_FILTER.UNIT_ALL )
		{
			// The unit pass is ANDed with the type result in the same way.
			pFilters.Clear();

			if( ( pUnitFilter & eUNIT_FILTER.JUPITER ) == eUNIT_FILTER.JUPITER )
			{
                // (int)Mathf.Log(2f, 2f) is 1, the bit position of JUPITER; each later test uses
                // the next power of two.
                pFilters.Add(pIdol => pIdol.GetUnit() == (int)Mathf.Log(2f, 2f));
            }

            if ( ( pUnitFilter & eUNIT_FILTER.DRAMATICSTARS ) == eUNIT_FILTER.DRAMATICSTARS )
			{
                pFilters.Add(pIdol => pIdol.GetUnit() == (int)Mathf.Log(4f, 2f));
            }

            if ( ( pUnitFilter & eUNIT_FILTER.ALTESSIMO ) == eUNIT_FILTER.ALTESSIMO )
			{
                pFilters.Add(pIdol => pIdol.GetUnit() == (int)Mathf.Log(8f, 2f));
            }

            if ( ( pUnitFilter & eUNIT_FILTER.BEIT ) == eUNIT_FILTER.BEIT )
			{
                pFilters.Add(pIdol => pIdol.GetUnit() == (int)Mathf.Log(16f, 2f));
            }

            if ( ( pUnitFilter & eUNIT_FILTER.W ) == eUNIT_FILTER.W )
			{
                pFilters.Add(pIdol => pIdol.GetUnit() == (int)Mathf.Log(32f, 2f));
            }

            if ( ( pUnitFilter & eUNIT_FILTER.FRAME ) == eUNIT_FILTER.FRAME )
			{
                pFilters.Add(pIdol => pIdol.GetUnit() == (int)Mathf.Log(64f, 2f));
            }

            if ( ( pUnitFilter & eUNIT_FILTER.SAI ) == eUNIT_FILTER.SAI )
			{
                pFilters.Add(pIdol => pIdol.GetUnit() == (int)Mathf.Log(128f, 2f));
            }

            if ( ( pUnitFilter & eUNIT_FILTER.HIGHJOKER ) == eUNIT_FILTER.HIGHJOKER )
			{
                pFilters.Add(pIdol => pIdol.GetUnit() == (int)Mathf.Log(256f, 2f));
            }

            if ( ( pUnitFilter & eUNIT_FILTER.SHINSOKUIKKON ) == eUNIT_FILTER.SHINSOKUIKKON )
			{
                pFilters.Add(pIdol => pIdol.GetUnit() == (int)Mathf.Log(512f, 2f));
            }

            if ( ( pUnitFilter & eUNIT_FILTER.CAFEPARADE ) == eUNIT_FILTER.CAFEPARADE )
			{
                pFilters.Add(pIdol => pIdol.GetUnit() == (int)Mathf.Log(1024f, 2f));
            }

            if ( ( pUnitFilter & eUNIT_FILTER.MOFUMOFUEN ) == eUNIT_FILTER.MOFUMOFUEN )
			{
                pFilters.Add(pIdol => pIdol.GetUnit() == (int)Mathf.Log(2048f, 2f));
            }

            if ( ( pUnitFilter & eUNIT_FILTER.SEM ) == eUNIT_FILTER.SEM )
			{
                pFilters.Add(pIdol => pIdol.GetUnit() == (int)Mathf.Log(4096f, 2f));
            }

            if ( ( pUnitFilter & eUNIT_FILTER.THEKOGADO ) == eUNIT_FILTER.THEKOGADO )
			{
                pFilters.Add(pIdol => pIdol.GetUnit() == (int)Mathf.Log(8192f, 2f));
            }

            if ( ( pUnitFilter & eUNIT_FILTER.FLAGS ) == eUNIT_FILTER.FLAGS )
			{
                pFilters.Add(pIdol => pIdol.GetUnit() == (int)Mathf.Log(16384f, 2f));
            }

            if ( ( pUnitFilter & eUNIT_FILTER.LEGENDERS ) == eUNIT_FILTER.LEGENDERS )
			{
                pFilters.Add(pIdol => pIdol.GetUnit() == (int)Mathf.Log(32768f, 2f));
            }

            if ( pFilters.Count > 0 )
			{
				// A card passes if its unit matches any chosen unit.
				pDisplayDataSets = pDisplayDataSets.Where(pIdol => pFilters.Any(pCond => pCond(pIdol))).ToList();
			}
		}

		// update current displayed datasets.
		mbrOutworkIdolDataSetsDisp = pDisplayDataSets;
	}

	// sorting scroll list.
	void SortingScrollList()
	{
		// s_OUTWORK_ORDER 0 means ascending; any other value flips the sign for descending.
		int sOrder = ( HpParamCache.s_OUTWORK_ORDER == 0 ) ? 1 : -1;

		// Sorts the displayed list in place; values without a case leave the order as filtered.
		switch( (eSORT)HpParamCache.s_OUTWORK_SORT )
		{
			case eSORT.ALL:
				mbrOutworkIdolDataSetsDisp.Sort( delegate( HpOutworkIdolDataSet a, HpOutworkIdolDataSet b )
				{
					// The total is the key itself here, so no tie-break is added.
					return sOrder * ( a.GetCacheTotal() - b.GetCacheTotal() );
				} );
				break;

			case eSORT.VOCAL:
				mbrOutworkIdolDataSetsDisp.Sort( delegate( HpOutworkIdolDataSet a, HpOutworkIdolDataSet b )
				{
					return SecondSortCompare( a, b, delegate()
					{
						return sOrder * ( a.GetCacheVocal() - b.GetCacheVocal() );
					} );
				} );
				break;

			case eSORT.DANCE:
				mbrOutworkIdolDataSetsDisp.Sort( delegate( HpOutworkIdolDataSet a, HpOutworkIdolDataSet b )
				{
					return SecondSortCompare( a, b, delegate()
					{
						return sOrder * ( a.GetCacheDance() - b.GetCacheDance() );
					} );
				} );
				break;

			case eSORT.VISUAL:
				mbrOutworkIdolDataSetsDisp.Sort( delegate( HpOutworkIdolDataSet a, HpOutworkIdolDataSet b )
				{
					return SecondSortCompare( a, b, delegate()
					{
						return sOrder * ( a.GetCacheVisual() - b.GetCacheVisual() );
					} );
				} );
				break;

			case eSORT.LEVEL:
				mbrOutworkIdolDataSetsDisp.Sort( delegate( HpOutworkIdolDataSet a, HpOutworkIdolDataSet b )
				{
					return SecondSortCompare( a, b, delegate()
					{
						return sOrder * ( a.GetCardLevel() - b.GetCardLevel() );
					} );
				} );
				break;

			case eSORT.TRUST:
				mbrOutworkIdolDataSetsDisp.Sort( delegate( HpOutworkIdolDataSet a, HpOutworkIdolDataSet b )
				{
					return SecondSortCompare( a, b, delegate()
					{
						int iTrustExpA = (a.pUserCharacter != null) ? a.pUserCharacter.GetTrustExp() : 0;
						int iTrustExpB = (b.pUserCharacter != null) ? b.pUserCharacter.GetTrustExp() : 0;
						return sOrder * ( iTrustExpA - iTrustExpB );
					} );
				} );
				break;

			case eSORT.DATE:
				mbrOutworkIdolDataSetsDisp.Sort( delegate( HpOutworkIdolDataSet a, HpOutworkIdolDataSet b )
				{
					return SecondSortCompare( a, b, delegate()
					{
						// The difference is reduced to its sign so the comparer gets -1, 0 or 1
						// whatever its size.
						return sOrder * Math.Sign( a.GetCreatedAt() - b.GetCreatedAt() );
					} );
				} );
				break;

			case eSORT.IDOL_ID:
				mbrOutworkIdolDataSetsDisp.Sort( delegate( HpOutworkIdolDataSet a, HpOutworkIdolDataSet b )
				{
					return SecondSortCompare( a, b, delegate()
					{
						return sOrder * ( a.GetCharacterID() - b.GetCharacterID() );
					} );
				} );
				break;

			case eSORT.RARITY:
				mbrOutworkIdolDataSetsDisp.Sort( delegate( HpOutworkIdolDataSet a, HpOutworkIdolDataSet b )
				{
					return SecondSortCompare( a, b, delegate()
					{
						// With order 1, sOrder is -1: rarities 3 and 1 give -1 * (3 - 1) = -2, so
						// the rarity 3 card comes first.
						return sOrder * ( a.GetRarity() - b.GetRarity() );
					} );
				} );
				break;
		}
	}

	/// <summary>
	/// Runs the given key comparison and breaks ties on the total in the same direction, so equal
	/// keys still order by strength.
	/// </summary>
	int SecondSortCompare( HpOutworkIdolDataSet a, HpOutworkIdolDataSet b, Func<int> cbCompare )
	{
		int result = cbCompare();

        if (result == 0)
        {
            int iOrder = (HpParamCache.s_OUTWORK_ORDER == 0) ? 1 : -1;
            // Recomputes the direction from the cache, the same value SortingScrollList uses.
            return iOrder * (a.GetCacheTotal() - b.GetCacheTotal());
        }

		return result;
	}

	// show condition text.
	void SetSortCondition()
	{
		var pSort = (eSORT)HpParamCache.s_OUTWORK_SORT;
		// A sort value outside the table leaves the label as it was.
		if ( c_pSortCodeDic.ContainsKey( pSort ) )
		{
			// input text.
			textSort.text = HpLocalizeManager.GetMessage( c_pSortCodeDic[pSort] ).message;
		}
	}

	// user owned cardId to dataset.
	void SetIdolDataSets()
	{
		var pUserCards = HpUserData.GetUserCards();

		// current user owned cards
		List<HpUserCard> pCurrentUserCards = pUserCards.cards;

		// add user owned cardId dataset
		for (int sIndex = 0; sIndex < pCurrentUserCards.Count; ++sIndex)
		{
			HpUserCard pUserCard = pCurrentUserCards[sIndex];
			// One dataset per owned card, in the user card list's order; filtering and sorting
			// rebuild the displayed order later.
			HpOutworkIdolDataSet pSet = new HpOutworkIdolDataSet( pUserCard );

			mbrOutworkIdolDataSetsAll.Add( pSet );
			// Also added to the displayed list, which FilteringScrollList replaces right after in
			// Init.
			mbrOutworkIdolDataSetsDisp.Add( pSet );
		}
	}

	// dialog request. 
	void ReqDialogIdolDetail( HpFaceIcon pFaceIcon )
	{
		HpIdolDetalDialogState pDialogState = new HpIdolDetalDialogState();
		// Two detail dialog sections are turned off for this screen.
		pDialogState.isSaikoLiveConditionVisiable = false;
		pDialogState.isMarathonSpecialVisiable = false;

		// Input goes in before the dialog is requested.
		HpDialogIdolDetail.SetInputParam( pFaceIcon, pDialogState, true );
		HpUIManager.ReqDialog( HpDef.eDIALOGPATHTYPE.DECK_EDIT_CHARA_DETAIL );
	}

	// set index to dataset.
	void SetIndex()
	{
		for (int sIndex = 0; sIndex < mbrOutworkIdolDataSetsDisp.Count; ++sIndex)
		{
			// Each dataset stores its row number; SetItem's pool eviction compares these, so this
			// must follow any filter or sort.
			mbrOutworkIdolDataSetsDisp[sIndex].SetIndex( sIndex );
		}
	}

	// NO:010.
	void ErrorCheck()
	{
	}
}
