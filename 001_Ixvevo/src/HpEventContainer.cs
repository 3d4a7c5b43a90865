/*
 * Owns one marathon list and one cycle event list behind a lazily created single instance, and
 * merges their results. RequestEventDatas starts both loads on the same cache cluster with a
 * countdown set to two. cbLoading runs the caller's callback once both loads have reported back.
 * Queries check the marathon list before the cycle list.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// イベントのまとめて管理
/// </summary>
public class HpEventContainer
{
    /// <summary>
    /// リクエストするイベント数
    /// </summary>
    private const int c_REQUEST_EVENT_NUM = 2;

    private HpMarathonDataList mbrMararhonContainer;
    private HpCycleEventDataList mbrCycleEventContainer;

    /// <summary>
    /// 残りのリクエスト数
    /// </summary>
    private int mbrRequestEventNum = 0;

    private HpEventContainer()
    {
        mbrMararhonContainer = new HpMarathonDataList();
        mbrCycleEventContainer = new HpCycleEventDataList();
    }

    private static HpEventContainer Instance = null;
    public static HpEventContainer I
    {
        get
        {
            if ( Instance == null )
            {
                Instance = new HpEventContainer();
            }
            return Instance;
        }
    }

    public void RequestEventDatas(HpAPICacheCluster pCluster, Action cbCallback)
    {
        // The counter is reset before the requests start, because each completion decrements it
        // and only reaching zero fires the callback.
        mbrRequestEventNum = c_REQUEST_EVENT_NUM;

        mbrMararhonContainer.RequestEventData ( pCluster, () => cbLoading( cbCallback ) );
        mbrCycleEventContainer.RequestEventData ( pCluster, () => cbLoading( cbCallback ) );
    }

    public HpCycleEventDataList GetCycleDataList()
    {
        return this.mbrCycleEventContainer;
    }
    /// <summary>
    /// 開催中のイベントを取得
    /// </summary>
    /// <returns>なければnullを返す</returns>
    public HpEventData GetInSessionEvent()
    {
        HpEventData tData = null;

        if ( tData == null ) {
            // Marathon events take priority; the cycle list is asked only when no marathon event
            // is in session.
            tData = mbrMararhonContainer.GetInSessionEvent();
        }

        if ( tData == null ) {
            tData = mbrCycleEventContainer.GetInSessionEvent();
        }

        return tData;
    }

    /// <summary>
    /// 開催されていなくても報酬受取可能のイベント
    /// </summary>
    public List<HpEventData> GetAccessibleEvent()
    {
        var tWorkList = new List<HpEventData>();
        {
            var tList = this.mbrMararhonContainer.GetAccessibleEvent();
            tWorkList.AddRange( tList );
        }
        {
            var tList = this.mbrCycleEventContainer.GetAccessibleEvent();
            tWorkList.AddRange( tList );
        }
        return tWorkList;
    }

    public List<HpEventData> GetAccessibleEventByStartOrder()
    {
        List<HpEventData> ret = GetAccessibleEvent();
        // Sorts by startAt descending, so the most recently started event comes first.
        ret.Sort( (x, y) => (int)(y.GetData().startAt - x.GetData().startAt));
        return ret;
    }

    public static void Clear()
    {
        if( I != null ){
            // Replacing both lists discards every cached event object, including any user detail
            // it held.
            I.mbrCycleEventContainer = new HpCycleEventDataList();
            I.mbrMararhonContainer = new HpMarathonDataList();
        }
    }

    public bool IsCached()
    {
        // True when either list reports itself cached.
        return ( mbrMararhonContainer.IsCached() || mbrCycleEventContainer.IsCached() );
    }
    /// <summary>
    /// 開催中のイベントで特効レートを取得
    /// </summary>
    public int GetInSessionEventSpecial( HpUserCard pUserCard )
    {
        HpEventData tEvent = GetInSessionEvent();
        if ( tEvent == null ) {
            // With no event in session there is no special bonus, so 0 is returned.
            return 0;
        }
        return tEvent.GetEventSpecial( pUserCard );
    }

	#region 内部実装
    private void cbLoading( Action cbCallback )
    {
        mbrRequestEventNum -= 1;
        if ( mbrRequestEventNum <= 0 ){
            cbCallback();
        }
    }
	#endregion
}
