/// <summary>
/// マスタデータ共通の値.
/// </summary>
public class HpMasterCommon
{
	/// <summary>
	/// レアリティ (same numbering as HpDef.eRARITY).
	/// </summary>
	public enum RARITY
	{
		N = (int)HpDef.eRARITY.N,
		R = (int)HpDef.eRARITY.R,
		SR = (int)HpDef.eRARITY.SR,
		SSR = (int)HpDef.eRARITY.SSR,
	}

	/// <summary>
	/// int で持つフラグの値.
	/// </summary>
	public enum BOOLEAN
	{
		FALSE = 0,
		TRUE = 1,
	}
}
