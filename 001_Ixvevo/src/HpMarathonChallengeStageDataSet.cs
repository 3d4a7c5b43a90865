/*
 * Builds the marathon-event version of a challenge or encore stage and its result, sending stage
 * actions to marathon-specific API types, screens and master data. The constructor copies marathon
 * user data and chooses the stage data, description type and background by stage type. It also
 * keeps only the boost master rows that match the event's boost set and the stage type.
 * ReqStagePatch sends a patch request, and cbResponse replaces resultData and hands the caller an
 * effect parameter built from the response and the deck motivations. Several members read
 * resultData, and the level/exp members all share mbrEventLevelAndExp, which InitLevelAndExp must
 * create before any of them run.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

public class HpMarathonChallengeStageDataSet : HpChallengeStageDataSet
{
    /// <summary>
    /// Created only by InitLevelAndExp and null until then, so the progress, skip and query methods
    /// below throw a NullReferenceException if they are called first.
    /// </summary>
    HpCountUpLvAndExp<HpMasterMarathonLevel> mbrEventLevelAndExp = null;

    public HpMarathonChallengeStageDataSet(HpResponseMarathonUserData pMarathonUserData, HpDef.eEVENT_STAGE_TYPE eStageType, int sDeckIndex, List<HpMotivation> pMotivations)
    {
        eventType = eEVENT_TYPE.MARATHON;
        deckIndex = sDeckIndex;
        stageType = eStageType;
        motivationList = pMotivations;
        eventId = pMarathonUserData.marathon.marathonId;
        isRuleExplanation = pMarathonUserData.marathon.isRuleExplanation;

        // Cached marathon data for this event, dereferenced below with no null check for image
        // paths, the focus-card set and the boost set.
        HpResponseMarathonData mbrCurrentMarathonData = HpAPICacheData.GetMarathonCache().SearchMarathonData(eventId);
        // Only CHALLENGE_STAGE and ENCORE_STAGE are handled; any other stage type leaves
        // stageData, desctiptionType and bgPath as they were.
        switch (stageType)
        {
            case HpDef.eEVENT_STAGE_TYPE.CHALLENGE_STAGE:
                stageData = pMarathonUserData.marathon.challenge;
                desctiptionType = HpDescriptionSet.eDESCRIPTION_TYPE.MARATHON_CHALLENGE_STAGE;
                bgPath = mbrCurrentMarathonData.challengeImagePath;
                break;

            case HpDef.eEVENT_STAGE_TYPE.ENCORE_STAGE:
                stageData = pMarathonUserData.marathon.encore;
                desctiptionType = HpDescriptionSet.eDESCRIPTION_TYPE.MARATHON_ENCORE_STAGE;
                bgPath = mbrCurrentMarathonData.encoreImagePath;
                break;
        }

        liveLevel = pMarathonUserData.marathon.level;
        exp = pMarathonUserData.marathon.exp;
        totalPoint = pMarathonUserData.marathon.totalPoint;
        focusCardLevelSetId = mbrCurrentMarathonData.focusCardLevelSetId;

        int sBoostSetId = mbrCurrentMarathonData.boostSetId;
        // Keeps boost rows whose setId equals the event's boost set and whose targetType equals
        // the stage type as an int; for example, with boostSetId 5 on an encore stage only rows
        // with setId 5 and targetType (int)ENCORE_STAGE remain.
        List<HpMasterMarathonBoosts> mbrAp
            = HpMasterManager.GetMasterMarathonBoosts()
            .Select(p => p.Value)
            .Where(p => p.setId == sBoostSetId && p.targetType == (int)stageType)
            .ToList();
        // The rows are added one by one into a base-typed list because
        // List<HpMasterMarathonBoosts> cannot be assigned to List<HpMasterEventBoosts>; each row
        // must be assignable to HpMasterEventBoosts.
        apBoostList = new List<HpMasterEventBoosts>();
        for (int i = 0; i < mbrAp.Count; ++i)
        {
            apBoostList.Add(mbrAp[i]);
        }
    }

    public override int GetSpecialPercent(HpUserCard pUserCard)
    {
        // The constructor sets eventType to MARATHON, so the 0 fallback is reached only if
        // eventType is reassigned later.
        if (eventType == eEVENT_TYPE.MARATHON)
        {
            return HpDef.GetAllMarathonSpecial(pUserCard);
        }

        return 0;
    }

    public override float GetPerformanceCoeffient(HpUserCard pUserCard, HpDef.eEVENT_STAGE_TYPE eStageType)
    {
        if (eventType == eEVENT_TYPE.MARATHON)
        {
            return HpScreenMarathonEvent.GetPerformanceCoeffient(pUserCard, eStageType);
        }

        return 0;
    }

    public override HpMasterCardCostume GetLevelFocusCardCostume()
    {
        if (eventType == eEVENT_TYPE.MARATHON)
        {
            // Reads the level from the stageData chosen in the constructor, not from resultData.
            return HpDef.GetMarathonLevelFocusCardCostume(eventId, focusCardLevelSetId, stageData.stage.level, stageType);
        }

        return null;
    }

    public override HpMasterEventFocusCard GetFocusCard()
    {
        // Unlike GetLevelFocusCardCostume, this reads the stage level from resultData, so it can
        // only be called once resultData is set.
        return HpDef.GetMarathonFocusCard(eventId, focusCardLevelSetId, resultData.stageData.stage.level, stageType);
    }

    public override HpMasterEventFocusCard GetRandomFocusCard()
    {
        List<HpMasterMarathonFocusCard> mbrFocusCardList = HpMasterManager.GetMasterData<HpMasterMarathonFocusCard>()
            .Where(pData => pData.Value.marathonId == eventId
            && pData.Value.IsChanged())
            .Select(pData => pData.Value)
            .ToList();
        // Random.Range with int arguments excludes the maximum, so the index runs from 0 to
        // Count-1 and each changed focus card of this event is equally likely; the list must not
        // be empty, because index 0 of an empty list throws.
        return mbrFocusCardList[Random.Range(0, mbrFocusCardList.Count)];
    }

    public override HpResponseEventAppealTime GetAppealTime()
    {
        return HpScreenMarathonEvent.GetAppealTime();
    }

    public override HpAppealTimeWindow CreateAppealTimeWindow(Transform pParent)
    {
        HpResponseEventAppealTime mbrAppealTime = HpScreenMarathonEvent.GetAppealTime();

        // Returns null when there is no appeal time or when its end has already passed; otherwise
        // the remaining time is passed to the window as TotalSeconds.
        if (mbrAppealTime != null)
        {
            System.TimeSpan mbrRemainingTime = HpDef.RemainingTime(mbrAppealTime.endAt);

            if (HpDef.IsRemaining(mbrRemainingTime))
            {
                HpAppealTimeWindow mbrInstanceTimeWindow
                    = HpAppealTimeWindow.ShowAppealTimeWindow(pParent, mbrAppealTime.totalAdditionalPercent, mbrRemainingTime.TotalSeconds);
                return mbrInstanceTimeWindow;
            }
        }
        return null;
    }

    public override string FindCharacterWord(int sCharacterId, bool bIsClear)
    {
        return HpScreenMarathonEvent.FindCharacterWord(sCharacterId, bIsClear);
    }

    public override string FindFocusCardWord(bool bIsClear)
    {
        HpMasterEventFocusCard mbrFocusCard = GetFocusCard();
        // Depends on GetFocusCard, so resultData must be set; the keyId is narrowed to int for the
        // word lookup.
        return HpScreenMarathonEvent.FindFocusCardWord((int)mbrFocusCard.keyId, bIsClear);
    }

    public override HpMasterCardCostume GetFocusCardCostume()
    {
        return HpDef.GetMarathonFocusCardCostume(GetFocusCard());
    }

    public override void ReqStagePatch(System.Action<HpEventStageEffectParam> cbReceive, HpMasterEventBoosts pBoostData, int sPerformanceIndex)
    {
        // Defaults to the challenge API, so a stage type outside the two cases still sends a
        // challenge patch.
        HpAPIDef.eAPITYPE mbrMarathonChallengeAPI = HpAPIDef.eAPITYPE.MARATHON_CHALLENGE_STAGE_PATCH;
        switch (stageType)
        {
            case HpDef.eEVENT_STAGE_TYPE.CHALLENGE_STAGE:
                mbrMarathonChallengeAPI = HpAPIDef.eAPITYPE.MARATHON_CHALLENGE_STAGE_PATCH;
                break;

            case HpDef.eEVENT_STAGE_TYPE.ENCORE_STAGE:
                mbrMarathonChallengeAPI = HpAPIDef.eAPITYPE.MARATHON_ENCORE_STAGE_PATCH;
                break;
        }

        // An index of -1 means no performance card was chosen, so the plain request is sent; any
        // other value is a slot in the marathon deck at deckIndex, and that slot's card id is sent
        // together with the work-group assignments.
        if (sPerformanceIndex == -1)
        {
            HpRequestChallengeStagePatch mbrReq = new HpRequestChallengeStagePatch();
            mbrReq.marathonId = eventId;
            mbrReq.boostId = (int)pBoostData.keyId;

            // Both request shapes end in cbResponse, which rebuilds resultData before cbReceive
            // runs.
            HpAPIManager.ReqAPI<HpResponseChallengeStageResult>(mbrMarathonChallengeAPI
                , pResp => { cbResponse(pResp, cbReceive); }, mbrReq);
        }
        else
        {
            HpRequestChallengeStagePatchPerformance mbrReq = new HpRequestChallengeStagePatchPerformance();
            mbrReq.marathonId = eventId;
            mbrReq.boostId = (int)pBoostData.keyId;
            mbrReq.assignments = HpScreenWorkGroup.CreateAssignments();

            HpUserDeck mbrUserDeck = HpUserData.GetUserDecks().marathonDecks[deckIndex];
            mbrReq.userCardId = mbrUserDeck.GetCard(sPerformanceIndex).id;

            HpAPIManager.ReqAPI<HpResponseChallengeStageResult>(mbrMarathonChallengeAPI
                , pResp => { cbResponse(pResp, cbReceive); }, mbrReq);
        }
    }

    public override void IgnoreLive(System.Action pCallback)
    {
        HpRequestMarathonGeneric mbrReq = new HpRequestMarathonGeneric();
        mbrReq.user_id = HpDef.GetUserID();
        mbrReq.marathonId = eventId;

        // Uses the same defaulting as ReqStagePatch, so an unmatched stage type sends the
        // challenge delete.
        HpAPIDef.eAPITYPE mbrMarathonChallengeAPI = HpAPIDef.eAPITYPE.MARATHON_CHALLENGE_STAGE_DELETE;
        switch (stageType)
        {
            case HpDef.eEVENT_STAGE_TYPE.CHALLENGE_STAGE:
                mbrMarathonChallengeAPI = HpAPIDef.eAPITYPE.MARATHON_CHALLENGE_STAGE_DELETE;
                break;

            case HpDef.eEVENT_STAGE_TYPE.ENCORE_STAGE:
                mbrMarathonChallengeAPI = HpAPIDef.eAPITYPE.MARATHON_ENCORE_STAGE_DELETE;
                break;
        }

        // The response body is ignored; pCallback may be null.
        HpAPIManager.ReqAPI<HpResponseBase>(mbrMarathonChallengeAPI,
            (HpResponseBase) =>
            {
                if (pCallback != null)
                {
                    pCallback();
                }
            }, mbrReq);
    }

    public override HpEventNextRewardSet FindNextReward(int sTotalPoint)
    {
        return HpScreenMarathonEvent.FindNextReward(eventId, sTotalPoint);
    }

    public override void RequestChallengeStagePreparation()
    {
        // Needs resultData to be set; the preparation screen's input is filled before the screen
        // is requested so that the screen can read it.
        resultData.SetStagePreparationParameter(deckIndex, motivationList, stageType);

        HpUIManager.ReqScreen(HpDef.eSCREENPATHTYPE.EVENT_CHALLENGE_STAGE_PREPARATION);
    }

    public override void SetStageOpeningParameter()
    {
        resultData.SetStageOpeningParameter(deckIndex, motivationList);
    }

    public override HpDef.eSCREENPATHTYPE SetAppealTimeParameter(HpDef.eSCREENPATHTYPE eNextScreen)
    {
        // Hands the event screen's current appeal time and the result's appeal time to the
        // appeal-time screen, along with eNextScreen, and then always routes to that screen.
        HpScreenMarathonAppealTime.SetInputParam(eNextScreen, GetAppealTime(), resultData.GetAppealTime(), stageType);
        return HpDef.eSCREENPATHTYPE.EVENT_APPEAL_TIME;
    }

    public override void InitLevelAndExp(float fAnimTime)
    {
        HpResponseMarathonDetail mbrDetailData = HpScreenMarathonEvent.GetMarathonDetail();
        // The count-up starts at the exp captured in the constructor and runs to the exp held in
        // resultData over fAnimTime; for example, it animates from 1200 to 1500.
        HpLvAndExp<HpMasterMarathonLevel> mbrBeforeLevel = new HpLvAndExp<HpMasterMarathonLevel>(exp, mbrDetailData.marathon.levelSetId);
        mbrEventLevelAndExp = new HpCountUpLvAndExp<HpMasterMarathonLevel>(mbrBeforeLevel, resultData.GetExp(), fAnimTime);
    }

    public override bool LevelAndExpProgress()
    {
        return mbrEventLevelAndExp.Progress();
    }

    public override bool SkipLevelAndExpAnim()
    {
        return mbrEventLevelAndExp.Skip();
    }

    public override int GetLevelAndExpCurrentLevel()
    {
        return mbrEventLevelAndExp.GetLvAndExp().GetLevel();
    }

    public override int GetLevelAndExpEndLevel()
    {
        return mbrEventLevelAndExp.CalcEndLevel();
    }

    public override float GetLevelAndExpCurrentExpRate()
    {
        return mbrEventLevelAndExp.GetLvAndExp().CalcCurrentExpRate();
    }

    public override bool IsEndLevelAndExpAnim()
    {
        return mbrEventLevelAndExp.IsEnd();
    }

    public override HpAcbManager.eLIVE_VOICE_CUE_ID GetVoiceId()
    {
        // The challenge stage uses LIVE_01003, and encore or any other type falls through to
        // LIVE_01004.
        switch (stageType)
        {
            case HpDef.eEVENT_STAGE_TYPE.CHALLENGE_STAGE: return HpAcbManager.eLIVE_VOICE_CUE_ID.LIVE_01003;
            default: return HpAcbManager.eLIVE_VOICE_CUE_ID.LIVE_01004;
        }
    }

    void cbResponse(HpResponseChallengeStageResult pResponse, System.Action<HpEventStageEffectParam> cbReceive)
    {
        // Status points are refreshed from the returned user first, and then resultData is
        // replaced so that later reads see the data from after the stage.
        HpUserData.GetUserDataCommon().SetStatusPoints(pResponse.user);

        resultData = new HpMarathonChallengeStageResultData(pResponse, stageType);

        // 演出に必要なデータをセットしておく(モチベーションはIndexでもらってくる）
        HpUserDeck mbrUserDeck = HpUserData.GetUserDecks().marathonDecks[deckIndex];
        Dictionary<long, HpMotivation> mbrMotivationDict = new Dictionary<long, HpMotivation>();
        // Pairs the card id in each deck slot with the motivation at the same index, so
        // motivationList must follow deck slot order and must not be longer than the deck; a
        // repeated card id makes Add throw.
        for (int i = 0; i < motivationList.Count; ++i)
        {
            mbrMotivationDict.Add((long)mbrUserDeck.GetCard(i).id, motivationList[i]);
        }
        HpEventStageEffectParam mbrMarathonEffectParam = new HpMaratonEventStageEffectParam(pResponse, mbrMotivationDict, stageType);

        // cbReceive may be null, in which case the effect parameter is built but not delivered.
        if (cbReceive != null)
        {
            cbReceive(mbrMarathonEffectParam);
        }
    }
}

/// <summary>
/// Wraps a marathon stage patch response, keeping the returned user data and serving point rewards,
/// total points, exp and appeal time from it.
/// </summary>
public class HpMarathonChallengeStageResultData : HpChallengeStageResultData
{
    HpResponseMarathonUserData mbrUserData = null;

    public HpMarathonChallengeStageResultData(HpResponseChallengeStageResult pResult, HpDef.eEVENT_STAGE_TYPE eStageType)
    {
        resultInfo = pResult.result;
        mbrUserData = pResult.user;

        // A cleared challenge makes the returned encore data the next stage.
        switch (eStageType)
        {
            case HpDef.eEVENT_STAGE_TYPE.CHALLENGE_STAGE:
                stageData = pResult.user.marathon.challenge;
                nextStageData = pResult.user.marathon.encore;
                break;

            case HpDef.eEVENT_STAGE_TYPE.ENCORE_STAGE:
                stageData = pResult.user.marathon.encore;

                // アンコール終了時はその先にとくにないので代入しない
                // user_dataのchallengeをコピーしてupdate_cacheしてしまうと逆戻りしてしまう
                break;
        }
    }

    public override List<HpResponseEventPointReward> GetPointRewards()
    {
        return mbrUserData.marathon.pointRewards;
    }

    public override List<HpResponseEventIteratingPointReward> GetIteratingPointRewards()
    {
        return mbrUserData.marathon.iteratingPointRewards;
    }

    public override HpResponseEventAppealTime GetAppealTime()
    {
        return mbrUserData.marathon.appealTime;
    }

    public override int GetTotalPoint()
    {
        return mbrUserData.marathon.totalPoint;
    }

    public override int GetExp()
    {
        return mbrUserData.marathon.exp;
    }

    public override HpMasterEventPointRewards GetNextPointReward(int sIndex)
    {
        // Returns the Value of the first master entry whose pointId matches the sIndex-th returned
        // point reward; sIndex must be within pointRewards, and when nothing matches,
        // FirstOrDefault yields a default entry whose default Value is returned.
        return HpMasterManager.GetMasterDataMarathonPointRewards()
            .Where(pData => pData.Value.pointId == mbrUserData.marathon.pointRewards[sIndex].pointId).FirstOrDefault().Value;
    }

    public override HpMasterEventIteratingPointsRewards GetNextIterationPointReward(int sIndex)
    {
        // Matches both the pointId and the master key against the returned rewardId, so the same
        // pointId with a different rewardId is skipped.
        return HpMasterManager.GetMasterDataMarathonIteratingPointsRewards()
            .Where(pData => pData.Value.pointId == mbrUserData.marathon.iteratingPointRewards[sIndex].pointId
            && pData.Key == mbrUserData.marathon.iteratingPointRewards[sIndex].rewardId).FirstOrDefault().Value;
    }

    public override void SetStagePreparationParameter(int sDeckIndex, List<HpMotivation> pMotivationList, HpDef.eEVENT_STAGE_TYPE eType)
    {
        HpScreenChallengeStagePreparation.SetInputParam(mbrUserData, sDeckIndex, pMotivationList, eType);
    }

    public override void SetStageOpeningParameter(int sDeckIndex, List<HpMotivation> pMotivationList)
    {
        // The opening parameters are always set for ENCORE_STAGE, whatever stage produced this
        // result.
        HpScreenEventStageOpening.SetInputParameter(mbrUserData, HpDef.eEVENT_STAGE_TYPE.ENCORE_STAGE, sDeckIndex, pMotivationList);
    }

    public override void UpdateUserDetail(bool bIsElectedAppealTime)
    {
        // Pushes the returned marathon user data to the event screen, along with whether an appeal
        // time was elected.
        HpScreenMarathonEvent.SetMarathonUserDetail(mbrUserData.marathon, bIsElectedAppealTime);
    }
}
