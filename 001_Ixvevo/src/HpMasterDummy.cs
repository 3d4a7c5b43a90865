/*
 * Placeholder master row with one float, one int and one string test field, each printed by
 * ToString.
 */
using UnityEngine;

/// <summary>
/// ダミーのマスターデータ.
/// </summary>
public class HpMasterDummy : HpMasterData
{
	public float	testVal			= 0f;
	
	public int		testNum			= 0;
	
	public string	testText		= string.Empty;
	

	public override string ToString()
	{
		string str = "[HpMasterDummy] ";
		
		str += "testVal=" + testVal.ToString() + ", ";
		str += "testNum=" + testNum.ToString() + ", ";
		str += "testText=" + testText;

		return str;
	}
}
