/*
 * Lays items out as a grid by making each scroll entry a group holding up to lineNum items.
 */
using UnityEngine;

/// <summary>
/// NGUIスクロールリストとAPI互換を意識
/// </summary>
public class HpScrollGrid : HpScrollList
{
	private int mbrActualItemNumPerGroup;

	public int				lineNum = 3;	// ラインの数

	public override void Create( int sInitialIndex = 0 )
	{
		// Example: 10 items with lineNum 3 gives ceil(3.33) = 4 groups.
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
		
		mbrMainGroup = objContent.AddComponent< HpScrollGroup >();
		mbrMainGroup.itemToClone = itemToClone;
		// Runs for each group before it initialises: it passes the total count, spacing and items
		// per group, and picks the direction from the ScrollRect's horizontal flag.
		mbrMainGroup.SetOnBeforeInit( ( HpScrollItem pItem ) =>
		{
			// ーー 共通パラメータ初期化
			HpScrollItemGroup	thisItem = ( HpScrollItemGroup )pItem;
			thisItem.allItemCount	= itemNumPerGroup;
			thisItem.spacePerItem	= spacePerItem;
			thisItem.itemCount		= lineNum;
			thisItem.direction		= ( theScrollRect.horizontal == true ) ? HpScrollItemGroup.eDIRECTION.HORIZONTAL : HpScrollItemGroup.eDIRECTION.VERTICAL;
		});
		mbrMainGroup.CreateListItems< HpScrollItemGroup >( mbrActualItemNumPerGroup, eScrollType, spacePerItem );
	}

	/// <summary>
	/// Reports the group count rather than the raw item count.
	/// </summary>
	protected override int	GetCreateItemCount()
	{
		return mbrActualItemNumPerGroup;
	}
}
