/*
 * Serializable challenge-stage bodies: a start request with marathon and week, a patch base with
 * marathon and boost IDs, and a performance patch adding part assignments and a boost card.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// チャレンジ開始.
/// </summary>
[System.Serializable]
public class HpRequestChallengeStageStart
{
    public int marathonId;
    /// <summary>
    /// Week is 1 unless the sender sets it.
    /// </summary>
    public int weekNum = 1;
}

/// <summary>
/// チャレンジパフォーマンスパッチ用基底.
/// </summary>
[System.Serializable]
public class HpRequestChallengeStagePatch
{
    public int marathonId = 1;
	public int boostId = 1;
}

/// <summary>
/// チャレンジパフォーマンスパッチ.
/// </summary>
[System.Serializable]
public class HpRequestChallengeStagePatchPerformance : HpRequestChallengeStagePatch
{
	public List<HpWorkPartAssignment> assignments;
	//ブーストカードID
	public ulong userCardId;
}
