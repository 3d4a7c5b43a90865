/// <summary>
/// ルーレット毎の成功確率 (既存のchicken.csvからの移設です。通常ルーレットと報酬ルーレットで設定が分かれています)
/// </summary>
public class HpMasterCycleAutoLiveRouletteSuccessProbPercents : HpMasterData
{
    /// <summary>
    /// ルートID.
    /// </summary>
    public int		rouletteId			= 0;
        
    /// <summary>
    /// 行数.
    /// </summary>
    public int		num					= 0;

    /// <summary>
    /// 成功確率
    /// </summary>
    public int		successProbPercent  = 0;

	public override string ToString()
	{
		string str = "[HpMasterCycleAutoLiveRouletteSuccessProbPercents]";
		
		str += "rouletteId=" 			+ rouletteId + ", ";
		str += "num=" 					+ num + ", ";
		str += "successProbPercent=" 	+ successProbPercent;
		
		return str;
	}
}
