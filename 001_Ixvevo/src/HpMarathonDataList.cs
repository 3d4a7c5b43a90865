/*
 * Lists marathon events from the shared marathon cache. RequestEventData fills that cache through
 * an API cache cluster, and the other methods read it, wrapping each response in HpMarathonData.
 */
using System.Collections.Generic;

public class HpMarathonDataList : HpEventDataList
{
    public HpMarathonDataList()
    {
    }
    public override void RequestEventData(HpAPICacheCluster pCluster, System.Action cbCallback)
    {
        // The callback stores the marathons in the cache before cbCallback runs, so the caller may
        // read the cache right away.
        HpScreenMarathonEvent.AddMarathonsApiCacheToCluster(pCluster, (HpResponseMarathons pRes) =>
        {
            HpAPICacheData.GetMarathonCache().SetMarathonsData(pRes.marathons);

            cbCallback();
        });
    }

    /// <summary>
    /// 今回の配信中のイベントを取得
    /// </summary>
    public override HpEventData GetInSessionEvent()
    {
        var sessionData = HpAPICacheData.GetMarathonCache().FindHoldingMarathonData();

        HpEventData sessionEvent = null;
        // When several events are holding, only the first is wrapped; with none, null is returned.
        if(sessionData.Count >0)
        {
            sessionEvent = new HpMarathonData(sessionData[0], eEVENT_TYPE.MARATHON);
        }
        return sessionEvent;
    }

    /// <summary>
    /// 現在開催中の配信イベントを返します。
    /// 複数ある場合はリストで返します。
    /// </summary>
    public override List<HpEventData> GetAccessibleEvent()
    {
        var mainCastingData = HpAPICacheData.GetMarathonCache().SearchLatestMarathonData();
        List<HpEventData> resultList = new List<HpEventData>();
        for(int i = 0; i < mainCastingData.Count; ++i)
        {
            resultList.Add(new HpMarathonData(mainCastingData[i], eEVENT_TYPE.MARATHON));
        }
        // Empty when the cache has no match, never null.
        return resultList;
    }

    /// <summary>
    /// キャッシュがあるか
    /// </summary>
    public override bool IsCached()
    {
        return HpAPICacheData.GetMarathonCache().Cached();
    }
}
