using System;

/// <summary>
/// ユーザー情報更新.
/// </summary>
[System.Serializable]
public class HpRequestUpdateUserInfo
{
	/// <summary>
	/// ユーザーのID.
	/// </summary>
	public uint userId;
	/// <summary>
	/// ユーザー名.
	/// </summary>
	public string name = string.Empty;
	/// <summary>
	/// ユーザーの自己紹介.
	/// </summary>
	public string comment = string.Empty;
}
