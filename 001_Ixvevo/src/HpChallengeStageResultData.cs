/*
 * Abstract view of a stage result: the three fields hold server result and stage info, and
 * subclasses answer reward, point, experience and appeal time queries and pass parameters on to
 * the next screens.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;


//! チャレンジステージリザルトデータ
public abstract class HpChallengeStageResultData
{
	public HpResponseEventStageResultInfo	resultInfo		= null;		//!< リザルト情報
	public HpResponseEventStageInfo			stageData		= null;
	/// <summary>
	/// Only set for the challenge stage in the cycle subclass, which takes the encore as its next
	/// stage; otherwise it stays null.
	/// </summary>
	public HpResponseEventStageInfo			nextStageData	= null;
	public abstract List<HpResponseEventPointReward>			GetPointRewards();				//!< ポイント報酬
	public abstract List<HpResponseEventIteratingPointReward>	GetIteratingPointRewards();		//!< 反復ポイント報酬
	public abstract HpResponseEventAppealTime					GetAppealTime();				//!< アピールタイム
	public abstract int GetTotalPoint();
	public abstract int GetExp();
	public abstract HpMasterEventPointRewards			GetNextPointReward( int sIndex );
	public abstract HpMasterEventIteratingPointsRewards	GetNextIterationPointReward( int sIndex );
	//! ステージ準備
	public abstract void SetStagePreparationParameter( int sDeckIndex, List<HpMotivation> pMotivationList, HpDef.eEVENT_STAGE_TYPE eType );
	//! ステージ開幕
	public abstract void SetStageOpeningParameter( int sDeckIndex, List<HpMotivation> pMotivationList );
	//! ユーザー情報更新
	public abstract void UpdateUserDetail( bool bIsElectedAppealTime );
}
