/*
 * Cycle result built from a stage patch response. It keeps the returned user data, picks current
 * and next stage info by stage type, and answers reward, point, experience and appeal time queries
 * from the cycle part of that user data.
 */
using System.Collections.Generic;
using System.Linq;

using UnityEngine;
using UnityEngine.UI;


//! サイクルチャレンジステージリザルトデータ
public class HpCycleChallengeStageResultData : HpChallengeStageResultData
{
	/// <summary>
	/// User data from the response; every query below reads its cycle part.
	/// </summary>
	HpResponseCycleUserData		mbrUserData		= null;		//!< ユーザーデータ
	HpCycleEventData			mbrCycleData	= null;
	//! コンストラクタ
	public HpCycleChallengeStageResultData( HpResponseCycleChallengeStageResult pResult, HpDef.eEVENT_STAGE_TYPE eStageType )
	{
		// Cycle event data is looked up by the cycle id in the response and used later by
		// UpdateUserDetail.
		this.mbrCycleData		= HpEventContainer.I.GetCycleDataList().GetEventData( pResult.user.cycle.cycleId );
		this.resultInfo			= pResult.result;
		this.mbrUserData		= pResult.user;
		// A challenge result takes the encore as its next stage; an encore result leaves
		// nextStageData null.
		if( eStageType == HpDef.eEVENT_STAGE_TYPE.CHALLENGE_STAGE )
		{
			this.stageData			= pResult.user.cycle.challenge;
			this.nextStageData		= pResult.user.cycle.encore;
		}
		else if( eStageType == HpDef.eEVENT_STAGE_TYPE.ENCORE_STAGE )
		{
			this.stageData			= pResult.user.cycle.encore;
		}
	}

	public override List<HpResponseEventPointReward> GetPointRewards()
	{
		return this.mbrUserData.cycle.pointRewards;
	}
	//! 反復ポイント報酬
	public override List<HpResponseEventIteratingPointReward> GetIteratingPointRewards()
	{
		return this.mbrUserData.cycle.iteratingPointRewards;
	}
	//! アピールタイム
	public override HpResponseEventAppealTime GetAppealTime()
	{
		return this.mbrUserData.cycle.appealTime;
	}

	public override int GetTotalPoint()
	{
		return this.mbrUserData.cycle.totalPoint;
	}

	public override int GetExp()
	{
		return this.mbrUserData.cycle.exp;
	}

	public override HpMasterEventPointRewards GetNextPointReward( int sIndex )
	{
		// Finds the master row with the point id of the user's reward at sIndex. With no match,
		// FirstOrDefault yields a default pair, so null is returned.
		return HpMasterManager.GetMasterData<HpMasterCyclePointRewards>().FirstOrDefault((pData)=>{
			return pData.Value.pointId == this.mbrUserData.cycle.pointRewards[sIndex].pointId;
		}).Value;
	}

	public override HpMasterEventIteratingPointsRewards GetNextIterationPointReward( int sIndex )
	{
		return HpMasterManager.GetMasterData<HpMasterCycleIteratingPointsRewards>().FirstOrDefault((pData)=>{
			// A row matches only when its point id and its key both equal those of the user's
			// iterating reward at sIndex.
			return pData.Value.pointId == this.mbrUserData.cycle.iteratingPointRewards[sIndex].pointId && pData.Key == this.mbrUserData.cycle.iteratingPointRewards[sIndex].rewardId;
		}).Value;
	}

	//! ステージ準備
	public override void SetStagePreparationParameter( int sDeckIndex, List<HpMotivation> pMotivationList, HpDef.eEVENT_STAGE_TYPE eType )
	{
		HpScreenChallengeStagePreparation.SetInputParam( this.mbrUserData, sDeckIndex, pMotivationList, eType );
	}
	//! ステージ開幕
	public override void SetStageOpeningParameter( int sDeckIndex, List<HpMotivation> pMotivationList )
	{
		// エンコアしか来ない
		HpScreenEventStageOpening.SetInputParameter( this.mbrUserData, HpDef.eEVENT_STAGE_TYPE.ENCORE_STAGE, sDeckIndex, pMotivationList );
	}
	//! ユーザー情報更新
	public override void UpdateUserDetail( bool bIsElectedAppealTime )
	{
		this.mbrCycleData.UpdateUserPoint( this.mbrUserData.cycle, bIsElectedAppealTime, false );
	}
}
