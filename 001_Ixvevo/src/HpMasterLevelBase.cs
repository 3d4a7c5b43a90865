using UnityEngine;

/// <summary>
/// レベル系マスターで使う共通データ.
/// </summary>
public abstract class HpMasterLevelBase : HpMasterData
{
	/// <summary>
	/// レベル単位の値.
	/// </summary>
	public int	exp		= 0;
	
	/// <summary>
	/// レベル値.
	/// </summary>
	public int level	= 1;
	
	
	
	/// <summary>
	/// ヘッダーマスターで指定している数値を取得する.
	/// </summary>
	/// <returns></returns>
	public virtual int GetLevelType()
	{
		return 0;
	}
}
