using UnityEngine;

/// <summary>
/// ライブアセットリクエスト
/// CharacterId絆レベルを与える時用.
/// </summary>
public class HpRequestLiveAssetsWithKizuna : HpRequestLiveAssets
{
	/// <summary>
	/// Only adds the friendship id to the base live request.
	/// </summary>
	public int character_friendship_id;
}
