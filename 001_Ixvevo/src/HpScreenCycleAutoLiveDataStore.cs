/*
 * Keeps a single auto-live request on the device under a fixed key through HpLocalDataManager.
 * Each static method loads the stored object, changes or reads it, and saves it back, creating the
 * object when nothing is stored yet. dataCached records whether the request field holds a live
 * request.
 */
using System;

[Serializable]
public class HpScreenCycleAutoLiveDataStore
{
    private const string c_INTERRUPTION_DATA_KEY = "CYCLE_AUTO_LIVE_DATA_KEY";
    
    public bool dataCached = false;
    public HpRequestCycleAutoLive autoLiveRequestStatus;

    /// <summary>
    /// True only when a stored object exists and its flag is set.
    /// </summary>
    public static bool HasInterruptionData()
    {
        var sData = LoadInterruptionDataFromLocal();
        return sData != null && sData.dataCached;
    }
    
    public static void SetInterruptionData(
        HpRequestCycleAutoLive pRequestParams
    )
    {
        var sData = LoadInterruptionDataFromLocal();
        if (sData == null)
        {
            sData = new HpScreenCycleAutoLiveDataStore();
        }

        sData.autoLiveRequestStatus = pRequestParams;
        sData.dataCached = true;
        SaveInterruptionDataFromLocal(sData);
    }

    /// <summary>
    /// Returns the stored request even when dataCached is false, which after RemoveInterruptionData
    /// is null.
    /// </summary>
    public static HpRequestCycleAutoLive GetInterruptionData()
    {
        var sData = LoadInterruptionDataFromLocal();
        if (sData == null)
        {
            return null;
        }
        
        return sData.autoLiveRequestStatus;
    }
    
    /// <summary>
    /// Clears the fields and saves the object again instead of deleting it; does nothing when
    /// nothing is stored.
    /// </summary>
    public static void RemoveInterruptionData()
    {
        var sData = LoadInterruptionDataFromLocal();
        if (sData == null)
        {
            return;
        }

        sData.autoLiveRequestStatus = null;
        sData.dataCached = false;
        SaveInterruptionDataFromLocal(sData);
    }
    
    private static HpScreenCycleAutoLiveDataStore LoadInterruptionDataFromLocal()
    {
        return HpLocalDataManager.LoadUserClass<HpScreenCycleAutoLiveDataStore>(c_INTERRUPTION_DATA_KEY);
    }
	
    private static void SaveInterruptionDataFromLocal(HpScreenCycleAutoLiveDataStore pData)
    {
        HpLocalDataManager.SaveUserClass(pData, c_INTERRUPTION_DATA_KEY);
    }
}
