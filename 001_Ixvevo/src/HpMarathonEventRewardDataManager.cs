/*
 * Builds the reward-list rows and ranking details shown for a marathon event from master data and
 * one snapshot of the player's marathon state. The constructor loads that snapshot, and every
 * other method reads from it, so results reflect the state at construction time.
 * GetPointRewardData merges one-time point goals and repeating point goals into one sorted list.
 * GetRankingRewardData lists rank ranges with their rewards. The remaining overrides expose level,
 * exp, ranking and points, choose the ranking API, and navigate back.
 */
using System.Collections.Generic;
using System.Linq;

public class HpMarathonEventRewardDataManager : HpEventRewardDataManager
{
    private HpResponseMarathonDetail mbrMarathonDetailData = new HpResponseMarathonDetail();

    public HpMarathonEventRewardDataManager()
    {
        // The empty detail set on the field is replaced here, so every method reads this snapshot.
        mbrMarathonDetailData = HpScreenMarathonEvent.GetMarathonDetail();
    }

    public override List<HpScreenEventRewardListScrollData> GetPointRewardData()
    {
        // Only point goals whose marathonId matches the current marathon are kept; the reward
        // lookup on the next line depends on this filtered set.
        Dictionary<int, HpMasterMarathonPoints> marathonPoints   = HpMasterManager.GetMasterDataMarathonPoints().Where(point	          => point.Value.marathonId == mbrMarathonDetailData.marathon.id).ToDictionary(kvp => kvp.Key, kvp => kvp.Value);
        // A reward is kept when its pointId is the key of one of this marathon's point goals.
        // Rewards belonging to other events are dropped.
        Dictionary<int, HpMasterMarathonPointRewards> marathonPointRewards   = HpMasterManager.GetMasterDataMarathonPointRewards().Where(reward	  => marathonPoints.Any(point => point.Key == reward.Value.pointId)).ToDictionary(kvp => kvp.Key, kvp => kvp.Value);
        
        // Repeating goals go through the same two-step filter: first by marathon id, then rewards
        // by the surviving keys.
        Dictionary<int, HpMasterMarathonIteratingPoints> marathonIteratingPoints         = HpMasterManager.GetMasterDataMarathonIteratingPoints().Where(iterating => iterating.Value.marathonId == mbrMarathonDetailData.marathon.id).ToDictionary(kvp => kvp.Key, kvp => kvp.Value);
        Dictionary<int, HpMasterMarathonIteratingPointsRewards> marathonIteratingPointRewards = HpMasterManager.GetMasterDataMarathonIteratingPointsRewards().Where(reward   => marathonIteratingPoints.Any(iterating => iterating.Key == reward.Value.pointId)).ToDictionary(kvp => kvp.Key, kvp => kvp.Value);

        // Enumerable.Max throws on an empty sequence, so this method needs at least one point goal
        // for the marathon.
        int requiringPointMax = marathonPoints.Select(point => point.Value.requiringPoint).Max();

        // These are the point rewards the player has already received, according to the snapshot.
        List<HpResponseEventPointReward> pointRewards = mbrMarathonDetailData.user.marathon.pointRewards;

        List<HpScreenEventRewardListScrollData> list = marathonPoints
            .Select(masterPoint =>
            {
                HpScreenEventRewardListScrollData data = new HpScreenEventRewardListScrollData();

                // A goal counts as received when any received entry has the same pointId as the
                // goal's master key. Otherwise it stays a plain POINT row.
                if (pointRewards.Any(acceptedPointReward => acceptedPointReward.pointId == masterPoint.Key))
                {
                    data.itemType = HpEventRewardDataManager.eREWARDTYPE.POINTRECEIVED;
                }
                else
                {
                    data.itemType = HpEventRewardDataManager.eREWARDTYPE.POINT;
                }

                // The master key becomes the row index, which is the secondary sort key below.
                data.index            = (ulong)masterPoint.Key;
                data.requiringPoint   = masterPoint.Value.requiringPoint;

                // For example, if goal 7 has two master reward rows, this picks those two, and the
                // row shows two rewards.
                Dictionary<int, HpMasterMarathonPointRewards> rewards = marathonPointRewards.Where(reward => reward.Value.pointId == masterPoint.Key).ToDictionary(kvp => kvp.Key, kvp => kvp.Value);

                data.rewards = rewards
                    .Select(reward =>
                    {
                        HpScreenEventRewardListRewardData rewardData = new HpScreenEventRewardListRewardData(reward.Value.itemId, reward.Value.itemType, reward.Value.level, reward.Value.quantity);
                        return rewardData;
                    }).ToList();

                return data;
            }).ToList();


        // Repeating goals never get a received state here; each one is added as an ITERATINGPOINT
        // row.
        list.AddRange(marathonIteratingPoints
        .Select(masterIteratingPoint =>
        {
            HpScreenEventRewardListScrollData data = new HpScreenEventRewardListScrollData();

            data.itemType             = HpEventRewardDataManager.eREWARDTYPE.ITERATINGPOINT;
            data.index                = (ulong)masterIteratingPoint.Key;
            // Every repeating row carries the same highest one-time requirement computed above,
            // alongside its own repeat interval.
            data.requiringPointMax    = requiringPointMax;
            data.iteratingPoint       = masterIteratingPoint.Value.iteratingPoint;

            Dictionary<int, HpMasterMarathonIteratingPointsRewards> rewards = marathonIteratingPointRewards.Where(reward => reward.Value.pointId == masterIteratingPoint.Key).ToDictionary(kvp => kvp.Key, kvp => kvp.Value);
            
            data.rewards = rewards.Select(reward =>
            {
                HpScreenEventRewardListRewardData rewardData = new HpScreenEventRewardListRewardData(reward.Value.itemId, reward.Value.itemType, reward.Value.level, reward.Value.quantity);
                return rewardData;
            }).ToList();

            return data;
        }));

        // Rows are grouped by the numeric value of itemType, so the enum's values decide the group
        // order. Inside a group, rows are ordered by index.
        list.Sort((HpScreenEventRewardListScrollData a, HpScreenEventRewardListScrollData b) =>
        {
            int typeDifferent = (int)a.itemType - (int)b.itemType;
            
            if (typeDifferent != 0)
            {
                return typeDifferent;
            }

            // The ulong difference wraps when a is smaller, and in the default unchecked context
            // the int cast keeps the low 32 bits. For example, 3 - 5 becomes -2, so index 3 sorts
            // before 5.
            return (int)(a.index - b.index);
        });

        return list;
    }

    public override List<HpScreenEventRewardListScrollData> GetRankingRewardData()
    {
        // Rank ranges are filtered by marathon id, and their rewards are then matched on rangeId.
        Dictionary<int, HpMasterMarathonRankingRanges> marathonRankingRanges             = HpMasterManager.GetMasterDataMarathonRankingRanges().Where(ranking => ranking.Value.marathonId == mbrMarathonDetailData.marathon.id).ToDictionary(kvp => kvp.Key, kvp => kvp.Value);
        Dictionary<int, HpMasterMarathonRankingRangesRewards> marathonRankingRangeRewards = HpMasterManager.GetMasterDataMarathonRankingRangesRewards().Where(reward => marathonRankingRanges.Any(ranking => ranking.Key == reward.Value.rangeId)).ToDictionary(kvp => kvp.Key, kvp => kvp.Value);

        // Ranking rows are returned unsorted, in the order the filtered master entries are
        // enumerated.
        List<HpScreenEventRewardListScrollData> list = marathonRankingRanges
            .Select(masterRankingRange =>
            {
                HpScreenEventRewardListScrollData data = new HpScreenEventRewardListScrollData();

                data.itemType             = HpEventRewardDataManager.eREWARDTYPE.RANKING;
                data.index                = (ulong)masterRankingRange.Key;
                // Each row keeps the start and end of its rank range for display.
                data.rankingStartValue    = masterRankingRange.Value.startValue;
                data.rankingEndValue      = masterRankingRange.Value.endValue;

                Dictionary<int, HpMasterMarathonRankingRangesRewards> rewards = marathonRankingRangeRewards.Where(reward => reward.Value.rangeId == masterRankingRange.Key).ToDictionary(kvp => kvp.Key, kvp => kvp.Value);

                data.rewards = rewards
                    .Select(reward =>
                    {
                        HpScreenEventRewardListRewardData rewardData = new HpScreenEventRewardListRewardData(reward.Value.itemId, reward.Value.itemType, reward.Value.level, reward.Value.quantity);
                        return rewardData;
                    }).ToList();
                
                return data;
            }).ToList();

        return list;
    }

    public override bool IsRanking()
    {
        return mbrMarathonDetailData.marathon.isRanking;
    }

    public override bool IsAggregating()
    {
        // Uses the snapshot's own status calculation; true only for the AGGREGATING status.
        return (mbrMarathonDetailData.GetMarathonStatus() == HpDef.eEVENT_STATUS.AGGREGATING);
    }

    public override int GetLiveLevel()
    {
        return mbrMarathonDetailData.user.marathon.level;
    }

    public override int GetLiveExp()
    {
        return mbrMarathonDetailData.user.marathon.exp;
    }

    public override float GetLiveLevelExpRate()
    {
        // Passes the snapshot's level and exp to the shared marathon helper, which computes the
        // progress rate.
        return HpScreenMarathonEvent.CalcLiveLevelExpRate(GetLiveLevel(), GetLiveExp());
    }

    public override bool IsMaxLiveLevel()
    {
        return HpScreenMarathonEvent.CheckIsMaxLiveLevel(GetLiveLevel());
    }

    public override int GetRanking()
    {
        return mbrMarathonDetailData.user.marathon.ranking;
    }

    public override int GetTotalPoint()
    {
        return mbrMarathonDetailData.user.marathon.totalPoint;
    }

    /// <summary>
    /// This queries the master points again through the generic accessor, independently of
    /// GetPointRewardData.
    /// </summary>
    public override int CalcHighestRequiringPoint()
    {
        // Like the point list, this reads only this event's goals, and Max throws when it has none.
        return HpMasterManager.GetMasterData<HpMasterMarathonPoints>().Values.Where(pPoint => pPoint.marathonId == mbrMarathonDetailData.marathon.id).Select(pPoint => pPoint.requiringPoint).Max();
    }

    public override void ReqRankingApi(HpScreenEventRankingList.eRANKINGTYPE eRankingType , System.Action<HpResponseEventRanking> cbSetRankingData)
    {
        // This default covers any ranking type not handled in the switch, so those requests go to
        // the player's own ranking.
        HpAPIDef.eAPITYPE apiType = HpAPIDef.eAPITYPE.MARATHON_RANKING_MYSELF;
        switch (eRankingType)
        {
            case HpScreenEventRankingList.eRANKINGTYPE.MYRANK:
                apiType = HpAPIDef.eAPITYPE.MARATHON_RANKING_MYSELF;
                break;
            case HpScreenEventRankingList.eRANKINGTYPE.TOPRANK:
                apiType = HpAPIDef.eAPITYPE.MARATHON_RANKING_TOP;
                break;
            case HpScreenEventRankingList.eRANKINGTYPE.REWARDRANK:
                apiType = HpAPIDef.eAPITYPE.MARATHON_RANKING_BORDER;
                break;
            case HpScreenEventRankingList.eRANKINGTYPE.FRIENDRANK:
                apiType = HpAPIDef.eAPITYPE.MARATHON_RANKING_FRIEND;
                break;
        }

        // The ranking type only selects the endpoint. The request body always carries the user id
        // and this marathon's id.
        HpRequestEventRanking param = new HpRequestEventRanking();
        param.user_id               = HpDef.GetUserID();
        param.marathonId            = mbrMarathonDetailData.marathon.id;

        // The typed response is handed to cbSetRankingData.
        HpAPIManager.ReqAPI<HpResponseEventRanking>( apiType, cbSetRankingData, param, null, null);
    }

    public override void BackScreen()
    {
        // Goes back to the marathon top screen, using the short screen-loading type.
        HpUIManager.ReqScreen(HpDef.eSCREENPATHTYPE.MARATHON_TOP, HpLoadingManager.eLOADTYPE.SCREEN_SHORT);
    }
}
