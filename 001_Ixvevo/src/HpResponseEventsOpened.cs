/*
 * Holds the marathons and cycles currently open. IsExist reports whether either list has any
 * entry. GetNewDramaCount looks up the drama ids tied to each open event through HpDef and counts
 * how many of them appear in a given id list.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// マラソンとサイクルの有無の情報
/// </summary>
[System.Serializable]
public class HpResponseEventsOpened {
    public List<HpResponseMarathonData> marathons = new List<HpResponseMarathonData>();
    public List<HpResponseCycleData> cycles = new List<HpResponseCycleData>();

    /// <summary>
    /// マラソンあるいはサイクルが存在するか
    /// </summary>
    /// <returns>マラソンあるいはサイクルが存在するか</returns>
    public bool IsExist() {
        return this.marathons.Count > 0 || this.cycles.Count > 0;
    }

    /// <summary>
    /// 引数IDが含まれる要素数を取得する
    /// </summary>
    /// <param name="pNewDramaIds">ドラマIDリスト</param>
    /// <returns>数</returns>
    public int GetNewDramaCount(List<int> pNewDramaIds) {
        // Counts matches, not distinct ids. Example: marathon dramas [10, 11], cycle dramas [11]
        // and pNewDramaIds [11] give 2, since 11 is added once per event. Duplicates inside
        // pNewDramaIds do not raise the count, because only Contains is used.
        List<int> wCountIds = new List<int>();

        // 開催中マラソンドラマのIDを走査
        for (int i = 0; i < this.marathons.Count; i++) {
            List<int> wIds = HpDef.FindDramaIdsByMarathonId(this.marathons[i].id);
            for (int j = 0; j < wIds.Count; j++) {
                if (pNewDramaIds.Contains(wIds[j])) {
                    wCountIds.Add(wIds[j]);
                }
            }
        }
        // 開催中周回ドラマIDを走査
        for (int i = 0; i < this.cycles.Count; i++) {
            List<int> wIds = HpDef.FindDramaIdsByCycleId(this.cycles[i].id);
            for (int j = 0; j < wIds.Count; j++) {
                if (pNewDramaIds.Contains(wIds[j])) {
                    wCountIds.Add(wIds[j]);
                }
            }
        }

        return wCountIds.Count;
    }
}
