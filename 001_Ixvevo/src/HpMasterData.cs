/// <summary>
/// マスターデータで使われる個々のデータの基底クラス
/// </summary>
public class HpMasterData
{
	/// <summary>
	/// Async loading overwrites this with the record's ID after decoding.
	/// </summary>
	public long				keyId;				//!< 自身のエントリーキー.
}
