/*
 * Player level row adding an AP maximum, a friend cap and a reward set id to the inherited level
 * and exp. rewardSetId is only a key into another master, and ToString joins all five fields for
 * debugging.
 */
using UnityEngine;

/// <summary>
/// プレイヤーのマスターデータをラッピングして提供する.
/// </summary>
public class HpMasterLevel : HpMasterLevelBase
{
	/// <summary>
	/// プレイヤーのAP(スタミナ)MAX値.
	/// </summary>
	public int 		apMax				= 0;
	
	/// <summary>
	/// フレンドの最大数.
	/// </summary>
	public int		friendsCountMax		= 0;
	
	/// <summary>
	/// レベル報酬セットID.
	/// 別のマスターを参照するだけの値.
	/// </summary>
	public int		rewardSetId			= 0;
	
	public override string ToString()
	{
		string str = "[HpMasterLevel]";
		
		str += "level=" + level.ToString() + ", ";
		str += "exp=" + exp.ToString() + ", ";
		str += "apMax=" + apMax.ToString() + ", ";
		str += "friendsCountMax=" + friendsCountMax.ToString() + ", ";
		str += "rewardSetId=" + rewardSetId.ToString() + ", ";
		
		return str;
	}
}
