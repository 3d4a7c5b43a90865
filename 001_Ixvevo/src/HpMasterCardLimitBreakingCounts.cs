/// <summary>
/// A limit-break row for a card, holding its break count, a reward set id and an integer flag.
/// CheckIsOverMaxLimitBreakCount treats any nonzero flag value, not only 1, as over the maximum.
/// </summary>
public class HpMasterCardLimitBreakingCounts : HpMasterData
{
    public int cardId;
    public int limitBreakingsCount;
    public int isOverMaxLimitBreakingsCount;
    public int rewardSetId;

    /// <summary>
    /// 最大数制限を超えたか判定
    /// </summary>
    /// <returns></returns>
    public bool CheckIsOverMaxLimitBreakCount() { return (this.isOverMaxLimitBreakingsCount != 0); }

    public override string ToString()
    {
        string sMsg = "[HpMasterCardLimitBreakingCounts] ";
        sMsg = sMsg + "cardId=" + cardId.ToString() + ", ";
        sMsg = sMsg + "limitBreakingsCount=" + limitBreakingsCount.ToString() + ", ";
        sMsg = sMsg + "isOverMaxLimitBreakingsCount=" + isOverMaxLimitBreakingsCount.ToString() + ", ";
        sMsg = sMsg + "rewardSetId=" + rewardSetId.ToString();
        return sMsg;
    }
}
