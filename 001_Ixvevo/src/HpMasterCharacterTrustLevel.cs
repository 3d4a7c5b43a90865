/*
 * Trust-level row built on the shared level and exp base, made sortable by level through an
 * explicit IComparable implementation.
 */
using UnityEngine;
using System;

/// <summary>
/// 信頼度レベル単位.
/// </summary>
public class HpMasterCharacterTrustLevel : HpMasterLevelBase , IComparable<HpMasterCharacterTrustLevel>
{
	/// <summary>
	/// Sorts ascending by level: returns 1 when this level is higher, -1 when lower and 0 on ties.
	/// It is reachable only through the interface, for example via List.Sort.
	/// </summary>
	int IComparable<HpMasterCharacterTrustLevel>.CompareTo(HpMasterCharacterTrustLevel pOther)
	{
		if(pOther.level < level)
		{
			return 1;
		}
		else if(pOther.level > level)
		{
			return -1;
		}
		return 0;
	}



	public override string ToString()
	{
		string str = "HpMasterCharacterTrustLevel";
		
		str += "level=" + level.ToString() + ", ";
		str += "exp=" + exp.ToString();
		
		return string.Format(str);
	}
}
