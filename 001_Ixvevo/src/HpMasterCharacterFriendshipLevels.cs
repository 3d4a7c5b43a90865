/*
 * Master row for one bond level, adding an id to the inherited level and exp; ToString prints all
 * three for debugging.
 */
using UnityEngine;

public class HpMasterCharacterFriendshipLevels : HpMasterLevelBase
{
	/// <summary>
	/// ID
	/// </summary>
	public int		id			= 0;
	
	public override string ToString()
	{
		string str = "[HpMasterCharacterFriendshipLevels] ";
		
		str += "id=" + id.ToString() + ", ";
		str += "level=" + level.ToString() + ", ";
		str += "exp=" + exp.ToString() + ", ";
		
		return str;
	}
}
