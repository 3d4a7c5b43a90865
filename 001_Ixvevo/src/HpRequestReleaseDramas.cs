using System.Collections.Generic;

/// <summary>
/// 開放ドラマ取得用リクエスト.
/// </summary>
[System.Serializable]
public class HpRequestReleaseDramas
{
	/// <summary>
	/// 課金アイテムID.
	/// </summary>
	public int itemId;
	/// <summary>
	/// 新規解放ドラマIDリスト.
	/// </summary>
	public List<int> dramaIds = new List<int>();
}
