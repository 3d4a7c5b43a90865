/*
 * Serializable request body with a user ID and a marathon ID starting at -1.
 */
using UnityEngine;

/// <summary>
/// イベントランキング.
/// </summary>
[System.Serializable]
public class HpRequestEventRanking
{
	public uint user_id;
	public int marathonId = -1;
}
