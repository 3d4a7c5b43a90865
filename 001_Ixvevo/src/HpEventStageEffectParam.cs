/*
 * Holds the values that the stage effect manager reads: the event id, the stage result, the
 * motivation table and the stage type, plus two hooks for a special effect percentage and a
 * background image path. The marathon and cycle subclasses fill these fields from their own
 * challenge stage result responses in the constructor. Each subclass resolves the background the
 * same way by stage type: NORMAL_STAGE uses the challenge image, ENCORE_STAGE uses the encore
 * image, and any other type uses the event image. The marathon subclass reads these paths from the
 * marathon detail exposed by HpScreenMarathonEvent. The cycle subclass looks them up by eventId in
 * the event container on every call.
 */
using System.Collections.Generic;

public abstract class HpEventStageEffectParam
{
	/// <summary>
	/// Set to the marathon id or the cycle id, and used as the lookup key by the subclasses'
	/// overrides.
	/// </summary>
	public int										eventId			= 0;
	public HpResponseEventStageResultInfo			resultInfo		= null;
	public Dictionary<long, HpMotivation>			motivationDic	= null;
	/// <summary>
	/// Stays NONE until a subclass constructor assigns the type passed in.
	/// </summary>
	public HpDef.eEVENT_STAGE_TYPE					stageType		= HpDef.eEVENT_STAGE_TYPE.NONE;
	
	/// <summary>
	/// Returns a percentage for one user card, computed per event type by the subclasses.
	/// </summary>
	public abstract int GetSpecialEffectPercent(HpUserCard pUserCard);
	public abstract string GetBgImagePath();
}

//######################################################################################################################
//######################################################################################################################
/// <summary>
/// イベント中におけるマラソンステージ用スペシャル効果計算パラメータ
/// </summary>
//######################################################################################################################
public class HpMaratonEventStageEffectParam : HpEventStageEffectParam
{
	///*************************************************************************
	/// <summary>
	/// 使用できるように引数を置き換えて初期化を行う。
	/// </summary>
	///*************************************************************************
	public HpMaratonEventStageEffectParam(HpResponseChallengeStageResult pStageResult, Dictionary<long, HpMotivation> pMotivationDic,HpDef.eEVENT_STAGE_TYPE eStageType)
	{
		// Requires a non-null user and marathon section in the response, because both are
		// dereferenced here.
		eventId			= pStageResult.user.marathon.marathonId;
		resultInfo		= pStageResult.result;
		motivationDic	= pMotivationDic;
		stageType		= eStageType;
	}

	///*************************************************************************
	/// <summary>
	/// イベント中における新スペシャル効果量の倍率を計算する
	/// </summary>
	/// <param name="pUserCard">ユーザーカード</param>
	/// <returns>新スペシャル効果量の倍率</returns>
	///*************************************************************************
	public override int GetSpecialEffectPercent(HpUserCard pUserCard)
	{
		// Delegates to the shared marathon calculation, keyed by this event's id.
		return HpDef.GetMarathonSpecialEffectPercent(pUserCard, eventId);
	}
	
	public override string GetBgImagePath()
	{
		if ( stageType == HpDef.eEVENT_STAGE_TYPE.NORMAL_STAGE )
		{
			// Does not use eventId; it reads whatever marathon detail HpScreenMarathonEvent
			// currently holds, so that detail must be loaded before this is called.
			return HpScreenMarathonEvent.GetMarathonDetail().marathon.challengeImagePath;
		}
		else if ( stageType == HpDef.eEVENT_STAGE_TYPE.ENCORE_STAGE )
		{
			return HpScreenMarathonEvent.GetMarathonDetail().marathon.encoreImagePath;
		}
		else
		{
			// Covers EVENT_STAGE, NONE and any other type.
			return HpScreenMarathonEvent.GetMarathonDetail().marathon.eventImagePath;
		}
	}
}

//######################################################################################################################
//######################################################################################################################
/// <summary>
/// サイクルイベントステージ用スペシャル効果計算パラメータ
/// </summary>
//######################################################################################################################
public class HpCycleEventStageEffectParam : HpEventStageEffectParam
{
	///*************************************************************************
	/// <summary>
	/// 使用できるように引数を置き換えて初期化を行う。
	/// </summary>
	///*************************************************************************
	public HpCycleEventStageEffectParam(HpResponseCycleChallengeStageResult pStageResult, Dictionary<long, HpMotivation> pMotivationDic,HpDef.eEVENT_STAGE_TYPE eStageType)
	{
		// Requires a non-null user and cycle section in the response.
		eventId			= pStageResult.user.cycle.cycleId;
		resultInfo		= pStageResult.result;
		motivationDic	= pMotivationDic;
		stageType		= eStageType;
	}

	///*************************************************************************
	/// <summary>
	/// イベント中における新スペシャル効果量の倍率を計算する
	/// </summary>
	/// <param name="pUserCard">ユーザーカード</param>
	/// <returns>新スペシャル効果量の倍率</returns>
	///*************************************************************************
	public override int GetSpecialEffectPercent(HpUserCard pUserCard)
	{
		// The event data is looked up again on each call rather than cached.
		HpCycleEventData	eventData  = HpEventContainer.I.GetCycleDataList().GetEventData(eventId);
		return eventData.GetEventSpecial(pUserCard);
	}
	public override string GetBgImagePath()
	{
		HpCycleEventData	eventData  = HpEventContainer.I.GetCycleDataList().GetEventData(eventId);
		if ( stageType == HpDef.eEVENT_STAGE_TYPE.NORMAL_STAGE )
		{
			return eventData.GetCycleData().challengeImagePath;
		}
		else if ( stageType == HpDef.eEVENT_STAGE_TYPE.ENCORE_STAGE )
		{
			return eventData.GetCycleData().encoreImagePath;
		}
		else
		{
			return eventData.GetCycleData().eventImagePath;
		}
	}
}
