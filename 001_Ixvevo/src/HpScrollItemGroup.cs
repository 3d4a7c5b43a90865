using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// グリッド用の項目グループ（一行分）
/// -- One row of a grid list (a column when the list scrolls sideways): it holds up to itemCount
/// clones of the list's item, side by side across the scroll direction and centred on the row,
/// showing entries itemIndex * itemCount + 0, 1, ... and only those below allItemCount.
/// </summary>
public class HpScrollItemGroup : HpScrollItem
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
		SetRowSize( this, pItemToClone, itemCount, spacePerItem, direction == eDIRECTION.HORIZONTAL );

		for ( int j = 0; j < itemCount; ++j )
		{
			int sIndex = itemIndex * itemCount + j;
			if ( sIndex >= allItemCount )
			{
				break;
			}

			mbrCellList.Add( CreateCell( this, pItemToClone, j, sIndex, itemCount, spacePerItem, direction == eDIRECTION.HORIZONTAL ) );
		}
	}

	/// <summary>
	/// 行の大きさ：スクロール方向は元項目のまま、横方向は項目数分
	/// </summary>
	internal static void SetRowSize( HpScrollItem pRow, HpScrollItem pItemToClone, int sCount, float fSpace, bool isHorizontalScroll )
	{
		float fCross = Mathf.Max( 0, sCount * ( ( isHorizontalScroll ? pItemToClone.heightY : pItemToClone.widthX ) + fSpace ) - fSpace );

		pRow.widthX = isHorizontalScroll ? pItemToClone.widthX : fCross;
		pRow.heightY = isHorizontalScroll ? fCross : pItemToClone.heightY;

		RectTransform pRect = pRow.transform as RectTransform;
		if ( pRect != null )
		{
			pRect.sizeDelta = new Vector2( pRow.widthX, pRow.heightY );
		}
	}

	/// <summary>
	/// 行内の項目を一つ生成
	/// -- Cell j of n is centred on the row with its anchors and pivot set to the middle: at
	/// x = (j - (n - 1) / 2) * (width + space) in a vertically scrolling list, e.g. -102, 0, 102 for
	/// three cells of width 100 and space 2; from the top down in a sideways one.
	/// </summary>
	internal static HpScrollItem CreateCell( HpScrollItem pRow, HpScrollItem pItemToClone, int j, int sIndex, int sCount, float fSpace, bool isHorizontalScroll )
	{
		GameObject objCell = Instantiate( pItemToClone.gameObject );
		HpScrollItem pCell = objCell.GetComponent<HpScrollItem>();

		objCell.transform.SetParent( pRow.transform, false );
		objCell.name = "Cell-" + j;
		pCell.itemIndex = sIndex;

		RectTransform pRect = objCell.transform as RectTransform;
		if ( pRect != null )
		{
			pRect.anchorMin = new Vector2( 0.5f, 0.5f );
			pRect.anchorMax = new Vector2( 0.5f, 0.5f );
			pRect.pivot = new Vector2( 0.5f, 0.5f );
		}

		float fOffset = j - ( sCount - 1 ) * 0.5f;
		objCell.transform.localPosition = isHorizontalScroll
			? new Vector3( 0, -fOffset * ( pItemToClone.heightY + fSpace ), 0 )
			: new Vector3( fOffset * ( pItemToClone.widthX + fSpace ), 0, 0 );

		return pCell;
	}
}
