/// <summary>
/// ドラマキャラクター.
/// </summary>
public class HpMasterDramaCharacters : HpMasterData
{
	/// <summary>
	/// ドラマID
	/// </summary>
	public int dramaId = 0;
	
	/// <summary>
	/// 出現キャラクターのキャラID.
	/// </summary>
	public int characterId = 0;
	
	public override string ToString()
	{
		string str = "[HpMasterDramaCharacters] ";
		
		str += "dramaId=" + dramaId.ToString() + ", ";
		str += "characterId=" + characterId.ToString();
		
		return str;
	}
}
