using System;
using System.Linq;

/// ==========================================
/// ResponseUserMedalsクラス群
/// ==========================================
[Serializable]
public class HpResponseUserMedals
{
    /// <summary>
    /// Ids of the medals currently set; this may be null.
    /// </summary>
    public int[] configuredMedalIds;
    public HpResponseMedal[] medals;

    //MergeData int MasterInfo SAPI-288 new information, update method to menu + accessory marker
    public bool ContainsKey(int medalId)
    {
        // Linear scan by medal id; medals must not be null here.
        return this.medals.Any(m => m.id == medalId);
    }
}

//SAPI-288 online information and update method to menu + accessory display
[Serializable]
public class HpResponseMedal
{
    /// <summary>
    /// Medal master id together with the quantity held.
    /// </summary>
    public int id;          // メダルマスターID
    public int num;         // 所持数
}
