using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 無限スクロールリスト
/// -- A list that grows on demand: Create builds the first group of itemNumPerGroup copies of
/// itemToClone, and each AddGroup appends another HpScrollGroupInfinity whose items carry on the
/// numbering, lengthening the content. When the view reaches the end of the content the end
/// callbacks run once, until the next group is added.
/// </summary>
public class HpScrollInfinity : MonoBehaviour
{
	public ScrollRect		theScrollRect;
	public HpScrollItem		itemToClone;

	public int				itemNumPerGroup = 10;		// 一グループの項目数
	public float			spacePerItem = 2.0f;

	private GameObject					mbrScrollContent;
	private HpScrollGroup.eSCROLLTYPE	mbrScrollType;
	private List<HpScrollGroupInfinity>	mbrGroupList = new List<HpScrollGroupInfinity>();
	private int							mbrItemNum;				// 生成済みスロット数
	private Action						mbrOnItemPositionEnd;
	private bool						mbrIsEndNotified;

	public void Update()
	{
		if ( mbrScrollContent == null || mbrIsEndNotified || mbrGroupList.Count == 0 )
		{
			return;
		}

		bool bEnd = ( mbrScrollType == HpScrollGroup.eSCROLLTYPE.HORIZONTAL )
			? theScrollRect.horizontalNormalizedPosition >= 0.999f
			: theScrollRect.verticalNormalizedPosition <= 0.001f;

		if ( bEnd )
		{
			mbrIsEndNotified = true;

			if ( mbrOnItemPositionEnd != null )
			{
				mbrOnItemPositionEnd();
			}
		}
	}

	/// <summary>
	/// リスト生成
	/// -- Removes earlier groups, creates the first one and scrolls so that item sInitialIndex
	/// starts at the view's leading edge (top, or left for a sideways list).
	/// </summary>
	public void Create( int sInitialIndex )
	{
		for ( int i = 0; i < mbrGroupList.Count; ++i )
		{
			if ( mbrGroupList[ i ] != null )
			{
				mbrGroupList[ i ].DestroySelf();
			}
		}
		mbrGroupList.Clear();
		mbrItemNum = 0;
		mbrIsEndNotified = false;
		mbrScrollContent = null;

		if ( theScrollRect == null || theScrollRect.content == null || itemToClone == null )
		{
			Debug.LogError( "[HpScrollInfinity] <" + transform.name + "> theScrollRect or itemToClone is NULL!!" );
			return;
		}

		mbrScrollContent = theScrollRect.content.gameObject;
		mbrScrollType = theScrollRect.horizontal ? HpScrollGroup.eSCROLLTYPE.HORIZONTAL : HpScrollGroup.eSCROLLTYPE.VERTICAL;
		theScrollRect.content.pivot = ( mbrScrollType == HpScrollGroup.eSCROLLTYPE.HORIZONTAL ) ? new Vector2( 0.0f, 0.5f ) : new Vector2( 0.5f, 1.0f );

		AddGroup( -1, -1 );

		Vector2 vView = GetViewSize();
		int sIndex = Mathf.Clamp( sInitialIndex, 0, Mathf.Max( 0, mbrItemNum - 1 ) );
		theScrollRect.content.transform.localPosition = ( mbrScrollType == HpScrollGroup.eSCROLLTYPE.HORIZONTAL )
			? new Vector3( -( itemToClone.widthX + spacePerItem ) * sIndex - vView.x * 0.5f, 0, 0 )
			: new Vector3( 0, ( itemToClone.heightY + spacePerItem ) * sIndex + vView.y * 0.5f, 0 );
	}

	/// <summary>
	/// リスト終端に到達した時の処理を追加
	/// </summary>
	public void AddOnItemPositionEnd( Action pOnItemPositionEnd )
	{
		mbrOnItemPositionEnd += pOnItemPositionEnd;
	}

	/// <summary>
	/// グループ追加
	/// -- sItemNum items (itemNumPerGroup when negative) starting at entry sStartIndex (right after
	/// the last entry so far when negative); the content grows to cover every slot made.
	/// </summary>
	public void AddGroup( int sItemNum, int sStartIndex )
	{
		if ( mbrScrollContent == null )
		{
			return;
		}

		int sNum = ( sItemNum < 0 ) ? itemNumPerGroup : sItemNum;
		int sStart = ( sStartIndex < 0 ) ? mbrItemNum : sStartIndex;

		GameObject objGroup = new GameObject();
		objGroup.AddComponent<RectTransform>();
		objGroup.transform.SetParent( mbrScrollContent.transform );
		objGroup.transform.name = "Group_" + mbrGroupList.Count;
		objGroup.transform.localPosition = Vector3.zero;
		objGroup.transform.localScale = Vector3.one;

		HpScrollGroupInfinity pGroup = objGroup.AddComponent<HpScrollGroupInfinity>();
		pGroup.itemToClone = itemToClone;
		pGroup.Init( sStart );
		pGroup.CreateListItems( sNum, mbrScrollType, spacePerItem );
		mbrGroupList.Add( pGroup );

		mbrItemNum = Mathf.Max( mbrItemNum, sStart + sNum );

		Vector2 vView = GetViewSize();
		theScrollRect.content.sizeDelta = ( mbrScrollType == HpScrollGroup.eSCROLLTYPE.HORIZONTAL )
			? new Vector2( mbrItemNum * ( itemToClone.widthX + spacePerItem ), vView.y )
			: new Vector2( vView.x, mbrItemNum * ( itemToClone.heightY + spacePerItem ) );

		mbrIsEndNotified = false;
	}

	private Vector2 GetViewSize()
	{
		RectTransform pRect = theScrollRect.GetComponent<RectTransform>();

		return ( pRect != null ) ? pRect.rect.size : Vector2.zero;
	}
}
