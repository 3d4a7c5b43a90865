/*
 * Defines what a reward screen needs for one event type: point and ranking reward lists, live
 * level and ranking state, ranking requests, and navigation back.
 */
using System;
using System.Collections.Generic;

public abstract class HpEventRewardDataManager 
{
    /// <summary>
    /// Numeric order is the primary sort key for point rewards in the cycle subclass, so reordering
    /// members changes list order.
    /// </summary>
    public enum eREWARDTYPE
    {
        POINT,
        ITERATINGPOINT,
        POINTRECEIVED,
        RANKING,
    }
    
    public abstract List<HpScreenEventRewardListScrollData> GetPointRewardData();
    public abstract List<HpScreenEventRewardListScrollData> GetRankingRewardData();
    public abstract bool IsRanking();
    public abstract bool IsAggregating();
    public abstract int GetLiveLevel();
    public abstract int GetLiveExp();
    public abstract float GetLiveLevelExpRate();
    public abstract bool IsMaxLiveLevel();
    public abstract int GetRanking();
    public abstract int GetTotalPoint();
    public abstract int CalcHighestRequiringPoint();
    public abstract void ReqRankingApi(HpScreenEventRankingList.eRANKINGTYPE eRankingType, Action<HpResponseEventRanking> cbSetRankingData);
    public abstract void BackScreen();
}
