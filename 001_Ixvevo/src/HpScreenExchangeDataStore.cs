/*
 * Keeps a last-browsed timestamp for each item in local storage. A static instance is loaded
 * lazily on the first read or write, and changes go only to that instance. Save writes it back and
 * drops it, so the next access reloads from storage.
 */
using System;
using System.Linq;

[Serializable]
public class HpScreenExchangeDataStore
{
    const string c_VIEWED_SET_ID_KEY = "VIEWED_EXCHANGE_DATA_KEY";
    public BrowsedTimeStamp[] browsedItemLog;

    public HpScreenExchangeDataStore()
    {
        browsedItemLog = new BrowsedTimeStamp[0];
    }

    static HpScreenExchangeDataStore mbrDataStore = null;

    /// <summary>
    /// Scans the log for the item's id; an item with no record gives -1, which IsNewItem treats as
    /// never browsed.
    /// </summary>
    public static long GetItemLastBrowsedTime(int sItemId)
    {
        if (mbrDataStore == null)
        {
            mbrDataStore = LoadHistoriesFromLocal();
        }

        for (var i = 0; i < mbrDataStore.browsedItemLog.Length; i++)
        {
            var browsedItem = mbrDataStore.browsedItemLog[i];
            if (browsedItem.id == sItemId)
            {
                return browsedItem.lastBrowsedTime;
            }
        }

        return -1;
    }

    public static void SaveItemBrowsedTime(int sItemId, long lBrowsedTimeStamp)
    {
        if (mbrDataStore == null)
        {
            mbrDataStore = LoadHistoriesFromLocal();
        }

        var bSavedHistory = false;

        // The list holds the same BrowsedTimeStamp objects as the array, so setting
        // lastBrowsedTime below updates the existing entry in place.
        var data = mbrDataStore.browsedItemLog.ToList();

        for (int i = 0; i < data.Count; i++)
        {
            var browsedItem = data[i];
            if (browsedItem.id == sItemId)
            {
                browsedItem.lastBrowsedTime = lBrowsedTimeStamp;
                bSavedHistory = true;
                break;
            }
        }

        // An id seen for the first time gets a new entry appended.
        if (!bSavedHistory)
        {
            data.Add(new BrowsedTimeStamp { id = sItemId, lastBrowsedTime = lBrowsedTimeStamp });
        }

        // Changes stay in memory until Save is called.
        mbrDataStore.browsedItemLog = data.ToArray();
    }

    public static void Save()
    {
        if (mbrDataStore == null) { return; }
        SaveHistoriesToLocal(mbrDataStore);
        mbrDataStore = null;
    }

    static HpScreenExchangeDataStore LoadHistoriesFromLocal()
    {
        return HpLocalDataManager.LoadUserClass<HpScreenExchangeDataStore>(c_VIEWED_SET_ID_KEY);
    }

    static void SaveHistoriesToLocal(HpScreenExchangeDataStore pHistories)
    {
        HpLocalDataManager.SaveUserClass(pHistories, c_VIEWED_SET_ID_KEY);
    }
}

[Serializable]
public class BrowsedTimeStamp
{
    public int id;
    public long lastBrowsedTime;
}
