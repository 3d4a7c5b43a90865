/*
 * Master row pairing a bond level with a float correction coefficient. It holds data only, and
 * ToString joins both values for debug output.
 */
using UnityEngine;

/// <summary>
/// 絆評価点補正.
/// </summary>
public class HpMasterCharacterFriendshipPerformanceCoefficient : HpMasterData
{
	/// <summary>
	/// 絆レベル
	/// </summary>
	public int		level			= 0;
	
	/// <summary>
	/// 補正値
	/// </summary>
	public float	coefficient		= 0f;
	
	public override string ToString()
	{
		string str = "[HpMasterLiveCharacterFriendshipCoefficient]";
		
		str += "level="		+ level.ToString() + ", ";
		str += "coefficient="	+ coefficient.ToString();
		
		return str;
	}
}
