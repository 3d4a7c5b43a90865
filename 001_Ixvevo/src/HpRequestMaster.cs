using UnityEngine;

/// <summary>
/// ユーザー版マスターデータ取得要求APIのリクエスト.
/// </summary>
public class HpRequestMaster
{
	/// <summary>
	/// The user identifier.
	/// </summary>
	public uint user_id;
	/// <summary>
	/// クライアントバージョン.
	/// </summary>
	public int clientVersion = -1;
}
