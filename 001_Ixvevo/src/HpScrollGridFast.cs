/*
 * A pooled grid that keeps only a window of group clones, each holding up to lineNum items. It
 * clamps the starting index so the window fits inside the group count. On every scroll change it
 * hands one shared description of the view area and scroll delta to each pooled group, and each
 * group then decides its own placement.
 */
using UnityEngine;

/// <summary>
/// オブジェクトプールイング対策
/// -- スクロール範囲を最適化する．スクロール位置によって生成・破棄する本式
/// </summary>
public class HpScrollGridFast : HpScrollListFast
{
	private int mbrActualItemNumPerGroup;

	public int				lineNum = 3;	// ラインの数

	public override void Create( int sInitialIndex = 0 )
	{
		mbrActualItemNumPerGroup = ( int )Mathf.Ceil( itemNumPerGroup / ( float )lineNum );

		// ーー 共通処理
		base.Create( sInitialIndex );
	}

	protected override void	CreateScrollGroup( HpScrollGroup.eSCROLLTYPE eScrollType )
	{
		GameObject	objContent = new GameObject();
		objContent.AddComponent< RectTransform>();
		objContent.transform.SetParent( mbrScrollContent.transform );
		objContent.transform.name = "Group_0 <MAIN>";
		objContent.transform.localPosition = Vector3.zero;
		objContent.transform.localScale = Vector3.one;

		// ーーー はみ出し防止
		int sActualItemPoolingNum = Mathf.Max( 0, mbrActualItemNumPerGroup - itemPoolingNum );
		if ( mbrInitialIndex >= sActualItemPoolingNum )
		{
			mbrInitialIndex = sActualItemPoolingNum;
		}
		else if ( mbrInitialIndex > 0 )
		{
			mbrInitialIndex --;
			++ itemPoolingNum;
		}

		HpScrollGroupFast thisScrollGroup = objContent.AddComponent< HpScrollGroupFast >();
		thisScrollGroup.itemToClone = itemToClone;
		thisScrollGroup.Init( mbrInitialIndex );
		thisScrollGroup.SetOnBeforeInit( ( HpScrollItem pItem ) =>
		{
			// ーー 共通パラメータ初期化
			HpScrollItemGroupFast thisItem = ( HpScrollItemGroupFast )pItem;
			thisItem.allItemCount	= itemNumPerGroup;
			thisItem.spacePerItem	= spacePerItem;
			thisItem.itemCount		= lineNum;
			thisItem.direction		= ( theScrollRect.horizontal == true ) ? HpScrollItemGroupFast.eDIRECTION.HORIZONTAL : HpScrollItemGroupFast.eDIRECTION.VERTICAL;
		});
		// The pool never exceeds the number of groups.
		finalItemPoolingNum = ( itemPoolingNum > mbrActualItemNumPerGroup ) ? mbrActualItemNumPerGroup : itemPoolingNum;

		thisScrollGroup.CreateListItems< HpScrollItemGroupFast >( finalItemPoolingNum, eScrollType, spacePerItem );

		mbrMainGroup = thisScrollGroup;
	}
	
	protected override int	GetCreateItemCount()
	{
		return mbrActualItemNumPerGroup;
	}

	/// <summary>
	/// スクロール要素初期化
	/// </summary>
	/// <param name="sInitialIndex"></param>
	protected override void SetInitialIndex( int sInitialIndex )
	{
		// Same bound as above: 0 to groups minus pool, never negative.
		mbrInitialIndex = Mathf.Clamp( sInitialIndex, 0, Mathf.Max( mbrActualItemNumPerGroup - itemPoolingNum, 0 ) );
	}

	/// <summary>
	/// 位置情報が変更した際の操作
	/// </summary>
	/// <param name="value"></param>
	protected override void cbScrollValueChanged( Vector2 value )
	{
		// ーー 無効の場合
		if ( useActiveControl == false || mbrMainGroup == null )
		{
			return;
		}
		
		// ーー　スクロール範囲最適化番（引数がたくさんあるので、ちまちま呼ぶと負担がでる）
		Vector3	vAreaMin, vAreaMax;
		GetWorldSpaceAABB( out vAreaMin, out vAreaMax );

		HpScrollGroup.eSCROLLTYPE eScrollType		= mbrMainGroup.GetScrollType();
		// A single info object is built per change and shared by all pooled groups.
		HpScrollListFast_ChangedInfo scrollInfo		= new HpScrollListFast_ChangedInfo();
		scrollInfo.vViewAreaMin		= vAreaMin;
		scrollInfo.vViewAreaMax		= vAreaMax;
		scrollInfo.isHorizontal		= ( eScrollType == HpScrollGroup.eSCROLLTYPE.HORIZONTAL );
		scrollInfo.sPageNum			= activePageNum;		// 制御式用は無効
		scrollInfo.itemPoolingNum	= finalItemPoolingNum;
		scrollInfo.itemNum			= mbrActualItemNumPerGroup;
		scrollInfo.spacePerItem		= spacePerItem;
		// The delta is measured against the previous callback's value, which is saved at the end
		// of this method.
		scrollInfo.scrollDelta		= value - prevScrollValue;
		
		System.Collections.Generic.List< HpScrollItem >	pGrupList;
		pGrupList = mbrMainGroup.GetItemList();
		for ( int nIndex = 0; nIndex < pGrupList.Count; ++ nIndex )
		{
			( ( HpScrollItemGroupFast )pGrupList[ nIndex ] ).ProcessPoolingControl( scrollInfo );
		}
		
		prevScrollValue = value;
	}
}
