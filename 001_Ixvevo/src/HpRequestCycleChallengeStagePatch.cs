using System;

/// <summary>
/// リクエストチャレンジステージパッチ.
/// </summary>
[Serializable]
public class HpRequestCycleChallengeStagePatch
{
	/// <summary>
	/// サイクルID.
	/// </summary>
	public int cycleId;
	/// <summary>
	/// Cycle-scoped counterpart of the challenge stage patch, with no default boost.
	/// </summary>
	public int boostId;
}
