using UnityEngine;

public class HpMasterCharacterFriendshipEvents : HpMasterData
{
	/// <summary>
	/// マスタID
	/// </summary>
	public int		id								= 0;

	/// <summary>
	/// マスタ絆ID
	/// </summary>
	public int		characterFriendshipId			= 0;

	/// <summary>
	/// カウント数：
	/// </summary>
	public int		level							= 0;
	
	/// <summary>
	/// 名称
	/// </summary>
	public string 	name							= string.Empty;

	/// <summary>
	/// 種別
	/// </summary>
	public string 	type							= string.Empty;


				
	/// <summary>
	/// Debug string. The label reads HpMasterCharacterEvents, and type is not printed.
	/// </summary>
	public override string ToString()
	{
		string str = "[HpMasterCharacterEvents] ";
		
		str += "id=" + id.ToString() + ", ";
		str += "characterFriendshipId=" + characterFriendshipId.ToString() + ", ";
		str += "level=" + level.ToString() + ", ";
		str += "name=" + name.ToString() + ", ";
		return str;
	}
}
