/*
 * Data row for a trust-count event. It holds the character id, the event type string, its count
 * level and the speech-bubble message, and ToString only joins these for debugging.
 */
using UnityEngine;


/// <summary>
/// 信頼度カウントでの演出.
/// </summary>
public class HpMasterCharacterTrustEvent : HpMasterData
{
	public int		characterId = 0;
	
	/// <summary>
	/// 種別
	/// </summary>
	public string	type		= string.Empty;
	
	/// <summary>
	/// カウント数
	/// </summary>
	public int		level		= 0;
	
	/// <summary>
	/// 表示する吹き出しのテキスト.
	/// </summary>
	public string	message		= string.Empty;
	
	public override string ToString()
	{
		string str = "HpMasterCharacterTrustEvent";
		
		str += "characterId" + characterId.ToString() + ", ";
		str += "level=" + level.ToString() + ", ";
		str += "type=" + type + ", ";
		str += "message=" + message;
		
		return str;
	}
}
