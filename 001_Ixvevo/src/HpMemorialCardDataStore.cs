/*
 * Serializable list of memorial card IDs already viewed, saved locally.
 */
using System;
using UnityEngine;

/// <summary>
/// MemorialCard発見情報の保持用
/// </summary>
[Serializable]
public class HpMemorialCardDataStore
{
	[SerializeField]
	public int[] viewedMemorialCardIds;
}
