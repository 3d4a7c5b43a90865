/*
 * Keeps the set of marathon event ids whose awards effect has been seen, stored as an int array
 * inside one serialized record under a fixed user-local key. Reading loads the record and checks
 * the array. Saving loads it, creates an empty record if none exists, adds the id only when new,
 * and writes the record back.
 */
using UnityEngine;
using System.Linq;

[System.Serializable]
public class HpMarathonAwardsEffectDataStore
{
    private const string c_VIEWED_SET_ID_KEY = "VIEWED_MARATHON_AWARDS_DATA_KEY";

    [SerializeField]
    public int[] viewedSetId;

    //====================================================================================================

    public static bool IsViewedSetId(int sId)
    {
        var defaultData = LoadHistoriesFromLocal();

        // Returns false when nothing was saved yet or the array is null.
        return defaultData != null && defaultData.viewedSetId != null && defaultData.viewedSetId.Contains(sId);
    }

    public static void SaveEffectSetIdToLocal(int sId)
    {
        HpMarathonAwardsEffectDataStore defaultData = LoadHistoriesFromLocal();

        if (defaultData == null)
        {
            defaultData = new HpMarathonAwardsEffectDataStore();
        }

        System.Collections.Generic.List<int> toList = defaultData.viewedSetId != null ? defaultData.viewedSetId.ToList() : new System.Collections.Generic.List<int>();

        if (!toList.Contains(sId))
        {
            toList.Add(sId);
        }

        // The whole array is replaced, so the saved record holds every earlier id plus this one.
        defaultData.viewedSetId = toList.ToArray();

        SaveHistoriesToLocal(defaultData);
    }

    //====================================================================================================

    private static HpMarathonAwardsEffectDataStore LoadHistoriesFromLocal()
    {
        return HpLocalDataManager.LoadUserClass<HpMarathonAwardsEffectDataStore>(c_VIEWED_SET_ID_KEY);
    }

    private static void SaveHistoriesToLocal(HpMarathonAwardsEffectDataStore pHistories)
    {
        HpLocalDataManager.SaveUserClass(pHistories, c_VIEWED_SET_ID_KEY);
    }
}
