/*
 * Serializable request body pairing a user ID with a deck ID.
 */
using System;

using UnityEngine;


/// <summary>
/// デッキメイン変更/マイデッキ設定変更要求.
/// </summary>
[System.Serializable]
public class HpRequestDeckSetMain
{
	public uint user_id;
	public ulong deck_id;
}
