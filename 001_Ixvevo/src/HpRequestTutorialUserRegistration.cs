using UnityEngine;

/// <summary>
/// 新規ユーザー登録リクエスト.
/// </summary>
[System.Serializable]
public class HpRequestTutorialUserRegistration
{
	/// <summary>
	/// ユーザー名.
	/// </summary>
	public string name = string.Empty;
	/// <summary>
	/// チュートリアルの状態.
	/// </summary>
	public int status;
}
