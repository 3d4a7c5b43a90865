/*
 * Serializable request body with a user ID and a birthday stored as a 64-bit integer.
 */
using System;
using UnityEngine;

/// <summary>
/// 誕生日登録リクエスト.
/// </summary>
[Serializable]
public class HpRequsetRegisterBirthday
{
	public uint userId;
	public long birthday;
}
