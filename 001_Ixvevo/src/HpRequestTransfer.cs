using System;

/// <summary>
/// 引き継ぎ完了.
/// </summary>
[System.Serializable]
public class HpRequestTransfer
{
	/// <summary>
	/// The code.
	/// </summary>
	public string code;
	/// <summary>
	/// The password.
	/// </summary>
	public string password;
	/// <summary>
	/// The user identifier.
	/// </summary>
	public uint user_id;
	/// <summary>
	/// The device.
	/// </summary>
	public HpRequestSignUp device = new HpRequestSignUp();
}
