using UnityEngine;

/// <summary>
/// ドラマ 素材管理マスター.
/// </summary>
public class HpMasterDramaAssets : HpMasterData
{
	/// <summary>
	/// ドラマID.
	/// </summary>
	public int		dramaId		= 0;
	
	/// <summary>
	/// 素材名.
	/// </summary>
	public string	assetName	= string.Empty;
	
	public override string ToString()
	{
		string str = "[HpMasterDramaAssets] ";
		
		str += "dramaId=" + dramaId + ", ";
		str += "assetName=" + assetName;
		
		return str;
	}
}
