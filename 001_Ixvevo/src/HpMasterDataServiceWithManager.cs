/*
 * Forwards master-data lookups to the static HpMasterManager and keeps no state. Returned
 * dictionaries are keyed by int ID, and the async variants deliver their results through
 * callbacks.
 */
using System.Collections.Generic;
using System;

public class HpMasterDataServiceWithManager : HpMasterDataService
{
    public Dictionary<string, HpMasterConst> GetMasterDataConst()
    {
        return HpMasterManager.GetMasterDataConst();
    }

    public Dictionary<int, T> GetMasterData<T>() where T : HpMasterData
    {
        return HpMasterManager.GetMasterData<T>();
    }

    public T GetMasterDataSingle<T>(int sId, Action pOnFailure = null) where T : HpMasterData
    {
        return HpMasterManager.GetMasterDataSingle<T>(sId, pOnFailure);
    }

    /// <summary>
    /// sOneTimeLoopNum defaults to 100 and is forwarded unchanged to the manager's async loading.
    /// </summary>
    public void GetMasterDataAsync<T>(Action<Dictionary<int, T>> pCallbackAction, int sOneTimeLoopNum = 100) where T : HpMasterData
    {
        HpMasterManager.GetMasterDataAsync<T>(pCallbackAction, sOneTimeLoopNum);
    }

    public void GetMasterDataSingleAsync<T>(int sId, Action<T> pOnSuccess, Action pOnFailure = null) where T : HpMasterData
    {
        HpMasterManager.GetMasterDataSingleAsync<T>(sId, pOnSuccess, pOnFailure);
    }
}
