using UnityEngine;

/// <summary>
/// キャラクターの覚醒条件.
/// </summary>
public class HpMasterLimitBreakingCondition : HpMasterData
{
	/// <summary>
	/// ID.
	/// </summary>
	public int id					= 0;
	
	/// <summary>
	/// レアリティ.
	/// </summary>
	public int rarity				= 0;
	
	/// <summary>
	/// 素材としてのアイテムID.
	/// </summary>
	public int itemId				= 0;
	
	/// <summary>
	/// アイテムの個数.
	/// </summary>
	public int itemCount			= 0;

	public override string ToString()
	{
		string str = "[HpMasterLimitBreakingCondition] ";
		
		str += "id=" + id.ToString() + ", ";
		str += "rarity=" + rarity.ToString() + ", ";
		str += "itemId=" + itemId.ToString() + ", ";
		str += "itemCount=" + itemCount + ", ";

		return str;
	}
}
