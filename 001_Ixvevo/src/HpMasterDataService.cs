using System;
using System.Collections.Generic;

/// <summary>
/// マスタデータの取得.
/// </summary>
public interface HpMasterDataService
{
	/// <summary>
	/// 定数マスタ (キー名 → 定数).
	/// </summary>
	Dictionary<string, HpMasterConst> GetMasterDataConst();

	/// <summary>
	/// T のマスタテーブル (ID → 行).
	/// </summary>
	Dictionary<int, T> GetMasterData<T>() where T : HpMasterData;

	/// <summary>
	/// T のマスタの 1 行. pOnFailure runs when the id is not in the table.
	/// </summary>
	T GetMasterDataSingle<T>(int sId, Action pOnFailure = null) where T : HpMasterData;
}
