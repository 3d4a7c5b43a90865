/*
 * Cycle-event version of the challenge stage. The constructor copies level, experience, points,
 * background and boosts from the user data and cycle master data, and most queries then delegate
 * to the cycle event data found by cycle id. ReqStagePatch picks the challenge or encore API. Its
 * response handler stores the user points, builds a new result object and hands effect parameters
 * to the caller. Preparation, opening, appeal time, focus card and level and experience members
 * read that result afterwards, and InitLevelAndExp creates the count-up object the other level and
 * experience members use.
 */
using System.Collections.Generic;
using System.Linq;

using UnityEngine;
using UnityEngine.UI;


//! サイクルイベント招待ステージ
public class HpCycleChallengeStageDataSet : HpChallengeStageDataSet
{
	/// <summary>
	/// Cycle event data looked up by eventId in the constructor; most queries forward to it.
	/// </summary>
	HpCycleEventData						mbrEventData;
	/// <summary>
	/// Null until InitLevelAndExp runs; the progress, skip and getter members below dereference it.
	/// </summary>
	HpCountUpLvAndExp<HpMasterCycleLevel>	mbrEventLevelAndExp;


	//! コンストラクタ
	public HpCycleChallengeStageDataSet(
		HpResponseCycleUserData	pUserData,
		HpDef.eEVENT_STAGE_TYPE 			eStageType,
		int								sDeckIndex,
		List<HpMotivation>				pMotivations )
	{
		this.eventType		= eEVENT_TYPE.CYCLE;
		this.deckIndex		= sDeckIndex;
		this.stageType		= eStageType;
		this.motivationList	= pMotivations;

		// 値の設定
		this.eventId			= pUserData.cycle.cycleId;
		this.isRuleExplanation	= pUserData.cycle.isRuleExplanation;
		// Looked up by the cycle id assigned just above, so eventId must be set before this line.
		this.mbrEventData		= HpEventContainer.I.GetCycleDataList().GetEventData( this.eventId );
		HpResponseCycleData sCycleData = this.mbrEventData.GetCycleData();
		// Only challenge and encore set the stage data, description type and background. Any other
		// type leaves stageData null and the base defaults in place.
		if( eStageType == HpDef.eEVENT_STAGE_TYPE.CHALLENGE_STAGE )
		{
			this.stageData		= pUserData.cycle.challenge;
			this.desctiptionType	= HpDescriptionSet.eDESCRIPTION_TYPE.CYCLE_CHALLENGE_STAGE;
			this.bgPath			= sCycleData.challengeImagePath;
		}
		else if( eStageType == HpDef.eEVENT_STAGE_TYPE.ENCORE_STAGE )
		{
			this.stageData		= pUserData.cycle.encore;
			this.desctiptionType	= HpDescriptionSet.eDESCRIPTION_TYPE.CYCLE_ENCORE_STAGE;
			this.bgPath			= sCycleData.encoreImagePath;
		}
		this.liveLevel			= pUserData.cycle.level;
		this.exp				= pUserData.cycle.exp;
		this.totalPoint			= pUserData.cycle.totalPoint;
		this.focusCardLevelSetId	= sCycleData.focusCardLevelSetId;

		// ブーストの設定
		int sBoostSetId = sCycleData.boostSetId;
		// Keeps cycle boosts whose set id matches the cycle's boost set and whose target type
		// equals the stage type cast to int. For example, with boostSetId 3 on an encore stage,
		// only rows with setId 3 and the encore value pass.
		List<HpMasterCycleBoosts> sCycleBoosts =  HpMasterManager.GetMasterData<HpMasterCycleBoosts>().Select( (p)=>{ return p.Value; } ).Where( (p)=>{ return p.setId == sBoostSetId && p.targetType == (int)eStageType; }).ToList<HpMasterCycleBoosts>();
		this.apBoostList = new List<HpMasterEventBoosts>();
		// Copies each cycle boost into a new list because apBoostList is declared with the base
		// boost type.
		for( int i = 0; i < sCycleBoosts.Count; ++i )
		{
			this.apBoostList.Add( sCycleBoosts[i] );
		}
	}


	//! 特技発動率を求める
	public override int GetSpecialPercent( HpUserCard pUserCard )
	{
		return this.mbrEventData.GetEventSpecial( pUserCard );
	}
	//! 特技補正
	public override float GetPerformanceCoeffient( HpUserCard pUserCard, HpDef.eEVENT_STAGE_TYPE eStageType )
	{
		return this.mbrEventData.GetPerformanceCoeffient( pUserCard, eStageType );
	}
	//! レベルによるコスチュームを取得
	public override HpMasterCardCostume GetLevelFocusCardCostume()
	{
		// Uses the level from the constructor's stageData, unlike GetFocusCard, which needs
		// resultData from a stage patch response.
		return this.mbrEventData.GetLevelFocusCardCostume( this.focusCardLevelSetId, this.stageData.stage.level, this.stageType );
	}
	//! フォーカスカード
	public override HpMasterEventFocusCard GetFocusCard()
	{
		return this.mbrEventData.GetFocusCard( this.focusCardLevelSetId, this.resultData.stageData.stage.level, this.stageType );
	}
	//! フォーカスカードをランダムで取得
	public override HpMasterEventFocusCard GetRandomFocusCard()
	{
		// Candidates are this cycle's focus cards whose IsChanged is true, and at least one must
		// match. On an empty list Range(0, 0) gives 0, and indexing with it throws.
		List<HpMasterCycleFocusCard> sFocusCardList	= HpMasterManager.GetMasterData<HpMasterCycleFocusCard>().Where((pData)=>{
			return pData.Value.cycleId == this.eventId && pData.Value.IsChanged();
		} ).Select( (p)=>{ return p.Value; } ).ToList<HpMasterCycleFocusCard>();
		return sFocusCardList[UnityEngine.Random.Range( 0, sFocusCardList.Count )];	// 終点は含まれないので、加算しない
	}

	//! アピールタイムエフェクト
	public override HpResponseEventAppealTime GetAppealTime()
	{
		return this.mbrEventData.GetAppealTime();
	}

	//! アピールタイム時間表記のウインドウ作成
	public override HpAppealTimeWindow CreateAppealTimeWindow( Transform pParent )		// 親
	{
		HpResponseEventLimitedAppealTime sAppealTime = this.mbrEventData.GetAppealTime();
		if( sAppealTime != null )
		{
			// A window is shown only while time remains before endAt. Otherwise, or with no appeal
			// time at all, the method returns null.
			System.TimeSpan sRemaining = HpDef.RemainingTime( sAppealTime.endAt );
			if( HpDef.IsRemaining( sRemaining ) )
			{
				HpAppealTimeWindow sAppealTimeWindow = HpAppealTimeWindow.ShowAppealTimeWindow( pParent, sAppealTime.totalAdditionalPercent, sRemaining.TotalSeconds, HpAppealTimeWindow.eWINDOW.LARGE_TIME_AND_COUNT );
				sAppealTimeWindow.SetLimitCount( sAppealTime.remainLiveCount );	// 残ライブカウント数更新
				return sAppealTimeWindow;
			}
		}
		return null;
	}

	//! ポイント情報
	public override string FindCharacterWord( int sCharacterId, bool bIsClear )
	{
		return this.mbrEventData.FindCharacterWord( sCharacterId, bIsClear );
	}
	public override string FindFocusCardWord( bool bIsClear )									// !< フォーカスカード
	{
		HpMasterEventFocusCard sFocusCard = this.GetFocusCard();
		// Reads resultData through GetFocusCard, so a stage patch response must come first.
		return this.mbrEventData.FindFocusCardWord( (int)sFocusCard.keyId, bIsClear );
	}
	public override HpMasterCardCostume	GetFocusCardCostume()									// !< フォーカスカードのコスチューム
	{
		HpMasterCycleFocusCard sFocusCard = this.mbrEventData.GetFocusCard( this.focusCardLevelSetId, this.resultData.stageData.stage.level, this.stageType );
		return this.mbrEventData.GetFocusCardCostume( sFocusCard );
	}
	//! ステージパッチ
	public override void ReqStagePatch( System.Action<HpEventStageEffectParam> cbReceive, HpMasterEventBoosts pBoostData, int sPerformanceIndex )
	{
		// Starts as the challenge patch, so a stage type other than challenge or encore also uses
		// the challenge API.
		HpAPIDef.eAPITYPE sApiType = HpAPIDef.eAPITYPE.CYCLE_CHALLENGE_STAGE_PATCH;
		if( this.stageType == HpDef.eEVENT_STAGE_TYPE.CHALLENGE_STAGE )
		{
			sApiType = HpAPIDef.eAPITYPE.CYCLE_CHALLENGE_STAGE_PATCH;
		}
		else if( this.stageType == HpDef.eEVENT_STAGE_TYPE.ENCORE_STAGE )
		{
			sApiType = HpAPIDef.eAPITYPE.CYCLE_ENCORE_STAGE_PATCH;
		}

		// API
		if( sPerformanceIndex == -1 )
		{
			// 特技なし
			HpRequestCycleChallengeStagePatch sRequestPatch = new HpRequestCycleChallengeStagePatch();
			sRequestPatch.cycleId	= this.eventId;
			sRequestPatch.boostId	= (int)pBoostData.keyId;
			HpAPIManager.ReqAPI<HpResponseCycleChallengeStageResult>( sApiType, ( HpResponseCycleChallengeStageResult pResp ) =>{
				this.cbResponse( pResp, cbReceive );
			}, sRequestPatch );
		}
		else
		{
			// 特技あり
			HpRequestCycleChallengeStagePatchPerformance sRequestPatch = new HpRequestCycleChallengeStagePatchPerformance();
			sRequestPatch.cycleId	= this.eventId;
			sRequestPatch.boostId	= (int)pBoostData.keyId;
			sRequestPatch.assignments = HpScreenWorkGroup.CreateAssignments();		// 編成順DL対応
			// Cycle stages take their deck from the marathon deck list, indexed by deckIndex. The
			// card id at the chosen slot goes into the request.
			HpUserDeck	sUserDeck = HpUserData.GetUserDecks().marathonDecks[this.deckIndex];
			sRequestPatch.userCardId = sUserDeck.GetCard( sPerformanceIndex ).id;
			HpAPIManager.ReqAPI<HpResponseCycleChallengeStageResult>( sApiType, ( HpResponseCycleChallengeStageResult pResp ) =>{
				this.cbResponse( pResp, cbReceive );
			}, sRequestPatch );
		}
	}
	//! 招待破棄
	public override void IgnoreLive( System.Action pCallback )
	{
		HpRequestCycleGeneric sRequesetGeneric = new HpRequestCycleGeneric();
		sRequesetGeneric.user_id	= HpDef.GetUserID();
		sRequesetGeneric.cycleId	= this.eventId;
		// API
		HpAPIDef.eAPITYPE sApiType = HpAPIDef.eAPITYPE.CYCLE_CHALLENGE_STAGE_DELETE;
		// Same choice as ReqStagePatch: challenge delete by default, encore delete only for encore
		// stages.
		if( this.stageType == HpDef.eEVENT_STAGE_TYPE.CHALLENGE_STAGE )
		{
			sApiType = HpAPIDef.eAPITYPE.CYCLE_CHALLENGE_STAGE_DELETE;
		}
		else if( this.stageType == HpDef.eEVENT_STAGE_TYPE.ENCORE_STAGE )
		{
			sApiType = HpAPIDef.eAPITYPE.CYCLE_ENCORE_STAGE_DELETE;
		}
		// pCallback may be null; it runs from the response handler.
		HpAPIManager.ReqAPI<HpResponseBase>( sApiType, ( HpResponseBase HpResponseBase ) =>{
			if( pCallback != null )
			{
				pCallback();
			}
		}, sRequesetGeneric );
	}

	//! 次の報酬を見つける
	public override HpEventNextRewardSet FindNextReward( int sTotalPoint )
	{
		return this.mbrEventData.FindNextReward( sTotalPoint );
	}
	//! 招待ステージ準備
	public override void RequestChallengeStagePreparation()
	{
		// resultData is set by the patch response, so this needs a finished ReqStagePatch. The
		// parameters are handed over before the screen change is requested.
		base.resultData.SetStagePreparationParameter( this.deckIndex, this.motivationList, this.stageType );
		HpUIManager.ReqScreen( HpDef.eSCREENPATHTYPE.EVENT_CHALLENGE_STAGE_PREPARATION, HpLoadingManager.eLOADTYPE.SCREEN_SHORT );
	}
	//! 招待ステージ開幕演出
	public override void SetStageOpeningParameter()
	{
		base.resultData.SetStageOpeningParameter( this.deckIndex, this.motivationList );
	}
	//! 招待ステージアピールタイムウインドウを出すか
	public override HpDef.eSCREENPATHTYPE SetAppealTimeParameter( HpDef.eSCREENPATHTYPE eNextScreen )
	{
		// Both casts assume limited appeal time objects; a non-null value of another type throws
		// InvalidCastException.
		HpResponseEventLimitedAppealTime sAppealTime		= (HpResponseEventLimitedAppealTime)this.GetAppealTime();
		HpResponseEventLimitedAppealTime sAppealTimeResult	= (HpResponseEventLimitedAppealTime)base.resultData.GetAppealTime();
		HpCycleAppealTimeData sAppealTimeData = new HpCycleAppealTimeData( this.mbrEventData, sAppealTime, sAppealTimeResult, eNextScreen, this.stageType );
		HpScreenEventLimitedAppealTime.SetInputParam( sAppealTimeData );
		// Always routes to the limited appeal time screen; eNextScreen travels inside the data
		// object rather than being returned.
		return HpDef.eSCREENPATHTYPE.EVENT_LIMITED_APPEAL_TIME;
	}

	//! レベルと経験値の初期化
	public override void InitLevelAndExp( float fAnimTime )
	{
		// 演出用の経験値を取得する
		HpLvAndExp<HpMasterCycleLevel> sLvAndExpStart = new HpLvAndExp<HpMasterCycleLevel>( this.exp, this.mbrEventData.GetCycleData().levelSetId, 0 );
		// 経験値増分データとエンドレートの作成
		this.mbrEventLevelAndExp = new HpCountUpLvAndExp<HpMasterCycleLevel>( sLvAndExpStart, base.resultData.GetExp(), fAnimTime );
	}
	//! レベルと経験値の進行
	public override bool LevelAndExpProgress()
	{
		return this.mbrEventLevelAndExp.Progress();
	}
	//! レベルと経験値のスキップ
	public override bool SkipLevelAndExpAnim()
	{
		return this.mbrEventLevelAndExp.Skip();
	}
	//! 現在のレベルを取得する
	public override int GetLevelAndExpCurrentLevel()
	{
		return this.mbrEventLevelAndExp.GetLvAndExp().GetLevel();
	}
	//! 終了レベルを取得する
	public override int GetLevelAndExpEndLevel()
	{
		return this.mbrEventLevelAndExp.CalcEndLevel();
	}
	//! 経験値のパーセントを取得する
	public override float GetLevelAndExpCurrentExpRate()
	{
		return this.mbrEventLevelAndExp.GetLvAndExp().CalcCurrentExpRate();
	}
	//! レベルと経験値のアニメーション終了したか
	public override bool IsEndLevelAndExpAnim()
	{
		return this.mbrEventLevelAndExp.IsEnd();
	}

	//! 再生ボイスID 
	public override HpAcbManager.eLIVE_VOICE_CUE_ID GetVoiceId()
	{
		// Any stage type other than challenge, encore included, plays the second cue.
		if( this.stageType == HpDef.eEVENT_STAGE_TYPE.CHALLENGE_STAGE )
		{
			return HpAcbManager.eLIVE_VOICE_CUE_ID.LIVE_01003;
		}
		else
		{
			return HpAcbManager.eLIVE_VOICE_CUE_ID.LIVE_01004;
		}
	}



	//! サーバーから通知があった時にコールされます
	private void cbResponse( HpResponseCycleChallengeStageResult pResponse, System.Action<HpEventStageEffectParam> cbReceive )
	{
		// ユーザー情報の保存
		HpUserData.GetUserDataCommon().SetStatusPoints( pResponse.user );
		// Replaces any earlier result, so members reading resultData see the latest response.
		this.resultData = new HpCycleChallengeStageResultData( pResponse, this.stageType );

		// モチベーションの再登録
		HpUserDeck	sUserDeck = HpUserData.GetUserDecks().marathonDecks[this.deckIndex];
		// Maps each deck card's id to the motivation at the same position; for example,
		// motivationList[0] belongs to the card in slot 0. The deck is read at every index of
		// motivationList, and a repeated card id makes Add throw ArgumentException.
		Dictionary<long, HpMotivation>	sMotivationDictionary = new Dictionary<long, HpMotivation>();
		for( int i = 0; i < this.motivationList.Count; ++i )
		{
			sMotivationDictionary.Add( (long)sUserDeck.GetCard(i).id, this.motivationList[i] );
		}
		HpEventStageEffectParam sEventStageEffArg = new HpCycleEventStageEffectParam( pResponse, sMotivationDictionary, this.stageType );
		// cbReceive may be null; the user points and resultData are stored either way.
		if( cbReceive != null )
		{
			cbReceive( sEventStageEffArg );
		}
	}
}
