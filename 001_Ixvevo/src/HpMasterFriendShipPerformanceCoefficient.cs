/// <summary>
/// 絆レベル毎の補正率.
/// </summary>
public class HpMasterFriendShipPerformanceCoefficient : HpMasterData
{
    /// <summary>
    /// 絆レベル
    /// </summary>
    public int		level			= 1;

    /// <summary>
    /// 補正率
    /// </summary>
    public float	coefficient		= 0;

	public override string ToString()
	{
		string str = "[HpMasterFriendShipPerformanceCoefficient] ";
		
		str += "level=" + level + ", ";
		str += "coefficient=" + coefficient;
		
		return str;
	}
}
