using UnityEngine;

/// <summary>
/// キャラクターのセリフ TableName: CharacterWords.
/// </summary>
public class HpMasterCharacterWords : HpMasterData
{
	/// <summary>
	/// キャラID.
	/// </summary>
	public int		characterId	= 0;
	
	/// <summary>
	/// 発言シーン.
	/// </summary>
	public string	scene		= string.Empty;
	
	/// <summary>
	/// セリフ.
	/// </summary>
	public string	words		= string.Empty;
	
	public override string ToString()
	{
		string	str = string.Empty;
		
		str += "characterId=" + characterId.ToString() + ", ";
		str += "scene=" + scene.ToString() + ", ";
		str += "words=" + words.ToString() + ", ";
		
		return str;
	}
}
