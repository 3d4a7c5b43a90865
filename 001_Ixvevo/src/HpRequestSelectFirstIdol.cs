using UnityEngine;

/// <summary>
/// 初回に選んだアイドルを設定するリクエスト.
/// </summary>
[System.Serializable]
public class HpRequestSelectFirstIdol
{
	/// <summary>
	/// 選んだアイドルのキャラクターID.
	/// </summary>
	public int characterId;
	/// <summary>
	/// チュートリアルの状態.
	/// </summary>
	public int status;
}
