using System;

/// <summary>
/// 引継ぎコード発行.
/// </summary>
[System.Serializable]
public class HpRequestIssueTransferCode
{
	/// <summary>
	/// The password.
	/// </summary>
	public string password;
	/// <summary>
	/// The password confirmation.
	/// </summary>
	public string password_confirmation;
}
