/*
 * Fills one condition-mission row of the quest preparation screen from its master record and
 * cleared flag. For a special mission it also swaps in the special motif sprites. It then spawns a
 * song-release part beside the row and passes it the song reward found in master data.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

// ミッションの基底クラス
public class HpMissionContentBase : MonoBehaviour
{
	public	GameObject	contentReleaseSong;//楽曲開放報酬の場合インスタンスして生成するパーツ
	public Image		motifOff;
	public Image		motifOn;
	public Sprite		spMissionMotifOff;
	public Sprite		spMissionMotifOn;
	public Text			textTitle;
	protected virtual void Awake( )
	{
	}
	public virtual void SetParameter( HpMasterMainQuestConditionMission pMstMission, bool bIsCleared )
	{
		// Only switches the cleared motif on; nothing here turns it off.
		if( bIsCleared == true ) motifOn.gameObject.SetActive( true );

		textTitle.text = pMstMission.title;

		if( pMstMission.IsSpecialMission( ) == true )
		{
			motifOff.sprite = spMissionMotifOff;
			motifOn.sprite	= spMissionMotifOn;

			// コンディションに設定されている報酬を取得する
			HpMasterMainQuestConditionMissionRewardItem pMissionRewardItem =
			HpMasterManager.GetMasterData<HpMasterMainQuestConditionMissionRewardItem>( ).Where( item =>
					item.Value.rewardSetId == pMstMission.rewardSetId &&
					HpDef.SearchItemMajorTypeEnum( item.Value.itemType ) == HpDef.eMAJOR_ITEM.SONG ).First( ).Value;

			// First() above throws if no reward shares this rewardSetId with a SONG major type.
			// Parenting to this row's parent with worldPositionStays false makes the new part a
			// sibling appended after the row, keeping its local layout values.
			GameObject obj = UnityEngine.Object.Instantiate( contentReleaseSong );
			obj.transform.SetParent( base.transform.parent, false );
			HpMissionContentReleaseSong pContentReleaseSong = obj.GetComponent<HpMissionContentReleaseSong>( );
			pContentReleaseSong.SetParameter( pMissionRewardItem.itemId , bIsCleared );
		}
	}
}
