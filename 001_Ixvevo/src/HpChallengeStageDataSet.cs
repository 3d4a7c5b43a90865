/*
 * Abstract base for one event challenge or encore stage. Subclass constructors fill the public
 * fields from server user data. The abstract members cover focus cards, appeal time, the stage
 * patch and decline requests, and a level and experience count-up. resultData stays null until a
 * subclass sets it. In the cycle subclass that happens when the stage patch response arrives, so
 * members that read it there must wait for that response. InitLevelAndExp must run before the
 * other level and experience members, which read the object it creates.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;


//! チャレンジステージ
public abstract class HpChallengeStageDataSet
{
	/// <summary>
	/// Defaults to the marathon challenge value. The cycle subclass replaces it with its own
	/// challenge or encore value.
	/// </summary>
	public HpDescriptionSet.eDESCRIPTION_TYPE	desctiptionType		= HpDescriptionSet.eDESCRIPTION_TYPE.MARATHON_CHALLENGE_STAGE;
	public int									eventId				= 0;									// !< Marathon or cycle id
	public int									liveLevel			= 0;
	public int									exp					= 0;
	public int									totalPoint			= 0;
	public int									focusCardLevelSetId	= 0;
	public bool									isRuleExplanation	= false;
	/// <summary>
	/// Server stage info for the current stage. In the cycle subclass it stays null when the stage
	/// type is neither challenge nor encore.
	/// </summary>
	public HpResponseEventStageInfo				stageData			= null;
	public List<HpMasterEventBoosts>			apBoostList			= null;
	public string								bgPath				= "";
	public eEVENT_TYPE							eventType			= eEVENT_TYPE.NONE;										// !< ステージサブ画面で使用する
	public int									deckIndex			= -1;													// !< 何番目のデッキ
	public HpDef.eEVENT_STAGE_TYPE				stageType			= HpDef.eEVENT_STAGE_TYPE.CHALLENGE_STAGE;				// !< インスとステージタイプ
	public List<HpMotivation>					motivationList		= null;													// !< モチベーション
	public HpChallengeStageResultData			resultData			= null;													// !< リザルト情報

	//! 特技発動率を求める
	public abstract int			GetSpecialPercent( HpUserCard pUserCard );
	//! 特技補正
	public abstract float		GetPerformanceCoeffient( HpUserCard pUserCard, HpDef.eEVENT_STAGE_TYPE eStageType );
	//! レベルによるコスチュームを取得
	public abstract HpMasterCardCostume GetLevelFocusCardCostume();
	//! フォーカスカード
	public abstract HpMasterEventFocusCard GetFocusCard();
	//! フォーカスカードをランダムで取得
	public abstract HpMasterEventFocusCard GetRandomFocusCard();
	//! アピールタイム
	public abstract HpResponseEventAppealTime GetAppealTime();
	//! アピールタイム時間表記のウインドウ作成
	public abstract HpAppealTimeWindow CreateAppealTimeWindow( Transform pParent );			// 親

	//! ポイント情報
	public abstract string FindCharacterWord( int sCharacterId, bool bIsClear );
	public abstract string FindFocusCardWord( bool bIsClear );												// !< フォーカスカード
	public abstract HpMasterCardCostume	GetFocusCardCostume();												// !< フォーカスカードのコスチューム
	/// <summary>
	/// A sPerformanceIndex of -1 sends the request without a special skill. Other values are a card
	/// slot in the deck at deckIndex. The response replaces resultData before cbReceive runs.
	/// </summary>
	public abstract void		ReqStagePatch( System.Action<HpEventStageEffectParam> cbReceive, HpMasterEventBoosts pBoostData, int sPerformanceIndex );		// !< ステージパッチ API
	public abstract void		IgnoreLive( System.Action pCallback );										// !< 招待破棄
	public abstract HpEventNextRewardSet FindNextReward( int sTotalPoint );

	//! 招待ステージ準備
	public abstract void RequestChallengeStagePreparation();
	//! 招待ステージ開幕演出
	public abstract void SetStageOpeningParameter();
	//! 招待ステージアピールタイムウインドウを出すか
	public abstract HpDef.eSCREENPATHTYPE	SetAppealTimeParameter( HpDef.eSCREENPATHTYPE eNextScreen );
	//! レベルと経験値の初期化
	public abstract void InitLevelAndExp( float fAnimTime );
	//! レベルと経験値の進行
	public abstract bool LevelAndExpProgress();
	//! レベルと経験値のスキップ
	public abstract bool SkipLevelAndExpAnim();
	//! 現在のレベルを取得する
	public abstract int GetLevelAndExpCurrentLevel();
	//! 終了レベルを取得する
	public abstract int GetLevelAndExpEndLevel();
	//! 経験値のパーセントを取得する
	public abstract float GetLevelAndExpCurrentExpRate();
	//! レベルと経験値のアニメーション終了したか
	public abstract bool IsEndLevelAndExpAnim();
	//! 再生ボイスID 
	public abstract HpAcbManager.eLIVE_VOICE_CUE_ID GetVoiceId();
}
