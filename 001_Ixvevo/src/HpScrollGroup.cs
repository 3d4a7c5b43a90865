using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// スクロール項目のグループ
/// -- Holds one run of items under its own transform: one clone of itemToClone per entry (or one
/// new item of a given type per row), each handed its index and laid out in its slot, one after the
/// other from the group's origin along the scroll direction.
/// </summary>
public class HpScrollGroup : MonoBehaviour
{
	public enum eSCROLLTYPE
	{
		VERTICAL,
		HORIZONTAL,
	}

	public HpScrollItem				itemToClone;			// クローン元となる項目

	protected List<HpScrollItem>	mbrItemList = new List<HpScrollItem>();
	protected eSCROLLTYPE			mbrScrollType;
	protected float					mbrSpacePerItem;
	protected int					mbrStartIndex;			// 最初の項目の番号・スロット
	protected int					mbrSlotEnd;				// 最後の項目の次のスロット

	private Action<HpScrollItem>	mbrOnBeforeInit;

	/// <summary>
	/// 項目初期化前に呼ぶ処理（生成される項目ごと）
	/// </summary>
	public void SetOnBeforeInit( Action<HpScrollItem> pOnBeforeInit )
	{
		mbrOnBeforeInit = pOnBeforeInit;
	}

	/// <summary>
	/// itemToClone の複製で項目生成
	/// </summary>
	public void CreateListItems( int sItemNum, eSCROLLTYPE eScrollType, float fSpacePerItem )
	{
		BuildItems( sItemNum, eScrollType, fSpacePerItem, () =>
		{
			GameObject objItem = Instantiate( itemToClone.gameObject );
			return objItem.GetComponent<HpScrollItem>();
		});
	}

	/// <summary>
	/// 型 T の新規項目で生成（グリッドの行など）
	/// -- Each item is a new GameObject carrying T, sized like itemToClone, which it receives to
	/// build its own content after the before-init callback has set it up.
	/// </summary>
	public void CreateListItems<T>( int sItemNum, eSCROLLTYPE eScrollType, float fSpacePerItem ) where T : HpScrollItem
	{
		BuildItems( sItemNum, eScrollType, fSpacePerItem, () =>
		{
			GameObject objItem = new GameObject();
			objItem.AddComponent<RectTransform>();
			T pItem = objItem.AddComponent<T>();
			pItem.widthX = itemToClone.widthX;
			pItem.heightY = itemToClone.heightY;
			return pItem;
		});
	}

	/// <summary>
	/// 複製されたグループの初期化
	/// -- A copy of a whole group (its items came along as children) takes the copied items, in
	/// sibling order, as its own and lays them out again from slot 0.
	/// </summary>
	public void InitForClone( eSCROLLTYPE eScrollType, float fSpacePerItem )
	{
		mbrScrollType = eScrollType;
		mbrSpacePerItem = fSpacePerItem;
		mbrStartIndex = 0;
		mbrItemList.Clear();

		for ( int i = 0; i < transform.childCount; ++i )
		{
			HpScrollItem pItem = transform.GetChild( i ).GetComponent<HpScrollItem>();
			if ( pItem != null )
			{
				pItem.SetLayout( eScrollType == eSCROLLTYPE.HORIZONTAL, fSpacePerItem );
				pItem.PlaceAtSlot( mbrItemList.Count );
				mbrItemList.Add( pItem );
			}
		}

		mbrSlotEnd = mbrItemList.Count;
	}

	/// <summary>
	/// グループごと破棄（フレーム終わり）
	/// </summary>
	public void DestroySelf()
	{
		mbrItemList.Clear();
		Destroy( gameObject );
	}

	public List<HpScrollItem> GetItemList()
	{
		return mbrItemList;
	}

	public eSCROLLTYPE GetScrollType()
	{
		return mbrScrollType;
	}

	/// <summary>
	/// グループの幅・高さ
	/// -- Along the scroll axis the slots up to the last one, (start + count) * (size + space), e.g.
	/// 10 items of height 40 with space 2 give 420; across it the width (or height) of one item.
	/// </summary>
	public Vector2 GetWidthHeight()
	{
		HpScrollItem pSize = ( mbrItemList.Count > 0 && mbrItemList[ 0 ] != null ) ? mbrItemList[ 0 ] : itemToClone;
		if ( pSize == null )
		{
			return Vector2.zero;
		}

		if ( mbrScrollType == eSCROLLTYPE.HORIZONTAL )
		{
			return new Vector2( mbrSlotEnd * ( pSize.widthX + mbrSpacePerItem ), pSize.heightY );
		}

		return new Vector2( pSize.widthX, mbrSlotEnd * ( pSize.heightY + mbrSpacePerItem ) );
	}

	/// <summary>
	/// 項目生成の共通処理
	/// -- Items already held are destroyed first. The template is switched on while it is cloned so
	/// the clones start active, and hidden afterwards so only the clones show.
	/// </summary>
	private void BuildItems( int sItemNum, eSCROLLTYPE eScrollType, float fSpacePerItem, Func<HpScrollItem> pCreate )
	{
		for ( int i = 0; i < mbrItemList.Count; ++i )
		{
			if ( mbrItemList[ i ] != null )
			{
				Destroy( mbrItemList[ i ].gameObject );
			}
		}
		mbrItemList.Clear();

		mbrScrollType = eScrollType;
		mbrSpacePerItem = fSpacePerItem;
		mbrSlotEnd = mbrStartIndex;

		if ( itemToClone == null )
		{
			Debug.LogError( "[HpScrollGroup] <" + transform.name + "> itemToClone is NULL!!" );
			return;
		}

		itemToClone.gameObject.SetActive( true );

		for ( int i = 0; i < sItemNum; ++i )
		{
			int sIndex = mbrStartIndex + i;
			HpScrollItem pItem = pCreate();

			pItem.transform.SetParent( transform, false );
			pItem.transform.name = "Item-" + sIndex;
			pItem.itemIndex = sIndex;
			pItem.SetLayout( eScrollType == eSCROLLTYPE.HORIZONTAL, fSpacePerItem );

			if ( mbrOnBeforeInit != null )
			{
				mbrOnBeforeInit( pItem );
			}

			pItem.InitItem( itemToClone );
			pItem.PlaceAtSlot( sIndex );

			mbrItemList.Add( pItem );
		}

		mbrSlotEnd = mbrStartIndex + mbrItemList.Count;

		itemToClone.gameObject.SetActive( false );
	}
}
