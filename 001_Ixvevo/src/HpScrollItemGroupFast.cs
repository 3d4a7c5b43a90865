using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// オブジェクトプーリング対応のグリッド行
/// -- A pooled row of a grid list: it always holds itemCount cells, laid out as in
/// HpScrollItemGroup, and whenever the row moves to another row index its cells take the entries
/// of that row. Cells at or past allItemCount are hidden; the others are shown and, when they are
/// HpScrollItemFast, told their new index.
/// </summary>
public class HpScrollItemGroupFast : HpScrollItemFast
{
	public enum eDIRECTION
	{
		VERTICAL,
		HORIZONTAL,
	}

	public int				allItemCount;		// 全項目数
	public float			spacePerItem;		// 項目間隔
	public int				itemCount;			// 一行の項目数
	public eDIRECTION		direction;			// スクロール方向

	protected List<HpScrollItem>	mbrCellList = new List<HpScrollItem>();

	internal override void InitItem( HpScrollItem pItemToClone )
	{
		mbrCellList.Clear();
		bool isHorizontalScroll = direction == eDIRECTION.HORIZONTAL;
		HpScrollItemGroup.SetRowSize( this, pItemToClone, itemCount, spacePerItem, isHorizontalScroll );

		for ( int j = 0; j < itemCount; ++j )
		{
			HpScrollItem pCell = HpScrollItemGroup.CreateCell( this, pItemToClone, j, itemIndex * itemCount + j, itemCount, spacePerItem, isHorizontalScroll );
			pCell.gameObject.SetActive( pCell.itemIndex < allItemCount );
			mbrCellList.Add( pCell );
		}
	}

	protected override void OnItemIndexChanged()
	{
		for ( int j = 0; j < mbrCellList.Count; ++j )
		{
			HpScrollItem pCell = mbrCellList[ j ];
			if ( pCell == null )
			{
				continue;
			}

			pCell.itemIndex = itemIndex * itemCount + j;
			bool bActive = pCell.itemIndex < allItemCount;
			pCell.gameObject.SetActive( bActive );

			HpScrollItemFast pFastCell = pCell as HpScrollItemFast;
			if ( bActive && pFastCell != null && pFastCell.cb_OnItemIndexChanged != null )
			{
				pFastCell.cb_OnItemIndexChanged( pCell.itemIndex );
			}
		}

		base.OnItemIndexChanged();
	}
}
