using UnityEngine;

/// <summary>
/// サインアップ用リクエスト.
/// </summary>
[System.Serializable]
public class HpRequestSignUp
{
	/// <summary>
	/// デバイスのID.
	/// </summary>
	public string unique_id = string.Empty;
	/// <summary>
	/// プラットフォーム.
	/// </summary>
	public string platform = string.Empty;
	/// <summary>
	/// デバイス名.
	/// </summary>
	public string device = string.Empty;
	/// <summary>
	/// デバイス型番.
	/// </summary>
	public string device_model = string.Empty;
	/// <summary>
	/// OSのバージョン.
	/// </summary>
	public string os_version = string.Empty;
}
