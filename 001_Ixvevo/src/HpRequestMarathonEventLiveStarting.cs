/*
 * Serializable request body with marathon, song difficulty and deck IDs.
 */
using UnityEngine;
using System;

/// <summary>
/// マラソンイベントライブ開始.
/// </summary>
[System.Serializable]
public class HpRequestMarathonEventLiveStarting
{
	public int marathonId;
	public int songDifficultyId;
	public ulong deckId;
}
