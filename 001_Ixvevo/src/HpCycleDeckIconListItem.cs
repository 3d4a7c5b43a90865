/*
 * After the base class fills the member icon, asks the cycle live top group whether the slot at
 * this scroll item's index has a kizuna performance and, if so, shows the icon and moves it under
 * the face icon's transform.
 */
using UnityEngine;

public class HpCycleDeckIconListItem : HpDeckMemberIconListItem 
{
	public HpScrollItem scrollItem;

	//キズナパフォーマンス
	public GameObject kizunaPerformanceIcon;

	//'Public Method'-----------------------

	public override void UpdateItemUi ( HpUserCard pCard, HpMotivation pMotivation )
	{
		base.UpdateItemUi ( pCard, pMotivation );

		//キズナパフォーマンスが付いているか調べて、付いていたら表示する
		bool isKizunaPerforamnce = HpScreenCycleLiveTopGroup.I.CheckIsKizunaPerforamnce( scrollItem.itemIndex );
		if ( isKizunaPerforamnce )
		{
			kizunaPerformanceIcon.SetActive( isKizunaPerforamnce );
			kizunaPerformanceIcon.transform.SetParent( mbrFaceIcon.transform );
		}
	}

	//'ErrorCheck'--------------------------

	protected override void ErrorCheckObject()
	{
		base.ErrorCheckObject();
	}
}
