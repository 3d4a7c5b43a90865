/*
 * Serializable request body carrying just a marathon ID.
 */
using System;
using UnityEngine;

[Serializable]
public class HpRequestMarathonEventLiveDelete
{
	// メジャーシーズンID.
	public int marathonId;
}
