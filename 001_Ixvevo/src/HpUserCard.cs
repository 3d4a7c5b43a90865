/*
 * Holds one owned card as the server sends it and works out its shown stats from master data.
 * Constructors given a positive master card id look up and cache the HpMasterCard, which the stat,
 * level and lesson calculations all read. A zero or negative id leaves that cache null. The
 * costume, live costume and limit-break log lists start empty and are filled only by
 * RequestCardDetail. Vocal, dance and visual are a base value set by level, plus bonuses from
 * finished special lesson menus, optionally scaled by an event coefficient.
 */
using System.Collections.Generic;
using UnityEngine;

public class HpUserCard
{
    public ulong id;
    public uint userId;
    public int cardId;
    public int exp;
    public int level;
    public int limitBreakingsCount;
    public bool isChanged;
    public bool hasSpPerformance;
    public long createdAt;

	public HpUserCardCostume currentCostume	        = new HpUserCardCostume();
	public HpUserCardLiveCostume currentLiveCostume	= new HpUserCardLiveCostume();
	public HpUserCardSpLesson spLesson				= new HpUserCardSpLesson();
	public List<HpUserCardCostume> costumes			= new List<HpUserCardCostume>();
	public List<HpUserCardLiveCostume> liveCostumes = new List<HpUserCardLiveCostume>();
	public List<HpUserLimitBreakingLogs> limitBreakingLogs = new List<HpUserLimitBreakingLogs>();
    /// <summary>
    /// Lazily filled from the master card by GetSpLessonMenuList. It is read again whenever it is
    /// empty.
    /// </summary>
    private List<HpMasterSpLessonMenus> mbrCacheSpLessonMenuList = new List<HpMasterSpLessonMenus>();

    /// <summary>
    /// キャッシュマスタ
    /// </summary>
    private HpMasterCard mbrCacheMasterCard;

    /// <summary>
    /// キャッシュユーザーキャラクター
    /// </summary>
    private HpUserCharacter mbrCacheUserCharacter;
    
    /// <summary>
    /// Chains with id 0, so the master card cache stays null and every stat or level method that
    /// reads it will throw until the object is rebuilt with a real id.
    /// </summary>
    public HpUserCard() : this(0)
    {
        
    }

    public HpUserCard(int pMasterCardId)
    {
        // A guard for placeholder cards: returning early skips the master lookup, which would
        // throw KeyNotFoundException on a missing id.
        if (0 >= pMasterCardId)
        {
            return;
        }

        cardId = pMasterCardId;

        HpMasterDataService mLoader = HpServiceLocator.GetOrCreateInstance().pMasterDataService;
        Dictionary<int, HpMasterCard> tmpCards = mLoader.GetMasterData<HpMasterCard>();
        // The Dictionary indexer throws KeyNotFoundException if the master table has no entry for
        // this id, so callers need ids that exist in master data.
        mbrCacheMasterCard = tmpCards[cardId];
    }

    public HpUserCard(int pMasterCardId, int pCostumeId, int sLimitBreakingCount, bool bIsChanged)
    {
        if (0 >= pMasterCardId)
        {
            return;
        }

        cardId     = pMasterCardId;

        HpMasterDataService mLoader = HpServiceLocator.GetOrCreateInstance().pMasterDataService;
        Dictionary<int, HpMasterCard> tmpCards = mLoader.GetMasterData<HpMasterCard>();
        mbrCacheMasterCard = tmpCards[cardId];

        // Only the master costume id is set. currentCostume.id stays 0 until a server response
        // fills it.
        currentCostume.cardCostumeId = pCostumeId;
        limitBreakingsCount = sLimitBreakingCount;
        isChanged           = bIsChanged;
    }

    /// <summary>
    /// Chains with this(cardId) first, so the master card is cached before the response fields are
    /// copied in. pResponseCard and its nested currentCostume, currentLiveCostume and spLesson must
    /// not be null.
    /// </summary>
    public HpUserCard(HpResponseCard pResponseCard, HpResponseCharacter pResponseCharacter = null)
        :this(pResponseCard.cardId)
    {
        id                 = pResponseCard.id;
        userId             = pResponseCard.userId;
        exp                = pResponseCard.exp;
        level              = pResponseCard.level;
		limitBreakingsCount= pResponseCard.limitBreakingsCount;
		isChanged		   = pResponseCard.isChanged;
		hasSpPerformance   = pResponseCard.hasSpPerformance;
        createdAt          = pResponseCard.createdAt;
		currentCostume.id  = pResponseCard.currentCostume.id;
		currentCostume.cardCostumeId = pResponseCard.currentCostume.cardCostumeId;
        currentLiveCostume.id               = pResponseCard.currentLiveCostume.id;
        currentLiveCostume.cardLiveCostumeId= pResponseCard.currentLiveCostume.cardLiveCostumeId;
        spLesson.vocalLessonsCount          = pResponseCard.spLesson.vocalLessonsCount;
        spLesson.danceLessonsCount          = pResponseCard.spLesson.danceLessonsCount;
        spLesson.visualLessonsCount         = pResponseCard.spLesson.visualLessonsCount;
        spLesson.completedAt                = pResponseCard.spLesson.completedAt;

        // When a character response comes with the card, it is wrapped and cached here, so
        // GetUserCharacter does not have to look it up.
        if (pResponseCharacter!= null)
        {
            mbrCacheUserCharacter = new HpUserCharacter(pResponseCharacter);
        }
    }

    /// <summary>
    /// 自分をクローン
    /// </summary>
    /// <returns></returns>
    public HpUserCard Clone()
    {
        
        // Rebuilt through the int constructor, so the master card is looked up again rather than
        // shared. The costume, live costume and log lists, the lesson menu cache and the cached
        // character are not copied: the clone starts with empty lists and fills them lazily or by
        // request.
        HpUserCard tmpReCreateHp = new HpUserCard(cardId)
        {
            id                   = this.id,
            userId               = this.userId,
            exp                  = this.exp,
            level                = this.level,
            limitBreakingsCount  = this.limitBreakingsCount,
            isChanged            = this.isChanged,
            hasSpPerformance     = this.hasSpPerformance,
            createdAt            = this.createdAt,
            currentCostume = new HpUserCardCostume
                             {
                                 id             = this.currentCostume.id,
                                 cardCostumeId  = this.currentCostume.cardCostumeId
                             },
            currentLiveCostume = new HpUserCardLiveCostume
                                 {
                                    id                  = this.currentLiveCostume.id,
                                    cardLiveCostumeId   = this.currentLiveCostume.cardLiveCostumeId
                                 },
            spLesson = new HpUserCardSpLesson
                       {
                           vocalLessonsCount = this.spLesson.vocalLessonsCount,
                           danceLessonsCount = this.spLesson.danceLessonsCount,
                           visualLessonsCount= this.spLesson.visualLessonsCount,
                           completedAt       = this.spLesson.completedAt
                       },
        };

        return tmpReCreateHp;
    }

    /// <summary>
    /// Takes in a special lesson result by overwriting lesson counts, both current costumes and the
    /// two flags. Level, exp and the costume lists are left as they are.
    /// </summary>
    public void UpdateSpLessonData(HpResponseCard pSpLessonResult)
    {
        spLesson.vocalLessonsCount     = pSpLessonResult.spLesson.vocalLessonsCount;
        spLesson.danceLessonsCount     = pSpLessonResult.spLesson.danceLessonsCount;
        spLesson.visualLessonsCount    = pSpLessonResult.spLesson.visualLessonsCount;
        spLesson.completedAt           = pSpLessonResult.spLesson.completedAt;
        currentCostume.id              = pSpLessonResult.currentCostume.id;
        currentCostume.cardCostumeId   = pSpLessonResult.currentCostume.cardCostumeId;
        currentLiveCostume.id          = pSpLessonResult.currentLiveCostume.id;
        currentLiveCostume.cardLiveCostumeId = pSpLessonResult.currentLiveCostume.cardLiveCostumeId;
        isChanged                      = pSpLessonResult.isChanged;
        hasSpPerformance               = pSpLessonResult.hasSpPerformance;
    }

    #region Send Request

    /// <summary>
    /// カード詳細取得リクエスト
    /// </summary>
    /// <param name="pReqEnd"></param>
    public void RequestCardDetail(System.Action pReqEnd)
    {
        // Sends this card's server-side id (id), not the master cardId.
        HpRequestCardDetail tmpRequest = new HpRequestCardDetail();
		tmpRequest.userId	= HpDef.GetUserID();
		tmpRequest.userCardId	= this.id;
		
		HpAPIManager.ReqAPI<HpResponseCardDetail>( HpAPIDef.eAPITYPE.GET_CARD, 
                                                        delegate(HpResponseCardDetail pRes) {
															// The three copy methods clear and rebuild their
															// lists, so repeated responses replace the data
															// rather than append to it. pReqEnd is called with
															// no null check here, so callers must pass a
															// delegate.
															CopyCardCostumeList(pRes.card.costumes);
															CopyCardLiveCostumeList(pRes.card.liveCostumes);
															CopyLimitBreakLogList(pRes.card.limitBreakingLogs);
															pReqEnd();
														}, tmpRequest);
	}

    /// <summary>
    /// コスチューム切り替え
    /// </summary>
    /// <param name="pReqEnd"></param>
    public void RequestChangeCurrentCostume(System.Action pReqEnd)
    {
        HpRequestChangeCostume tmpRequest = new HpRequestChangeCostume();
        tmpRequest.userId     = HpDef.GetUserID();
        tmpRequest.userCardId = this.id;
        // Sends whatever currentCostume.id holds now, so callers set it to the wanted costume
        // before calling. The response then overwrites both fields with the server's choice.
        tmpRequest.costumeId  = this.currentCostume.id;

        HpAPIManager.ReqAPI<HpResponseCardDetail>( HpAPIDef.eAPITYPE.CHANGE_COSTUME, 
                                                        delegate(HpResponseCardDetail pRes) {
                                                            this.currentCostume.id              = pRes.card.currentCostume.id;
                                                            this.currentCostume.cardCostumeId   = pRes.card.currentCostume.cardCostumeId;
                                                            if(pReqEnd != null)
                                                            {
                                                                pReqEnd();
                                                            }
                                                        }, tmpRequest);
    }

    /// <summary>
    /// ライブコスチューム切り替え
    /// </summary>
    /// <param name="pReqEnd"></param>
    public void RequestChangeCurrentLiveCostume(System.Action pReqEnd)
    {
        HpRequestChangeLiveCostume tmpRequest = new HpRequestChangeLiveCostume();
        tmpRequest.userCardId     = this.id;
        // Same pattern as the costume change: the live costume id set beforehand is sent, and the
        // response's values replace the local ones.
        tmpRequest.liveCostumeId  = this.currentLiveCostume.id;
        
        HpAPIManager.ReqAPI<HpResponseCardDetail>( HpAPIDef.eAPITYPE.CHANGE_LIVE_COSTUME, 
                                                        delegate(HpResponseCardDetail pRes) {
                                                            this.currentLiveCostume.id                = pRes.card.currentLiveCostume.id;
                                                            this.currentLiveCostume.cardLiveCostumeId = pRes.card.currentLiveCostume.cardLiveCostumeId;
                                                            if(pReqEnd != null)
                                                            {
                                                                pReqEnd();
                                                            }
                                                        }, tmpRequest);
    }

    #endregion

    #region Costume 

    /// <summary>
    /// コスチューム切り替え
    /// </summary>
    /// <returns></returns>
    public HpUserCardCostume GetSwitchingCostume()
    {
        //変更不可 または リリースしているコスチュームが1つだけならそのまま返却
        if (GetMasterCard().IsChangeOnly() || costumes.Count <= 1)
        {
            // Expects costumes to hold at least one entry, that is RequestCardDetail must have
            // finished. An empty list makes this index throw ArgumentOutOfRangeException.
            return costumes[0];
        }

        // Reads the master type of the costume now worn and flips it: NOT_CHANGE becomes CHANGE
        // and CHANGE becomes NOT_CHANGE. Any other type leaves the default NOT_CHANGE.
        HpMasterCardCostume tmpCostumeData = HpMasterManager.GetMasterDataCardCostume()[currentCostume.cardCostumeId];
        HpDef.eCHANGE_STATE tmpCurrentState = (HpDef.eCHANGE_STATE)tmpCostumeData.GetCostumeTypeId();
        HpDef.eCHANGE_STATE tmpNextState = HpDef.eCHANGE_STATE.NOT_CHANGE;

        // The chosen state's numeric value minus one is used as the list index, which relies on
        // the released costumes being ordered as the comment below states.
        switch (tmpCurrentState)
        {
            case HpDef.eCHANGE_STATE.NOT_CHANGE:    tmpNextState = HpDef.eCHANGE_STATE.CHANGE;      break;
            case HpDef.eCHANGE_STATE.CHANGE:        tmpNextState = HpDef.eCHANGE_STATE.NOT_CHANGE;  break;
        }

        //リリース済みのコスチュームリストは必ず無変・有変の順で入っている
        return costumes[(int)tmpNextState - 1];
    }

    /// <summary>
    /// コスチューム切り替え
    /// </summary>
    /// <returns></returns>
    public HpUserCardCostume ChangeCostume(HpDef.eCHANGE_STATE eState)
    {
        // Linear search returning the first owned costume whose master type equals eState, or null
        // when none matches. Each costume's cardCostumeId must exist in the master table or the
        // indexer throws.
        for (int i = 0; i < costumes.Count; i++)
        {
            HpMasterCardCostume tmpCostumeData = HpMasterManager.GetMasterDataCardCostume()[costumes[i].cardCostumeId];
            HpDef.eCHANGE_STATE tmpCurrentState = (HpDef.eCHANGE_STATE)tmpCostumeData.GetCostumeTypeId();

            if (eState == tmpCurrentState)
            {
                return costumes[i];
            }
        }

        return null;
    }

    #endregion

    #region LiveCostume
    /// <summary>
    /// コスチューム切り替え
    /// </summary>
    /// <returns></returns>
    public HpUserCardLiveCostume ChangeLiveCostume(HpDef.eCHANGE_STATE eState)
    {
        // Same search as ChangeCostume over the live costumes and their master table; returns null
        // when no type matches.
        for (int i = 0; i < liveCostumes.Count; i++)
        {
            HpMasterCardLiveCostume tmpCostumeData = HpMasterManager.GetMasterData<HpMasterCardLiveCostume>()[liveCostumes[i].cardLiveCostumeId];
            HpDef.eCHANGE_STATE tmpCurrentState = (HpDef.eCHANGE_STATE)tmpCostumeData.GetCostumeTypeId();

            if (eState == tmpCurrentState)
            {
                return liveCostumes[i];
            }
        }

        return null;
    }

    /// <summary>
    /// ライブコスチュームはリリースしているか
    /// </summary>
    public bool IsReleasedLiveCostume()
    {
        // True only with two or more live costumes. A single entry counts as not released.
        return liveCostumes.Count > 1;
    }    

    #endregion

    #region Exp

    //ボーカル算出
    /// <summary>
    /// 引数のレベルに応じて、現在のボーカルを算出する (マスターの値を元に算出)
    /// </summary>
    /// <param name="sLevel"></param>
    /// <returns></returns>
    public int CalculateVocal(int sLevel)
    {
        // Result = interpolated base from CalcCurrentLevelParam + vocal bonus from finished
        // special lessons.
        int tmpCalcVocal = 0;

        //レベルに応じたパラメータの算出
        tmpCalcVocal = CalcCurrentLevelParam(sLevel, mbrCacheMasterCard.vocalMax, mbrCacheMasterCard.vocalMin);
        //スペシャルレッスンで上がったパラメータの加算
        Dictionary<HpDef.eSP_LESSON_TYPE, int> tmpIncVoiceParams = CalcSpLessonIncreasedParam();
        // The bonus dictionary always has three entries, so the loop body runs exactly once and
        // adds the VOCAL bonus a single time. The pair variable itself is not used.
        foreach (KeyValuePair<HpDef.eSP_LESSON_TYPE, int> pair in tmpIncVoiceParams)
        {
            tmpCalcVocal += tmpIncVoiceParams[HpDef.eSP_LESSON_TYPE.VOCAL];
            break;
        }

        return tmpCalcVocal;
    }

    /// <summary>
    /// 現在レベルに応じて、現在のボーカルを取得する (上記の CalculateVocal を呼ぶラッパー)
    /// </summary>
    /// <returns></returns>
    public int GetVocal(HpDef.eCARD_STATUS eType = HpDef.eCARD_STATUS.STANDARD)
    {
        // Stats are built from this.level. An EVENT request scales the sum by the active event's
        // coefficient and rounds up: 341 × 1.5 = 511.5 gives 512.
        int tmpFloorVocal = CalculateVocal(this.level);

        //ここでイベント補正値があれば乗算
        if (eType == HpDef.eCARD_STATUS.EVENT)
        {
            int tmpEventSpecialID            = HpEventContainer.I.GetInSessionEventSpecial(this);
            float tmpEventSpecialCoefficient = HpDef.CalcEventSpecialEffectCoefficient(tmpEventSpecialID);
            tmpFloorVocal                   = Mathf.CeilToInt(tmpFloorVocal * tmpEventSpecialCoefficient);
        }

        return tmpFloorVocal;
    }    
    
    //ダンス算出
    /// <summary>
    /// 引数のレベルに応じて、現在のダンスを算出する (マスターの値を元に算出)
    /// </summary>
    /// <param name="sLevel"></param>
    /// <returns></returns>
    public int CalculateDance(int sLevel)
    {
        // Same shape as CalculateVocal, using the master dance range and the DANCE bonus.
        int tmpCalcDance = 0;

        //レベルに応じたパラメータの算出
        tmpCalcDance = CalcCurrentLevelParam(sLevel, mbrCacheMasterCard.danceMax, mbrCacheMasterCard.danceMin);
        //スペシャルレッスンで上がったパラメータの加算
        Dictionary<HpDef.eSP_LESSON_TYPE, int> tmpIncDanceParams = CalcSpLessonIncreasedParam();
        // Runs once for the same reason as the vocal loop, adding the DANCE bonus once.
        foreach (KeyValuePair<HpDef.eSP_LESSON_TYPE, int> pair in tmpIncDanceParams)
        {
            tmpCalcDance += tmpIncDanceParams[HpDef.eSP_LESSON_TYPE.DANCE];
            break;
        }

        return tmpCalcDance;
    }

    /// <summary>
    /// 現在レベルに応じて、現在のダンスを取得する (上記の CalculateDance を呼ぶラッパー)
    /// </summary>
    /// <returns></returns>
    public int GetDance(HpDef.eCARD_STATUS eType = HpDef.eCARD_STATUS.STANDARD)
    {
        // Rounds up after scaling, the same way GetVocal does, when eType is EVENT.
        int tmpFloorDance = CalculateDance(level);

        //ここでイベント補正値があれば乗算
        if (eType == HpDef.eCARD_STATUS.EVENT)
        {
            int tmpEventSpecialID   = HpEventContainer.I.GetInSessionEventSpecial(this);
            float tmpEventSpecialCoefficient = HpDef.CalcEventSpecialEffectCoefficient(tmpEventSpecialID);
            tmpFloorDance           = Mathf.CeilToInt(tmpFloorDance * tmpEventSpecialCoefficient);
        }

        return tmpFloorDance;
    }   
    
    //ビジュアル算出
    /// <summary>
    /// 引数のレベルに応じて、現在のビジュアルを算出する (マスターの値を元に算出)
    /// </summary>
    /// <param name="sLevel"></param>
    /// <returns></returns>
    public int CalculateVisual(int sLevel)
    {
        // Same shape as CalculateVocal, using the master visual range and the VISUAL bonus.
        int tmpCalcVisual = 0;

        //レベルに応じたパラメータの算出
        tmpCalcVisual = CalcCurrentLevelParam(sLevel, mbrCacheMasterCard.visualMax, mbrCacheMasterCard.visualMin);
        //スペシャルレッスンで上がったパラメータの加算
        Dictionary<HpDef.eSP_LESSON_TYPE, int> tmpIncVisualParams = CalcSpLessonIncreasedParam();
        // Runs once, adding the VISUAL bonus once.
        foreach (KeyValuePair<HpDef.eSP_LESSON_TYPE, int> pair in tmpIncVisualParams)
        {
            tmpCalcVisual += tmpIncVisualParams[HpDef.eSP_LESSON_TYPE.VISUAL];
            break;
        }

        return tmpCalcVisual;
    }

    /// <summary>
    /// 現在レベルに応じて、現在のビジュアルを取得する (上記の CalculateVisual を呼ぶラッパー)
    /// </summary>
    /// <returns></returns>
    public int GetVisual(HpDef.eCARD_STATUS eType = HpDef.eCARD_STATUS.STANDARD)
    {
        // Rounds up after scaling, the same way GetVocal does, when eType is EVENT.
        int tmpFloorVisual = CalculateVisual(this.level);

        //ここでイベント補正値があれば乗算
        if (eType == HpDef.eCARD_STATUS.EVENT)
        {
            int tmpEventSpecialID   = HpEventContainer.I.GetInSessionEventSpecial(this);
            float tmpEventSpecialCoefficient = HpDef.CalcEventSpecialEffectCoefficient(tmpEventSpecialID);
            tmpFloorVisual          = Mathf.CeilToInt(tmpFloorVisual * tmpEventSpecialCoefficient);
        }

        return tmpFloorVisual;
    } 

    /// <summary>
    /// 引数レベルを元に各パラメータを算出して取得する
    /// </summary>
    /// <param name="sLevel"></param>
    /// <param name="sVocal"></param>
    /// <param name="sDance"></param>
    /// <param name="sVisual"></param>
    public void CalculateParam(int sLevel, out int sVocal, out int sDance, out int sVisual)
    {
        //ボーカル計算
        sVocal  = CalcCurrentLevelParam(sLevel, mbrCacheMasterCard.vocalMax, mbrCacheMasterCard.vocalMin);
        //ダンス計算
        sDance  = CalcCurrentLevelParam(sLevel, mbrCacheMasterCard.danceMax, mbrCacheMasterCard.danceMin);
        //ビジュアル計算
        sVisual = CalcCurrentLevelParam(sLevel, mbrCacheMasterCard.visualMax, mbrCacheMasterCard.visualMin);

        //スペシャルレッスン加算ステータス加算
        Dictionary<HpDef.eSP_LESSON_TYPE, int> tmpIncParams = CalcSpLessonIncreasedParam();

        // Computes the lesson bonuses once for all three stats, where the single-stat methods each
        // build the dictionary again.
        sVocal  += tmpIncParams[HpDef.eSP_LESSON_TYPE.VOCAL];
        sDance  += tmpIncParams[HpDef.eSP_LESSON_TYPE.DANCE];
        sVisual += tmpIncParams[HpDef.eSP_LESSON_TYPE.VISUAL];
    }

    /// <summary>
    /// 現在のレベルを元に各パラメータを算出して取得する
    /// </summary>
    /// <param name="sVocal"></param>
    /// <param name="sDance"></param>
    /// <param name="sVisual"></param>
    public void GetParam(out int sVocal, out int sDance, out int sVisual, HpDef.eCARD_STATUS eType = HpDef.eCARD_STATUS.STANDARD)
    {
        // The event special id and coefficient are fetched once and then applied to all three
        // stats, each rounded up on its own.
        CalculateParam(this.level, out sVocal, out sDance, out sVisual);

        if(eType == HpDef.eCARD_STATUS.EVENT)
        {
            int tmpEventSpecialID            = HpEventContainer.I.GetInSessionEventSpecial(this);
            float tmpEventSpecialCoefficient = HpDef.CalcEventSpecialEffectCoefficient(tmpEventSpecialID);
            sVocal                           = Mathf.CeilToInt(sVocal  * tmpEventSpecialCoefficient);
            sDance                           = Mathf.CeilToInt(sDance  * tmpEventSpecialCoefficient);
            sVisual                          = Mathf.CeilToInt(sVisual * tmpEventSpecialCoefficient);
        }
    }

    #endregion

    #region Level

    /// <summary>
    /// 現在レベルでの上限を算出する　マスター計算
    /// </summary>
    /// <returns></returns>
    public int CalculateMaxLevel()
    {
        // Raises the level cap by the master per-break step: with levelMax 50,
        // limitBreakingLevelUp 5 and 2 breaks the cap is 60. No upper bound is applied.
        int tmpMaxLevel = mbrCacheMasterCard.levelMax + (mbrCacheMasterCard.limitBreakingLevelUp * limitBreakingsCount);
        return tmpMaxLevel;
    }

    /// <summary>
    /// 次のレベルに必要なExpを算出 計算で処理
    /// </summary>
    /// <returns></returns>
    public int CalculateNextLevelExp()
    {
        // Subtracts the cumulative exp at the current level from the cumulative exp at the next
        // level.
        int tmpRarity = GetMasterCard().rarity;
        int tmpAreaExp = HpDef.GetCardLevelExp(level, tmpRarity);
        // The next level is clamped to the cap. At the cap both lookups use the same level and the
        // method returns 0.
        int tmpNextLevel = Mathf.Min(level + 1, CalculateMaxLevel());
        int tmpNextExp  = HpDef.GetCardLevelExp(tmpNextLevel, tmpRarity);

        return tmpNextExp - tmpAreaExp;
    }

    /// <summary>
    /// 現在レベルでの累積経験値を算出
    /// </summary>
    /// <returns></returns>
    public int CalculateCurrentExp()
    {
        int tmpRarity   = GetMasterCard().rarity;
        int tmpCurrent  = HpDef.GetCardLevelExp(level, tmpRarity);

        // The exp gained inside the current level: total exp minus the cumulative threshold for
        // this level.
        return exp - tmpCurrent;
    }

    #endregion

    #region SpLesson

    /// <summary>
    /// カードのスペシャルレッスンの進捗割合を取得 計算で行う
    /// </summary>
    /// <returns></returns>
    public int CalculateLessonProgress()
    {
        //進捗割合
        int tmpProgress = 100;
        // The result is a percentage of the normal lessons, capped at 100. When the normal lessons
        // are all done and some menus unlock by limit break, a second capped percentage for those
        // is added, so the total can reach 200.
        int tmpRetProgress = 0;

        //限界突破で解放されるスペシャルレッスン数
        int tmpLimitBreakLesson = SearchLimitBreakLessonNum();

        //ボイス、ダンス、ビジュアルレッスンそれぞれの進捗
        float tmpMenuResultSP = (this.spLesson.vocalLessonsCount + this.spLesson.danceLessonsCount + this.spLesson.visualLessonsCount);
        // Normal lesson total = all menus minus the limit-break menus. With 10 menus and 2
        // limit-break ones, 6 finished lessons give 6/8 = 0.75, which is 75 when HpDef.ToFloor
        // leaves it unchanged.
        float tmpMenuMaxSP = GetSpLessonMenuList().Count - tmpLimitBreakLesson;
        int tmpCalcProgress = Mathf.FloorToInt(HpDef.ToFloor(tmpMenuResultSP / tmpMenuMaxSP, 2) * tmpProgress);
        tmpRetProgress = Mathf.Min(tmpCalcProgress, tmpProgress);

        //限界突破で解放されるスペシャルレッスンの進捗
        if (0 < tmpLimitBreakLesson && tmpMenuMaxSP <= tmpMenuResultSP)
        {
            // Lessons beyond the normal total count toward the limit-break part: 9 finished gives
            // (9 - 8) / 2 = 0.5, which adds 50 to the capped 100.
            float tmpUnlockMenuRate = tmpMenuResultSP - tmpMenuMaxSP;
            int tmpCalcLimitBreakProgress = Mathf.FloorToInt(HpDef.ToFloor(tmpUnlockMenuRate / tmpLimitBreakLesson, 2) * tmpProgress);
            tmpRetProgress += Mathf.Min(tmpCalcLimitBreakProgress, tmpProgress);
        }

        return tmpRetProgress;
    }

    /// <summary>
    /// カードのスペシャルレッスンメニュー一覧を取得
    /// </summary>
    /// <returns></returns>
    public List<HpMasterSpLessonMenus> GetSpLessonMenuList()
    {
        //キャッシュ情報がない場合は取得
        if (mbrCacheSpLessonMenuList == null || mbrCacheSpLessonMenuList.Count <= 0)
        {
            // A null or empty cache is read again from the master card. A card with no menus
            // therefore asks master data on every call.
            mbrCacheSpLessonMenuList = mbrCacheMasterCard.GetSpLessonMenuList();
        }

        return mbrCacheSpLessonMenuList;
    }

    #endregion

    #region Master

    /// <summary>
    /// 表示用のマスタカードの取得
    /// </summary>
    /// <returns></returns>
    public HpMasterCard GetMasterCard()
    {
        // Null when the card was built with a non-positive id.
        return mbrCacheMasterCard;
    }

    #endregion

    #region Character

    /// <summary>
    /// 自身のキャラクターを取得
    /// </summary>
    /// <returns></returns>
    public HpUserCharacter GetUserCharacter()
    {
        //キャッシュがないと通信関連は後手対応になってしまい不具合起こすので記憶必ずしておく
        if(mbrCacheUserCharacter == null)
        {
            // Filled on first use from the user character that matches the master characterId,
            // unless the response constructor already cached one.
            mbrCacheUserCharacter = HpUserData.GetUserCharacter(mbrCacheMasterCard.characterId);
        }

        return mbrCacheUserCharacter;
    }
 
    #endregion

    #region function

    /// <summary>
    /// パフォーマンスを閲覧可能か
    /// </summary>
    /// <returns></returns>
    public bool IsReleasedSpPerformane()
    {
        // Released only when hasSpPerformance is set and HpDef.SearchPerformance finds the master
        // performance. Either one missing returns false.
        HpMasterCard tmpMasterCard = GetMasterCard();
        HpMasterPerformance tmpPerformanceData = HpDef.SearchPerformance(tmpMasterCard.spPerformanceId);

        //必要な条件が満たされなかったら非開放
        if(this.hasSpPerformance == false || tmpPerformanceData == null)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// レスポンスされたコスチューム情報を登録
    /// 通常表示用・切替表示用
    /// </summary>
    /// <param name="pCostumeList"></param>
    private void CopyCardCostumeList(List<HpResponseCardCostume> pCostumeList)
    {
        // The list is cleared first, so the server's order is kept exactly. GetSwitchingCostume
        // relies on that order.
        costumes.Clear();

        for (int i = 0; i < pCostumeList.Count; i++)
        {
            HpUserCardCostume tmpCostumeDealer = new HpUserCardCostume(pCostumeList[i]);
            costumes.Add(tmpCostumeDealer);
        }
    }

    /// <summary>
    /// レスポンスされたライブコスチューム情報を登録
    /// LIVE時衣装切替用
    /// </summary>
    /// <param name="pCostumeList"></param>
    private void CopyCardLiveCostumeList(List<HpResponseCardLiveCostume> pCostumeList)
    {
        // Clears and rebuilds, keeping the server order that ChangeLiveCostume and
        // IsReleasedLiveCostume read.
        liveCostumes.Clear();

        for (int i = 0; i < pCostumeList.Count; i++)
        {
            HpUserCardLiveCostume tmpCostumeDealer = new HpUserCardLiveCostume(pCostumeList[i]);
            liveCostumes.Add(tmpCostumeDealer);
        }
    }

    /// <summary>
    /// レスポンスされた限界突破履歴一覧をコピーして登録 (ReduceGC)
    /// </summary>
    /// <param name="pLimitBreakLogList"></param>
    private void CopyLimitBreakLogList(List<HpResponseLimitBreakingLogs> pLimitBreakLogList)
    {
        // Clears first, so the log list always mirrors the latest response.
        limitBreakingLogs.Clear();

        for(int i = 0; i < pLimitBreakLogList.Count; ++i)
        {
            HpUserLimitBreakingLogs tmpLimitBreakData = new HpUserLimitBreakingLogs(pLimitBreakLogList[i]);
            limitBreakingLogs.Add(tmpLimitBreakData);
        }
    }

    /// <summary>
    /// ドロップダウンのインデックスから現在のパラメータを取得する部分
    /// Max -> Min 割合を考えての計算
    /// </summary>
    /// <param name="sLevel"></param>
    /// <returns></returns>
    private int CalcCurrentLevelParam(int sLevel, int sMaxParam, int sMinParam)
    {
        // Linear interpolation between the master min and max over levels min..levelMax, in
        // integer arithmetic, multiplying before dividing.
        int tmpCalcParameter = 0;

        int tmpMinLevel = HpDef.s_CARD_MIN_LEVEL;

        int tmpUnderNowLevel = sLevel - tmpMinLevel;
        // Levels above levelMax (reachable after limit breaks) are not clamped, so the result goes
        // past sMaxParam.
        int tmpUndeMaxLevel = (mbrCacheMasterCard.levelMax) - tmpMinLevel;

        // Guards against division by zero when levelMax is at or below the minimum level, by using
        // s_CARD_MIN_LEVEL as the divisor.
        if (tmpUndeMaxLevel <= 0)
        {
           tmpUndeMaxLevel = HpDef.s_CARD_MIN_LEVEL;
        }

        // Example with minimum level 1, levelMax 50, min 100, max 590 and level 25: 490 × 24 / 49
        // = 240, so the result is 340. Integer division truncates.
        int tmpDiffParam = (sMaxParam - sMinParam) * tmpUnderNowLevel / tmpUndeMaxLevel;
        tmpCalcParameter = sMinParam + tmpDiffParam;

        return tmpCalcParameter;
    }

    /// <summary>
    /// スペシャルレッスンでの上昇率を計算する
    /// </summary>
    /// <returns></returns>
    private Dictionary<HpDef.eSP_LESSON_TYPE, int> CalcSpLessonIncreasedParam()
    {
        // All three keys are seeded with 0, so callers can index any lesson type even when no menu
        // is finished.
        Dictionary<HpDef.eSP_LESSON_TYPE, int> tmpIncreaseParams = new Dictionary<HpDef.eSP_LESSON_TYPE, int>()
        {
            { HpDef.eSP_LESSON_TYPE.VOCAL,  0 },
            { HpDef.eSP_LESSON_TYPE.DANCE,  0 },
            { HpDef.eSP_LESSON_TYPE.VISUAL, 0 }
        };

        //スペシャルレッスンリストは必ず解放順で入っている為、これを回して計算
        List<HpMasterSpLessonMenus> tmpLessonMenus = GetSpLessonMenuList();
        // A menu's additionalValue counts once its type's lesson count reaches menu.num. With
        // vocal count 3 and vocal menus of num 1, 2 and 5, only the first two add.
        for (int i = 0; i < tmpLessonMenus.Count; i++)
        {
            //メニュー情報取得
            HpDef.eSP_LESSON_TYPE tmpLessonType = tmpLessonMenus[i].GetLessonType();
            //現在のカードの受講回数をメニュー毎に取得
            int tmpPassLessonNum = GetLessonedCount(tmpLessonType);

            //メニューを完了していなかったら以下は参照しない
            if (tmpLessonMenus[i].num <= tmpPassLessonNum)
            {
                tmpIncreaseParams[tmpLessonType] += tmpLessonMenus[i].additionalValue;
            }
        }

        return tmpIncreaseParams;
    }

    /// <summary>
    /// スペシャルレッスン受講回数を取得
    /// </summary>
    /// <param name="eLessonMenu"></param>
    /// <returns></returns>
    private int GetLessonedCount(HpDef.eSP_LESSON_TYPE eLessonMenu)
    {
        // Lesson types outside the three listed return 0, so their menus add a bonus only if their
        // num is 0 or less.
        int tmpPassLessonNums = 0;

        //メニュー毎に受講回数を管理している為、取得した際に場合分け
        switch (eLessonMenu)
        {
            case HpDef.eSP_LESSON_TYPE.VOCAL:  tmpPassLessonNums = this.spLesson.vocalLessonsCount;  break;
            case HpDef.eSP_LESSON_TYPE.DANCE:  tmpPassLessonNums = this.spLesson.danceLessonsCount;  break;
            case HpDef.eSP_LESSON_TYPE.VISUAL: tmpPassLessonNums = this.spLesson.visualLessonsCount; break;
        }

        return tmpPassLessonNums;
    }

    /// <summary>
    /// 限界突破で解放されるスぺシャルレッスン数を取得する
    /// </summary>
    /// <returns></returns>
    private int SearchLimitBreakLessonNum()
    {
        // Counts the menus that CheckLimitBreakingMenu marks. CalculateLessonProgress takes this
        // count out of the normal progress total.
        int tmpNums = 0;

        List<HpMasterSpLessonMenus> tmpLessonMenuList = GetSpLessonMenuList();
        for(int i = 0; i < tmpLessonMenuList.Count; ++i)
        {
            if(tmpLessonMenuList[i].CheckLimitBreakingMenu())
            {
                tmpNums++;
            }
        }

        return tmpNums;
    }

    #endregion
}

/// <summary>
/// カードの衣装情報
/// </summary>
public class HpUserCardCostume
{
    public ulong id;
    public int cardCostumeId;

    /// <summary>
    /// Default ids are 0 until a response or request fills them.
    /// </summary>
    public HpUserCardCostume()
    {
        this.id             = 0;
        this.cardCostumeId  = 0;
    }

    public HpUserCardCostume(HpResponseCardCostume pResCostume)
    {
        this.id             = pResCostume.id;
        this.cardCostumeId  = pResCostume.cardCostumeId;
    }

    /// <summary>
    /// 登録されている衣装IDからマスタ情報を取得
    /// </summary>
    /// <returns></returns>
    public HpMasterCardCostume GetMasterCardCostume()
    {
        // Throws KeyNotFoundException when cardCostumeId is not in the master table.
        Dictionary<int, HpMasterCardCostume> tmpCostumes = HpMasterManager.GetMasterData<HpMasterCardCostume>();

        return tmpCostumes[cardCostumeId];
    }
}

/// <summary>
/// LIVE用衣装情報
/// </summary>
public class HpUserCardLiveCostume
{
    public ulong id;
    public int cardLiveCostumeId;

    public HpUserCardLiveCostume()
    {
        this.id                 = 0;
        this.cardLiveCostumeId  = 0;
    }

    public HpUserCardLiveCostume(HpResponseCardLiveCostume pResponseCostume)
    {
        this.id                 = pResponseCostume.id;
        this.cardLiveCostumeId  = pResponseCostume.cardLiveCostumeId;
    }

    /// <summary>
    /// ライブ衣装IDからマスター情報取得
    /// </summary>
    /// <returns></returns>
    public HpMasterCardLiveCostume GetMasterCardLiveCostume()
    {
        // Throws KeyNotFoundException when cardLiveCostumeId is not in the master table.
        Dictionary<int, HpMasterCardLiveCostume> tmpCostumes = HpMasterManager.GetMasterData<HpMasterCardLiveCostume>();

        return tmpCostumes[cardLiveCostumeId];
    }
}

/// <summary>
/// カードのスペシャルレッスン情報
/// </summary>
public class HpUserCardSpLesson
{
    public int vocalLessonsCount;
    public int danceLessonsCount;
    public int visualLessonsCount;
    public long completedAt;

    public HpUserCardSpLesson()
    {

    }
}
