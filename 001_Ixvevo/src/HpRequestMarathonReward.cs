/*
 * Serializable reward request: user, reward ID, a marathon ID defaulting to -1 and a type string.
 */
using UnityEngine;
using System;

/// <summary>
/// マラソン報酬.
/// </summary>
[Serializable]
public class HpRequestMarathonReward
{
	public uint user_id;
	public ulong rewardId;
	public int marathonId = -1;
	public string type = string.Empty;
}
