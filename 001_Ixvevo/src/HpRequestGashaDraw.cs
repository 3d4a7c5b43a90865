using UnityEngine;

/// <summary>
/// ガチャ抽選リクエスト.
/// </summary>
[System.Serializable]
public class HpRequestGashaDraw
{
	/// <summary>
	/// ユーザーID.
	/// </summary>
	public uint user_id;
	/// <summary>
	/// カテゴリID.
	/// </summary>
	public int gashaID;
	/// <summary>
	/// コースID.
	/// </summary>
	public int courseID;
	/// <summary>
	/// 通貨ID.
	/// </summary>
	public int currencyID;
}
