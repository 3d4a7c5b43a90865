using UnityEngine;

/// <summary>
/// 定数.
/// </summary>
public class HpMasterConst : HpMasterData
{
	/// <summary>
	/// 定数値の型.
	/// </summary>
	public enum eVALUE_TYPE : int
	{
		/// <summary>
		/// INT値.
		/// </summary>
		INT,
		
		/// <summary>
		/// FLOAT値.
		/// </summary>
		FLOAT,
		
		/// <summary>
		/// STRING値.
		/// </summary>
		STRING,
	}
	
	/// <summary>
	/// キー名.
	/// </summary>
	public string	key			= string.Empty;
	
	/// <summary>
	/// 設定値.
	/// </summary>
	public string	value		= string.Empty;
	
	/// <summary>
	/// 値の型.
	/// </summary>
	public int		valueType	= 0;
	
	/// <summary>
	/// backupバージョン.
	/// </summary>
	public int		version		= 0;
	
	/// <summary>
	/// 値の型をenum値で取得します.
	/// </summary>
	public eVALUE_TYPE GetValueTypeEnum()
	{
		return (eVALUE_TYPE)valueType;
	}
	
	/// <summary>
	/// 値をint型で取得します.
	/// </summary>
	public int GetValueToInt()
	{
		int result = -1;
		int.TryParse(value, out result);
		return result;
	}
	
	/// <summary>
	/// 値をfloat型で取得します.
	/// </summary>
	public float GetValueToFloat()
	{
		float result = 0f;
		float.TryParse(value, out result);
		return result;
	}
	
	public override string ToString()
	{
		string str = "[HpMasterConst] ";
		
		str += "key=" + key + ", ";
		str += "value=" + value + ", ";
		str += "value=" + valueType + ", ";
		str += "version=" + version;
		
		return str;
	}
}
