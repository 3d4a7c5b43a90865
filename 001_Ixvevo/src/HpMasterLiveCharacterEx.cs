/// <summary>
/// ライブ用地形カスタム補正値マスター.
/// </summary>
public class HpMasterLiveCharacterEx : HpMasterData
{
	/// <summary>
	/// ライブID
    /// </summary>
	public int liveId;

	/// <summary>
	/// キャラID
    /// </summary>
	public int characterId;

	/// <summary>
	/// アセット
	/// </summary>
	public string assetPath;

	public override string ToString()
	{
		string str = "[HpMasterLiveCharacterEx]";

		str += "liveId=" + liveId.ToString() + ", ";
		str += "characterId=" + characterId.ToString() + ", ";
		// A null assetPath throws a NullReferenceException here.
		str += "assetPath=" + assetPath.ToString();

		return str;
	}
}
