using UnityEngine;
using System;

/// <summary>
/// ライブ開始.
/// </summary>
[Serializable]
public class HpRequestLiveStarting
{
	/// <summary>
	/// 楽曲のID.
	/// </summary>
	public int songDifficultyId;
	/// <summary>
	/// チュートリアルの状態.
	/// </summary>
	public int status;
}
