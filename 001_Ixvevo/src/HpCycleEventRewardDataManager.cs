/*
 * Builds the reward and ranking rows shown on an event reward list for one cycle event. It also
 * answers the screen's questions about that event's live level, exp, ranking and total points. The
 * constructor looks up the event's data once by id. Every later method reads from that stored
 * object, from master tables filtered by its cycle id, or from the server-side detail it holds.
 * Point rewards merge one-time milestones and repeating milestones into one sorted list, while
 * ranking rewards are listed per range. Ranking requests go to the API with the user id and cycle
 * id, and results return through the caller's callback.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class HpCycleEventRewardDataManager : HpEventRewardDataManager 
{
    /// <summary>
    /// Set once in the constructor and dereferenced without a null check by every other member.
    /// </summary>
    private HpCycleEventData mbrEventData = null;
    
    public HpCycleEventRewardDataManager(int sEventId)
    {
        // Resolves the cycle event by id a single time; all other members work from this stored
        // result.
        this.mbrEventData = HpEventContainer.I.GetCycleDataList().GetEventData(sEventId);
    }
    
    public override List<HpScreenEventRewardListScrollData> GetPointRewardData()
    {
        // Keeps only milestone rows whose cycleId matches this event, keyed by their master key;
        // that key is the point id that reward rows and the received list refer to.
        Dictionary<int, HpMasterCyclePoints> pCyclePoints = HpMasterManager.GetMasterData<HpMasterCyclePoints>()
            .Where((KeyValuePair<int, HpMasterCyclePoints> point) => point.Value.cycleId == this.mbrEventData.GetId())
            .ToDictionary((KeyValuePair<int, HpMasterCyclePoints> kvp) => kvp.Key, (KeyValuePair<int, HpMasterCyclePoints> kvp) => kvp.Value);
        // Keeps reward rows whose pointId is a key of the filtered milestones, so rewards of other
        // cycles drop out.
        Dictionary<int, HpMasterCyclePointRewards> pCyclePointRewards = HpMasterManager.GetMasterData<HpMasterCyclePointRewards>()
            .Where((KeyValuePair<int, HpMasterCyclePointRewards> reward) => pCyclePoints.Any((KeyValuePair<int, HpMasterCyclePoints> point) => point.Key == reward.Value.pointId))
            .ToDictionary((KeyValuePair<int, HpMasterCyclePointRewards> kvp) => kvp.Key, (KeyValuePair<int, HpMasterCyclePointRewards> kvp) => kvp.Value);
        // The same two-step filter as above, applied to the repeating milestones and then to their
        // rewards.
        Dictionary<int, HpMasterCycleIteratingPoints> pCycleIteratingPoints = HpMasterManager.GetMasterData<HpMasterCycleIteratingPoints>()
            .Where((KeyValuePair<int, HpMasterCycleIteratingPoints> iterating) => iterating.Value.cycleId == this.mbrEventData.GetId())
            .ToDictionary((KeyValuePair<int, HpMasterCycleIteratingPoints> kvp) => kvp.Key, (KeyValuePair<int, HpMasterCycleIteratingPoints> kvp) => kvp.Value);
        Dictionary<int, HpMasterCycleIteratingPointsRewards> pCycleIteratingPointRewards = HpMasterManager.GetMasterData<HpMasterCycleIteratingPointsRewards>()
            .Where((KeyValuePair<int, HpMasterCycleIteratingPointsRewards> reward) => pCycleIteratingPoints.Any((KeyValuePair<int, HpMasterCycleIteratingPoints> iterating) => iterating.Key == reward.Value.pointId))
            .ToDictionary((KeyValuePair<int, HpMasterCycleIteratingPointsRewards> kvp) => kvp.Key, (KeyValuePair<int, HpMasterCycleIteratingPointsRewards> kvp) => kvp.Value);
        
        // Highest one-time threshold, copied onto every repeating row below; Max throws
        // InvalidOperationException when this cycle has no milestone rows, so the whole method
        // fails then.
        int sRequiringPointMax = pCyclePoints.Select((KeyValuePair<int, HpMasterCyclePoints> point) => point.Value.requiringPoint).Max();
        // Server-side list of milestone rewards the user has already received.
        List<HpResponseEventPointReward> pPointRewards = this.mbrEventData.GetDetail().cycle.pointRewards;
        
        List<HpScreenEventRewardListScrollData> pReturn =
        (
            from masterPoint in pCyclePoints
            select new HpScreenEventRewardListScrollData
            {
                // A milestone whose id appears in the received list is tagged POINTRECEIVED,
                // otherwise POINT, which decides where it lands in the sort below.
                itemType = pPointRewards.Any((HpResponseEventPointReward acceptedPointReward) => acceptedPointReward.pointId == masterPoint.Key) ? eREWARDTYPE.POINTRECEIVED : eREWARDTYPE.POINT,
                index = (ulong)masterPoint.Key,
                requiringPoint = masterPoint.Value.requiringPoint,
                rewards = (
                    from reward in pCyclePointRewards
                    where reward.Value.pointId == masterPoint.Key
                    select new HpScreenEventRewardListRewardData(reward.Value.itemId, reward.Value.itemType, reward.Value.level, reward.Value.quantity)
                ).ToList()
            }
        ).ToList();
        
        pReturn.AddRange(
            (
                from masterIteratingPoint in pCycleIteratingPoints
                select new HpScreenEventRewardListScrollData
                {
                    // Repeating rows carry no received state: they are always ITERATINGPOINT and
                    // carry the cycle's top one-time threshold as requiringPointMax.
                    itemType = eREWARDTYPE.ITERATINGPOINT,
                    index = (ulong)masterIteratingPoint.Key,
                    requiringPointMax = sRequiringPointMax,
                    iteratingPoint = masterIteratingPoint.Value.iteratingPoint,
                    rewards = (
                        from reward in pCycleIteratingPointRewards
                        where reward.Value.pointId == masterIteratingPoint.Key
                        select new HpScreenEventRewardListRewardData(reward.Value.itemId, reward.Value.itemType, reward.Value.level, reward.Value.quantity)
                    ).ToList()
                }
            ).ToList()
        );
        
        // Orders first by enum value, then by index: unreceived milestones, then repeating ones,
        // then received milestones. Example: POINT index 3 against POINT index 5 gives 3 minus 5,
        // which wraps as ulong and truncates to -2 as int in an unchecked context, so index 3
        // comes first.
        pReturn.Sort(
            (HpScreenEventRewardListScrollData a, HpScreenEventRewardListScrollData b) =>
            {
                int sValue = (int)a.itemType - (int)b.itemType;
                return sValue == 0 ? (int)(a.index - b.index) : sValue;
            }
        );
        
        return pReturn;
    }
    
    public override List<HpScreenEventRewardListScrollData> GetRankingRewardData()
    {
        // Ranking ranges for this cycle and their rewards, filtered the same way as the point
        // rewards.
        Dictionary<int, HpMasterCycleRankingRanges> pCycleRankingRanges = HpMasterManager.GetMasterData<HpMasterCycleRankingRanges>()
            .Where((KeyValuePair<int, HpMasterCycleRankingRanges> ranking) => ranking.Value.cycleId == this.mbrEventData.GetId())
            .ToDictionary((KeyValuePair<int, HpMasterCycleRankingRanges> kvp) => kvp.Key, (KeyValuePair<int, HpMasterCycleRankingRanges> kvp) => kvp.Value);
        Dictionary<int, HpMasterCycleRankingRangesRewards> pCycleRankingRangeRewards = HpMasterManager.GetMasterData<HpMasterCycleRankingRangesRewards>()
            .Where((KeyValuePair<int, HpMasterCycleRankingRangesRewards> reward) => pCycleRankingRanges.Any((KeyValuePair<int, HpMasterCycleRankingRanges> ranking) => ranking.Key == reward.Value.rangeId))
            .ToDictionary((KeyValuePair<int, HpMasterCycleRankingRangesRewards> kvp) => kvp.Key, (KeyValuePair<int, HpMasterCycleRankingRangesRewards> kvp) => kvp.Value);
        
        // Unlike the point list, this result is not sorted, so rows follow the dictionary's
        // enumeration order.
        return (
            from masterRankingRange in pCycleRankingRanges
            select new HpScreenEventRewardListScrollData
            {
                itemType = eREWARDTYPE.RANKING,
                index = (ulong)masterRankingRange.Key,
                rankingStartValue = masterRankingRange.Value.startValue,
                rankingEndValue = masterRankingRange.Value.endValue,
                rewards = (
                    from reward in pCycleRankingRangeRewards
                    where reward.Value.rangeId == masterRankingRange.Key
                    select new HpScreenEventRewardListRewardData(reward.Value.itemId, reward.Value.itemType, reward.Value.level, reward.Value.quantity)
                ).ToList()
            }
        ).ToList();
    }
    
    public override bool IsRanking()
    {
        // Reads the ranking flag from the cycle data rather than from the server detail.
        return this.mbrEventData.GetCycleData().isRanking;
    }
    
    public override bool IsAggregating()
    {
        // True only while the cycle's status is AGGREGATING.
        return this.mbrEventData.GetCycleData().GetStatus() == HpDef.eEVENT_STATUS.AGGREGATING;
    }
    
    public override int GetLiveLevel()
    {
        return this.mbrEventData.GetDetail().cycle.level;
    }
    
    public override int GetLiveExp()
    {
        return this.mbrEventData.GetDetail().cycle.exp;
    }
    
    public override float GetLiveLevelExpRate()
    {
        // The event data computes the rate from the current level and exp, both read from the
        // server detail.
        return this.mbrEventData.CalcLiveLevelExpRate(this.GetLiveLevel(), this.GetLiveExp());
    }
    
    public override bool IsMaxLiveLevel()
    {
        return this.mbrEventData.CheckIsMaxLiveLevel(this.GetLiveLevel());
    }
    
    public override int GetRanking()
    {
        return this.mbrEventData.GetDetail().cycle.ranking;
    }
    
    public override int GetTotalPoint()
    {
        return this.mbrEventData.GetDetail().cycle.totalPoint;
    }
    
    public override int CalcHighestRequiringPoint()
    {
        // This takes the maximum over the milestone rows of this event's cycle only.
        // It throws if this cycle has no milestone rows.
        return HpMasterManager.GetMasterData<HpMasterCyclePoints>().Values.Where((HpMasterCyclePoints pPoint) => pPoint.cycleId == this.mbrEventData.GetId()).Select((HpMasterCyclePoints pPoint) => pPoint.requiringPoint).Max();
    }
    
    public override void ReqRankingApi(HpScreenEventRankingList.eRANKINGTYPE eRankingType, Action<HpResponseEventRanking> cbSetRankingData)
    {
        // Defaults to the own-rank API, so any ranking type not matched below still requests the
        // user's own rank.
        HpAPIDef.eAPITYPE eApiType = HpAPIDef.eAPITYPE.CYCLE_RANKING_MYSELF;
        switch (eRankingType)
        {
            case HpScreenEventRankingList.eRANKINGTYPE.MYRANK:
                eApiType = HpAPIDef.eAPITYPE.CYCLE_RANKING_MYSELF; break;
            case HpScreenEventRankingList.eRANKINGTYPE.TOPRANK:
                eApiType = HpAPIDef.eAPITYPE.CYCLE_RANKING_TOP; break;
            case HpScreenEventRankingList.eRANKINGTYPE.REWARDRANK:
                eApiType = HpAPIDef.eAPITYPE.CYCLE_RANKING_BORDER; break;
            case HpScreenEventRankingList.eRANKINGTYPE.FRIENDRANK:
                eApiType = HpAPIDef.eAPITYPE.CYCLE_RANKING_FRIEND; break;
            default: break;
        }
        
        // Shows a dialog-style loading indicator before the request is sent; nothing in this
        // method hides it again.
        HpLoadingManager.ShowLoading(HpLoadingManager.eLOADTYPE.DIALOG);
        
        HpRequestCycleGeneric pReqGeneric = new HpRequestCycleGeneric();
        pReqGeneric.user_id = HpDef.GetUserID();
        pReqGeneric.cycleId = this.mbrEventData.GetId();
        // The response reaches the caller only through cbSetRankingData; the last two arguments
        // are passed as null.
        HpAPIManager.ReqAPI<HpResponseEventRanking>(eApiType, cbSetRankingData, pReqGeneric, null, null);
    }
    
    public override void BackScreen()
    {
        // Returns to the cycle top screen using a short screen load.
        HpUIManager.ReqScreen(HpDef.eSCREENPATHTYPE.CYCLE_TOP, HpLoadingManager.eLOADTYPE.SCREEN_SHORT);
    }
}
