/*
 * Serializable request body pairing a user ID with a character ID.
 */
using UnityEngine;

/// <summary>
/// キャラクター絆獲得リクエストAPI用リクエスト.
/// </summary>
[System.Serializable]
public class HpRequestCharacterFriendship
{
	public uint user_id;
	public int character_id;
}
