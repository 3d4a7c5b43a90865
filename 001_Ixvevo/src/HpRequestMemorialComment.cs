using UnityEngine;

/// <summary>
/// メモリアルコメント既読フラグ更新.
/// </summary>
[System.Serializable]
public class HpRequestMemorialComment
{
	// メモリアルコメントID.
	public int id;
	// コメントIDリスト.
	public string[] comments;
}
