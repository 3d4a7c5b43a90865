/*
 * Serializable request body carrying a user ID and a user-card ID.
 */
using UnityEngine;

/// <summary>
/// カード詳細API.
/// </summary>
[System.Serializable]
public class HpRequestCardDetail
{
	public uint userId;
	public ulong userCardId;
}
