/// <summary>
/// サイクルライバー ルーレット毎の難易度別抽選確率.
/// </summary>
public class HpMasterCycleAutoLiveRouletteDifficulties : HpMasterData
{
    /// <summary>
    /// ルーレットID.
    /// </summary>
    public int		setId			= 0;

    /// <summary>
    /// ルーレット難易度.
    /// </summary>
    public int		difficulty		= 0;

    /// <summary>
    /// ルートID.
    /// </summary>
    public int		rouletteId		= 0;

	/// <summary>
	/// 抽選数.
	/// </summary>
    public int		weight			= 0;

	public override string ToString()
	{
		string str = "[HpMasterCycleAutoLiveRouletteDifficulties]";
		
		str += "setId=" 		+ setId + ", ";
		str += "difficulty=" 	+ difficulty + ", ";
		str += "rouletteId=" 	+ rouletteId + ", ";
		str += "weight=" 		+ weight + ", ";
		
		return str;
	}
}
