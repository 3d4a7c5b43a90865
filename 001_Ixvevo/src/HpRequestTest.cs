/*
 * Request body with a count, a string and a float value.
 */
using UnityEngine;

/// <summary>
/// MasterDataのテスト用.
/// </summary>
public class HpRequestTest
{
	public int count;
	public string test = string.Empty;
	public float value;
}
