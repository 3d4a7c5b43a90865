/*
 * Serializable request body with user and marathon IDs; the boost variant inherits them and adds a
 * boost ID.
 */
using UnityEngine;
using System;

/// <summary>
/// ゲリラPT取得要求API.
/// </summary>
[Serializable]
public class HpRequestMarathonGuerrilla
{
	public uint user_id;
	public int marathonId;
}

/// <summary>
/// ブースト付きゲリラPT取得要求API.
/// </summary>
public class HpRequestMarathonGuerrillaBoost : HpRequestMarathonGuerrilla
{
	public int boostId;
}
