/*
 * Pairs a user card with the master performance found for it, as one entry in
 * HpDialogPerformanceList.
 */
using UnityEngine;

public class HpPerformanceSet
{
    public HpUserCard userCard;
    public HpMasterPerformance performance;

    public HpPerformanceSet(HpUserCard pUserCard, HpMasterPerformance pPerformnace)
    {
        userCard = pUserCard;
        performance = pPerformnace;
    }
}
