using UnityEngine;

/// <summary>
/// ガシャの一覧取得リクエスト.
/// </summary>
[System.Serializable]
public class HpRequestGashaItems
{
	/// <summary>
	/// ガシャID.
	/// </summary>
	public int gashaID;
}
