using System;
using UnityEngine;

/// <summary>
/// オブジェクトプーリング対応の項目
/// -- A pooled item: when the list scrolls it far enough out of view, it jumps a whole pool length
/// to the other end, takes the entry that is pooling-number further on (or back), and tells its
/// listeners the new index.
/// </summary>
public class HpScrollItemFast : HpScrollItem
{
	/// <summary>
	/// 表示する項目番号が変わった時 | raised with the new itemIndex after a jump
	/// </summary>
	public Action<int>		cb_OnItemIndexChanged;

	// 上下の一行は表示範囲外でも残す | one slot beyond each edge of the view stays in place
	private const int		c_ONE_OUTSIDE_NUM = 1;

	// 無限ループ防止
	private const int		c_MAX_JUMP = 10000;

	/// <summary>
	/// スクロール時のプーリング処理
	/// -- Works in the group's space. An item more than one slot beyond the view's leading edge
	/// (above it in a vertical list, left of it in a horizontal one) moves itemPoolingNum slots on
	/// while that entry exists; one more than a slot beyond the trailing edge moves back likewise.
	/// A jump is not made when it would land more than a slot beyond the opposite edge, so a pool
	/// too small for the view never swings back and forth.
	/// </summary>
	public void ProcessPoolingControl( HpScrollListFast_ChangedInfo pInfo )
	{
		Transform pSpace = transform.parent;
		if ( pSpace == null || pInfo.itemPoolingNum <= 0 )
		{
			return;
		}

		Vector3 vA = pSpace.InverseTransformPoint( pInfo.vViewAreaMin );
		Vector3 vB = pSpace.InverseTransformPoint( pInfo.vViewAreaMax );

		bool bHorizontal = pInfo.isHorizontal;
		float fSize = bHorizontal ? widthX : heightY;
		float fStep = fSize + pInfo.spacePerItem;
		float fMargin = fStep * c_ONE_OUTSIDE_NUM;
		int sPool = pInfo.itemPoolingNum;

		// Distance along the list (growing with the index) of the view's near and far edges.
		float fViewNear = bHorizontal ? Mathf.Min( vA.x, vB.x ) : -Mathf.Max( vA.y, vB.y );
		float fViewFar = bHorizontal ? Mathf.Max( vA.x, vB.x ) : -Mathf.Min( vA.y, vB.y );

		int sIndex = itemIndex;

		for ( int i = 0; i < c_MAX_JUMP; ++i )
		{
			if ( sIndex * fStep + fSize < fViewNear - fMargin
			  && sIndex + sPool < pInfo.itemNum
			  && ( sIndex + sPool ) * fStep <= fViewFar + fMargin )
			{
				sIndex += sPool;
			}
			else if ( sIndex * fStep > fViewFar + fMargin
			       && sIndex - sPool >= 0
			       && ( sIndex - sPool ) * fStep + fSize >= fViewNear - fMargin )
			{
				sIndex -= sPool;
			}
			else
			{
				break;
			}
		}

		if ( sIndex != itemIndex )
		{
			itemIndex = sIndex;
			PlaceAtSlot( sIndex );
			OnItemIndexChanged();
		}
	}

	/// <summary>
	/// 項目番号変更の通知
	/// </summary>
	protected virtual void OnItemIndexChanged()
	{
		if ( cb_OnItemIndexChanged != null )
		{
			cb_OnItemIndexChanged( itemIndex );
		}
	}
}
