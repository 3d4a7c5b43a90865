using UnityEngine;

/// <summary>
/// 楽曲取得要求API.
/// </summary>
[System.Serializable]
public class HpRequestSongAll : HpRequestGeneric
{
	/// <summary>
	/// リクエスト元のprincess_id
	/// </summary>
	public int targetId;
	/// <summary>
	/// リクエスト元のtype
	/// </summary>
	public string targetType = string.Empty;
}
