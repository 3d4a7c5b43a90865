/*
 * Serializable request body with cycle, song difficulty, deck, roulette and success-percentage
 * values.
 */
using System;
using UnityEngine;

/// <summary>
/// サイクル自動お仕事リクエストクラス.
/// </summary>
[Serializable]
public class HpRequestCycleAutoLive
{
	public int cycleId;
	public int songDifficultyId;
	public ulong deckId;
	public int rouletteId;
	public int successProbPercent;
}
