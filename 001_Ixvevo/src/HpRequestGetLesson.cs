/*
 * Serializable request body with a user ID and a signed 64-bit user-card ID.
 */
using UnityEngine;

/// <summary>
/// ライブレッスン情報取得
/// </summary>
[System.Serializable]
public class HpRequestGetLesson
{
	public uint user_id;
	public long userCardId;
}
