using UnityEngine;

/// <summary>
/// オブジェクトプーリング用グループ
/// -- A group that holds only a pool of items, starting at a given entry: the first pooled item
/// shows entry sInitialIndex and sits in that entry's slot. Each HpScrollItemFast moves itself to
/// other entries as the list scrolls.
/// </summary>
public class HpScrollGroupFast : HpScrollGroup
{
	/// <summary>
	/// 最初にプールする項目番号（CreateListItems より前に呼ぶ）
	/// </summary>
	public void Init( int sInitialIndex )
	{
		mbrStartIndex = Mathf.Max( 0, sInitialIndex );
	}
}
