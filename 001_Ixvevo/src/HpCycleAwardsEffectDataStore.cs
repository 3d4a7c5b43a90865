/*
 * Records which cycle event ids have already had their awards effect shown, as one int array in a
 * serialized record kept in user-local data under a fixed key. IsViewedSetId loads the record and
 * looks for the id. SaveEffectSetIdToLocal loads the record, appends the id if it is absent, and
 * writes the whole record back.
 */
using UnityEngine;
using System.Linq;

[System.Serializable]
public class HpCycleAwardsEffectDataStore
{
    private const string c_VIEWED_SET_ID_KEY = "VIEWED_CYCLE_AWARDS_DATA_KEY";

    [SerializeField]
    public int[] viewedSetId;

    //====================================================================================================

    public static bool IsViewedSetId(int sId)
    {
        // A missing record or a null array both read as not viewed.
        var defaultData = LoadHistoriesFromLocal();
		
		return defaultData != null && defaultData.viewedSetId != null && defaultData.viewedSetId.Contains(sId);
    }

    public static void SaveEffectSetIdToLocal(int sId)
    {
        HpCycleAwardsEffectDataStore defaultData = LoadHistoriesFromLocal();

        if (defaultData == null)
        {
            defaultData = new HpCycleAwardsEffectDataStore();
        }

        System.Collections.Generic.List<int> toList = defaultData.viewedSetId != null ? defaultData.viewedSetId.ToList() : new System.Collections.Generic.List<int>();

        // Saving an id already present leaves the array unchanged, e.g. [3, 7] plus 7 stays [3,
        // 7].
        if (!toList.Contains(sId))
        {
            toList.Add(sId);
        }

        defaultData.viewedSetId = toList.ToArray();

        SaveHistoriesToLocal(defaultData);
    }

    //====================================================================================================

    private static HpCycleAwardsEffectDataStore LoadHistoriesFromLocal()
    {
        return HpLocalDataManager.LoadUserClass<HpCycleAwardsEffectDataStore>(c_VIEWED_SET_ID_KEY);
    }

    private static void SaveHistoriesToLocal(HpCycleAwardsEffectDataStore pHistories)
    {
        HpLocalDataManager.SaveUserClass(pHistories, c_VIEWED_SET_ID_KEY);
    }
}
