/*
 * Holds a single public string that callers set and read directly; it starts empty.
 */
using UnityEngine;

public class HpAPICacheResourcep : HpAPICacheTableBase
{
	/// <summary>
	/// リソースプレフィクス
	/// </summary>
	public string p = string.Empty;

	public HpAPICacheResourcep()
	{
	}
}
