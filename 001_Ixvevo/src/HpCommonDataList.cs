/*
 * Shows a selectable list of live master data on a recycling scroll list. LoadAndCreate
 * instantiates the prefab and calls Create, which stores the lives array, sizes and builds the
 * scroll list, and gives each pooled row three callbacks that resolve data and selection by item
 * index. Selection is kept as a list of HpMasterLive objects. A row click toggles that index and
 * then forwards the index to the caller's callback. Select and Deselect redraw the checkbox only
 * if a pooled row is currently showing that index. Rows scrolled in later read their state when
 * their index changes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class HpCommonLiveDataListParam
{
	public RectTransform	pParent;
	public HpMasterLive[]	pMasterLives;
	public Action<int>		pOnListItemClicked;
	public HpDialog			pPopupDialog;

	/// <summary>
	/// Neither constructor sets pPopupDialog. The caller assigns it afterwards to enable the popup
	/// scroll stopper.
	/// </summary>
	public HpCommonLiveDataListParam( RectTransform pParent, HpMasterLive[] pMasterLives )
	{
		this.pParent = pParent;
		this.pMasterLives = pMasterLives;
	}

	public HpCommonLiveDataListParam( RectTransform pParent, HpMasterLive[] pMasterLives, Action<int> pOnListItemClicked )
	{
		this.pParent = pParent;
		this.pMasterLives = pMasterLives;
		this.pOnListItemClicked = pOnListItemClicked;
	}
}

/* HpScrollListFastを使って実装した楽曲リストのUI部分 */
public class HpCommonLiveDataList : MonoBehaviour
{
	/// <summary>
	/// Holds objects, not indices, and Contains compares with Equals. Indices that hold equal
	/// HpMasterLive values therefore share one selection state.
	/// </summary>
	private List<HpMasterLive>	mbrSelectedLives  = new List<HpMasterLive>();
	private HpMasterLive[]		mbrLivesCache;
	private Action<int>			mbrOnListItemClicked;
	private RectTransform		mbrThisTransform;

	private const string c_PREFAB_PATH = "Prefab/CommonLiveDataList";
	[SerializeField]
	private HpScrollListFast	scrollList;
	[SerializeField]
	private ScrollRect          scrollRect;

	private void Awake()
	{
		// Create calls SetParent on this cached transform, so Awake must have run first.
		// Instantiating an active prefab runs Awake at once.
		mbrThisTransform = GetComponent<RectTransform>();
	}

	private void Start()
	{

	}

	private void OnDestroy()
	{
		mbrSelectedLives.Clear();
		mbrSelectedLives = null;
		mbrLivesCache = null;
		mbrOnListItemClicked = null;
	}

	private HpMasterLive CbGetMasterLive( int sIndex )
	{
		return mbrLivesCache[sIndex];
	}

	private bool CbGetSelectionState( int sIndex )
	{
		return IsSelected( sIndex );
	}

	private void CbOnListItemClicked( int sIndex )
	{
		// The toggle happens before the callback, so the caller's callback already sees the new
		// state through IsSelected or GetSelectedLives.
		bool bWasSelected = IsSelected( sIndex );
		if( bWasSelected )
		{
			Deselect( sIndex );
		}
		else
		{
			Select( sIndex );
		}

		if( mbrOnListItemClicked != null )
		{
			mbrOnListItemClicked( sIndex );
		}
	}

	static public HpCommonLiveDataList LoadAndCreate( HpCommonLiveDataListParam pParam )
	{
		var pPrefab	= HpResourceManager.LoadResource<GameObject>( c_PREFAB_PATH );
		var pPrefabGameObject = (GameObject) Instantiate( pPrefab );
		var pToReturn = pPrefabGameObject.GetComponent<HpCommonLiveDataList>();
		pToReturn.Create( pParam );

		return pToReturn;
	}

	public void Create( HpCommonLiveDataListParam pParam )
	{
		// Calling Create again discards any earlier selection.
		mbrSelectedLives.Clear();
		mbrLivesCache			= pParam.pMasterLives;
		mbrOnListItemClicked	= pParam.pOnListItemClicked;
		mbrThisTransform.SetParent( pParam.pParent, false );

		scrollList.itemNumPerGroup = mbrLivesCache.Length;
		scrollList.Create(0);

		var pParamForListItem = new HpCommonLiveDataListItemParam(
				CbGetMasterLive, CbGetSelectionState, CbOnListItemClicked );

		// The pool may hold fewer rows than there are lives. Each row fetches its data through the
		// callbacks using its current item index.
		var scrollItems = scrollList.GetScrollItems();
		for( int i = 0; i < scrollItems.Count; ++i )
		{
			scrollItems[i].GetComponent<HpCommonLiveDataListItem>().Initialize( pParamForListItem );
		}

		// ポップアップの上下スクロール禁止対象にパーツを追加する処理。
		if( pParam.pPopupDialog != null && this.GetComponent< HpScrollStopperForPopUp >() == null )
		{
			// The GetComponent check ensures at most one stopper per GameObject when Create runs
			// again. A stopper is added only if pPopupDialog was set.
			HpScrollStopperForPopUp pScrollStopper  =   this.gameObject.AddComponent< HpScrollStopperForPopUp >();
			pScrollStopper.dialog                   =   pParam.pPopupDialog;
			pScrollStopper.scrollRect               =   scrollRect;
		}
	}

	public bool IsSelected( int sIndex )
	{
		// sIndex must lie in 0..Length-1, or the array access throws.
		var pLiveData = mbrLivesCache[sIndex];
		return mbrSelectedLives.Contains( pLiveData );
	}

	public void Select( int sIndex )
	{
		// This guard keeps duplicates out of the selection list.
		if( IsSelected( sIndex ) ) return;

		var pLiveData = mbrLivesCache[sIndex];
		mbrSelectedLives.Add( pLiveData );

		// Returns null when no pooled row shows this index. That row refreshes its checkbox when
		// it scrolls in.
		var pLiveDataListItem = FindListItem( sIndex );
		if( pLiveDataListItem != null )
		{
			pLiveDataListItem.RefreshCheckBoxUI();
		}
	}

	public void SelectAll()
	{
		// Items are appended in the order they are selected. If index 2 is selected first and
		// SelectAll then runs over three lives, GetSelectedLives returns L2, L0, L1.
		for( int i = 0; i < mbrLivesCache.Length; ++i )
		{
			Select( i );
		}
	}

	public void Deselect( int sIndex )
	{
		if( !IsSelected( sIndex ) ) return;

		var pLiveData = mbrLivesCache[sIndex];
		mbrSelectedLives.Remove( pLiveData );

		var pLiveDataListItem = FindListItem( sIndex );
		if( pLiveDataListItem != null )
		{
			pLiveDataListItem.RefreshCheckBoxUI();
		}
	}

	public void DeselectAll()
	{
		for( int i = 0; i < mbrLivesCache.Length; ++i )
		{
			Deselect( i );
		}
	}

	public HpMasterLive[] GetSelectedLives()
	{
		// ToArray returns a new array, so changing it does not alter the selection.
		return mbrSelectedLives.ToArray();
	}

	private HpCommonLiveDataListItem FindListItem( int sIndex )
	{
		var scrollItems = scrollList.GetScrollItems();
		for( int i = 0; i < scrollItems.Count; ++i )
		{
			if( scrollItems[i].itemIndex == sIndex )
			{
				return scrollItems[i].GetComponent<HpCommonLiveDataListItem>();
			}
		}

		return null;
	}
}
