/*
 * Serializable request body pairing a user ID with a deck ID.
 */
using System;

using UnityEngine;

/// <summary>
/// マイデッキ設定変更要求.
/// </summary>
[System.Serializable]
public class HpRequestDeckSetMyDesk
{
	public uint user_id;
	public ulong deckId;
}
