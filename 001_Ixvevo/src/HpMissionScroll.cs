/*
 * Fills one mission tab's fast scroll list with mission responses from the server. Start wires the
 * hide callbacks and asks the screen singleton for data, which arrives through SetData. The list
 * then creates its items, and each item pulls its row through SetDataToItem. Items are remembered
 * so their NEW icons can be refreshed when the tab is switched out.
 */
using UnityEngine;
using System.Collections.Generic;

public class HpMissionScroll : MonoBehaviour
{
	public HpScreenMission.eMISSION_TYPE		missionType;
	public HpSwitchListItem						switchListItem;
	public HpScrollListFast						scrollList;
	public GameObject							noMissionText;

	List<HpResponseUserMission>					mbrResMissions;
	List<HpMissionScrollItem>					mbrScrollItems = new List<HpMissionScrollItem>();

    // Use this for initialization
    void Start ()
	{
		// 非表示になったときのコールバック
		switchListItem.OnSwitchOutStart = CbOnSwitchOutStart;

		// 非表示終了時のコールバック
		switchListItem.OnSwitchOutEnd = CbOnSwitchOutEnd;

		// ミッション情報セット開始
		HpScreenMission.I.SetDataToList( this, missionType );
	}

	/// <summary>
	/// 非表示になったときのコールバック
	/// </summary>
	void CbOnSwitchOutStart()
	{
		// 表示を開始した時間を保存
		HpScreenMission.I.SaveCurrentTime( missionType );
	}

	/// <summary>
	/// 非表示終了時のコールバック
	/// </summary>
	void CbOnSwitchOutEnd()
	{
		// 表示していたアイテムのNEWアイコンを消す
		for ( int i = 0; i < mbrScrollItems.Count; ++i )
		{
			mbrScrollItems[i].UpdateNewIcon();
		}

		// ヘッダーのボタンに付いているNEWアイコンを更新
		HpScreenMission.I.UpdateButtonNewIcon( missionType );
	}

	/// <summary>
	/// ミッション情報セット開始
	/// </summary>
	public void SetData( List<HpResponseUserMission> pResMissions )
	{
		// ミッション情報
		mbrResMissions = pResMissions;
		// All missions go in one group, so the group size equals the mission count; a count of
		// zero shows the empty text.
		scrollList.itemNumPerGroup = mbrResMissions.Count;
		scrollList.Create();

		// ミッションがなかったらテキストを表示する
		noMissionText.SetActive( mbrResMissions.Count <= 0 );
	}

	/// <summary>
	/// ミッションのデータをアイテムにセット
	/// </summary>
	public void SetDataToItem( HpMissionScrollItem pItem, int sItemIndex )
	{
		// InputParam
		pItem.SetData( mbrResMissions[ sItemIndex ], missionType );

		// 追加していなかったら追加する
		if ( false == mbrScrollItems.Contains( pItem ) )
		{
			// Recycled items call this again on every index change; Contains keeps each item
			// recorded only once.
			mbrScrollItems.Add( pItem );
		}
	}
}
