using UnityEngine;

/// <summary>
/// 最高位ライブのハイスコアランキング要求.
/// </summary>
[System.Serializable]
public class HpRequestSaikoLiveRanking
{
	public uint user_id;
	/// <summary>
	/// The chart whose high scores are ranked.
	/// </summary>
	public int songDifficultyId;
}
