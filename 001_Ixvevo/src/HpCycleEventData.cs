/*
 * Holds one cycle event's list data and, after a detail request, the user's progress in it. It
 * answers event questions from both records and from master tables read through HpMasterManager.
 * RequestDetail sends an entry or detail API call, and its response goes through SetDetail, which
 * replaces both records and rebuilds the three per-stage performance coefficient lists. Until that
 * has happened the user record is null, so members that write into mbrUserData.cycle need a
 * completed detail request first. Time checks compare the client clock with startAt, endAt,
 * collectingEndAt and openCloseEndAt, while reward, word, level and focus-card lookups filter
 * master rows by this cycle's id or its set ids.
 */
using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// 絆指標イベント情報管理
/// </summary>
public class HpCycleEventData : HpEventData
{
	/// <summary>
	/// マスターデータ
	/// </summary>
	private HpResponseCycleData mbrData;

	/// <summary>
	/// ユーザのイベントデータ
	/// </summary>
	private HpResponseCycleUserData mbrUserData;

	/// <summary>
	/// 得点係数リスト
	/// </summary>
	private List<HpMasterCyclePerformanceCoefficients> mbrChallengePerformanceCoefficients = null;
	/// <summary>
	/// The challenge list above and these two hold one coefficient set split by targetType; all
	/// three start empty and are refilled only by CachePerformanceCoeffientList after a detail
	/// response.
	/// </summary>
	private List<HpMasterCyclePerformanceCoefficients> mbrEncorePerformanceCoefficients = null;
	private List<HpMasterCyclePerformanceCoefficients> mbrEventPerformanceCoefficients = null;

	/// <summary>
	/// インスタンス
	/// 外部からデータを設定するための生成メソッド
	/// </summary>
	/// <param name="pData">API取得データ</param>
	public HpCycleEventData( HpResponseCycleData pData, eEVENT_TYPE eType )
		: base(eType)
	{
		// The user record is left null here; only SetDetail fills it, and RequestDetail uses that
		// null to choose the entry call.
		mbrData = pData;
		mbrChallengePerformanceCoefficients = new List<HpMasterCyclePerformanceCoefficients> ();
		mbrEncorePerformanceCoefficients =new List<HpMasterCyclePerformanceCoefficients> ();
		mbrEventPerformanceCoefficients = new List<HpMasterCyclePerformanceCoefficients> ();
	}

	/// <summary>
	/// Sends the current user id and this cycle's id; whichever API is chosen, the response is
	/// applied through SetDetail before the caller's callback runs, and a null callback is allowed.
	/// </summary>
	public override void RequestDetail( Action cbCallback )
	{
		HpRequestCycleGeneric tRequestData = new HpRequestCycleGeneric();
		tRequestData.user_id = HpDef.GetUserID();
		tRequestData.cycleId = mbrData.id;

		Action<HpResponseCycleDetail> tCbCallback = ( pRes ) => {
			SetDetail( pRes );

			if( cbCallback != null ){
				cbCallback();
			}
		};

		// With no user record yet the CYCLE_ENTRY call is made; once a detail response has been
		// applied, later calls use CYCLE_DETAIL.
		if ( mbrUserData == null ) {
			HpAPIManager.ReqAPI<HpResponseCycleDetail>( HpAPIDef.eAPITYPE.CYCLE_ENTRY, tCbCallback, tRequestData );

		} else {
			HpAPIManager.ReqAPI<HpResponseCycleDetail>( HpAPIDef.eAPITYPE.CYCLE_DETAIL, tCbCallback, tRequestData );
		}
	}

	/// <summary>
	/// GetData and GetCycleData return the same record; GetData exposes it as the base response
	/// type for code that only knows HpEventData.
	/// </summary>
	public override HpResponseEvent GetData()
	{
		return mbrData;
	}

	public HpResponseCycleData GetCycleData()
	{
		return mbrData;
	}

	public HpResponseCycleUserData GetDetail()
	{
		return mbrUserData;
	}

	public int GetId()
	{
		return mbrData.id;
	}

	/// <summary>
	/// Returns null until a detail response has been applied, so callers can test for user data
	/// through this value.
	/// </summary>
	public HpResponseEventLimitedAppealTime GetAppealTime()
	{
		if ( mbrUserData == null ) {
			return null;
		}

		return mbrUserData.cycle.appealTime;
	}
	/// <summary>
	/// Unlike GetAppealTime this has no null guard, so it must only be called after RequestDetail
	/// has completed; UpdateAppealTime makes the same assignment.
	/// </summary>
	public void SetAppealTime( HpResponseEventLimitedAppealTime pAppealTime )
	{
		mbrUserData.cycle.appealTime =  pAppealTime;
	}

	/// <summary>
	/// Replaces only the list record; user progress and the cached coefficient lists are kept,
	/// which lets HpCycleEventDataList refresh an existing instance in place.
	/// </summary>
	public void SetResponseEventData( HpResponseCycleData pResponseData )
	{
		mbrData = pResponseData;
	}

	/// <summary>
	/// Picks the coefficient list for the stage type and returns the coefficient of the first row
	/// whose rarity equals the card master's rarity and whose changed flag equals the card's; the
	/// lists stay empty until SetDetail has run.
	/// </summary>
	public float GetPerformanceCoeffient( HpUserCard pUserCard, HpDef.eEVENT_STAGE_TYPE eStageType )
	{
		var tList = new List<HpMasterCyclePerformanceCoefficients> ();
		if ( eStageType == HpDef.eEVENT_STAGE_TYPE.CHALLENGE_STAGE) {
			tList = mbrChallengePerformanceCoefficients;
		} 
		else if ( eStageType == HpDef.eEVENT_STAGE_TYPE.ENCORE_STAGE ) {
			tList = mbrEncorePerformanceCoefficients;
		}
		else if ( eStageType == HpDef.eEVENT_STAGE_TYPE.EVENT_STAGE ) {
			tList = mbrEventPerformanceCoefficients;
		}

		return tList.Where(
			pData => pData.rarity == pUserCard.GetMasterCard ().rarity
			&& pData.IsChenged() == pUserCard.isChanged
		).FirstOrDefault().coefficient;
	}

	/// <summary>
	/// Sums each card's vocal, dance and visual values after scaling them by the coefficient that
	/// HpDef.CalcEventSpecialEffectCoefficient derives from the card's GetEventSpecial total.
	/// </summary>
	public override HpDeckParam GetDeckTotalParam( HpUserDeck pDeck )
	{
		HpDeckParam tParam = new HpDeckParam();

		HpUserCard[] tCards = pDeck.GetCards();
		foreach ( HpUserCard pCard in tCards ) {
			int tSpecialCoefficientsSum = GetEventSpecial( pCard );
			float rCoefficient = HpDef.CalcEventSpecialEffectCoefficient( tSpecialCoefficientsSum );
			int originalVo, originalDa, originalVi;
			pCard.CalculateParam(pCard.level, out originalVo, out originalDa, out originalVi);
			// Rounding up happens per card before adding, so a base of 1001 scaled by 1.1 gives
			// 1101.1 and contributes 1102.
			tParam.vocalPoint += (int)Math.Ceiling( originalVo * rCoefficient );
			tParam.dancePoint +=(int)Math.Ceiling( originalDa * rCoefficient );
			tParam.visualPoint +=(int)Math.Ceiling( originalVi * rCoefficient );
		}

		return tParam;
	}

	/// <summary>
	/// 絆指標における特効数値を取得
	/// </summary>
	/// <returns>特効効果（レアリティ倍率）</returns>
	/// <param name="pUserCard">ユーザのカード</param>
	public override int GetEventSpecial( HpUserCard pUserCard )
	{
		// Looks up the special-card row for this cycle id and the card's id; a card without a row
		// gets 0.
		var tMasterSpecialCardLimitBreaking = HpMasterManager.GetMasterData<HpMasterCycleSpecialCards> ();

		// 編成ユーザカードのイベントIDと特効が参加しているので、参加してたら計算する
		int rAdditionalPercent = 0;

		HpMasterCycleSpecialCards data = tMasterSpecialCardLimitBreaking.Values.FirstOrDefault ( 
			pData => pData.cycleId == mbrData.id && pData.cardId == pUserCard.cardId
		);

		if (data != null) 
		{
			rAdditionalPercent = data.additionalPercent;
			// A limit-broken card adds the value from the limit-break table for the row's setId
			// and its exact break count, so a base of 20 with a matching row of 5 returns 25.
			if ( pUserCard.limitBreakingsCount > 0 ) {
				rAdditionalPercent += FindSpecialCardLimitBreaking (data.setId, pUserCard.limitBreakingsCount);
			}
		}

		return rAdditionalPercent;
	}

	/// <summary>
	/// マスターのIDから絆指標イベントのレベルを算出
	/// </summary>
	/// <returns>ライブのレベル</returns>
	/// <param name="sLiveLevelId">Live level identifier.</param>
	public int GetEventLiveLevel( int sLiveLevelId ) 
	{
		// Matches keyId within the cycle's level set; with no match it falls back to the user's
		// stored level, which needs user data to be present.
		HpMasterCycleLevel tLevel = HpMasterManager.GetMasterData<HpMasterCycleLevel> ().Values
				.Where ( pLevels  => pLevels.setId == this.mbrData.levelSetId )
				.FirstOrDefault ( pLevel => pLevel.keyId == sLiveLevelId );

		return ( tLevel != null )? tLevel.level : mbrUserData.cycle.level;
	}

	/// <summary>
	/// 存在している絆指標データか
	/// </summary>
	/// <returns>存在しているならtrueを返す</returns>
	public override bool CheckInSessionEvent()
	{
		// In session means from startAt inclusive to endAt exclusive; the accessible window below
		// shares the start but runs to openCloseEndAt.
		long tCurrentTime = HpDef.GetCurrentClientTime();
		return ( ( tCurrentTime >= mbrData.startAt ) && ( tCurrentTime < mbrData.endAt ) );
	}

	/// <summary>
	/// 報酬受け取り可能期間なら
	/// </summary>
	/// <returns></returns>
	public override bool CheckAccessibleEvent()
	{
		long tCurrentTime = HpDef.GetCurrentClientTime();
		return ( ( tCurrentTime >= mbrData.startAt ) && ( tCurrentTime < mbrData.openCloseEndAt ) );
	}

	public override bool IsEqualId( int sId )
	{
		return ( mbrData.id == sId );
	}

	/// <summary>
	/// Aggregation follows the session, from endAt up to collectingEndAt, and
	/// CheckRewardReceivingPossibility then covers collectingEndAt up to openCloseEndAt, so the
	/// three windows meet without overlap.
	/// </summary>
	public bool CheckInAggregation()
	{
		long tCurrentTime = HpDef.GetCurrentClientTime();
		return ( ( tCurrentTime >= mbrData.endAt ) && ( tCurrentTime < mbrData.collectingEndAt ) );
	}

	public bool CheckRewardReceivingPossibility()
	{
		long tCurrentTime = HpDef.GetCurrentClientTime();
		return ( ( tCurrentTime >= mbrData.collectingEndAt ) && ( tCurrentTime < mbrData.openCloseEndAt ) );
	}

	public bool CheckIsMaxLiveLevel( int sLiveLevel)
	{
		List<HpMasterCycleLevel> tList = HpMasterManager.GetMasterData<HpMasterCycleLevel> ().Values.Where 
			( pLevel => pLevel.setId == this.mbrData.levelSetId ).ToList();
		// The highest level value in this cycle's level set counts as the cap; any level at or
		// above it is reported as max.
		int tMaxLevel = tList.Max(pLevel => pLevel.level);

		return ( sLiveLevel >= tMaxLevel );
	}

	/// <summary>
	/// Point, exp, level and ranking are copied on every call, appeal time and cleared quests only
	/// when their flags are set; needs user data from a prior detail response.
	/// </summary>
	public void UpdateUserPoint( HpResponseCycleUserDataDetail pUserDetail, bool bIsUpdateAppealTime = false, bool bIsUpdateClearedQuest = false ) {
		mbrUserData.cycle.totalPoint = pUserDetail.totalPoint;
		mbrUserData.cycle.exp = pUserDetail.exp;
		mbrUserData.cycle.level = pUserDetail.level;
		mbrUserData.cycle.ranking = pUserDetail.ranking;

		if ( bIsUpdateAppealTime ) {
			mbrUserData.cycle.appealTime = pUserDetail.appealTime;
		}
		if ( bIsUpdateClearedQuest ) {
			mbrUserData.cycle.clearedQuestIds = pUserDetail.clearedQuestIds;
		}
	}

	public void UpdateAppealTime( HpResponseEventLimitedAppealTime pAppealTime ) {
		mbrUserData.cycle.appealTime = pAppealTime;
	}

	/// <summary>
	/// 絆指標の次報酬情報を検索
	/// </summary>
	/// <returns> 次に貰える報酬セット</returns>
	/// <param name="sUserEventPoint">User event point.</param>
	public HpEventNextRewardSet FindNextReward( int sUserEventPoint )
	{
		// Point thresholds are taken in the order the master table enumerates them, with no
		// sorting, and the first row above the user's points becomes the next reward.
		List<HpMasterCyclePoints> tMasterPointsList =  HpMasterManager.GetMasterData<HpMasterCyclePoints>().Values.ToList().Where( pReward => pReward.cycleId == this.mbrData.id ).ToList();

		HpMasterCyclePoints tPoints = tMasterPointsList.Where(
			pReward => pReward.requiringPoint > sUserEventPoint
		).FirstOrDefault();

		// When no threshold remains above the user's points, the next reward comes from the
		// repeating reward cycle instead.
		if ( tPoints != null ) {
			return FindNextPointRewardSet( sUserEventPoint, tPoints );
		}

		// 次が見つからなかったら周回報酬から
		return FindNextIteratingRewardSet( sUserEventPoint );
	}

	/// <summary>
	/// 絆指標の周回回数報酬情報を取得
	/// </summary>
	/// <returns> 寄贈元の報酬情報</returns>
	/// <param name="sPointId">S point identifier.</param>
	/// <param name="sRewardId">S reward identifier.</param>
	public HpEventNextRewardSet FindIteratingPointReward( int sPointId, int sRewardId ) 
	{
		// どの絆指標の周回回数報酬か
		var rItiratingReward = HpMasterManager.GetMasterData<HpMasterCycleIteratingPointsRewards> ().Values
			.Where (pReward => pReward.pointId == sPointId)
			.FirstOrDefault (pReward => pReward.keyId == sRewardId);

		// The remaining points are set to 0 because this describes a known reward rather than a
		// distance to it.
		var tReward = new HpEventNextRewardSet (HpDef.eREWARD_TYPE.ITERATING_REWARD, 0,
			rItiratingReward.itemId, rItiratingReward.itemType, rItiratingReward.quantity);

		return tReward;
	}

	/// <summary>
	/// キャラごとのセリフを取得する
	/// </summary>
	/// <returns>キャラで早送りした時になるセリフ</returns>
	/// <param name="sCharacterId">選抜キャラの状態</param>
	/// <param name="isClear">クリア状態か</param>
	public string FindCharacterWord( int sCharacterId, bool isClear )
	{
		List<HpMasterCycleCharacterWords> tMasterCharWords =  HpMasterManager.GetMasterData<HpMasterCycleCharacterWords>().Values.ToList();
		// wordType 1 selects the line for the cleared state and 0 the other state;
		// FindFocusCardWord uses the same coding.
		int sWordType = isClear ? 1 : 0;

		int sSetId = this.mbrData.characterWordSetId;

		return tMasterCharWords.FirstOrDefault( 
			pData => pData.setId == sSetId && 
			pData.characterId == sCharacterId && 
			pData.wordType == sWordType
		).words;
	}

	/// <summary>
	/// 選抜カードごとのセリフを取得する
	/// </summary>
	/// <returns>カードの状態によって変化</returns>
	/// <param name="focusCardId">選抜カードの状態</param>
	/// <param name="isClear">クリア状態か</param>
	public string FindFocusCardWord ( int focusCardId, bool isClear )
	{
		List<HpMasterCycleFocusCardWords> tMasterFocusCardWords =  HpMasterManager.GetMasterData<HpMasterCycleFocusCardWords>().Values.ToList();
		int sWordType = isClear ? 1 : 0;

		return tMasterFocusCardWords.FirstOrDefault( 
			pData => pData.focusCardId == focusCardId && 
			pData.wordType == sWordType
		).words;
	}

	/// <summary>
	/// 絆指数レベルに必要な経験値計算
	/// </summary>
	/// <returns>必要経験値</returns>
	/// <param name="sLevel">レベル</param>
	public int CalcLiveLevelExp( int sLevel )
	{
		// 絆指数のマスターデータを探す
		HpMasterCycleLevel tMasterLevelData = HpMasterManager.GetMasterData<HpMasterCycleLevel> ().Values
			.Where ( pLevels  => pLevels.setId == this.mbrData.levelSetId )
			.FirstOrDefault( pLevel => pLevel.level == sLevel );

		// A level with no row in the set yields 0, which CalcLiveLevelExpRate reads as having
		// reached the top level.
		if (tMasterLevelData == null) {
			return 0;
		}

		return tMasterLevelData.exp;
	}

	/// <summary>
	/// 絆指数レベルゲージの割合計算
	/// </summary>
	/// <returns>割合(%)</returns>
	/// <param name="sCurrentLevel">現在のレベル</param>
	/// <param name="sCurrentExp">現在の経験値</param>
	public float CalcLiveLevelExpRate( int sCurrentLevel, int sCurrentExp ) 
	{
		// レベル降下なら考えない
		int sCurrentExpMin = CalcLiveLevelExp( sCurrentLevel );
		// The next level's exp is the upper bound; when that level has no row the result is 0 and
		// the gauge reads full.
		int sCurrentExpMax = CalcLiveLevelExp( sCurrentLevel + 1);

		// レベルMAX
		if (sCurrentExpMax <= 0) {
			return 1.0f;
		}

		// Returns a fraction, not a percentage: with level exp 100, next level exp 250 and current
		// exp 175 it gives 75 / 150 = 0.5.
		return ( (float)(sCurrentExp - sCurrentExpMin) / (float)(sCurrentExpMax - sCurrentExpMin) );
	}

	/// <summary>
	/// 選抜するチームの特効カードを取得
	/// </summary>
	/// <returns>特効カード情報</returns>
	public HpMasterCycleFocusCard GetFocusCard( int sFocusCardLevelSetId, int sCycleLevel, HpDef.eEVENT_STAGE_TYPE eStageType )
	{
		// Finds the focus-card level row for the set whose inclusive startLevel to endLevel range
		// holds the cycle level and whose targetType equals the stage type, then resolves its
		// focusCardNumber through the number-based overload; a row spanning 1 to 10 matches level
		// 10.
		var tMasterFocusCardLevel = HpMasterManager.GetMasterData<HpMasterCycleFocusCardLevel> ();

		// 絆指標レベルから該当する選抜カードのレベルを取得
		var rData = tMasterFocusCardLevel
			.FirstOrDefault ( 
				pData => 
				pData.Value.setId == sFocusCardLevelSetId &&
				pData.Value.startLevel <= sCycleLevel &&
				pData.Value.endLevel >= sCycleLevel &&
				pData.Value.targetType == (int)eStageType
			).Value;

		return GetFocusCard ( rData.focusCardNumber );
	}

	/// <summary>
	/// 選抜するチームの特効カードを取得
	/// </summary>
	/// <returns>特効カード情報</returns>
	/// <param name="sNumber">特効カード番号</param>
	public HpMasterCycleFocusCard GetFocusCard ( int sNumber )
	{
		// 選抜するチームの特効カード情報を取得
		var tMasterFocusCard = HpMasterManager.GetMasterData<HpMasterCycleFocusCard> ();
		// Matches this cycle's id together with the number, so equal numbers belonging to other
		// cycles are not picked.
		var rFocusCardData = tMasterFocusCard
			.FirstOrDefault ( 
				pData => pData.Value.cycleId == mbrData.id &&
				pData.Value.number == sNumber
			).Value;

		return rFocusCardData;
	}

	public HpMasterCardCostume GetLevelFocusCardCostume( int sFocusCardLevelSetId, int sCycleLevel, HpDef.eEVENT_STAGE_TYPE eStageType)
	{
		HpMasterCycleFocusCard tMasterFocusCard = GetFocusCard (sFocusCardLevelSetId, sCycleLevel, eStageType);

		return GetFocusCardCostume (tMasterFocusCard);
	}

	public HpMasterCardCostume GetFocusCardCostume ( int sNumber )
	{
		HpMasterCycleFocusCard tMasterFocusCard = GetFocusCard (sNumber);

		return GetFocusCardCostume (tMasterFocusCard);
	}

	public HpMasterCardCostume GetFocusCardCostume(HpMasterCycleFocusCard pMasterFocusCard)
	{
		var tMasterCards = HpMasterManager.GetMasterDataCard ();
		// The card master is indexed directly by the focus card's cardId, and the focus card's
		// change state chooses the costume through HpDef.GetCardCostumeFromMasterCard.
		HpMasterCard pMasterCard = tMasterCards [pMasterFocusCard.cardId];

		return HpDef.GetCardCostumeFromMasterCard (pMasterCard, pMasterFocusCard.GetChengeState ());
	}

	/// <summary>
	/// 絆指標のレスポンスをセットする
	/// </summary>
	/// <param name="pDetail">絆指標レスポンス</param>
	private void SetDetail( HpResponseCycleDetail pDetail )
	{
		// The detail response replaces the list record as well, so mbrData afterwards carries the
		// values from the detail call.
		mbrData = pDetail.cycle;
		mbrUserData = pDetail.user;

		// Coefficients are rebuilt from the new record's set id, so a detail response with a
		// different set id switches the cached lists.
		CachePerformanceCoeffientList( mbrData.performanceCoefficientSetId );
	}

	private void CachePerformanceCoeffientList( int sCoeffientSetId )
	{
		// サーバから受け取ったデータのリストを取得
		var tDataList = HpMasterManager.GetMasterData<HpMasterCyclePerformanceCoefficients>()
			.Where( pData => pData.Value.setId == sCoeffientSetId )
			.Select( pData => pData.Value ).ToList();

		// リストの中身を取得
		mbrChallengePerformanceCoefficients.Clear ();
		// All three lists are emptied before refilling so that repeated detail requests do not
		// accumulate rows; rows whose targetType matches none of the three stage types are
		// dropped.
		mbrEncorePerformanceCoefficients.Clear ();
		mbrEventPerformanceCoefficients.Clear ();
		for (int i = 0; i < tDataList.Count; i++) {
			if (tDataList [i].targetType 
				== (int)HpDef.eEVENT_STAGE_TYPE.CHALLENGE_STAGE) 
			{
				mbrChallengePerformanceCoefficients.Add (tDataList [i]);
			} 
			else if (tDataList [i].targetType 
				== (int)HpDef.eEVENT_STAGE_TYPE.ENCORE_STAGE) 
			{
				mbrEncorePerformanceCoefficients.Add (tDataList [i]);
			} 
			else if (tDataList [i].targetType 
				== (int)HpDef.eEVENT_STAGE_TYPE.EVENT_STAGE) 
			{
				mbrEventPerformanceCoefficients.Add (tDataList [i]);
			}
		}
	}

	/// <summary>
	/// 報酬渡しリストから次報酬を探す
	/// </summary>
	/// <returns>次報酬データ</returns>
	/// <param name="sUserEventPoint">ユーザ絆指標ポイント</param>
	/// <param name="pRequiringPoint">次報酬リスト</param>
	private HpEventNextRewardSet FindNextPointRewardSet( int sUserEventPoint, HpMasterCyclePoints pRequiringPoint )
	{
		var tMasterPointRewards = HpMasterManager.GetMasterData<HpMasterCyclePointRewards> () .Values;

		// 報酬渡しポイントとマスターデータを合わせる
		HpMasterCyclePointRewards tReward = tMasterPointRewards.ToList().Where 
			( pReward => pReward.pointId == pRequiringPoint.keyId )
			.FirstOrDefault();

		// The distance is the threshold minus the user's points, for example 500 - 320 = 180.
		var tReward2 = new HpEventNextRewardSet ( HpDef.eREWARD_TYPE.POINT_REWARD, 
			pRequiringPoint.requiringPoint - sUserEventPoint,
			tReward.itemId, tReward.itemType, tReward.quantity);

		return tReward2;
	}

	/// <summary>
	/// 周回回数報酬から次報酬を探す
	/// </summary>
	/// <returns>次報酬データ</returns>
	/// <param name="sUserEventPoint">ユーザ絆指標ポイント</param>
	private HpEventNextRewardSet FindNextIteratingRewardSet( int sUserEventPoint )
	{
		// The repeating reward recurs every iteratingPoint points beyond this cycle's highest
		// point threshold: with a top threshold of 1000, an iteratingPoint of 300 and 1250 user
		// points, (1250 - 1000) % 300 = 250 and the distance is 50, while exactly 1300 gives a
		// remainder of 0 and a full 300.
		var tMasterIteratingPoints = HpMasterManager.GetMasterData<HpMasterCycleIteratingPoints> ().Values;

		// 周回ポイントのマスターを取得
		HpMasterCycleIteratingPoints tPoints = tMasterIteratingPoints.FirstOrDefault(
			pReward => pReward.cycleId == this.mbrData.id
		);

		// ポイント報酬の献上ポイント最大値を取得
		int tMaxRequiringPoint = HpMasterManager.GetMasterData<HpMasterCyclePoints> ().Values
			.Where ( pPoint => pPoint.cycleId == this.mbrData.id )
			.Select ( pPoint => pPoint.requiringPoint ).Max ();

		// 周回判定
		int turnCount = ( sUserEventPoint - tMaxRequiringPoint ) % tPoints.iteratingPoint;

		// 次の獲得ポイント
		int nextConsumePoint = tPoints.iteratingPoint - turnCount;

		// RewardItemTypeのString型は不要な為、-1でダミー値を返却して使用しない
		HpEventNextRewardSet tReward = new HpEventNextRewardSet(HpDef.eREWARD_TYPE.ITERATING_REWARD, 
			nextConsumePoint, -1, string.Empty, 0 );

		return tReward;
	}

	/// <summary>
	/// 絆指標イベントの特効効果倍率を算出
	/// </summary>
	/// <returns>特効効果（レアリティ倍率）</returns>
	/// <param name="sSetId">特殊効果セットID.</param>
	/// <param name="sLimitBreakCount">選抜しているカードの限界突破数</param>
	private int FindSpecialCardLimitBreaking( int sSetId, int sLimitBreakCount )
	{
		// Only an exact match on setId and break count is used; counts are not rounded to a nearby
		// row.
		var tMasterSpecialCardLimitBreaking = HpMasterManager.GetMasterData<HpMasterCycleSpecialCardLimitBreaking> ();

		// 指定されたIDの限界突破数から検索して合っていればそれを返す
		var tDataList = tMasterSpecialCardLimitBreaking
			.FirstOrDefault ( pData => 
				sSetId == pData.Value.setId && sLimitBreakCount == pData.Value.limitBreakingsCount
			).Value;

		return tDataList.additionalPercent;
	}
}
