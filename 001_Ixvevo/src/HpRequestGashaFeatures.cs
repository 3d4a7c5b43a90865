using UnityEngine;

/// <summary>
/// ガシャの取り寄せ物リクエスト.
/// </summary>
[System.Serializable]
public class HpRequestGashaFeatures
{
	/// <summary>
	/// ガシャのID.
	/// </summary>
	public int gasha_id;
}
