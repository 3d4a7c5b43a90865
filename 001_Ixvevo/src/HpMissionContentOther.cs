/*
 * Mission row that shows the mission description after the base class has filled the title, motif
 * and any special-mission song part.
 */
using UnityEngine;
using UnityEngine.UI;

// 友達・ボリューム・イベント・スペシャル用ミッションクラス
public class HpMissionContentOther : HpMissionContentBase
{
	public Text textBody;
	protected override void Awake( )
	{
		base.Awake( );
	}
	public override void SetParameter( HpMasterMainQuestConditionMission pMstMission, bool bIsCleared )
	{
		base.SetParameter( pMstMission, bIsCleared );
		textBody.text = pMstMission.description;
	}
}
